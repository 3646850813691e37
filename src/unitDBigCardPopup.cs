/*
 * Shows one card's large image in a dialog. Setting or Setting_BasicInfo first clear any earlier
 * texture, then start a coroutine that downloads the card's PNG into a texture, creates the
 * big-card prefab under rootTransform and hands it that texture. Elemental and artifact items get
 * a notice dialog instead of an image. The canBeExit flag gates both close paths: it is cleared
 * while a card is being set up and set again by MsgCompleteTransform or when prefab setup fails.
 * ClearAndExit frees the texture, re-enables input and hides the dialog, while Shutdown releases
 * the created card object.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using Dorvaria.Japan;
using Table;

public class unitDBigCardPopup : sslDialogUnit
{
	#region Field
	[SerializeField]
	GameObject	rootTransform = null;
	[SerializeField]
	GameObject	prefCardBig = null;

	WWW			wwwLoader = null;
	Texture2D	texture = null;

	/// <summary>
	/// Seconds of accumulated frame time that DownloadBigCard waits before it stops polling the
	/// request.
	/// </summary>
	float		delayLimit = 5.0f;
	/// <summary>
	/// Localized error text from the last download. Empty means the image was loaded, and SetCard
	/// and SetCard_Basic test it right after the download finishes.
	/// </summary>
	string		strError = string.Empty;

	/// <summary>
	/// Guards MsgClickClose. It is false while a card is being set up, and true after
	/// MsgCompleteTransform or when the prefab or its ctrlCardBig could not be obtained.
	/// </summary>
	bool canBeExit = false;

	InventoryData bigCardInvenData = null;
	ctrlCardBig	bigCard = null;
	#endregion


	#region Public Dialog Method
	public	override void GotoTop()
	{
		base.GotoTop();
	}

	public	override IEnumerator Initialize()
	{
		base.Initialize();

		// The Android back button uses the same handler as the close button, so it is refused in
		// the same way while canBeExit is false.
		AndroidManager.I.SetBackButtonAction( MsgClickClose );
		yield return null;
	}

	public	override IEnumerator Shutdown()
	{
		if( null != bigCard )
		{
			// ClearData may have switched the root off, so it is turned back on before the card's
			// Release coroutine runs.
			rootTransform.SetActive(true);
			yield return StartCoroutine( bigCard.Release() );

			Destroy(bigCard.gameObject);
			bigCard = null;
		}

		AndroidManager.I.RemoveBackButtonAction();
		base.Shutdown();
	}
	#endregion


	#region Method
	protected	override void Awake()
	{
		base.Awake();

		if( (null == rootTransform) ||
			(null == prefCardBig) )
		{
			Debug.LogError( "BigCardPopup in not Valid" );
		}
	}

	protected	override void OnDestroy()
	{
		base.OnDestroy();

		ClearData();
	}

	IEnumerator DownloadBigCard( CT_CardInfos.Row cardR )
	{
		if (cardR == null)
			yield break;

		// The texture is created before the request. On failure it stays allocated until ClearData
		// destroys it. On success LoadImageIntoTexture replaces its size and contents with those
		// of the PNG.
		texture = new Texture2D(2048, 2048, TextureFormat.RGBA32, false);

		// For example, a BigImage of "abc" gives ResPatchURL followed by /Data/CardBig/abc.png.
		var imageUrl = string.Format("{0}/Data/CardBig/{1}.png", DB_App.I.ResPatchURL, cardR.BigImage);

		wwwLoader = new WWW(imageUrl);

		// Polls once per frame and stops when the request is done, reports an error, or the summed
		// deltaTime reaches delayLimit. At 60 fps that is about 300 frames.
		float delay = 0f;
		while(	!wwwLoader.isDone &&
				string.IsNullOrEmpty(wwwLoader.error) &&
				delay < delayLimit )
		{
			delay += Time.deltaTime;
			yield return null;
		}

		strError = string.Empty;

		// The checks run in this order. A request still unfinished when time ran out gets the
		// first message. A finished request with an error shows that error. The image is loaded
		// only when the request finished with no error inside the limit.
		if( !wwwLoader.isDone )
		{
			strError = Localization.Get( "unitDBigCardPopup0" );
		}
		else if( !string.IsNullOrEmpty( wwwLoader.error ) )
		{
			strError = string.Format( Localization.Get( "unitDBigCardPopup1" ), wwwLoader.error );
		}
		else if( delay >= delayLimit )
		{
			strError = Localization.Get( "unitDBigCardPopup2" );
		}
		else
		{
			wwwLoader.LoadImageIntoTexture( texture );
		}

		// The request is disposed on every path, so wwwLoader is non-null only while a download is
		// in progress.
		wwwLoader.Dispose();
		wwwLoader = null;
	}

	IEnumerator SetCard( InventoryData data )
	{
		if( null == data )
			yield break;

		bigCardInvenData = data;

		canBeExit = false;
		rootTransform.SetActive(true);

		// Elemental and artifact items skip the download. The notice's button calls ClearAndExit,
		// and canBeExit stays false.
		if( bigCardInvenData.GetItemType == Enumerations.ItemType.Elemental ||
			bigCardInvenData.GetItemType == Enumerations.ItemType.Artifact )
		{
			yield return StartCoroutine( sslProcess.I.Layer.GetDialogAgent()
											.NoticeDialog(	Localization.Get("unitDBigCardPopup3"),
															Localization.Get("common0"),
															ClearAndExit,
															Localization.Get("common8"), SSL.eNpcPopupT.NpcPopup_Kami ) );
			yield break;
		}

		// The Network lock covers the download. A separate Data lock then covers creating the
		// prefab and setting up the card.
		yield return StartCoroutine( sslProcess.I.Layer.GetDialogAgent()
											.LockDialog(SSL.eLoadingVis.Network, true) );

		yield return StartCoroutine( DownloadBigCard( data.GetCardInfo() ) );

		if( !string.IsNullOrEmpty( strError ) )
		{
			yield return StartCoroutine( sslProcess.I.Layer.GetDialogAgent()
											.NoticeDialog(	strError,
															Localization.Get("common0"), ClearAndExit,
															Localization.Get("common8"), SSL.eNpcPopupT.NpcPopup_Kami ) );
			sslProcess.I.Layer.GetDialogAgent()
				.UnLockDialog(SSL.eLoadingVis.Network);
			yield break;
		}

		sslProcess.I.Layer.GetDialogAgent()
								.UnLockDialog(SSL.eLoadingVis.Network);

		yield return StartCoroutine( sslProcess.I.Layer.GetDialogAgent()
											.LockDialog(SSL.eLoadingVis.Data, true) );

		GameObject	bigCardObject = AddChild( rootTransform, prefCardBig, true );
		if( null == bigCardObject )
		{
			sslProcess.I.Layer.GetDialogAgent()
								.UnLockDialog(SSL.eLoadingVis.Data);
			canBeExit = true;
			yield break;
		}

		bigCard = bigCardObject.GetComponent<ctrlCardBig>();
		if( null == bigCard )
		{
			sslProcess.I.Layer.GetDialogAgent()
								.UnLockDialog(SSL.eLoadingVis.Data);
			canBeExit = true;
			yield break;
		}

		// The card gets the downloaded texture, this game object and the method name
		// "ClearAndExit". This dialog still destroys the texture itself in ClearData.
		yield return StartCoroutine( bigCard.Setting( bigCardInvenData, texture, gameObject, "ClearAndExit" ) );

		rootTransform.SetActive(true);

		// Enabling the tween components on the root plays its entrance motion once the card is set
		// up.
		if( null != rootTransform )
		{
			TweenScale		ts = rootTransform.GetComponent<TweenScale>();
			TweenPosition	tp = rootTransform.GetComponent<TweenPosition>();
			TweenRotation	tr = rootTransform.GetComponent<TweenRotation>();

			if( null != ts ||
				null != tp ||
				null != tr )
			{
				ts.enabled = true;
				tp.enabled = true;
				tr.enabled = true;
			}
		}

		sslProcess.I.Layer.GetDialogAgent()
								.UnLockDialog(SSL.eLoadingVis.Data);
	}

	/// <summary>
	/// Follows the same steps as SetCard, but starts from the card table row for cardID, so no
	/// inventory item is needed. An ID with no row returns before anything is shown.
	/// </summary>
	IEnumerator SetCard_Basic( int cardID )
	{
		CT_CardInfos.Row cardInfosR = CT_CardInfos.I[ cardID ];
		if( null == cardInfosR )
			yield break;

		canBeExit = false;
		rootTransform.SetActive(true);

		if( cardInfosR.ItemType == Enumerations.ItemType.Elemental ||
			cardInfosR.ItemType == Enumerations.ItemType.Artifact )
		{
			yield return StartCoroutine( sslProcess.I.Layer.GetDialogAgent()
											.NoticeDialog(Localization.Get("unitDBigCardPopup3"),
															Localization.Get("common0"),
															ClearAndExit,
															Localization.Get("common8"), SSL.eNpcPopupT.NpcPopup_Kami ) );
			yield break;
		}

		yield return StartCoroutine( sslProcess.I.Layer.GetDialogAgent()
											.LockDialog(SSL.eLoadingVis.Network, true) );

		yield return StartCoroutine( DownloadBigCard( cardInfosR ) );

		if( !string.IsNullOrEmpty( strError ) )
		{
			yield return StartCoroutine( sslProcess.I.Layer.GetDialogAgent()
											.NoticeDialog(	strError,
															Localization.Get("common0"), ClearAndExit,
															Localization.Get("common8"), SSL.eNpcPopupT.NpcPopup_Kami ) );
			sslProcess.I.Layer.GetDialogAgent()
				.UnLockDialog(SSL.eLoadingVis.Network);
			yield break;
		}

		sslProcess.I.Layer.GetDialogAgent()
								.UnLockDialog(SSL.eLoadingVis.Network);

		yield return StartCoroutine( sslProcess.I.Layer.GetDialogAgent()
											.LockDialog(SSL.eLoadingVis.Data, true) );

		GameObject	bigCardObject = AddChild( rootTransform, prefCardBig, true );
		if( null == bigCardObject )
		{
			sslProcess.I.Layer.GetDialogAgent()
								.UnLockDialog(SSL.eLoadingVis.Data);
			canBeExit = true;
			yield break;
		}

		bigCard = bigCardObject.GetComponent<ctrlCardBig>();
		if( null == bigCard )
		{
			sslProcess.I.Layer.GetDialogAgent()
								.UnLockDialog(SSL.eLoadingVis.Data);
			canBeExit = true;
			yield break;
		}

		yield return StartCoroutine( bigCard.Setting_Basic( cardInfosR, texture, gameObject, "ClearAndExit" ) );

		rootTransform.SetActive(true);

		if( null != rootTransform )
		{
			TweenScale		ts = rootTransform.GetComponent<TweenScale>();
			TweenPosition	tp = rootTransform.GetComponent<TweenPosition>();
			TweenRotation	tr = rootTransform.GetComponent<TweenRotation>();

			if( null != ts ||
				null != tp ||
				null != tr )
			{
				ts.enabled = true;
				tp.enabled = true;
				tr.enabled = true;
			}
		}

		sslProcess.I.Layer.GetDialogAgent()
								.UnLockDialog(SSL.eLoadingVis.Data);
	}

	/// <summary>
	/// Runs before each new Setting call and on destroy, so repeated Setting calls do not leave
	/// earlier textures alive.
	/// </summary>
	void ClearData()
	{
		rootTransform.SetActive(false);

		if( null != texture )
		{
			Destroy( texture );
			texture = null;
		}
	}
	#endregion


	#region Message
	public void ClearAndExit()
	{
		ClearData();

		// Clicks are allowed again before the dialog is hidden.
		sslProcess.I.GetInput.SetClickAllowAll();
		manager.Hide( id );
	}

	public void Setting( InventoryData data )
	{
		ClearData();

		StartCoroutine( SetCard( data ) );
	}

	public void Setting_BasicInfo( int cardID )
	{
		ClearData();

		StartCoroutine( SetCard_Basic( cardID ) );
	}

	public void MsgCompleteTransform()
	{
		canBeExit = true;
	}

	public void MsgClickClose()
	{
		// The sound plays even when the close is refused because setup is still running.
		sslProcess.I.Sound.Play_Sound(101);

		if (canBeExit == false)
			return;

		ClearAndExit();
	}
	#endregion
}
