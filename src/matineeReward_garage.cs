/*
 * Presents reward cards. Awake clones four cards, each with a glow child, under `pos`, hides them
 * and the reward text, and caches their tweens. RewardActive starts CardActive, which slides every
 * card from the spawn point into its slot with staggered delays. RewardItemSelect works on the
 * card at `cardItemNum`: it brings that card to the centre enlarged, fires an effect and sliding
 * text, returns the card to its slot and lights its glow. Callers must run it as a coroutine after
 * the cards have dealt.
 */
using UnityEngine;
using System.Collections;

public class matineeReward_garage : MonoBehaviour
{
	public GameObject  rewardCard ;
	public GameObject  rewardCardGlow ;
	public GameObject  pos ;
	public GameObject  effectRewardCard ;
	public GameObject  rewardText ;
	
	/// <summary>
	/// Index 0 to 3 of the card to highlight. Any other value makes RewardItemSelect finish without
	/// doing anything.
	/// </summary>
	public int cardItemNum = 1;
	GameObject instEffectRewardCard ;
	GameObject[] instRewardCard = new GameObject[4];
	GameObject[] instrewardCardGlow = new GameObject[4];
	TweenPosition[] twpRewardCard = new TweenPosition[4];
	TweenScale[] twsRewardCard = new TweenScale[4];
	
	TweenPosition twpRewardText ;

	/// <summary>
	/// Slot x values are 200 apart, from -500 to 100. Cards start further left at -770, and the
	/// selected card moves to the centre with z of -10.
	/// </summary>
	Vector3 twpCardSpawn = new Vector3(-770, 0 , 0);
	Vector3 twpCard0Nomal = new Vector3(-500, 0 , 0);
	Vector3 twpCard1Nomal = new Vector3(-300, 0 , 0);
	Vector3 twpCard2Nomal = new Vector3(-100, 0 , 0);
	Vector3 twpCard3Nomal = new Vector3(100, 0 , 0);
	Vector3 twpCardCenter = new Vector3(0, 0 , -10);			
	
	Vector3 twsCardNomal = new Vector3(1, 1 , 1);
	Vector3 twsCardBig = new Vector3(1.5f, 1.5f , 1.5f);			
	
	/// <summary>
	/// The reward text sweeps across at y = 250, from x = -900 to x = 900.
	/// </summary>
	Vector3 twpRewardTextSpawn = new Vector3(-900, 250, 0);
	Vector3 twpRewardTextEnd = new Vector3(900, 250, 0);
	
	void Awake()
	{
		// All later methods index these arrays and tweens, so rewardCard, pos and rewardText must
		// all be assigned for them to be filled.
		if(rewardCard != null && pos != null&& rewardText != null){
			for(int i = 0 ; i < instRewardCard.Length ; i++){
				instRewardCard[i] = NGUITools.AddChild( pos , rewardCard );
				twpRewardCard[i] = instRewardCard[i].GetComponent<TweenPosition>() ;
				twsRewardCard[i] = instRewardCard[i].GetComponent<TweenScale>() ;
				// The glow is parented to its card, so it follows the card's position and scale
				// tweens.
				instrewardCardGlow[i] = NGUITools.AddChild( instRewardCard[i] , rewardCardGlow );

				instRewardCard[i].SetActive(false);
				instrewardCardGlow[i].SetActive(false);
			}
			rewardText.SetActive(false);
			twpRewardText = rewardText.GetComponent<TweenPosition>();
		}
	}
	
	void Start()
	{
		
	}
	
	void Update()
	{
		
	}
	
	public void RewardActive( )
	{
		// The string overload finds the coroutine by name, so renaming CardActive breaks this call
		// without a compile error.
		StartCoroutine("CardActive");
	}
	
	public IEnumerator CardActive()
	{
		// Every card restarts from the spawn point before its destination and delay are set below.
		for(int i = 0 ; i < instRewardCard.Length ; i++){
			instRewardCard[i].SetActive(true);
			twpRewardCard[i].from = twpCardSpawn ;
			twpRewardCard[i].enabled = true;
			twpRewardCard[i].ResetToBeginning();
		}
		// The delays stagger the cards 0.1 s apart, so card 3 leaves 0.3 s after card 0. These
		// delays stay on the components, which is why RewardItemSelect sets cards 1–3 back to 0.
		twpRewardCard[0].to = twpCard0Nomal ;
		twpRewardCard[0].delay = 0.0f ;
		twpRewardCard[1].to = twpCard1Nomal ;
		twpRewardCard[1].delay = 0.1f ;
		twpRewardCard[2].to = twpCard2Nomal ;
		twpRewardCard[2].delay = 0.2f ;
		twpRewardCard[3].to = twpCard3Nomal ;
		twpRewardCard[3].delay = 0.3f ;
		
		// Gives the coroutine a 1 s length; RewardActive does not wait on it.
		yield return new WaitForSeconds(1.0f);
	}
	
