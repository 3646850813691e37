using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

using static Table.Enumerations;
using Dorvaria.Japan;
using Mosframe;

//===========================================================
//  사운드 채널 리스트(메모리에 상주)
//  0번 채널 - 배경음 역활
//-----------------------------------------------------------
//  나머지 채널 - 효과음과 보이스 역활
//===========================================================

public class sslSoundManager : sslManager
{
    //───────────────────────────────
    // Variables
    //───────────────────────────────

    AudioListener listener;

    // 전체 볼륨 설정. 기본이 1.0
    public float volumeMain = 1.0f;

    // 사운드 채널 갯수 (배경음 + 멀티사운드)
    public int channelCount = 12;

    // 각 사운드 형식 별 음소거 여부
    private Dictionary<SoundType, bool> val_Mute = new Dictionary<SoundType, bool>();

    // 각 사운드 형식 별 볼륨 설정. 0.0 ~ 1.0
    private Dictionary<SoundType, float> val_Volume = new Dictionary<SoundType, float>();

    // 리소스 스택
    Stack<sslResourceManager.BundleStack> useStackLoaded = new Stack<sslResourceManager.BundleStack>();

    // 사운드 채널 리스트
    List<SOUNDDATA> soundList = new List<SOUNDDATA>();

    // 사운드 재생 위치 저장
    Dictionary<int, float> soundTimeHold = new Dictionary<int, float>(); 

    //───────────────────────────────
    //  Control
    //───────────────────────────────
    public override void Init()
    {
        managerName = "Sound";

        // The listener is added to this manager's object; every play method returns null while it
        // is missing.
        listener = base.gameObject.AddComponent<AudioListener>();
        if (listener != null)
        {
            // 사운드 채널 생성
            for (int i = 0; i < channelCount; i++)
            {
                SOUNDDATA data = new SOUNDDATA();
                data._manager = this;
                data._channel = base.gameObject.AddComponent<AudioSource>();
                data.ClipRelease();
                soundList.Add(data);
            }

            // 사운드 종류 초기화
            for (SoundType sType = SoundType.None; sType < SoundType.Max; sType++)
            {
                val_Mute[sType] = false;
                val_Volume[sType] = 1f;
            }

            // 초기화 완료
            isInitialize = true;
        }
        else
        {
            Debug.LogError("SoundManager in not Valid");
        }
    }

    //───────────────────────────────
    public override void Shutdown()
    {
        isInitialize = false;
        val_Mute.Clear();
        val_Volume.Clear();
    }

    //───────────────────────────────
    //  Data management
    //───────────────────────────────
    public override IEnumerator DataReady()
    {
        if (!isInitialize) yield break;

        soundTimeHold.Clear();

        if (CT_SoundInfos.I != null)
        {
            var values = CT_SoundInfos.I.GetEnumerator();
            while (values.MoveNext())
            {
                CT_SoundInfos.Row data = values.Current.Value as CT_SoundInfos.Row;
                // Only rows flagged Loaded and Bundle are loaded in advance; each load finishes
                // before the next one starts.
                if (!data.Loaded) continue;
                if (!data.Bundle) continue;

                switch (data.Type)
                {
                    case SoundType.BG:      // 배경음 로드
                        // Preloaded bundles are pushed onto useStackLoaded and released together
                        // by DataClearLoaded.
                        yield return StartCoroutine(sslProcess.I.Resources.ILoadBundle(SSL.ePathT.SoundBG, data.Name, useStackLoaded, null, true));
                        break;
                    case SoundType.Effect:  // 효과음
                        yield return StartCoroutine(sslProcess.I.Resources.ILoadBundle(SSL.ePathT.SoundEffect, data.Name, useStackLoaded, null, true));
                        break;
                    case SoundType.Voice:   // 보이스
                        yield return StartCoroutine(sslProcess.I.Resources.ILoadBundle(SSL.ePathT.SoundVoice, data.Name, useStackLoaded, null, true));
                        break;
                }
            }
        }

        // 사용자 설정 음소거 여부 참조
        int isMuteFlag = 0;

        // A stored value of 1 means muted; any other value, including a missing key read as 0,
        // leaves the category audible.
        sslConfigPref.Get(SSL.eConfigOption.Opt_Sound_BGM.ToString(), out isMuteFlag);
        SetMute(SoundType.BG, (isMuteFlag == 1));

        sslConfigPref.Get(SSL.eConfigOption.Opt_Sound_Effect.ToString(), out isMuteFlag);
        SetMute(SoundType.Effect, (isMuteFlag == 1));

        sslConfigPref.Get(SSL.eConfigOption.Opt_Sound_Voice.ToString(), out isMuteFlag);
        SetMute(SoundType.Voice, (isMuteFlag == 1));

        // 정상 처리 완료
        isInitializeData = true;
        yield return null;
    }

