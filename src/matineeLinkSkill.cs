/*
 * Plays a timed "link skill" cutscene over the screen. A backdrop object is shown, a centre effect
 * spawns, a label slides across, and one to five card objects drop in and out in a centred row.
 * del1 and del2 set the card count in SkillNum and start LinkSkillActive, which starts the label
 * coroutine and the CardSlot coroutines 0.1 seconds apart. Every coroutine reads the shared
 * SkillNum to pick its branch, so a card's position and effect point depend on the total count,
 * not only on its own index. The last card's coroutine hides the backdrop again.
 */
using UnityEngine;
using System.Collections;

public class matineeLinkSkill : MonoBehaviour {
	/// <summary>
	/// Prefab spawned once per run, at the object named tagEffectPoint.
	/// </summary>
	public Transform EffectSkill0;
	/// <summary>
	/// Prefab spawned once per moving card, at a named point chosen by that card's slot and by
	/// SkillNum.
	/// </summary>
	public Transform EffectSkill1;

	/// <summary>
	/// Card0 to Card4 each need a TweenPosition component. CardSlot1 moves Card0, CardSlot2 moves
	/// Card1, and so on up to CardSlot5 and Card4.
	/// </summary>
	public GameObject Card0;
	public GameObject Card1;
	public GameObject Card2;
	public GameObject Card3;
	public GameObject Card4;
	/// <summary>
	/// Backdrop that is hidden in Start, shown when a run starts, and hidden 0.2 s after the last
	/// card begins its exit.
	/// </summary>
	public GameObject Black;
	public GameObject SkillLabel;

	/// <summary>
	/// Card count from 1 to 5. Any other value only shows the backdrop and spawns the centre
	/// effect, and nothing in this class hides the backdrop afterwards.
	/// </summary>
	public int SkillNum;
	
