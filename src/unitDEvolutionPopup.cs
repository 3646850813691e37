/*
 * Plays an evolution presentation: a movie texture with optional sound, followed by timed card,
 * camera, effect and text animations, and finally notifies a caller. Initialize builds the display
 * card, the effect instances and the tween references. SetEvolutionPopup shows the card's before
 * state, records whether the rank changed, and calls PlayMovie. PlayMovie optionally loads the
 * movie asset, then PlayInMovieData starts playback and sound and launches Sequence0, which swaps
 * the card to the after state through ChangeCard and chains into Sequence1 for the text tweens.
 * MovieEndSignal counts movieData.loop down and either replays or calls MovieEnd, which unloads
 * the movie, sends _targetFunction to _target and hides the dialog; tapping the card or pressing
 * back also calls MovieEnd.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using Mosframe;
using Dorvaria.Japan;

public class unitDEvolutionPopup : sslDialogUnit
{
	#region SerializeField
	[SerializeField] private GameObject[]					evolutionText;
	[SerializeField] private GameObject[]					effect;
	[SerializeField] private GameObject						pos;
	[SerializeField] private GameObject						aniCamera;
	[SerializeField] private GameObject						cardFrame;
	[SerializeField] private GameObject						aniCard;
	[SerializeField] private GameObject						prefDialogCard;
	[SerializeField] private GameObject						layerEffect;
	[SerializeField] private UISprite						movieTexture;
	[SerializeField] private sslMoviePlayerTexture			texMovie;
	[SerializeField] private SSL.MOVIEDATA					movieData			= new SSL.MOVIEDATA();
	#endregion

	#region Instance Field
	private ctrlCard										resultCard;
	/// <summary>
	/// Indices 0 to 4 have fixed roles in Initialize, Sequence0 and Sequence1, so the order of the
	/// effect prefabs must match them.
	/// </summary>
	private GameObject[]									instEffect			= new GameObject[5];
	/// <summary>
	/// Set in SetEvolutionPopup; Sequence1 shows instEffect[4] only when it is true.
	/// </summary>
	private bool											isRankChanged		= false;

	private Animation										scAniCard			= null;
	private Animation										scAniCamera			= null;
	private TweenRotation									twrText				= null;
	private TweenPosition									twpText				= null;
	private TweenPosition									twpSpeechText		= null;
	private TweenScale										twsText				= null;

	/// <summary>
	/// Waypoints for the title text: the first phase moves it from start to mid, and the second
	/// phase moves it from mid to end.
	/// </summary>
	private Vector3											strTextP			= new Vector3(0f, 0f, -960f);
	private Vector3											midTextP			= new Vector3(0f, 20f, -150f);
	private Vector3											endTextP			= new Vector3(0f, 260f, -150f);

	private Vector3											strTextR			= new Vector3(0f, 0f, -180f);
	private Vector3											endTextR			= new Vector3(0f, 0f, 0f);

	private Vector3											strTextS			= new Vector3(1f, 1f, 1f);
	private Vector3											endTextS			= new Vector3(0.8f, 0.8f, 0.8f);

	private Vector3											strSpeechTextP		= new Vector3(-1150f, -265f, -150f);
	private Vector3											midSpeechTextP		= new Vector3(0f, -265f, -150f);

	/// <summary>
	/// Callback pair used by MovieEnd: _target receives _targetFunction with this dialog's
	/// gameObject as the argument.
	/// </summary>
	string													_targetFunction		= string.Empty;
	SOUNDDATA												_soundData			= null;
	GameObject												_target				= null;

	InventoryData											_afterData;

	TextAsset												_movieTextAsset		= null;
	#endregion
		
	public unitDEvolutionPopup()
	{

	}

	#region Override Func
	public override void GotoTop()
	{
		base.GotoTop();		
	}
	public override IEnumerator Initialize()
	{
		yield return StartCoroutine(base.Initialize());

		// Kept hidden until Sequence0 turns it on.
		layerEffect.SetActive(false);

		// 카드 생성
		GameObject prefCard				= AddChild(aniCard, prefDialogCard, true);
		if(null != prefCard)
		{
			SSLUtil.ChangeLayersRecursively(prefCard.transform, "3D");
			resultCard					= prefCard.GetComponent<ctrlCard>();
			// Sequence0 calls ControlEnable again once the card animation starts.
			resultCard.ControlDisable();
			yield return StartCoroutine(resultCard.Restore(null));

			// Tapping the card calls MovieEnd, so the user can skip the presentation.
			resultCard.RegistryClickEvent(gameObject, "MovieEnd");

			resultCard.visibleInvalid.SetActive(false);
			resultCard.visibleLoading.SetActive(false);
		}

		// 애니메이션 설정
		scAniCard						= aniCard.GetComponent<Animation>();
		scAniCamera						= aniCamera.GetComponent<Animation>();

		twpText							= evolutionText[0].GetComponent<TweenPosition>();
		twrText							= evolutionText[0].GetComponent<TweenRotation>();
		twsText							= evolutionText[0].GetComponent<TweenScale>();

		twpSpeechText					= evolutionText[1].GetComponent<TweenPosition>();

		// 이펙트 생성, 그리고 렌더큐 셋팅
		for(int i = 0; i < effect.Length; i++)
		{
			// Each instance starts inactive; the sequences switch them on and off by index.
			instEffect[i]				= NGUITools.AddChild(pos, effect[i]);
			instEffect[i].SetActive(false);
			
			ctrlRenderQueuePack rqPack	= instEffect[i].GetComponent<ctrlRenderQueuePack>();
			if(null != rqPack)
			{
				// Render order targets: effect 3 follows the movie sprite, effect 4 follows the
				// card's rank sprite, and all others follow the card name label.
				if(i == 3)			rqPack.SetWidget(movieTexture);
				else if(i == 4)		rqPack.SetWidget(resultCard.sprRank);
				else				rqPack.SetWidget(resultCard.textCardName);
			}
		}

		// 카드프레임 떼놓음
		cardFrame.SetActive(false);

		// 첫 초기화
		scAniCard.Play("AnimGetCardStop");

		// The back button ends the presentation the same way a card tap does.
		AndroidManager.I.SetBackButtonAction(MovieEnd);
		yield return null;	
	}

	public override IEnumerator Shutdown()
	{
		if(null != _soundData)
		{
			sslProcess.I.Sound.Stop_Sound(_soundData);
			_soundData					= null;
		}

		if(null != resultCard)
			DestroyImmediate(resultCard.gameObject, true);
		
		for(int i = 0; i < instEffect.Length; i++)
			DestroyImmediate(instEffect[i], true);

		AndroidManager.I.RemoveBackButtonAction();
		yield return StartCoroutine(base.Shutdown());
	}	
	#endregion
	
	#region Mono
	protected override void Awake()
	{
		base.Awake();

		// If every reference is set, the movie player is stopped and hidden until PlayInMovieData
		// activates it.
		if (	null	!= cardFrame
			&&	null	!= aniCard
			&&	null	!= prefDialogCard
			&&	null	!= aniCamera
			&&	0		< evolutionText.Length
			&&	0		< effect.Length
			&&	null	!= pos
			&&	null	!= layerEffect
			&&	null	!= texMovie)
		{
			texMovie.play					= false;
			texMovie.gameObject.SetActive(false);
		}
		else
			Debug.LogError("unitDEvolutionPopup in not Valid");
	}
	#endregion
			
	#region Defines
	public IEnumerator SetEvolutionPopup(InventoryData beforeData, InventoryData afterData, GameObject target, string targetFunc)
	{
		_target							= target;
		_targetFunction					= targetFunc;

		// If any of these is null, the card is not updated, but the movie still plays below.
		if(null != resultCard && null != beforeData && null != afterData)
		{
			_afterData					= afterData;

			isRankChanged				= beforeData.Rank != afterData.Rank;
			
			// The card first shows the before data; ChangeCard swaps it to _afterData in the
			// middle of Sequence0.
			yield return StartCoroutine(resultCard.CardSetting(beforeData, null, string.Empty));

			ctrlRenderQueuePack rqPack	= layerEffect.GetComponent<ctrlRenderQueuePack>();
			if(null != rqPack)
			{
				rqPack.SetWidget(resultCard.textCardName);
			}
		}

		PlayMovie();
		yield return null;
	}
	/// <summary>
	/// Timeline: the movie effect appears, then 1.5 s later the camera, fire, blur and card
	/// animations start; 0.8 s after that the card is swapped and Sequence1 begins.
	/// </summary>
	public IEnumerator Sequence0()
	{
		layerEffect.SetActive(true);
		
		instEffect[3].SetActive(true);	// 동영상 이펙트
		yield return new WaitForSeconds(1.5f);
		scAniCamera.Play("AnimCameraStart");
		scAniCamera.PlayQueued("AnimCameraStop");
		instEffect[1].SetActive(true);	// 불 이펙트
		instEffect[2].SetActive(true);	// 블러 이펙트
		resultCard.ControlEnable();

		cardFrame.SetActive(true);	// 카드 테두리 나타냄
		scAniCard						= aniCard.GetComponent<Animation>();
		scAniCard.Play("AnimGetCardStart");
		scAniCard.PlayQueued("AnimGetCardStop");
		instEffect[0].SetActive(true);	// 카드 이펙트
		yield return new WaitForSeconds(0.8f);
		yield return StartCoroutine(ChangeCard());
		StartCoroutine(Sequence1());
	}
	/// <summary>
	/// Timeline: after 1 s the rank effect appears if the rank changed, and after 0.8 s more the
	/// blur is turned off and the title tweens in; 1.5 s later the title rises and shrinks to 0.8
	/// scale while the speech text slides from x -1150 to 0.
	/// </summary>
	private IEnumerator Sequence1()
	{
		instEffect[3].SetActive(false);	// 동영상 이펙트
		yield return new WaitForSeconds(1f);
		if(isRankChanged)
			instEffect[4].SetActive(true);
		yield return new WaitForSeconds(0.8f);
		instEffect[2].SetActive(false);	// 블러 이펙트

		twpText.from					= strTextP;
		twpText.to						= midTextP;
		twpText.enabled					= true;
		// ResetToBeginning restarts each tween from its newly assigned from value.
		twpText.ResetToBeginning();

		twrText.from					= strTextR;
		twrText.to						= endTextR;
		twrText.enabled					= true;
		twrText.ResetToBeginning();

		yield return new WaitForSeconds(1.5f);

		twpText.from					= midTextP;
		twpText.to						= endTextP;
		twpText.enabled					= true;
		twpText.ResetToBeginning();

		twsText.from					= strTextS;
		twsText.to						= endTextS;
		twsText.enabled					= true;
		twsText.ResetToBeginning();

		twpSpeechText.from				= strSpeechTextP;
		twpSpeechText.to				= midSpeechTextP;
		twpSpeechText.enabled			= true;
		twpSpeechText.ResetToBeginning();
	}
	IEnumerator ChangeCard()
	{
		if(null != resultCard && null != _afterData)
		{
			yield return StartCoroutine(resultCard.CardSetting(_afterData, null, string.Empty));
		}
	}
	#endregion

	#region Movie
	/// <summary>
	/// Loads the movie text asset from Resources under the resolved bundle name; if loading fails,
	/// _movieTextAsset keeps its previous value, and the callback runs synchronously either way.
	/// </summary>
	void LoadMoive(Action action)
	{
		string assetBundleName = Mosframe.AssetBundle.xAssetBundleBehaviour.GetAssetBundleName(SSL.ePathT.StreamingText, "movie_evolution", true);
		TextAsset loadAsset = Resources.Load<TextAsset>(assetBundleName);
		if(null != loadAsset)
			_movieTextAsset = loadAsset;

		if(null != action)
			action();
	}

	public void PlayMovie()
	{
		// When isBundle is false, the movie source is whatever _movieTextAsset already holds,
		// which is null until a load succeeds.
		if(movieData.isBundle)
		{
			LoadMoive(PlayInMovieData);
		}
		else
		{
			PlayInMovieData();
		}
	}

	public void PlayInMovieData()
	{
		texMovie.source					= _movieTextAsset;
		// A loop value of zero or less lets the texture loop by itself, while positive counts are
		// handled in MovieEndSignal.
		texMovie.loop					= movieData.loop <= 0;
		texMovie.Reload();
		texMovie.gameObject.SetActive(true);

		// With a sound table entry, the picture starts only in the PlayInSoundData callback, so
		// picture and sound begin together.
		if(false == string.IsNullOrEmpty(movieData.soundData))
		{
			if(movieData.isSoundTable)
			{
				int soundTableID = 0;
				// A numeric string is played by table ID; any other string is played by sound
				// name.
				if(int.TryParse(movieData.soundData, out soundTableID))
				{
					_soundData	= sslProcess.I.Sound.Play_Sound(soundTableID, PlayInSoundData, null);
					if(null != _soundData)
						_soundData._loadedPlay	= false;		
				}
				else
				{
					_soundData	= sslProcess.I.Sound.Play_Sound(movieData.soundData, PlayInSoundData, null);						
					if(null != _soundData)
						_soundData._loadedPlay	= false;
				}
			}
			else
			{
				texMovie.play				= true;
			}
		}
		else if(null != movieData.soundClip)
		{
			_soundData					= sslProcess.I.Sound.Play_SoundClip(Table.Enumerations.SoundType.BG, movieData.soundClip, false, null);
			texMovie.play				= true;
		}
		else
		{
			texMovie.play				= true;
		}

		// Runs on every call, including the replays triggered from MovieEndSignal.
		StartCoroutine(Sequence0());
	}

	/// <summary>
	/// Sound-ready callback: plays the loaded sound, if any, and then starts the movie texture.
	/// </summary>
	public void PlayInSoundData(SOUNDDATA soundData)
	{
		if(null != soundData)
		{
			soundData.Play();
		}

		texMovie.play					= true;
	}

	public void Stop()
	{
		if(texMovie.play)
		{
			texMovie.play				= false;
		}
	}
	public void PauseToggle()
	{
		texMovie.play					= !texMovie.play;
	}

	public void MovieEndSignal(MoviePlayerBase caller)
	{
		// Example: with loop 2, the first end leaves 1 and replays, and the second end leaves 0
		// and calls MovieEnd.
		movieData.loop--;

		if(0 == movieData.loop)
		{
			MovieEnd();
		}
		else
		{
			PlayInMovieData();
		}
	}
	/// <summary>
	/// Intentionally empty; the texture handles its own looping.
	/// </summary>
	public void MovieLoopSignal(MoviePlayerBase caller)
	{
	}
	public void MovieEnd()
	{
		texMovie.play					= false;
		texMovie.Unload();
		// Releases the text asset that LoadMoive loaded, after the player has dropped it.
		Resources.UnloadAsset(_movieTextAsset);

		if(null != _target && false == string.IsNullOrEmpty(_targetFunction))
		{
			_target.SendMessage(_targetFunction, gameObject);
			Hide();
		}

		Hide();
	}
	#endregion
}
