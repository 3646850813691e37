/*
 * Shows a card-acquisition effect dialog. Setting stores a caller object and a message name, then
 * starts a coroutine that plays a sound and slides three tweened objects across the screen. The
 * close handler sends that message to the caller before hiding, so Setting has to run before it.
 * Initialize registers the close handler as the Android back action, and Shutdown removes it.
 */
using UnityEngine;
using System.Collections;

using Dorvaria;
using Dorvaria.Japan;
using Mosframe;

public class unitDGachaPopup : sslDialogUnit
{
	public GameObject	GetCardText0;
	public GameObject	GetCardText1;
	public GameObject	GetCardBlade;
	
	GameObject			_caller;
	string				_func;
	
	public override void GotoTop() { base.GotoTop(); }
	
	public override IEnumerator Initialize()
	{
		yield return StartCoroutine(base.Initialize());
		
		AndroidManager.I.SetBackButtonAction(MsgClickClose);

		yield return null;
	}
	
	public override IEnumerator Shutdown()
	{	
		AndroidManager.I.RemoveBackButtonAction();
		
		yield return StartCoroutine(base.Shutdown());
	}
	
	protected override void Awake()
	{
		base.Awake();
		
		// Only logs when an inspector reference is unassigned; nothing else depends on this check.
		if(GetCardText0 != null && GetCardText1 != null && GetCardBlade != null)
		{
			
		}
		else
		{
			Debug.LogError("unitDGachaPopup in not Valid");
		}			
	}
	
	IEnumerator GetCardFixed()
	{
		sslProcess.I.Sound.Play_Sound(207);
		
		TweenPosition twCardText0 = GetCardText0.GetComponent<TweenPosition>();
		if(null != twCardText0)
		{
			// Each tween gets fixed from/to points and then ResetToBeginning, so it replays from
			// the start on every call. The first text and the blade cross the screen right to
			// left, and the second text slides in from the left.
			twCardText0.from  = new Vector3(930f, 180f, -450f);
			twCardText0.to    = new Vector3(-930f, 180f, -450f);
			twCardText0.enabled = true;
			twCardText0.ResetToBeginning();
		}
		
		TweenPosition twCardText1 = GetCardText1.GetComponent<TweenPosition>();
		if(null != twCardText1)
		{
			twCardText1.from  = new Vector3(-780f, 284f, -30f);
			twCardText1.to    = new Vector3(-71f,  284f, -30f);
			twCardText1.enabled = true;
			twCardText1.ResetToBeginning();
		}
		
		TweenPosition twCardBlade = GetCardBlade.GetComponent<TweenPosition>();
		if(null != twCardBlade)
		{
			twCardBlade.from  = new Vector3(1518f, 177f, -440f);
			twCardBlade.to    = new Vector3(-1518f, 177f, -440f);
			twCardBlade.enabled = true;
			twCardBlade.ResetToBeginning();
		}
		
		yield return new WaitForSeconds(2f);
	}
	
	public void Setting(GameObject caller, string func)
	{
		_caller = caller;
		_func = func;
		
		StartCoroutine(GetCardFixed());
	}

	public void MsgClickClose()
	{
		_caller.SendMessage(_func);
		
		Hide();
	}
}
