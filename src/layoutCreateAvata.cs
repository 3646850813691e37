/*
 * Runs the avatar-naming screen: it loads a background, shows a typed-out prompt, checks the
 * entered name and, once the player confirms, registers the account and logs in. InitializeSync
 * caches the input field's label, which MsgStateNext2, NetSend_Register and DmmRegister read
 * later. A Next press runs MsgStateNext, which validates the name and opens either an error notice
 * or a confirm dialog. Confirming calls NetSend_Register, whose success callback
 * Net_JoinMembership stores the account and calls Login. A separate chain, NetResponse_Register to
 * NetResponse_Levelup to SetKi, sends the player on to holy, family or main layout.
 */
using UnityEngine;
using System.Collections;
using Dorvaria.Japan;

public class layoutCreateAvata : sslLayoutUnit
{
	public GameObject obj_ButtonNext;
	public GameObject obj_InputAvataName;
	public GameObject obj_labelDescription;
	public GameObject obj_AvataNameImage;

	public string backGroundName = string.Empty;
	public UITexture backGround;

	private UILabel inputLabel;
	/// <summary>
	/// Set in Awake only when the Next button, name input and description objects are all assigned;
	/// Start does nothing more when it is false.
	/// </summary>
	private bool isValid = false;

	public override IEnumerator Initialize()
	{
		yield return StartCoroutine(base.Initialize());
		yield return StartCoroutine(InitializeSync());
		yield return null;
	}

	public override IEnumerator Shutdown()
	{
		yield return StartCoroutine(base.Shutdown());
	}

	public override void LayoutEnable()
	{
		sslProcess.I.Sound.Play_SoundBG(2);
		base.LayoutEnable();
	}

	public override void LayoutDisable()
	{
		base.LayoutDisable();
	}

	protected override void Awake()
	{
		base.Awake();

		if( obj_ButtonNext != null && obj_InputAvataName != null && obj_labelDescription != null ){
			isValid = true;
		}
	}

	protected override IEnumerator Start()
	{
		yield return StartCoroutine(base.Start());
		
		if( isValid == false ){
			yield break;
		}

		// Writes the prompt into the label and resets the typewriter on the same object so the new
		// text is typed out from the start.
		UILabel label = obj_labelDescription.gameObject.GetComponent<UILabel>();
		unitTypewriter writer = obj_labelDescription.gameObject.GetComponent<unitTypewriter>();
		if( label != null && writer != null ){
			label.text = Localization.Get("layoutCreateAvata0");
			writer.Reset();
		}
	}

	private IEnumerator InitializeSync()
	{
		yield return StartCoroutine(LoadBundle(SSL.ePathT.Tex2DBack , backGroundName));
		Material matBackground = GetBundleAsset<Material>(SSL.ePathT.Tex2DBack , backGroundName);
		if( matBackground != null && backGround != null ){
			backGround.material = matBackground;
			backGround.mainTexture = matBackground.mainTexture;
		}

		if( obj_InputAvataName != null ){
			UIInput input = obj_InputAvataName.GetComponent<UIInput>();
			if( input != null ){
				// Cached so validation and registration read what the player typed; while null,
				// MsgStateNext2 returns without checking anything.
				inputLabel = input.label;
			}
		}

		yield return null;
	}
	
	public void MsgStateNext( )
	{
		sslProcess.I.Sound.Play_Sound(100);
		MsgStateNext2();
	}

	void MsgStateNext2( )
	{
		if( inputLabel == null ){
			return;
		}

		// Only the first failing check sets the error. For example, "A" passes the empty check but
		// fails the 2 to 12 length check, so key layoutCreateAvata2 is shown. "Abc" passes both
		// checks and then goes to NetUtil.IsCheckNickName.
		string error = string.Empty;
		if( inputLabel.text == string.Empty )
		{
			error = Localization.Get("layoutCreateAvata1");
		}
		else if( inputLabel.text.Length < 2 || inputLabel.text.Length > 12 )
		{
			error = Localization.Get("layoutCreateAvata2");
		}
		else if( NetUtil.IsCheckNickName(inputLabel.text) == false )
		{
			error = Localization.Get("layoutCreateAvata3");
		}
		
		if( error != string.Empty )
		{
			// ClickAllow is the dialog's callback, so input comes back when the notice is closed.
			StartCoroutine(sslProcess.I.Layer.GetDialogAgent().NoticeDialog(error, Localization.Get("common0") , ClickAllow, Localization.Get("common21") , SSL.eNpcPopupT.NpcPopup_Mei));
		}
		else
		{
			error = string.Format( Localization.Get("layoutCreateAvata4") , inputLabel.text );
			// The confirm button sends the registration and the other button only restores input.
			StartCoroutine(sslProcess.I.Layer.GetDialogAgent().ConfirmDialog(error, Localization.Get("common0") , Localization.Get("common1") , NetSend_Register, ClickAllow, Localization.Get("common21") , SSL.eNpcPopupT.NpcPopup_Mei));
		}
	}

