/*
 * Plays a card-evolution reveal in two chained coroutines. Awake caches the card and camera
 * animations and the tweens on evolutionText[0] and [1], spawns the effects hidden under pos and
 * puts cardImage[0] on the card. Sequence0 shows the effects and card, plays the camera and card
 * start clips with their stop clips queued, swaps to cardImage[1] through ChangeCard and then
 * starts Sequence1. Sequence1 flies, spins, lifts and shrinks evolutionText[0] and slides
 * evolutionText[1] in.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using SSL;
using Mosframe;
using Mosframe.AssetBundle;


public class matineeCardEvolution_garage : MonoBehaviour {

	public GameObject		aniCard;
	public GameObject[]		evolutionText;
	public GameObject[]		effect;
	public GameObject		pos;
	public GameObject		aniCamera;
        public Material[]               cardImage;

	private Animation		                scAniCard;
	private Animation		                scAniCamera;
	private TweenPosition	                twpText;
	private TweenRotation	                twrText;
	private TweenScale		                twsText;
	private TweenPosition	                twpSpeechText;
	private GameObject[]					instEffect = new GameObject[4];
	
	private Vector3 strTextP = new Vector3(0.0f, 0.0f, -960.0f);
	private Vector3 midTextP = new Vector3(0.0f, 20.0f, -150.0f);
	private Vector3 endTextP = new Vector3(0.0f, 260.0f, -150.0f);
	private Vector3 strTextR = new Vector3(0.0f, 0.0f, -180.0f);
	private Vector3 endTextR = new Vector3(0.0f, 0.0f, 0.0f);
	private Vector3 strTextS = new Vector3(1.0f, 1.0f, 1.0f);
	private Vector3 endTextS = new Vector3(0.8f, 0.8f, 0.8f);

    private Vector3 strSpeechTextP = new Vector3(-1150.0f, -265.0f, -150.0f);
	private Vector3 midSpeechTextP = new Vector3(0.0f, -265.0f, -150.0f);


	//cg
	public SSL.MOVIEDATA			movieData = new SSL.MOVIEDATA ();

	private void Awake(){
		if(aniCard != null && aniCamera != null && evolutionText.Length > 0)
		{
			scAniCard 	= aniCard.GetComponent<Animation>();
			scAniCamera 	= aniCamera.GetComponent<Animation>();
			twpText		= evolutionText[0].GetComponent<TweenPosition>();
			twrText		= evolutionText[0].GetComponent<TweenRotation>();
			twsText		= evolutionText[0].GetComponent<TweenScale>();
			twpSpeechText   = evolutionText[1].GetComponent<TweenPosition>();
			
			// Sequence0 and Sequence1 use indices 0 to 3 and instEffect has four slots, so effect
			// is expected to hold exactly four entries.
			for(int i = 0 ; i < effect.Length ; i++)
			{
				instEffect[i] = NGUITools.AddChild(pos,effect[i]);
				instEffect[i].SetActive(false);
			}
			   scAniCard.Play("AnimGetCardStop");
                        Renderer renderer = aniCard.GetComponent<Renderer>();
                        if (renderer != null) 
                                renderer.material.SetTexture ("_MainTex", cardImage[0].mainTexture);
		}

		aniCard.SetActive(false); 
	}
	
	public IEnumerator Sequence0()
	{
		StartCoroutine("MoviePopup");

		instEffect[3].SetActive(true);
		// Timeline from Sequence0's start: 1.5 s camera, card and effects, 2.3 s texture swap and
		// Sequence1, 4.1 s text flies in, 5.6 s text lifts and speech text slides in.
		yield return new WaitForSeconds(1.5f);
		
		scAniCamera.Play("AnimCameraStart");
		scAniCamera.PlayQueued("AnimCameraStop");
		instEffect[1].SetActive(true);
		instEffect[2].SetActive(true);
		aniCard.SetActive(true);
		// Fetches the Animation again, so it is set here even when Awake's guard skipped the
		// caching.
		scAniCard = aniCard.GetComponent<Animation>();
		scAniCard.Play("AnimGetCardStart");
		scAniCard.PlayQueued("AnimGetCardStop");
		instEffect[0].SetActive(true);
		yield return new WaitForSeconds(0.8f);
		ChangeCard();
		StartCoroutine("Sequence1");
	}

	private IEnumerator Sequence1(){
		instEffect[3].SetActive(false);
		yield return new WaitForSeconds(1.8f);
		instEffect[2].SetActive(false);
		// The text travels from z -960 to (0, 20, -150) while turning from -180 to 0 on Z.
		twpText.from		= strTextP;
		twpText.to			= midTextP;
		twpText.enabled		= true;
        twpText.ResetToBeginning();
		twrText.from		= strTextR;
		twrText.to			= endTextR;
		twrText.enabled		= true;
        twrText.ResetToBeginning();
		yield return new WaitForSeconds(1.5f);
		twpText.from		= midTextP;
		twpText.to			= endTextP;
		twpText.enabled		= true;
        twpText.ResetToBeginning();
		// Shrinks the text from 1 to 0.8 as it rises to y 260.
		twsText.from		= strTextS;
		twsText.to			= endTextS;
		twsText.enabled		= true;
        twsText.ResetToBeginning();
		twpSpeechText.from		= strSpeechTextP;
		twpSpeechText.to		= midSpeechTextP;
		twpSpeechText.enabled		= true;
        twpSpeechText.ResetToBeginning();
        
	}
	
	private void ChangeCard(){

                
                Renderer renderer = aniCard.GetComponent<Renderer>();
                if (renderer != null) 
                        renderer.material.SetTexture ("_MainTex", cardImage[1].mainTexture);
        }
	
	//cg
	public IEnumerator MoviePopup()
	{
		// Waits one frame and ends without doing anything else.
		yield return null;
	}
}