	public IEnumerator RewardItemSelect()
	{
		// Timeline for one card: it grows to 1.5x over 0.2 s, then the effect and text fire. After
		// a 1.2 s hold it shrinks back to its slot, and after another 0.2 s its glow turns on, 1.6
		// s in total.
		if(cardItemNum == 0){
			twpRewardCard[0].from = twpCard0Nomal ;
			twpRewardCard[0].to = twpCardCenter ;
			twpRewardCard[0].enabled = true;
			twpRewardCard[0].ResetToBeginning();
			twsRewardCard[0].from = twsCardNomal ;
			twsRewardCard[0].to = twsCardBig ;
			twsRewardCard[0].enabled = true;
			twsRewardCard[0].ResetToBeginning();
			
			yield return new WaitForSeconds(0.2f);
			EffectRewardCardActive();
			RewardTextActive();
			yield return new WaitForSeconds(1.2f);
			
			twpRewardCard[0].from = twpCardCenter ;
			twpRewardCard[0].to = twpCard0Nomal ;
			twpRewardCard[0].enabled = true;
			twpRewardCard[0].ResetToBeginning();
			twsRewardCard[0].from = twsCardBig ;
			twsRewardCard[0].to = twsCardNomal ;
			twsRewardCard[0].enabled = true;
			twsRewardCard[0].ResetToBeginning();
			
			yield return new WaitForSeconds(0.2f);
			// The glow appears only once the card is back in its slot, marking the chosen card.
			instrewardCardGlow[0].SetActive(true);
		}
		if(cardItemNum == 1){
			twpRewardCard[1].from = twpCard1Nomal ;
			twpRewardCard[1].to = twpCardCenter ;
			twpRewardCard[1].enabled = true;
			twpRewardCard[1].delay = 0.0f;
			twpRewardCard[1].ResetToBeginning();
			twsRewardCard[1].from = twsCardNomal ;
			twsRewardCard[1].to = twsCardBig ;
			twsRewardCard[1].enabled = true;
			twsRewardCard[1].ResetToBeginning();
			
			yield return new WaitForSeconds(0.2f);
			EffectRewardCardActive();
			RewardTextActive();
			yield return new WaitForSeconds(1.2f);
			
			twpRewardCard[1].from = twpCardCenter ;
			twpRewardCard[1].to = twpCard1Nomal ;
			twpRewardCard[1].enabled = true;
			twpRewardCard[1].delay = 0.0f;
			twpRewardCard[1].ResetToBeginning();
			twsRewardCard[1].from = twsCardBig ;
			twsRewardCard[1].to = twsCardNomal ;
			twsRewardCard[1].enabled = true;
			twsRewardCard[1].ResetToBeginning();
			
			yield return new WaitForSeconds(0.2f);
			instrewardCardGlow[1].SetActive(true);
		}
		if(cardItemNum == 2){
			twpRewardCard[2].from = twpCard2Nomal ;
			twpRewardCard[2].to = twpCardCenter ;
			twpRewardCard[2].enabled = true;
			twpRewardCard[2].delay = 0.0f;
			twpRewardCard[2].ResetToBeginning();
			twsRewardCard[2].from = twsCardNomal ;
			twsRewardCard[2].to = twsCardBig ;
			twsRewardCard[2].enabled = true;
			twsRewardCard[2].ResetToBeginning();
			
			yield return new WaitForSeconds(0.2f);
			EffectRewardCardActive();
			RewardTextActive();
			yield return new WaitForSeconds(1.2f);
			
			twpRewardCard[2].from = twpCardCenter ;
			twpRewardCard[2].to = twpCard2Nomal ;
			twpRewardCard[2].enabled = true;
			twpRewardCard[2].delay = 0.0f;
			twpRewardCard[2].ResetToBeginning();
			twsRewardCard[2].from = twsCardBig ;
			twsRewardCard[2].to = twsCardNomal ;
			twsRewardCard[2].enabled = true;
			twsRewardCard[2].ResetToBeginning();
			
			yield return new WaitForSeconds(0.2f);
			instrewardCardGlow[2].SetActive(true);
		}
		if(cardItemNum == 3){
			twpRewardCard[3].from = twpCard3Nomal ;
			twpRewardCard[3].to = twpCardCenter ;
			twpRewardCard[3].enabled = true;
			twpRewardCard[3].delay = 0.0f;
			twpRewardCard[3].ResetToBeginning();
			twsRewardCard[3].from = twsCardNomal ;
			twsRewardCard[3].to = twsCardBig ;
			twsRewardCard[3].enabled = true;
			twsRewardCard[3].ResetToBeginning();
			
			yield return new WaitForSeconds(0.2f);
			EffectRewardCardActive();
			RewardTextActive();
			yield return new WaitForSeconds(1.2f);
			
			twpRewardCard[3].from = twpCardCenter ;
			twpRewardCard[3].to = twpCard3Nomal ;
			twpRewardCard[3].enabled = true;
			twpRewardCard[3].delay = 0.0f;
			twpRewardCard[3].ResetToBeginning();
			twsRewardCard[3].from = twsCardBig ;
			twsRewardCard[3].to = twsCardNomal ;
			twsRewardCard[3].enabled = true;
			twsRewardCard[3].ResetToBeginning();
			
			yield return new WaitForSeconds(0.2f);
			instrewardCardGlow[3].SetActive(true);
		}
	}
	
	/// <summary>
	/// Each call spawns a fresh effect under `pos` and destroys it after 2 s. The field keeps only
	/// the latest instance.
	/// </summary>
	private void EffectRewardCardActive()
	{
		float destroyTime = 2.0f ;
		instEffectRewardCard = NGUITools.AddChild( pos , effectRewardCard );
		Destroy( instEffectRewardCard , destroyTime );
	}
	
	/// <summary>
	/// Reactivates the text and restarts its sweep, so it can replay on each selection.
	/// </summary>
	private void RewardTextActive()
	{
		rewardText.SetActive(true);
		twpRewardText.from = twpRewardTextSpawn ;
		twpRewardText.to = twpRewardTextEnd ;
		twpRewardText.enabled = true;
		twpRewardText.ResetToBeginning();
	}
}
