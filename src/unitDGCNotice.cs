/*
 * Notice dialog that runs an action supplied by the caller. SetCallback stores it, and the login
 * button calls it and hides the dialog, doing nothing if no action was set. Cancel hides the
 * dialog and re-enables all clicks.
 */
using System.Collections;
using System;
using UnityEngine;
using Dorvaria.Japan;

public class unitDGCNotice : sslDialogUnit
{
	Action _actionLogin = null;

	public unitDGCNotice()
	{

	}
	public override void GotoTop()
	{
		base.GotoTop();
	}

	public override IEnumerator Initialize()
	{
		yield return base.StartCoroutine(base.Initialize());

		AndroidManager.I.SetBackButtonAction(new Action(MsgClickButtonCancel));

		yield return null;
	}

	public override IEnumerator Shutdown()
	{
		AndroidManager.I.RemoveBackButtonAction();

		yield return base.StartCoroutine(base.Shutdown());
	}

	public void SetCallback(Action actionLogin)
	{
		_actionLogin = actionLogin;
	}

	public void MsgClickButtonLogin()
	{
		if ( _actionLogin != null )
		{
			_actionLogin();
			Hide();
		}
	}

	public void MsgClickButtonCancel()
	{
		Hide();
		sslProcess.I.GetInput.SetClickAllowAll();
	}
}