    //───────────────────────────────
    public override void DataDrop()
    {
        DataClearLoaded();

        for (int i = 0; i < soundList.Count; i++)
        {
            if (soundList[i] != null) soundList[i].ClipRelease();
        }
        // After this the channel list is empty, so index 0 lookups in the BG and Stop methods
        // throw until Init runs again; Init adds channels but DataReady does not.
        soundList.Clear();

        soundTimeHold.Clear();
        // Clearing these makes later SetMute reads of val_Volume or lookups in ActionSound throw
        // until Init refills them.
        val_Mute.Clear();
        val_Volume.Clear();

        isInitializeData = false;
    }

    //───────────────────────────────
    public void DataClearLoaded()
    {
        if (useStackLoaded.Count > 0)
        {
            sslProcess.I.Resources.DropStack(useStackLoaded);
            useStackLoaded.Clear();
        }
    }

    /// <summary>
    /// 각 사운드 종류에 대한 음소거 여부 저장
    /// </summary>
    /// <param name="type"></param>
    /// <param name="enable"></param>
    public void SetMute(SoundType type, bool enable)
    {
        val_Mute[type] = enable;

        // 사용중인 사운드에 음소거 여부 참조하도록 설정
        for (int i = 0; i < soundList.Count; i++)
        {
            SOUNDDATA soundData = soundList[i];
            if (soundData._channel == null) continue;

            if (soundData._type == type)
            {
                // Channel volume is row volume times category volume times volumeMain, e.g. 0.8 *
                // 0.5 * 1.0 = 0.4; muting sets zero without touching _volume, so unmuting restores
                // the product.
                soundData._channel.volume = (enable) ? 0 : soundData._volume * val_Volume[type] * volumeMain;
            }
        }

        // Every mute change saves the config batch, including the three calls made while loading
        // data.
        sslConfigPref.BatchSave();
    }

    /// <summary>
    /// 오디오 채널 객체 구하기
    /// </summary>
    /// <returns></returns>
    public SOUNDDATA GetChannel()
    {
    
        // 리스트에서 비어있는 채널 찾기 - 0번은 배경음이므로 PASS
        for (int i = 1; i < soundList.Count; i++)
        {
            // First choice is any channel past index 0 in the Disable state; the channel is
            // cleared and marked Ready so no other request takes it before loading ends.
            if (soundList[i]._enable == SOUNDDATA.DataState.None)
            {
                soundList[i].ClipRelease();
                soundList[i]._enable = SOUNDDATA.DataState.Ready;
                return soundList[i];
            }
        }

        // 리스트에서 효과음 중 하나 꺼내기(0번은 BG이므로 제외)
        for (int i = 1; i < soundList.Count; i++)
        {
            // When every channel is busy, the first channel holding an Effect row is taken over;
            // voices are never interrupted. Null means every channel is busy with non-effect
            // sounds.
            if (soundList[i]._data == null) continue;
            if (soundList[i]._data.Type == SoundType.Effect)
            {
                soundList[i].ClipRelease();
                soundList[i]._enable = SOUNDDATA.DataState.Ready;
                return soundList[i];
            }
        }

        return null;
    }

    /// <summary>
    /// 같은 배경음이 플레이 중인지 검사
    /// </summary>
    /// <param name="soundR"></param>
    /// <returns></returns>
    private bool CheckSoundBGPlayFile(CT_SoundInfos.Row soundR)
    {
        // Compares row references, so the same row requested again keeps playing without
        // restarting or replacing callbacks.
        if (soundList[0]._data == soundR) return true;

        return false;
    }

    /// <summary>
    /// 배경음을 위한 사운드 채널 로드
    /// </summary>
    public SOUNDDATA GetSoundBGChannel()
    {
        return soundList[0];
    }


