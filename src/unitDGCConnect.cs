/*
 * Dialog for linking the account: connect calls InitializeGPGS with this dialog's ID, and other
 * buttons toggle a guide panel or open the succession code dialog. While it is open, the Android
 * back button is bound to cancel.
 */
using System.Collections;
using UnityEngine;
using LitJson;
using Dorvaria.Japan;

public class unitDGCConnect : sslDialogUnit
{
	public GameObject	goGuide;

	public unitDGCConnect()
	{

	}
	public override void GotoTop()
	{
		base.GotoTop();
	}

	public override IEnumerator Initialize()
	{
		yield return base.StartCoroutine(base.Initialize());

		AndroidManager.I.SetBackButtonAction(new System.Action(MsgClickButtonCancel));

		yield return null;
	}

	public override IEnumerator Shutdown()
	{
		AndroidManager.I.RemoveBackButtonAction();

		yield return base.StartCoroutine(base.Shutdown());
	}

	/// <summary>
	/// Returns false when the stored login type is already GameCenter. In that case the connect
	/// button shows a notice instead of calling InitializeGPGS.
	/// </summary>
	public bool CheckGCConnection()
	{
		if (LocalDataManager.I.GetLoginType() == SSL.eLoginType.GameCenter)
		{
			return false;
		}
		return true;
	}

	public void MsgClickButtonConnect()
	{
		if (CheckGCConnection())
		{
			AndroidManager.I.InitializeGPGS(ID, SSL.eGCReceive.Connect);
		}
		else
		{
			sslDialogAgent dagent = sslProcess.I.Layer.GetDialogAgent();
			dagent.StartCoroutine(
				dagent.NoticeDialog(Localization.Get("PE0884"), Localization.Get("PE0451"),
					new System.Action(sslProcess.I.GetInput.SetClickAllowAll), Localization.Get("common8"), SSL.eNpcPopupT.NpcPopup_Tina));
		}
	}

	public void MsgClickButtonGuide()
	{
		if (!goGuide.activeSelf)
		{
			goGuide.SetActive(true);
		}
	}

	public void MsgClickButtonGuideClose()
	{
		if (goGuide.activeSelf)
		{
			goGuide.SetActive(false);
		}
	}

	public void MsgClickButtonSuccessionCode()
	{
		base.StartCoroutine(sslProcess.I.Layer.GetDialogAgent().Show(SSL.eDialogInst.DataSuccessionCode));
	}

	public void MsgClickButtonCancel()
	{
		Hide();
	}
}
