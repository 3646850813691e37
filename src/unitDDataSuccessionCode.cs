/*
 * Sets the data-transfer password. It shows the user's nickname, filters typed password characters
 * to an allowed set, and enables the re-entry field only once a password exists. On OK it checks
 * the length and the match before calling RM.SetAccount. Reset asks for confirmation and then runs
 * Logout, which unregisters the account, clears local data and preferences, returns to login, logs
 * out of Google Play Games and invokes the callback given to SetCallback. ClickAllow releases the
 * event-dialog input lock on the error and cancel paths.
 */
using UnityEngine;
using System.Collections;
using System.Text.RegularExpressions;
using System.Text;
using Dorvaria.Japan;

/// <summary>
/// 引継コード
/// </summary>
public class unitDDataSuccessionCode : sslDialogUnit
{
	#region PRIVATE_VARIABLES

	/// <summary>
	/// ユーザ名.
	/// </summary>
	UILabel lbl_Nickname;

	/// <summary>
	/// パスワード入力.
	/// </summary>
	UIInput input_Passward;

	/// <summary>
	/// パスワード再入力.
	/// </summary>
	UIInput input_ReEnter;

	/// <summary>
	/// ログアウト後のコールバック.
	/// </summary>
	System.Action _callBack;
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
		yield return StartCoroutine(InitializeSync());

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
		lbl_Nickname = base.transform.FindChild("dlg_Root/AnchorCenter/Center/lbl_Nickname").GetComponent<UILabel>();
		input_Passward = base.transform.FindChild("dlg_Root/AnchorCenter/Center/Passward/Input").GetComponent<UIInput>();
		input_ReEnter = base.transform.FindChild("dlg_Root/AnchorCenter/Center/ReEnter/Input").GetComponent<UIInput>();

		// The re-entry field stays disabled until CheckPassward sees a nonempty password.
		input_ReEnter.enabled = false;

	}
	#endregion

	#region PUBLIC_METHODS

	/// <summary>
	/// 初期化.
	/// </summary>
	IEnumerator InitializeSync()
	{
		// If DB_User.O is null, the nickname label keeps its prefab text.
		var account = DB_User.O;
		if (account != null)
		{
			lbl_Nickname.text = account.NickName;
		}
		yield return null;
	}

	/// <summary>
	/// Logout.
	/// </summary>
	public void Logout()
	{
		// Everything below runs only inside the success callback of the unregister request.
		RM.Unregister().RequestSuccess(logout => {

			sslProcess.I.Sound.Stop_SoundBG();

			LocalDataManager.I.RemoveAllLocalData();
			//保存データの削除
			sslConfigPref.BatchReset();

			//ゲームの再起動
			NetworkManager.I.GotoLogin();

			//GPGSログアウト
			AndroidManager.I.LogoutGPGS();

			// The caller's callback runs after the return to login and the Google Play Games
			// logout, and just before this dialog hides.
			if (_callBack != null)
			{
				_callBack();
			}

			Hide();
		});
	}

	/// <summary>
	/// PW入力制限.
	/// </summary>
	public void CheckPassward()
	{
		// 無入力時はReInput入力を無効に.
		if (input_Passward.value.Length > 0)
			input_ReEnter.enabled = true;
		else
			input_ReEnter.enabled = false;

		// PWは半角英数字・数字のみ.
		System.Text.StringBuilder sb = new StringBuilder();
		// Each character is tested on its own against digits, ASCII letters and !@#$%^&*(); any
		// other character is dropped. For example, "ab-c1" becomes "abc1".
		foreach (char c in input_Passward.value)
		{
			if (Regex.IsMatch(c.ToString(), @"[0-9a-zA-Z!@#\$%\^&\*\(\)]"))
			{
				sb.Append(c);
			}
		}
		input_Passward.value = sb.ToString();
	}

	/// <summary>
	/// ログアウト後の挙動設定.
	/// </summary>
	/// <param name="callBack">コールバック.</param>
	public void SetCallback(System.Action callBack)
	{
		_callBack = callBack;
	}
	#region BUTTON_EVENTS

	/// <summary>
	/// OKボタン押下時の挙動.
	/// </summary>
	public void MsgClickButtonOK()
	{

		// The pattern is not anchored, so it passes when the value contains any run of six allowed
		// characters. For example, "abc12" fails and "abc123" passes.
		int matchLength = 6;
		//6文字以上ない場合の処理.
		if (!Regex.IsMatch(input_Passward.value, @"[0-9a-zA-Z!@#\$%\^&\*\(\)]{" + matchLength + "}"))
		{
			// On failure, both fields are cleared so the user must enter both again.
			StartCoroutine(sslProcess.I.Layer.GetDialogAgent().NoticeDialog(Localization.Get("PE0843"),
				Localization.Get("common0"), ClickAllow, Localization.Get("PE0834"), SSL.eNpcPopupT.NpcPopup_Tina));
			input_Passward.value = string.Empty;
			input_ReEnter.value = string.Empty;
			return;
		}

		//入力値と確認値が相違事のチェック.
		if (!input_Passward.value.Equals(input_ReEnter.value))
		{
			// A mismatch shows its own notice and clears both fields, like the length failure.
			StartCoroutine(sslProcess.I.Layer.GetDialogAgent().NoticeDialog(Localization.Get("PE0845"),
				Localization.Get("common0"), ClickAllow, Localization.Get("PE0834"), SSL.eNpcPopupT.NpcPopup_Tina));
			input_Passward.value = string.Empty;
			input_ReEnter.value = string.Empty;
			return;
		}

		//現在は機器毎にパスワード設定ができるようなのでnull
		RM.SetAccount(null, input_Passward.value)
			.RequestSuccess(set =>
			{
				//入力ロックを解除.
				ClickAllow();

				// After a successful set, the input lock is released and a notice is shown. Hide
				// is its close callback, so the dialog closes when the notice is dismissed.
				StartCoroutine(sslProcess.I.Layer.GetDialogAgent().NoticeDialog(Localization.Get("PE0844"),
				Localization.Get("common0"), Hide, Localization.Get("PE0834"), SSL.eNpcPopupT.NpcPopup_Tina));
			});
	}

	/// <summary>
	/// Cancelボタン押下時の挙動.
	/// </summary>
	public void MsgClickButtonCancel()
	{
		//入力ロックを解除.
		sslProcess.I.GetInput.SetClickAllow(true, sslInputManager.KEY_EVENTDIALOG);
		// Releases the lock that the notice paths would otherwise release through ClickAllow, then
		// closes without saving.
		Hide();
	}


	/// <summary>
	/// 引継コードリセットボタン.
	/// </summary>
	public void MsgClickButtonReset()
	{

		// Confirming runs Logout and declining runs ClickAllow.
		StartCoroutine(sslProcess.I.Layer.GetDialogAgent().ConfirmDialog(Localization.Get("PE0851"),
			Localization.Get("common0"), Localization.Get("common1"), Logout, ClickAllow, Localization.Get("PE0840"),
			SSL.eNpcPopupT.NpcPopup_Tina,false));
	}

	/// <summary>
	/// 入力ロックを解除. (キャンセルボタンなどからのコールバック)
	/// </summary>
	public void ClickAllow()
	{
		sslProcess.I.GetInput.SetClickAllow(true, sslInputManager.KEY_EVENTDIALOG);
	}
	#endregion

	#endregion
}