	public SOUNDDATA Play_SoundBG(int soundIndex, Action<SOUNDDATA> LoadedFunc = null, Action<SOUNDDATA> EndFunc = null)
	{
		if (listener == null || sslProcess.I.enableSound == false) return null;

		// 사운드 해당 정보를 찾는다.
		CT_SoundInfos.Row soundR = CT_SoundInfos.I[soundIndex];
		if (soundR == null) return null;

		// 배경음은 고정으로 0번을 쓰도록 고정한다.
		SOUNDDATA soundData = soundList[0];

		// 동일한 파일이 재생 중이면 패스
		if (!CheckSoundBGPlayFile(soundR))
		{
			// 기존 사운드 중지
			if (soundData != null)
			{
				Stop_Sound(soundData);
			}

			// 새로 입력한 데이터 적용
			soundData._enable = SOUNDDATA.DataState.Ready;
			soundData._timePlay = 0;
			soundData._data = soundR;
			soundData._type = soundR.Type;
            soundData._volume = soundR.Volume;

            // 재로드 시 필요 처리
            soundData._afterLoaded_Func = LoadedFunc;
			soundData._afterEnd_Func = EndFunc;

            // 로드 시작!
            ActionPlay(soundData);
		}
		else
		{
            // 데이터가 null인 경우 예외처리
            if( soundData == null ) {
                return null;
            }
        }
		
		return soundData;
	}

	public SOUNDDATA Play_SoundBG(CT_SoundInfos.Row soundInfoData, Action<SOUNDDATA> LoadedFunc = null, Action<SOUNDDATA> EndFunc = null)
	{
		if (listener == null || sslProcess.I.enableSound == false) return null;

		// 사운드 해당 정보를 찾는다.
		CT_SoundInfos.Row soundInfoR = soundInfoData;

		// 배경음은 고정으로 0번을 쓰도록 고정한다.
		SOUNDDATA soundData = soundList[0];

		// 동일한 파일이 재생 중이면 패스
		if (!CheckSoundBGPlayFile(soundInfoR))
		{
			// 기존 사운드 중지
			if (soundData != null) {
				Stop_Sound(soundData);
			}

			// 새로 입력한 데이터 적용
			soundData._enable = SOUNDDATA.DataState.Ready;
			soundData._timePlay = 0;
			soundData._data = soundInfoR;
			soundData._type = soundInfoR.Type;
            soundData._volume = soundInfoR.Volume;

			// 재로드 시 필요 처리
			soundData._afterLoaded_Func = LoadedFunc;
			soundData._afterEnd_Func = EndFunc;

			ActionPlay(soundData);
		}
		else
		{
            // 데이터가 null인 경우 예외처리
            if( soundData == null ) return null;
        }

        return soundData;
	}



	public SOUNDDATA Play_SoundClip(SoundType soundType, AudioClip soundClip, bool loop = false, Action<SOUNDDATA> EndFunc = null)
	{
		if (listener == null || sslProcess.I.enableSound == false) return null;

		SOUNDDATA soundData = GetChannel();
		if (soundData == null) return null;

		if (soundData._channel != null) {
			// 데이터 할당
			soundData.ClipRelease();
			soundData._type = soundType;
			// The clip is set directly with no bundle load, and the volume uses whatever _volume
			// ClipRelease left.
			soundData._channel.clip = soundClip;
			soundData._channel.loop = loop;

			// 볼륨 계산
			if (val_Mute[soundType])
				soundData._channel.volume = 0.0f;
			else
				soundData._channel.volume = soundData._volume * val_Volume[soundType] * volumeMain;

			// 종료 시 후처리
			if (EndFunc != null) soundData._afterEnd_Func = EndFunc;

			// 플레이!!
			soundData._enable = SOUNDDATA.DataState.Enable;
			soundData._channel.Play();
		}
		else
		{
			// something error
			return null;
		}

		return soundData;
    }