	// Use this for initialization
	void Start () {
		// Starts hidden, so the backdrop shows only while a run is playing.
		Black.SetActive(false);
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	/// <summary>
	/// Starts a single-card run.
	/// </summary>
	private void del1(){
		SkillNum=1;
		StartCoroutine(LinkSkillActive());
	}
	/// <summary>
	/// Starts a five-card run, the only count other than one that this class starts itself.
	/// </summary>
	private void del2(){
		SkillNum=5;
		StartCoroutine(LinkSkillActive());
	}

	/// <summary>
	/// Each branch starts the label tween and card 1 at once, then each further card after another
	/// 0.1 s, so in a five-card run card 5 starts at 0.4 s. SkillNum is read again after each wait,
	/// so changing it during a run can also start a later branch's coroutines.
	/// </summary>
	private IEnumerator LinkSkillActive(){
		Black.SetActive(true);
		// GameObject.Find looks up active objects by name, so the effect points must exist and be
		// active when a run starts.
		GameObject Effect_p=GameObject.Find("tagEffectPoint");
		Instantiate(EffectSkill0,Effect_p.transform.position,Quaternion.identity);
		if (SkillNum==1){
			StartCoroutine(SkiilLabelActive());
			StartCoroutine(CardSlot1());
		}
		if (SkillNum==2){
			StartCoroutine(SkiilLabelActive());
			StartCoroutine(CardSlot1());
			yield return new WaitForSeconds(0.1f);
			StartCoroutine(CardSlot2());
		}
		if (SkillNum==3){
			StartCoroutine(SkiilLabelActive());
			StartCoroutine(CardSlot1());
			yield return new WaitForSeconds(0.1f);
			StartCoroutine(CardSlot2());
			yield return new WaitForSeconds(0.1f);
			StartCoroutine(CardSlot3());	
		}
		if (SkillNum==4){
			StartCoroutine(SkiilLabelActive());
			StartCoroutine(CardSlot1());
			yield return new WaitForSeconds(0.1f);
			StartCoroutine(CardSlot2());
			yield return new WaitForSeconds(0.1f);
			StartCoroutine(CardSlot3());
			yield return new WaitForSeconds(0.1f);
			StartCoroutine(CardSlot4());
		}
		if (SkillNum==5){
			StartCoroutine(SkiilLabelActive());
			StartCoroutine(CardSlot1());
			yield return new WaitForSeconds(0.1f);
			StartCoroutine(CardSlot2());
			yield return new WaitForSeconds(0.1f);
			StartCoroutine(CardSlot3());
			yield return new WaitForSeconds(0.1f);
			StartCoroutine(CardSlot4());
			yield return new WaitForSeconds(0.1f);
			StartCoroutine(CardSlot5());
		}
	}

	private IEnumerator SkiilLabelActive(){
		// The label slides in from x=-830 to the centre, holds, then slides out to x=830. Without
		// a TweenPosition the coroutine ends at once and nothing moves.
		TweenPosition twSkillLabel=SkillLabel.GetComponent<TweenPosition>();
		if(null!=twSkillLabel){			
			twSkillLabel.from=new Vector3(-830f,0f,0f);
			twSkillLabel.to=new Vector3(0f,0f,0f);
			twSkillLabel.enabled=true;
			// ResetToBeginning restarts the tween from the new from value, even if an earlier play
			// had already finished.
			twSkillLabel.ResetToBeginning();
			// This hold matches the cards' 1.5 s hold, so the label and the first card start
			// leaving at the same moment.
			yield return new WaitForSeconds(1.5f);			
			twSkillLabel.from=new Vector3(0f,0f,0f);
			twSkillLabel.to=new Vector3(830f,0f,0f);
			twSkillLabel.enabled=true;
			twSkillLabel.ResetToBeginning();
		}
	}

	/// <summary>
	/// Card x positions are centred, with 150 units between cards: slot k of N sits at 150*(k-1) -
	/// 75*(N-1). For N=4, slot 1 is at -225 and slot 4 at 225; for N=5, slot 3 is at 0. Each card
	/// drops from y=650 to 0, holds 1.5 s, then leaves to y=-650, all at z=50.
	/// </summary>
	private IEnumerator CardSlot1(){
		TweenPosition twCard0=Card0.GetComponent<TweenPosition>();
		// When this is the only card it is also the last, so this branch hides the backdrop.
		if (SkillNum==1){			
			GameObject Effect_p0=GameObject.Find("tagEffectPUp2");
			Instantiate(EffectSkill1,Effect_p0.transform.position,Quaternion.identity);
			twCard0.from=new Vector3(0f,650f,50f);
			twCard0.to=new Vector3(0f,0f,50f);
			twCard0.enabled=true;
			twCard0.ResetToBeginning();
			yield return new WaitForSeconds(1.5f);
			twCard0.from=new Vector3(0f,0f,50f);
			twCard0.to=new Vector3(0f,-650f,50f);
			twCard0.enabled=true;
			twCard0.ResetToBeginning();
			// Only the last card of a run has this step; the other branches end right after
			// starting the exit tween.
			yield return new WaitForSeconds(0.2f);
			Black.SetActive(false);
		}
		// First card of a multi-card run, in the left-most slot. The run's last card hides the
		// backdrop instead of this one.
		if (SkillNum==2){
			GameObject Effect_p0=GameObject.Find("tagEffectPUp6");
			Instantiate(EffectSkill1,Effect_p0.transform.position,Quaternion.identity);
			twCard0.from=new Vector3(-75f,650f,50f);
			twCard0.to=new Vector3(-75f,0f,50f);
			twCard0.enabled=true;
			twCard0.ResetToBeginning();
			yield return new WaitForSeconds(1.5f);			
			twCard0.from=new Vector3(-75f,0f,50f);
			twCard0.to=new Vector3(-75f,-650f,50f);
			twCard0.enabled=true;
			twCard0.ResetToBeginning();
		}
		if (SkillNum==3){
			GameObject Effect_p0=GameObject.Find("tagEffectPUp1");
			Instantiate(EffectSkill1,Effect_p0.transform.position,Quaternion.identity);
			twCard0.from=new Vector3(-150f,650f,50f);
			twCard0.to=new Vector3(-150f,0f,50f);
			twCard0.enabled=true;
			twCard0.ResetToBeginning();
			yield return new WaitForSeconds(1.5f);			
			twCard0.from=new Vector3(-150f,0f,50f);
			twCard0.to=new Vector3(-150f,-650f,50f);
			twCard0.enabled=true;
			twCard0.ResetToBeginning();
		}
		if (SkillNum==4){
			GameObject Effect_p0=GameObject.Find("tagEffectPUp5");
			Instantiate(EffectSkill1,Effect_p0.transform.position,Quaternion.identity);
			twCard0.from=new Vector3(-225f,650f,50f);
			twCard0.to=new Vector3(-225f,0f,50f);
			twCard0.enabled=true;
			twCard0.ResetToBeginning();
			yield return new WaitForSeconds(1.5f);			
			twCard0.from=new Vector3(-225f,0f,50f);
			twCard0.to=new Vector3(-225f,-650f,50f);
			twCard0.enabled=true;
			twCard0.ResetToBeginning();
		}
		if (SkillNum==5){
			GameObject Effect_p0=GameObject.Find("tagEffectPUp0");
			Instantiate(EffectSkill1,Effect_p0.transform.position,Quaternion.identity);
			twCard0.from=new Vector3(-300f,650f,50f);
			twCard0.to=new Vector3(-300f,0f,50f);
			twCard0.enabled=true;
			twCard0.ResetToBeginning();
			yield return new WaitForSeconds(1.5f);			
			twCard0.from=new Vector3(-300f,0f,50f);
			twCard0.to=new Vector3(-300f,-650f,50f);
			twCard0.enabled=true;
			twCard0.ResetToBeginning();
		}
	}

	/// <summary>
	/// There is no SkillNum 1 branch, so Card1 stays still in a single-card run. In a two-card run
	/// this card is last and hides the backdrop.
	/// </summary>
	private IEnumerator CardSlot2(){
		TweenPosition twCard1=Card1.GetComponent<TweenPosition>();
		if (SkillNum==2){
			GameObject Effect_p0=GameObject.Find("tagEffectPUp7");
			Instantiate(EffectSkill1,Effect_p0.transform.position,Quaternion.identity);
			twCard1.from=new Vector3(75f,650f,50f);
			twCard1.to=new Vector3(75f,0f,50f);
			twCard1.enabled=true;
			twCard1.ResetToBeginning();
			yield return new WaitForSeconds(1.5f);			
			twCard1.from=new Vector3(75f,0f,50f);
			twCard1.to=new Vector3(75f,-650f,50f);
			twCard1.enabled=true;
			twCard1.ResetToBeginning();			
			// In a two-card run this card starts at 0.1 s, so the backdrop hides at 0.1 + 1.5 +
			// 0.2 = 1.8 s.
			yield return new WaitForSeconds(0.2f);
			Black.SetActive(false);
		}
		if (SkillNum==3){
			GameObject Effect_p0=GameObject.Find("tagEffectPUp2");
			Instantiate(EffectSkill1,Effect_p0.transform.position,Quaternion.identity);			
			twCard1.from=new Vector3(0f,650f,50f);
			twCard1.to=new Vector3(0f,0f,50f);
			twCard1.enabled=true;
			twCard1.ResetToBeginning();
			yield return new WaitForSeconds(1.5f);								
			twCard1.from=new Vector3(0f,0f,50f);
			twCard1.to=new Vector3(0f,-650f,50f);
			twCard1.enabled=true;
			twCard1.ResetToBeginning();
		}
		if (SkillNum==4){
			GameObject Effect_p0=GameObject.Find("tagEffectPUp6");
			Instantiate(EffectSkill1,Effect_p0.transform.position,Quaternion.identity);
			twCard1.from=new Vector3(-75f,650f,50f);
			twCard1.to=new Vector3(-75f,0f,50f);
			twCard1.enabled=true;
			twCard1.ResetToBeginning();
			yield return new WaitForSeconds(1.5f);			
			twCard1.from=new Vector3(-75f,0f,50f);
			twCard1.to=new Vector3(-75f,-650f,50f);
			twCard1.enabled=true;
			twCard1.ResetToBeginning();
		}
		if (SkillNum==5){
			GameObject Effect_p0=GameObject.Find("tagEffectPUp1");
			Instantiate(EffectSkill1,Effect_p0.transform.position,Quaternion.identity);
			twCard1.from=new Vector3(-150f,650f,50f);
			twCard1.to=new Vector3(-150f,0f,50f);
			twCard1.enabled=true;
			twCard1.ResetToBeginning();
			yield return new WaitForSeconds(1.5f);			
			twCard1.from=new Vector3(-150f,0f,50f);
			twCard1.to=new Vector3(-150f,-650f,50f);
			twCard1.enabled=true;
			twCard1.ResetToBeginning();
		}
	}

	/// <summary>
	/// Card2 moves only in runs of three to five cards. As the last of three it hides the backdrop.
	/// </summary>
	private IEnumerator CardSlot3(){
		TweenPosition twCard2=Card2.GetComponent<TweenPosition>();
		if (SkillNum==3){
			GameObject Effect_p0=GameObject.Find("tagEffectPUp3");
			Instantiate(EffectSkill1,Effect_p0.transform.position,Quaternion.identity);
			twCard2.from=new Vector3(150f,650f,50f);
			twCard2.to=new Vector3(150f,0f,50f);
			twCard2.enabled=true;
			twCard2.ResetToBeginning();
			yield return new WaitForSeconds(1.5f);			
			twCard2.from=new Vector3(150f,0f,50f);
			twCard2.to=new Vector3(150f,-650f,50f);
			twCard2.enabled=true;
			twCard2.ResetToBeginning();
			yield return new WaitForSeconds(0.2f);
			Black.SetActive(false);
		}
		if (SkillNum==4){
			GameObject Effect_p0=GameObject.Find("tagEffectPUp7");
			Instantiate(EffectSkill1,Effect_p0.transform.position,Quaternion.identity);
			twCard2.from=new Vector3(75f,650f,50f);
			twCard2.to=new Vector3(75f,0f,50f);
			twCard2.enabled=true;
			twCard2.ResetToBeginning();
			yield return new WaitForSeconds(1.5f);			
			twCard2.from=new Vector3(75f,0f,50f);
			twCard2.to=new Vector3(75f,-650f,50f);
			twCard2.enabled=true;
			twCard2.ResetToBeginning();
		}
		if (SkillNum==5){
			GameObject Effect_p0=GameObject.Find("tagEffectPUp2");
			Instantiate(EffectSkill1,Effect_p0.transform.position,Quaternion.identity);
			twCard2.from=new Vector3(0f,650f,50f);
			twCard2.to=new Vector3(0f,0f,50f);
			twCard2.enabled=true;
			twCard2.ResetToBeginning();
			yield return new WaitForSeconds(1.5f);			
			twCard2.from=new Vector3(0f,0f,50f);
			twCard2.to=new Vector3(0f,-650f,50f);
			twCard2.enabled=true;
			twCard2.ResetToBeginning();
		}
	}

	/// <summary>
	/// Card3 moves only in runs of four or five cards, and ends the run when there are four.
	/// </summary>
	private IEnumerator CardSlot4(){
		TweenPosition twCard3=Card3.GetComponent<TweenPosition>();
		if (SkillNum==4){
			GameObject Effect_p0=GameObject.Find("tagEffectPUp8");
			Instantiate(EffectSkill1,Effect_p0.transform.position,Quaternion.identity);
			twCard3.from=new Vector3(225f,650f,50f);
			twCard3.to=new Vector3(225f,0f,50f);
			twCard3.enabled=true;
			twCard3.ResetToBeginning();
			yield return new WaitForSeconds(1.5f);			
			twCard3.from=new Vector3(225f,0f,50f);
			twCard3.to=new Vector3(225f,-650f,50f);
			twCard3.enabled=true;
			twCard3.ResetToBeginning();
			yield return new WaitForSeconds(0.2f);
			Black.SetActive(false);
		}
		if (SkillNum==5){
			GameObject Effect_p0=GameObject.Find("tagEffectPUp3");
			Instantiate(EffectSkill1,Effect_p0.transform.position,Quaternion.identity);
			twCard3.from=new Vector3(150f,650f,50f);
			twCard3.to=new Vector3(150f,0f,50f);
			twCard3.enabled=true;
			twCard3.ResetToBeginning();
			yield return new WaitForSeconds(1.5f);			
			twCard3.from=new Vector3(150f,0f,50f);
			twCard3.to=new Vector3(150f,-650f,50f);
			twCard3.enabled=true;
			twCard3.ResetToBeginning();
		}				
	}

	/// <summary>
	/// Card4 moves only in five-card runs and is then always the last card.
	/// </summary>
	private IEnumerator CardSlot5(){
		TweenPosition twCard4=Card4.GetComponent<TweenPosition>();
		if (SkillNum==5){
			GameObject Effect_p0=GameObject.Find("tagEffectPUp4");
			Instantiate(EffectSkill1,Effect_p0.transform.position,Quaternion.identity);
			twCard4.from=new Vector3(300f,650f,50f);
			twCard4.to=new Vector3(300f,0f,50f);
			twCard4.enabled=true;
			twCard4.ResetToBeginning();
			yield return new WaitForSeconds(1.5f);			
			twCard4.from=new Vector3(300f,0f,50f);
			twCard4.to=new Vector3(300f,-650f,50f);
			twCard4.enabled=true;
			twCard4.ResetToBeginning();
			// This card starts 0.4 s into the run, so the backdrop hides at 0.4 + 1.5 + 0.2 = 2.1
			// s. The time is scaled, because WaitForSeconds follows Time.timeScale.
			yield return new WaitForSeconds(0.2f);
			Black.SetActive(false);
		}			
	}
}
