/*
 * Runs a timed card reveal. Awake builds the card, its get-text and effects 1 onward as hidden
 * children of pos. GetCardActive, run as a coroutine, shows them in stages, spins and raises the
 * card, swaps its texture from carImage[0] to carImage[1] through GetCard, then slides the text
 * across and docks it small. ReActive puts every object back, destroys the effect[0] instance that
 * each run creates, and restarts the sequence.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using SSL;
using Mosframe;
using Mosframe.AssetBundle;

public class MatineeGetCard_garage : MonoBehaviour {

	public GameObject       card;
	public GameObject		pos;
	public GameObject		cardGetText;
	public GameObject       cardFrame;
	public GameObject[]		effect;
    public Material[]            carImage;
    public GameObject       disable;
	
	GameObject				instCard;
	GameObject				instCardGetText;
	TweenRotation			twrInstCard;
	TweenPosition			twpInstCard;
	TweenPosition			twpInstCardGetText;
	TweenScale				twsInstCardGetText;
	GameObject[]			instEffect = new GameObject[4];
	TweenScale				twsInstEffect;
	/// <summary>
	/// Seconds GetCardActive waits after showing the card before the second stage starts.
	/// </summary>
	float					matineeActive = 1.6f;
	
	
	public SSL.MOVIEDATA			movieData = new SSL.MOVIEDATA ();
	
	//matinee01
	private Vector3 strInstCardR		= new Vector3(0.0f, 0.0f, 0.0f);
	/// <summary>
	/// Tween endpoints for the card's rotation and position and the get-text's positions and scale.
	/// </summary>
	private Vector3 endInstCardR		= new Vector3(0.0f, 360.0f, 0.0f);
	private Vector3 strInstCardp		= new Vector3(0.0f, -640.0f, 0.0f);
	private Vector3 endInstCardp		= new Vector3(0.0f, 0.0f, 0.0f);
	private Vector3 strInstCardGet		= new Vector3(910.0f, 0.0f, -20.0f);
    private Vector3 midInstCardGet      = new Vector3(0.0f, 0.0f, -20.0f);
	private Vector3 endInstCardGet		= new Vector3(-910.0f, 0.0f, -20.0f);
	private Vector3 strInstCardGetSmallP= new Vector3(-910.0f, 300.0f, -20.0f);
	private Vector3 endInstCardGetSmallP= new Vector3(-63.0f, 300.0f, -20.0f);
	private Vector3 endInstCardGetS     = new Vector3(0.5f, 0.5f, 0.5f);
	private Vector3 strInstCardGetS 	= new Vector3(1.0f, 1.0f, 1.0f);
	
	//matinee02
	private Vector3 startInstEffect	= new Vector3(0.5f, 0.5f, 0.5f);
	private Vector3 endInstEffect	= new Vector3(2.0f, 2.5f, 2.0f);
	private Vector3 spawnEffect		= new Vector3(0.0f, -360.0f, 0.0f);

	private void Awake(){
		if(card != null && pos != null && cardGetText != null && effect.Length > 0)
		{
			instCard 					= NGUITools.AddChild(pos,card);
                        Renderer renderer = instCard.GetComponent<Renderer>();
                        // renderer.material gives this card its own material instance, so the
                        // texture swaps here, in GetCard and in ReActive do not change the
                        // prefab's shared one.
                        if (renderer != null) 
                                renderer.material.SetTexture ("_MainTex", carImage[0].mainTexture);
                        instCard.transform.localPosition 	= strInstCardp;
                        instCardGetText 			= NGUITools.AddChild(pos,cardGetText);
            
			// Starts at 1 because GetCardActive instantiates effect[0] on each run; indices 1 to 3
			// are used later and instEffect has four slots, so effect is expected to hold exactly
			// four entries.
			for(int i = 1 ; i < effect.Length ; i ++)
			{
				instEffect[i] = NGUITools.AddChild(pos,effect[i]);
				instEffect[i].SetActive(false);
			}
                        twrInstCard 				= instCard.GetComponent<TweenRotation>();
                        twpInstCard 				= instCard.GetComponent<TweenPosition>();
                        twpInstCardGetText 			= instCardGetText.GetComponent<TweenPosition>();
                        twsInstEffect 				= instEffect[2].GetComponent<TweenScale>();
            
			instCard.transform.localPosition 	= strInstCardp;
			instCardGetText.transform.localPosition = strInstCardGet;
			instEffect[2].transform.localPosition	= spawnEffect;
        
		}
		instCard.SetActive(false);
		cardFrame.SetActive(false);
		instCardGetText.SetActive(false);
		disable.SetActive(false);
        
	}
	
	public IEnumerator GetCardActive(){
		
		instCard.SetActive(true);
		instEffect[3].SetActive(true);
        
		if(effect[0] != null)
			instEffect[0] = NGUITools.AddChild(pos,effect[0]);//GetCardText.prefab
		
		// Stage timeline from the start of this coroutine: 1.6 s effects and scale-up, 2.1 s card
		// spin and rise, 2.5 s texture swap and text slide-in, 4.0 s slide-out, 4.5 s docked small
		// text.
		yield return new WaitForSeconds(matineeActive);

        instEffect[1].SetActive(true);
		instEffect[2].SetActive(true);
		disable.SetActive(true);

		twsInstEffect.from		= startInstEffect;
		twsInstEffect.to		= endInstEffect;
		twsInstEffect.enabled	= true;
        // Rewriting from and to, then calling ResetToBeginning, replays the reused tween from its
        // new start.
        twsInstEffect.ResetToBeginning();
        
		yield return new WaitForSeconds(0.5f);
	   
		//card
		twrInstCard.from		= strInstCardR;
		twrInstCard.to			= endInstCardR;
		twrInstCard.enabled		= true;
        twrInstCard.ResetToBeginning();

		twpInstCard.from		= strInstCardp;
		twpInstCard.to			= endInstCardp;
		twpInstCard.enabled		= true;
		twpInstCard.ResetToBeginning();

		yield return new WaitForSeconds(0.4f);
		
		GetCard();
		instCardGetText.SetActive(true);
		cardFrame.SetActive(true);

		twpInstCardGetText.from		= strInstCardGet;
		twpInstCardGetText.to		= midInstCardGet;
		twpInstCardGetText.enabled	= true;
        twpInstCardGetText.ResetToBeginning();
        
		yield return new WaitForSeconds(1.5f);

		twpInstCardGetText.from		= midInstCardGet;
		twpInstCardGetText.to		= endInstCardGet;
		twpInstCardGetText.enabled	= true;
        twpInstCardGetText.ResetToBeginning();
		
		yield return new WaitForSeconds(0.5f);

		instEffect[2].SetActive(false);
		// The text is halved before the final slide along y 300 from x -910 to -63; ReActive sets
		// it back to full size.
		instCardGetText.transform.localScale= endInstCardGetS;
		twpInstCardGetText.from		= strInstCardGetSmallP;
		twpInstCardGetText.to		= endInstCardGetSmallP;
		twpInstCardGetText.enabled	= true;
        twpInstCardGetText.ResetToBeginning();
	}

	void GetCard(){

                Renderer renderer = instCard.GetComponent<Renderer>();
                if (renderer != null) 
                        renderer.material.SetTexture ("_MainTex", carImage[1].mainTexture);
        }

	/// <summary>
	/// Returns every object to its Awake state and the first card texture before restarting
	/// GetCardActive by name, so a replay begins hidden with the card back at y -640.
	/// </summary>
	void ReActive(){
		instEffect[1].SetActive(false);
		instEffect[2].SetActive(false);
		instEffect[3].SetActive(false);
		cardFrame.SetActive(false);
		disable.SetActive(false);
		instCard.SetActive(false);

                Renderer renderer = instCard.GetComponent<Renderer>();
                if (renderer != null) 
                        renderer.material.SetTexture ("_MainTex", carImage[0].mainTexture);

		instCard.transform.localPosition = strInstCardp;
		instCardGetText.SetActive(false);
		instCardGetText.transform.localScale = strInstCardGetS;
		Destroy(instEffect[0]);
		StartCoroutine("GetCardActive");
	}
	
	//cg
	public IEnumerator MoviePopup()
	{
		// Waits one frame and ends without doing anything else.
		yield return null;
	}
}