    /// <summary>
    /// 효과음 & 보이스
    /// - 배경음은 Play_SoundBG 메서드 사용
    /// </summary>
    /// <param name="soundIndex"></param>
    /// <returns></returns>
    public SOUNDDATA Play_Sound(int soundIndex, Action<SOUNDDATA> LoadedFunc = null, Action<SOUNDDATA> EndFunc = null)
    {
        // 리스트 채널이 Setting 되지 않았으면 플레이 무시함
        if (listener == null || sslProcess.I.enableSound == false)
        {
			if( LoadedFunc != null ) LoadedFunc( null );
			// When sound is off, both callbacks still run with null so callers waiting on them are
			// not left hanging; the BG and clip methods do not do this.
			if( EndFunc != null ) EndFunc( null );
            return null;
        }

        // 사운드 해당 정보를 찾는다.
        CT_SoundInfos.Row soundR = null;
        // Index 0 is treated as no sound and returns null without running callbacks.
        if (soundIndex != 0)
        {
            soundR = CT_SoundInfos.I[soundIndex];
        }
        if (soundR == null)
            return null;

        // 채널 가져오기
        SOUNDDATA soundData = GetChannel();
        if (soundData == null)
            return null;

        // 데이터 할당
        soundData._data = soundR;
        soundData._type = soundR.Type;
        soundData._volume = soundR.Volume;
        
        // 재로드 시 필요 처리
        soundData._afterLoaded_Func = LoadedFunc;    
        soundData._afterEnd_Func = EndFunc;

        // 플레이
        ActionPlay(soundData);

        return soundData;
    }

    public SOUNDDATA Play_Sound(string soundName, Action<SOUNDDATA> LoadedFunc = null, Action<SOUNDDATA> EndFunc = null)
    {
        // 리스트 채널이 Setting 되지 않았으면 플레이 무시함
        if (listener == null || sslProcess.I.enableSound == false)
        {
			if( LoadedFunc != null ) LoadedFunc( null );
			if( EndFunc != null ) EndFunc( null );
            return null;
        }

        // 사운드 해당 정보를 찾는다.
        CT_SoundInfos.Row soundR = null;
        if (!string.IsNullOrEmpty(soundName))
           soundR = CT_SoundInfos.I.Find<CT_SoundInfos.Row>("Name", soundName);

        if (soundR == null)
            return null;

        // 채널 가져오기
        SOUNDDATA soundData = GetChannel();
        if (soundData == null)
            return null;

        // 데이터 할당
        soundData._data = soundR;
        soundData._type = soundR.Type;
        soundData._volume = soundR.Volume;

        // 재로드 시 필요 처리
        soundData._afterLoaded_Func = LoadedFunc;
        soundData._afterEnd_Func = EndFunc;

        // 플레이
        ActionPlay(soundData);

        return soundData;
    }

    /// <summary>
    /// 입력된 키의 재생 위치 Hold 데이터를 삭제
    /// </summary>
    /// <param name="holdKey"></param>
    public void ClearTimeHold(int holdKey)
    {
        soundTimeHold.Remove(holdKey);
    }

    /// <summary>
    /// 배경음 중지
    /// </summary>
    public void Stop_SoundBG()
    {
        Stop_Sound(soundList[0]);
    }
    
    /// <summary>
    /// SoundData를 받아 사운드 중지 처리
    /// </summary>
    public void Stop_Sound(SOUNDDATA data)
    {
        if (data == null)
            return;
			
		if (data._timeHold && data._data != null)
		{
			// Playback positions are keyed by the table row Index, so every channel playing the
			// same row shares one saved position.
			soundTimeHold[(int)data._data.Index] = data._channel.time;
		}

		data.ClipRelease();
	}


	/// <summary>
	/// 플레이 실행을 위한 함수 호출 시작점
	/// </summary>
	/// <param name="data"></param>
	private void ActionPlay( SOUNDDATA data )
	{
		if( data == null ) return;
			
		// Resource에서 가져온 Sound일 경우 최초 플레이 함수 호출
		if( data._isBundle == false ) {
			ActionSound( data );
		}

		// Bundle에서 가져온 Sound일 경우 최초 플레이 함수 호출
		else {
			// Bundle loading is asynchronous, and ActionSound runs as its completion callback.
			switch( data._type ) {
			case SoundType.BG:
				StartCoroutine( this.LoadBundle<SOUNDDATA>(SSL.ePathT.SoundBG, data._data.Name, ActionSound, data, true) );
				break;
			case SoundType.Effect:
				StartCoroutine( this.LoadBundle<SOUNDDATA>(SSL.ePathT.SoundEffect, data._data.Name, ActionSound, data, true) );
				break;
			case SoundType.Voice:
				StartCoroutine( this.LoadBundle<SOUNDDATA>(SSL.ePathT.SoundVoice, data._data.Name, ActionSound, data, true) );
				break;
			}
		}
	}

