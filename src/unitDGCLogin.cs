/*
 * Login dialog whose two buttons both lock the dialog layer with a waiting view and call
 * InitializeGPGS with this dialog's ID; they differ only in the Login or Succession mode passed.
 * Cancel hides the dialog and re-enables key-event clicks.
 */
using System.Collections;
using UnityEngine;
using LitJson;
using Dorvaria.Japan;

public class unitDGCLogin : sslDialogUnit
{
	public unitDGCLogin()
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

	public void MsgClickButtonLogin()
	{
		base.StartCoroutine(sslProcess.I.Layer.GetDialogAgent().LockDialog(SSL.eLoadingVis.DataWait));
		AndroidManager.I.InitializeGPGS(ID, SSL.eGCReceive.Login);
	}

	public void MsgClickButtonSuccession()
	{
		base.StartCoroutine(sslProcess.I.Layer.GetDialogAgent().LockDialog(SSL.eLoadingVis.DataWait));

		AndroidManager.I.InitializeGPGS(ID, SSL.eGCReceive.Succession);
	}

	public void MsgClickButtonCancel()
	{
		Hide();
		sslProcess.I.GetInput.SetClickAllow(true, sslInputManager.KEY_EVENT);
	}
}