	public void ClickAllow()
	{
		sslProcess.I.GetInput.SetClickAllow(true , sslInputManager.KEY_EVENT);
	}

	public void NetSend_Register( )
	{
		string dmmID = DmmSdkManager.I.DMMAccountID;
		// Set before the request so that Net_JoinMembership takes its Samurai branch when the
		// response comes back.
		DB_Account.I.AccountType = DB_Account.ACCOUNT_TYPE.Samurai;

		RM.Register(dmmID , inputLabel.text).RequestSuccess(Net_JoinMembership);
	}

	public void DmmRegister( )
	{
		RM.Register(DmmSdkManager.I.DMMAccountID , inputLabel.text).RequestSuccess( Net_JoinMembership );
	}

	/// <summary>
	/// In the Samurai branch the response is cast to RM_Register, and its account type and ID are
	/// saved to the Android manager and to local data, with login type Guest. The guide flag is set
	/// in both cases before Login.
	/// </summary>
	public void Net_JoinMembership( RM_Base Base )
	{
		if( DB_Account.I.AccountType == DB_Account.ACCOUNT_TYPE.Samurai )
		{
			RM_Register rb = Base as RM_Register;
			AndroidManager.I.SetAccount((DB_Account.ACCOUNT_TYPE)rb.AccountType , rb.AccountID , null );
			LocalDataManager.I.SetLoginType( SSL.eLoginType.Guest );
			LocalDataManager.I.SetAccountType((DB_Account.ACCOUNT_TYPE)rb.AccountType);
			LocalDataManager.I.SetAccountID( rb.AccountID );
		}
		
		LocalDataManager.I.SetGuide();

		sslProcess.I.Login();
	}

	public void NetResponse_Register( RM_Base rb )
	{
		RM.LevelUp().RequestSuccess(NetResponse_Levelup);
	}

	public void NetResponse_Levelup(RM_Base rb )
	{
		RM.SetKi(RM_SetData.MODE.SET , DB_Character.O.GetTotalKi()).Request(
			( RM_Base _rb ) =>
		{
			if( _rb.Method.ResultCode == (int)ResultCodeT.Success )
			{
				// Runs the private overload only when SetKi returns the success result code.
				NetResponse_Register();
			}
		});
	}

	private void NetResponse_Register()
	{
		// During a waiting tutorial step, the tutorial receives WaitOK and the layout stays as it
		// is. Otherwise the first missing setup step decides the next screen: no holy on deck
		// leader 0 goes to CreateHoly, then no house goes to CreateFamily, else Main.
		if( sslProcess.I.enableTutorial && sslProcess.I.Tutorial.IsPlaying == true )
		{
			if( sslProcess.I.Tutorial.IsWaiting() == true )
			{
				StartCoroutine(sslProcess.I.Tutorial.WaitSend(Table.Enumerations.eTutWait.WaitOK));
			}
		}
		else
		{
			RO_Deck roDeck = RO_Deck.GetLeader( 0 );
			if( roDeck.GetHolyID() == Table.Enumerations.HolyID.None )
			{
				sslProcess.I.Layer.Change(SSL.eLayOutInst.CreateHoly , false );
			}
			else if( DB_Character.O.GetHouseID() == SSL.HouseID.None )
			{
				sslProcess.I.Layer.Change(SSL.eLayOutInst.CreateFamily, false );
			}else
			{
				sslProcess.I.Layer.Change(SSL.eLayOutInst.Main, false);
			}
		}

		sslProcess.I.GetInput.SetClickAllow(true , sslInputManager.KEY_EVENT);
	}

	/// <summary>
	/// Input is re-enabled first, and a waiting tutorial step receives WaitCancel instead of
	/// WaitOK.
	/// </summary>
	public void NetRecvFailed_Register()
	{
		sslProcess.I.GetInput.SetClickAllow(true , sslInputManager.KEY_EVENT);
		if( sslProcess.I.enableTutorial && sslProcess.I.Tutorial.IsPlaying == true )
		{
			if( sslProcess.I.Tutorial.IsWaiting() == true )
			{
				StartCoroutine(sslProcess.I.Tutorial.WaitSend(Table.Enumerations.eTutWait.WaitCancel));
			}
		}
	}
}