	/// <summary>
	/// SoundData을 기준으로 실제 Sound를 Play 시작한다.
	/// 메서드는 외부에서 접근이 가능하지만( public ) 
	/// 내부 로직에 따라 적절한 처리가 되지 않을 수 있음으로 반드시 ActionPlay 를 통해 호출
	/// </summary>
	/// <param name="data"></param>
	public void ActionSound( SOUNDDATA data )
	{
		// 사운드 초기값 체크
		if( data._data != null )
		{
			// 사운드 데이터가 이미 Resources에서 Equeue 되었으므로 Soundin을 가져온다.
			AudioClip soundClip = null;
			switch( data._type ) {
			case SoundType.BG:
				soundClip = ((data._isBundle == true) ?
					this.GetBundleAsset<AudioClip>(SSL.ePathT.SoundBG, data._data.Name, true) : sslProcess.I.Resources.GetResSoundBG(data._data.Name));
				break;
			case SoundType.Effect:
				soundClip = ((data._isBundle == true) ?
					this.GetBundleAsset<AudioClip>(SSL.ePathT.SoundEffect, data._data.Name, true) : sslProcess.I.Resources.GetResSoundEffect(data._data.Name));
				break;
			case SoundType.Voice:
				soundClip = ((data._isBundle == true) ?
					this.GetBundleAsset<AudioClip>(SSL.ePathT.SoundVoice, data._data.Name, true) : sslProcess.I.Resources.GetResSoundVoice(data._data.Name));
				break;
			}
			// A missing clip returns early with state still Ready and neither callback run;
			// GetChannel does not reuse Ready channels unless they hold an Effect row.
			if( soundClip == null ) return;

			data._channel.clip = soundClip;
			data._channel.loop = data._data.Loop;

            // 전체 볼륨 계산
            if (val_Mute[data._type])
                data._channel.volume = 0.0f;
            else
                data._channel.volume = data._volume * val_Volume[data._type] * volumeMain;

			// 저장된 재생 위치 복원
			if(soundTimeHold.ContainsKey((int)data._data.Index))
			{
               	// Restores the saved position before Play, so the next play of this row resumes
               	// instead of starting at zero.
               	data._channel.time = soundTimeHold[(int)data._data.Index];
			}

			// The loaded callback runs after clip, loop, volume and saved time are set but before
			// Play, so it can still change those settings.
			if (data._afterLoaded_Func != null)
				data._afterLoaded_Func(data);

            // 플레이 활성화
            data._enable = SOUNDDATA.DataState.Enable;
			// State becomes Enable even when _loadedPlay is false, so Update counts play time and
			// can fire the end callback for a channel that never started.
			if(data._loadedPlay) data._channel.Play();
        
			// 사용 완료 처리
			switch( data._type ) {
			case SoundType.BG:
				// The bundle is released right after the clip is assigned; the channel keeps
				// playing from the clip reference it already holds.
				UnloadBundle(SSL.ePathT.SoundBG, data._data.Name, true);
				break;
			case SoundType.Effect:
				UnloadBundle(SSL.ePathT.SoundEffect, data._data.Name, true);
				break;
			case SoundType.Voice:
				UnloadBundle(SSL.ePathT.SoundVoice, data._data.Name, true);
				break;
			}
		}
	}

    void Update()
    {
        for (int i = 0; i < soundList.Count; i++)
        {
            var soundData = soundList[i];

            if (soundData._enable != SOUNDDATA.DataState.Enable) continue;
            if (soundData._channel == null) continue;

            // 플레이 타임이 Loop 아닌 사운드에 대해서만 체크
            if (soundData._channel.clip != null && soundData._channel.loop == false)
            {
                soundData._timePlay += Time.deltaTime;
                // Non-looping clips end when the time accumulated since play passes clip length;
                // this counter is reset to zero only by Play_SoundBG, so Play_Sound and
                // Play_SoundClip rely on ClipRelease for a fresh start.
                if (soundData._channel.clip.length < soundData._timePlay)
                {
                    // The end callback runs before Stop_Sound, so inside the callback the channel
                    // still holds its clip, data and play time.
                    if (soundData._afterEnd_Func != null)
                        soundData._afterEnd_Func(soundData);

                    // Stop_Sound stores the channel time for hold-flagged sounds, so a finished
                    // hold sound is remembered at its end position.
                    Stop_Sound(soundData);
                }
            }
        }
    }                                                 
}
