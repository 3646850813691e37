/*
 * Unfolds and folds six ribbons by tweening only their y scale. Awake caches each ribbon's
 * TweenScale. EffectRibbonActive grows the ribbons from flat (y = 0) to their full uniform scale
 * one after another, 0.1 s apart. EffectRibbonPasive shrinks them back in the same 0 to 5 order.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Slide ribbon effect.
/// </summary>
public class scEffect_SlideRibbon : MonoBehaviour {

	public GameObject[] ribbon ;
	/// <summary>
	/// Fixed at six slots. `ribbon` must not hold more than six entries for Awake, and needs at
	/// least six for the coroutines.
	/// </summary>
	private TweenScale[] twsRibbon = new TweenScale[6];
	
	/// <summary>
	/// x and z hold each ribbon's own size and never change; only y runs from 0 to that size, for
	/// example from 0 to 1.3 for ribbon 0.
	/// </summary>
	private Vector3 strRibbon0 = new Vector3( 1.3f, 0, 1.3f);
	private Vector3 endRibbon0 = new Vector3( 1.3f, 1.3f, 1.3f);
	
	private Vector3 strRibbon1 = new Vector3( 1, 0, 1);
	private Vector3 endRibbon1 = new Vector3( 1, 1, 1);
	
	/// <summary>
	/// Shared by ribbons 2 and 5, which use the same 0.7 size.
	/// </summary>
	private Vector3 strRibbon2_5 = new Vector3( 0.7f, 0, 0.7f);
	private Vector3 endRibbon2_5 = new Vector3( 0.7f, 0.7f, 0.7f);
	
	private Vector3 strRibbon3 = new Vector3( 0.97f, 0, 0.97f);
	private Vector3 endRibbon3 = new Vector3( 0.97f, 0.97f, 0.97f);
	
	private Vector3 strRibbon4 = new Vector3( 0.6f, 0, 0.6f);
	private Vector3 endRibbon4 = new Vector3( 0.6f, 0.6f, 0.6f);
	
	void  Awake (){
		if(ribbon != null){
			for(int i = 0; i < ribbon.Length ; i++){
				twsRibbon[i] = ribbon[i].GetComponent<TweenScale>() ;
			}
		}
	}
	public  IEnumerator EffectRibbonActive()
	{
		// Ribbon 5 starts 0.5 s after ribbon 0, and the coroutine ends as soon as ribbon 5's tween
		// is launched.
		twsRibbon[0].from = strRibbon0 ;
		twsRibbon[0].to = endRibbon0 ;
		twsRibbon[0].enabled = true ;
		twsRibbon[0].ResetToBeginning() ;
		yield return new WaitForSeconds (0.1f) ;
		
		twsRibbon[1].from = strRibbon1 ;
		twsRibbon[1].to = endRibbon1 ;
		twsRibbon[1].enabled = true ;
		twsRibbon[1].ResetToBeginning() ;
		yield return new WaitForSeconds (0.1f) ;
		
		twsRibbon[2].from = strRibbon2_5 ;
		twsRibbon[2].to = endRibbon2_5 ;
		twsRibbon[2].enabled = true ;
		twsRibbon[2].ResetToBeginning() ;
		yield return new WaitForSeconds (0.1f) ;
		
		twsRibbon[3].from = strRibbon3 ;
		twsRibbon[3].to = endRibbon3 ;
		twsRibbon[3].enabled = true ;
		twsRibbon[3].ResetToBeginning() ;
		yield return new WaitForSeconds (0.1f) ;
		
		twsRibbon[4].from = strRibbon4 ;
		twsRibbon[4].to = endRibbon4 ;
		twsRibbon[4].enabled = true ;
		twsRibbon[4].ResetToBeginning() ;
		yield return new WaitForSeconds (0.1f) ;
		
		twsRibbon[5].from = strRibbon2_5 ;
		twsRibbon[5].to = endRibbon2_5 ;
		twsRibbon[5].enabled = true ;
		twsRibbon[5].ResetToBeginning() ;
	}
	
	public  IEnumerator EffectRibbonPasive()
	{
		// Folds in the same order as unfolding, starting with ribbon 0, rather than in reverse.
		twsRibbon[0].from = endRibbon0 ;
		twsRibbon[0].to = strRibbon0 ;
		twsRibbon[0].enabled = true ;
		twsRibbon[0].ResetToBeginning() ;
		yield return new WaitForSeconds (0.1f) ;
		
		twsRibbon[1].from = endRibbon1 ;
		twsRibbon[1].to = strRibbon1 ;
		twsRibbon[1].enabled = true ;
		twsRibbon[1].ResetToBeginning() ;
		yield return new WaitForSeconds (0.1f) ;
		
		twsRibbon[2].from = endRibbon2_5 ;
		twsRibbon[2].to = strRibbon2_5 ;
		twsRibbon[2].enabled = true ;
		twsRibbon[2].ResetToBeginning() ;
		yield return new WaitForSeconds (0.1f) ;
		
		twsRibbon[3].from = endRibbon3 ;
		twsRibbon[3].to = strRibbon3 ;
		twsRibbon[3].enabled = true ;
		twsRibbon[3].ResetToBeginning() ;
		yield return new WaitForSeconds (0.1f) ;
		
		twsRibbon[4].from = endRibbon4 ;
		twsRibbon[4].to = strRibbon4 ;
		twsRibbon[4].enabled = true ;
		twsRibbon[4].ResetToBeginning() ;
		yield return new WaitForSeconds (0.1f) ;
		
		twsRibbon[5].from = endRibbon2_5 ;
		twsRibbon[5].to = strRibbon2_5 ;
		twsRibbon[5].enabled = true ;
		twsRibbon[5].ResetToBeginning() ;
	}
}
