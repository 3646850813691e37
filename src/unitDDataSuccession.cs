/*
 * Runs the account-merge dialog. It sends the entered nickname and password together with the
 * Google Play ID through RM.AccountMerge. On success it shows a notice whose OK path stores Google
 * login and account data locally, hides the calling dialog (found by the GUID from SetPrevDialog)
 * and this dialog, and then starts login. Cancel and the Android back button log out of Google
 * Play Games and close the dialog.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Dorvaria.Japan;

/// <summary>
/// 被引継
/// </summary>
public class unitDDataSuccession : sslDialogUnit
{
	#region PRIVATE_VARIABLES

	/// <summary>
	/// 入力.
	/// </summary>
	UIInput input_Nickname;

	/// <summary>
	/// 入力.
	/// </summary>
	UIInput input_Passward;

	/// <summary>
	/// guid.
	/// </summary>
	System.Guid _guid;

	#endregion

	#region OVERRIDE

	/// <summary>
	/// MoveTop
	/// </summary>
	public override void GotoTop()
	{
		base.GotoTop();
	}

	/// <summary>
	/// 初期化.
	/// </summary>
	public override IEnumerator Initialize()
	{
		yield return base.StartCoroutine(base.Initialize());

		// 入力ロックを解除.
		sslProcess.I.GetInput.SetClickAllow( true , sslInputManager.KEY_EVENTDIALOG );

		// 戻るボタン
		Dorvaria.Japan.AndroidManager.I.SetBackButtonAction(() => MsgClickButtonCancel());
		yield return null;
	}

	/// <summary>
	/// 終了.
	/// </summary>
	public override IEnumerator Shutdown()
	{
		// 戻るボタン
		Dorvaria.Japan.AndroidManager.I.RemoveBackButtonAction();
		yield return base.StartCoroutine(base.Shutdown());
	}

	protected override void Awake()
	{
		base.Awake();

		// These paths must match the prefab hierarchy. If a child is missing, FindChild returns
		// null and the GetComponent call throws.
		input_Nickname = base.transform.FindChild("dlg_Root/AnchorCenter/Center/Nickname/Input").GetComponent<UIInput>();
		input_Passward = base.transform.FindChild("dlg_Root/AnchorCenter/Center/Passward/Input").GetComponent<UIInput>();
	}

	#endregion

	#region PUBLIC_METHODS

	/// <summary>
	/// 呼び出し元のGUIDを指定.
	/// </summary>
	public void SetPrevDialog(System.Guid guid)
	{
		// Must be called before OK is reached, because OkCallBack looks up and hides the caller by
		// this GUID.
		_guid = guid;
	}

	/// <summary>
	/// OKボタンのコールバック.
	/// </summary>
	public void OkCallBack()
	{
		// The local login and account records are written before login starts, so
		// sslProcess.I.Login runs with the Google account settings in place.
		LocalDataManager.I.SetLoginType(SSL.eLoginType.GameCenter);
		LocalDataManager.I.SetAccountType(DB_Account.ACCOUNT_TYPE.Google);
		LocalDataManager.I.SetAccountID(AndroidManager.I.GooglePlayID);

		sslProcess.I.Layer.GetDialogAgent().Find(_guid).Hide();
		this.Hide();

		sslProcess.I.Login();
	}

	/// <summary>
	/// OKボタン押下時の挙動.
	/// </summary>
	public void MsgClickButtonOK()
	{
		string googleID = AndroidManager.I.GooglePlayID;
		// The fields are cleared right after the request is sent, not when it answers, so a failed
		// merge also leaves them empty.
		RM.AccountMerge(googleID, input_Nickname.value, input_Passward.value)
			.RequestSuccess(merge => {
				StartCoroutine(sslProcess.I.Layer.GetDialogAgent().NoticeDialog(Localization.Get("PE0858"),
					Localization.Get("PE0451"), OkCallBack, Localization.Get("PE0580"), SSL.eNpcPopupT.NpcPopup_Tina));
				
			});

		input_Nickname.value = string.Empty;
		input_Passward.value = string.Empty;
	}

	/// <summary>
	/// Cancelボタン押下時の挙動.
	/// </summary>
	public void MsgClickButtonCancel()
	{
		AndroidManager.I.LogoutGPGS();
		Hide();
	}
	#endregion
}
