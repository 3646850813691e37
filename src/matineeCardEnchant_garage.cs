/*
 * Plays a card-enchant reveal. Awake puts cardImage's texture on the card, starts it on the
 * "AnimGetCardStop" clip, caches the tweens of the two enchantText objects and spawns the effects
 * hidden under pos. EnchantActive then shows them in timed stages: the card's start clip with the
 * stop clip queued behind it, effect 3 only when rank is true, and finally enchantText[0] zooming
 * and spinning in, then lifting while enchantText[1] slides in from the left. MoviePopup, started
 * first, yields one frame and ends.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using SSL;
using Mosframe;
using Mosframe.AssetBundle;

public class matineeCardEnchant_garage : MonoBehaviour {

	public GameObject		aniCard;
	public GameObject[]		enchantText = new GameObject[2];
	public GameObject[]		effect;
	public GameObject		pos;
	public GameObject       cardFrame;
        public Material         cardImage;
 	
	GameObject[]			instEffect = new GameObject[4];
	
	//cg
	public SSL.MOVIEDATA			movieData = new SSL.MOVIEDATA ();
    
	private Animation	            scriptAniCard;
	private TweenPosition	        twpEnchantText;
	private TweenScale	            twsEnchantText;
	private TweenRotation	        twrEnchantText;
	private TweenPosition	        twpSpeechText;
	
	private Vector3 strTextS = new Vector3(4.0f, 4.0f, 4.0f);
	private Vector3 midTextS = new Vector3(1.0f, 1.0f, 1.0f);
	private Vector3 endTextS = new Vector3(1.0f, 1.0f, 1.0f);
	private Vector3 strTextP = new Vector3(0.0f, 0.0f, -120.0f);
	private Vector3 midTextP = new Vector3(0.0f, 300.0f, -120.0f);
	private Vector3 strTextR = new Vector3(0.0f, 0.0f, -180.0f);
	private Vector3 endTextR = new Vector3(0.0f, 0.0f, 0.0f);
	
	/// <summary>
	/// When true, EnchantActive also shows effect 3 at 3.7 s.
	/// </summary>
	public bool		    rank = false;

	private Vector3 strSpeechTextP = new Vector3(-1170.0f, -305.0f, -120.0f);
	private Vector3 midSpeechTextP = new Vector3(0.0f, -305.0f, -120.0f);
	
	private void Awake(){
                if (aniCard != null && pos != null && enchantText.Length > 0 && effect.Length > 0) {
                        scriptAniCard                   = aniCard.GetComponent<Animation>();
						scriptAniCard.Play("AnimGetCardStop");
                        Renderer renderer = aniCard.GetComponent<Renderer>();
                        if (renderer != null) 
                                renderer.material.SetTexture ("_MainTex", cardImage.mainTexture);
                        
                        twpEnchantText                  = enchantText[0].GetComponent<TweenPosition>();
                        twsEnchantText                  = enchantText[0].GetComponent<TweenScale>();
                        twrEnchantText                  = enchantText[0].GetComponent<TweenRotation>();                       
                        twpSpeechText  			= enchantText[1].GetComponent<TweenPosition>();
                                            // EnchantActive uses indices 0 to 3 and instEffect has
                                            // four slots, so effect is expected to hold exactly
                                            // four entries; the two texts are hidden on the loop's
                                            // first two passes.
                                            for(int i = 0 ; i < effect.Length ; i++)
                        {
                             instEffect[i] = NGUITools.AddChild(pos,effect[i]);
                             instEffect[i].SetActive(false);
                             if(i < 2)
                                enchantText[i].SetActive(false);
                        }
                        
                        
                        
                }
				// The card stays hidden until 2.0 s into EnchantActive and the frame until 2.8 s.
				cardFrame.SetActive(false);
				aniCard.SetActive(false);
                
        }
 
	
	public IEnumerator EnchantActive(){
        
		instEffect[2].SetActive(true);
		StartCoroutine("MoviePopup");
		
		// Timeline: 2.0 s card and effect 0, 2.8 s effect 1 and frame, 3.7 s effect 3 if rank, 4.3
		// s texts zoom in, 6.3 s texts move.
		yield return new WaitForSeconds(2.0f);
        cardFrame.SetActive(false);
        aniCard.SetActive(true);
        instEffect[0].SetActive(true);                  
        
		scriptAniCard.Play("AnimGetCardStart");
		// PlayQueued starts the stop clip once the start clip finishes.
		scriptAniCard.PlayQueued("AnimGetCardStop");
        
		yield return new WaitForSeconds(0.8f); 
         
		instEffect[1].SetActive(true);
		cardFrame.SetActive(true);
        
		yield return new WaitForSeconds(0.9f);
        
         if (rank)
        {
            instEffect[3].SetActive(true);
         }
        
		yield return new WaitForSeconds(0.6f);
        
		enchantText[0].SetActive(true);
		enchantText[1].SetActive(true);
		twsEnchantText.from		= strTextS;
		twsEnchantText.to		= midTextS;
		twsEnchantText.enabled	= true;
        twsEnchantText.ResetToBeginning();
		twrEnchantText.from		= strTextR;
		twrEnchantText.to		= endTextR;
		twrEnchantText.enabled	= true;
        twrEnchantText.ResetToBeginning();
        
		yield return new WaitForSeconds(2.0f);
        
		// midTextS and endTextS are both 1, so this stage holds the scale at 1 while
		// enchantText[0] rises from y 0 to 300.
		twsEnchantText.from		= midTextS;
		twsEnchantText.to		= endTextS;
		twsEnchantText.enabled	= true;
        twsEnchantText.ResetToBeginning();
		twpEnchantText.from		= strTextP;
		twpEnchantText.to		= midTextP;
		twpEnchantText.enabled	= true;
        twpEnchantText.ResetToBeginning();
		// The speech text slides from x -1170 to 0 at y -305.
		twpSpeechText.from		= strSpeechTextP;
		twpSpeechText.to		= midSpeechTextP;
		twpSpeechText.enabled	= true;
        twpSpeechText.ResetToBeginning();
        
	}
	
	//cg
	public IEnumerator MoviePopup()
	{
		yield return null;
	}
}
