/*
 * Shows a simple message dialog. Setting activates the object, stores the text and an optional
 * callback, and enables the dialog; OnCloseClick runs the callback, if set, before hiding.
 */
using UnityEngine;
using System.Collections;

public class unitDSystem : sslDialogUnit
{
	private System.Action return_Function;
	
	[SerializeField]
	private UILabel lblMessage;

	public override void GotoTop()
	{
		base.GotoTop();
	}

	public override System.Collections.IEnumerator Initialize()
	{
		yield return StartCoroutine( base.Initialize() );
		yield return null;
	}

	public override System.Collections.IEnumerator Shutdown()
	{
		yield return StartCoroutine( base.Shutdown() );
	}

	public IEnumerator Setting( System.Action returnFunc, string message )
	{
		gameObject.SetActive( true );

		return_Function = returnFunc;
		lblMessage.text = message;
		DialogEnable();

		yield return null;
	}

	public void OnCloseClick()
	{
		if ( return_Function != null )
			return_Function();

		Hide();
	}

}
