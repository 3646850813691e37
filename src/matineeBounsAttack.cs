/*
 * Plays a short battle banner. BattleNotice shows the letterbox and attack text that Awake hid,
 * slides two letterbox bars and two ribbons into place, and starts the text sweep 0.3 s later.
 * After 1.9 s more it sends targetFunc to target with caller as the argument, hides both objects
 * again and schedules this object's destruction.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class matineeBounsAttack : MonoBehaviour
{
	public GameObject	AttackText;
	public GameObject	LetterBox;
	public TweenPosition	letterboxHTPos;
	public TweenPosition	letterboxITPos;
	public TweenPosition	AttackTextTPos;
	public TweenPosition	ribbonHTPos;
	public TweenPosition	ribbonITPos;
	
	TweenScale				twsEffectFlamePost = null;
	
	void Awake()
	{
		LetterBox.SetActive(false);
		AttackText.SetActive(false);
	}
	
	public IEnumerator BattleNotice(GameObject target,GameObject caller,string targetFunc)
	{
		LetterBox.SetActive(true);
		AttackText.SetActive(true);
		
		if(letterboxHTPos != null)
		{
			letterboxHTPos.from = new Vector3(0.0f,470.0f,20.0f);
			letterboxHTPos.to = new Vector3(0.0f,256.0f,20.0f);
			letterboxHTPos.enabled = true;
			// Setting from/to and then calling ResetToBeginning restarts the tween at the new
			// start point, so a tween that has already run plays again.
			letterboxHTPos.ResetToBeginning();
		}
		if(letterboxITPos != null)
		{
			letterboxITPos.from = new Vector3(0.0f,-470.0f,20.0f);
			letterboxITPos.to = new Vector3(0.0f,-256.0f,20.0f);
			letterboxITPos.enabled = true;
			letterboxITPos.ResetToBeginning();
		}
		
		if(ribbonHTPos != null)
		{
			ribbonHTPos.from = new Vector3(1330.0f, -160.0f, -100.0f);
			ribbonHTPos.to = new Vector3(-1330.0f, -160.0f, -100.0f);
			ribbonHTPos.enabled = true;
			ribbonHTPos.ResetToBeginning();
		}
		
		if(ribbonITPos != null)
		{
			ribbonITPos.from = new Vector3(1330.0f, 145f, -100.0f);
			ribbonITPos.to = new Vector3(-1330.0f, 145f, -100.0f);
			ribbonITPos.enabled = true;
			ribbonITPos.ResetToBeginning();
		}
		yield return new WaitForSeconds(0.3f);
		
		if(AttackTextTPos != null)
		{
			AttackTextTPos.from = new Vector3(-1090.0f,-10.0f,35.0f);
			AttackTextTPos.to = new Vector3(1090.0f,-10.0f,35.0f);
			AttackTextTPos.enabled = true;
			AttackTextTPos.ResetToBeginning();
		}
		
		// Together the two waits hold the finished banner for 1.9 s after the text sweep starts.
		yield return new WaitForSeconds(1.7f);
		
		yield return new WaitForSeconds(0.2f);
		
		
		// The callback is skipped when target is null or targetFunc is null or empty, but the
		// banner is still hidden and destroyed.
		if((target != null) && (string.IsNullOrEmpty(targetFunc) != true))
		{	target.SendMessage(targetFunc, caller);		}
		
		LetterBox.SetActive(false);
		AttackText.SetActive(false);
		
		Destroy(gameObject,5.0f);
	}
}
