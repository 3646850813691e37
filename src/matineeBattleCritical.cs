/*
 * Shows a critical-hit banner: Awake caches the tweens and animation and hides both texts, and
 * CriticalActive pops textCri up from y 0 to 154 while scaling it from 0 to 1, then after 0.5 s
 * swaps it for textAnimCri playing "action", hiding that 1 s later.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using SSL;
using Mosframe;
using Mosframe.AssetBundle;

public class matineeBattleCritical : MonoBehaviour {

	public GameObject	textCri;
	public GameObject	textAnimCri;
	public UILabel		numDamage;
	public GameObject 	effect;
	public GameObject 	pos;

	private TweenPosition	twpTextCri;
	private TweenScale		twsTextCri;
	private Animation		AnimCriBoomText;
	private GameObject		instEffect;
	
	private Vector3	strPos		= new Vector3(-17.0f, 0.0f, 0.0f);
	private Vector3	endPos		= new Vector3(-17.0f, 154.0f, 0.0f);
	private Vector3	strScale	= new Vector3(0.0f, 0.0f, 0.0f);
	private Vector3	endScale	= new Vector3(1.0f, 1.0f, 1.0f);


	private void Awake(){
		// The lookups and hiding run only when both text objects are set.
		if(textCri != null && textAnimCri != null)
		{
			twpTextCri 		= textCri.GetComponent<TweenPosition>();
			twsTextCri 		= textCri.GetComponent<TweenScale>();
			AnimCriBoomText 	= textAnimCri.GetComponent<Animation>();
			textCri.SetActive(false);
			textAnimCri.SetActive(false);
		}
	}

	public IEnumerator CriticalActive(){
		
		textCri.SetActive(true);
		twpTextCri.from		= strPos;
		twpTextCri.to		= endPos;
		twpTextCri.enabled	= true;
		twpTextCri.ResetToBeginning();
		twsTextCri.from		= strScale;
		twsTextCri.to		= endScale;
		twsTextCri.enabled	= true;
		twsTextCri.ResetToBeginning();

		if(effect != null) {
			instEffect = NGUITools.AddChild(pos , effect);
			// Each spawned effect destroys itself after 2 s; instEffect keeps only the latest one.
			Destroy(instEffect,2.0f);
		}
		
		yield return new WaitForSeconds(0.5f);
		
		textCri.SetActive(false);
		textAnimCri.SetActive(true);
		AnimCriBoomText.Play("action");
		AnimCriBoomText.gameObject.SetActive(true);
		
		yield return new WaitForSeconds(1.0f);

		AnimCriBoomText.gameObject.SetActive(false);
	}
}
