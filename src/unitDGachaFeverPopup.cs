/*
 * Shows the gacha fever overlay. Initialize loads the matinee prefab named by matineeGachaFever as
 * a child of goRoot. ActiveFever waits for that load, then starts the effects, sound, vibration
 * and a countdown. The countdown updates the time label once per second and calls MsgClose when
 * the fever's end time passes.
 */
using Dorvaria.Japan;
using System;
using System.Collections;
using UnityEngine;

public class unitDGachaFeverPopup : sslDialogUnit
{
	public GameObject goRoot;
	public UISprite Background;

	bool _closeAvailable = false;
	DB_Gacha.Row _gachaData;

	public String matineeGachaFever;

	GameObject goGachaFever;
	matineeFeverGacha GachaFever;

	public unitDGachaFeverPopup()
	{
	}

	public override IEnumerator Initialize()
	{
		yield return base.StartCoroutine(base.Initialize());
		yield return base.StartCoroutine(InitializeSync());

		AndroidManager.I.SetBackButtonAction(new Action(MsgClose));
		yield return null;
	}

	public override IEnumerator Shutdown()
	{
		AndroidManager.I.RemoveBackButtonAction();
		yield return base.StartCoroutine(base.Shutdown());
	}

	public override void DialogEnable()
	{
		base.DialogEnable();
	}

	IEnumerator InitializeSync()
	{
		yield return base.StartCoroutine(LoadBundle(SSL.ePathT.Matinee, matineeGachaFever, true));

		GameObject go = GetBundleAsset<GameObject>(SSL.ePathT.Matinee, matineeGachaFever, true);
		goGachaFever = NGUITools.AddChild(goRoot, go);

		if (goGachaFever != null)
		{
			DialogEnable();
			GachaFever = goGachaFever.GetComponent<matineeFeverGacha>();
		}

		yield return null;
	}

	#region connnect

	void CloseAvailable()
	{
		_closeAvailable = true;
	}
	/// <summary>
	/// Polls once per frame until InitializeSync has set GachaFever, so this can be called before
	/// loading finishes.
	/// </summary>
	public IEnumerator ActiveFever( DB_Gacha.Row gachadata )
	{
		_gachaData = gachadata;

		bool IsFeverLoading = false;
		do
		{
			if ( GachaFever != null )
			{
				IsFeverLoading = true;
			}
		   else
		   {
				yield return new WaitForEndOfFrame();
			}
			
		} while (IsFeverLoading == false);

		// The close lock resets on each activation and lifts two seconds later; Invoke finds
		// CloseAvailable by its name. Until then MsgClose, including the back button, does
		// nothing.
		_closeAvailable = false;
		Invoke("CloseAvailable", 2.0f);

		GachaFever.FeverGachaActive();
		DialogEnable();

		StartCoroutine(FeverTimer());
		
		SetEffect();

		sslProcess.I.Sound.Play_Sound(CT_SpecificGlobalInfos.SOUND_KEY.GachaFever );
		Handheld.Vibrate();

		yield return null;
	}

	IEnumerator FeverTimer()
	{
		GachaFever.TimeCounter();

		// FeverTime is milliseconds since the Unix epoch and is shifted by UtcOffset milliseconds
		// before it is compared with ServerTime. A FeverTime of 0 skips the loop and goes straight
		// to MsgClose.
		DateTime Unix = new DateTime( 1970, 1, 1, 0, 0, 0 );
		DateTime dt = Unix.AddMilliseconds( _gachaData.FeverTime );

		while ( _gachaData.FeverTime != 0 )
		{
			DateTime tmps = dt.AddMilliseconds(DB_Result.I.UtcOffset);
			TimeSpan ts = tmps - DB_Result.I.ServerTime;

			//남은시간 0 , 종료
			if (ts.TotalSeconds <= 0)
			{
				break;
			}

			// Only the minutes and seconds components are shown, so 125 seconds left gives
			// "02:05".
			GachaFever.limitTime.text = String.Format("{0:00}:{1:00}", ts.Minutes, ts.Seconds);
			yield return new WaitForSeconds( 1.0f );
		}

		MsgClose();
		yield return null;
	}

	private void SetEffect()
	{
		for( int i = 0 ; i < _gachaData.Attribute.Fevereffects.Count ; i++ )
		{
			if( _gachaData.Attribute.Fevereffects[i].ID == (Int32)CT_SpecificGlobalInfos.DECK_PROPERTY.GachaDropRate )
			{
				string Effect = string.Format( Localization.Get("PE0759"), _gachaData.Attribute.Fevereffects[i].Value );
			}
			else if( _gachaData.Attribute.Fevereffects[i].ID == (Int32)CT_SpecificGlobalInfos.DECK_PROPERTY.GachaDisCount )
			{
				string Effect = string.Format( Localization.Get("PE0760"), _gachaData.Attribute.Fevereffects[i].Value );
			}
			else if( _gachaData.Attribute.Fevereffects[i].ID == (Int32)CT_SpecificGlobalInfos.DECK_PROPERTY.GachaDrawUp )
			{
			}
		}

		GachaFever.SetEffectPos();
	}

	public void MsgClose()
	{
		if (_closeAvailable == false)
		{
			return;
		}

		sslProcess.I.Sound.Play_Sound(CT_SpecificGlobalInfos.SOUND_KEY.UICancel );
		Hide();
	}

	#endregion

}
