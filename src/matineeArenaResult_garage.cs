/*
 * Plays a two-sided result sequence with NGUI tweens. Awake caches the tween and Animation
 * components of the inspector-assigned objects and hides the text and animated objects, so it must
 * run before ResultActive. ResultActive first slides in both info panels and the centre text. It
 * then slides in both encounter objects and gives each its own texture. Next, depending on
 * `result`, it places the two effect anchors, bursts effects and text through EffectActive, hides
 * one encounter object and plays the crack animations with the hidden side's texture. Last, it
 * slides in the reward and control panels.
 */
using UnityEngine;
using System.Collections;

public class matineeArenaResult_garage : MonoBehaviour
{
	public GameObject[]  infoPanel = new GameObject[2];
	public GameObject[]  textObj = new GameObject[3];
	public GameObject[]  effect = new GameObject[3];
	public GameObject[]  objEncounter = new GameObject[2];
	public GameObject[]  pos = new GameObject[2];
	public GameObject[]  animObj = new GameObject[2];
	public GameObject[]  texChangeEnco = new GameObject[2];
	public GameObject[]  texChangeCrack = new GameObject[5];
	
	public GameObject  rewardPanel;
	public GameObject  ctrlPanel;
	
	public Material[]  TexEncounter = new Material[2];
	
	private GameObject[] instEffectResult = new GameObject[3];
	private TweenPosition[] twpObjEncounter = new TweenPosition[2];
	private TweenRotation[] twrTextObj = new TweenRotation[3];
	private TweenScale[] twsTextObj = new TweenScale[3];
	private Animation[] animObjLose = new Animation[2];
	private Animation animObjLoseText ;
	
	private TweenPosition[] twpInfoPanel = new TweenPosition[2];
	private TweenPosition twpRewardPanel ;
	private TweenPosition twpCtrlPanel ;
	/// <summary>
	/// Mirrored effect anchor positions. `result` decides which anchor gets x = -350 and which gets
	/// x = 350.
	/// </summary>
	private Vector3[] posEffect = new Vector3[] { new Vector3(-350, -100, 0), new Vector3(350, -100, 0) } ;
	
	/// <summary>
	/// Off-screen start points, indexed like `objNum`: element 0 always slides in from the left (x
	/// = -650) and element 1 from the right (x = 650).
	/// </summary>
	private Vector3[] strObj = new Vector3[] { new Vector3(-650, 0, 0), new Vector3(650, 0, 0) } ;
	private Vector3  endObj = new Vector3(0, 0, 0) ;
	
	private Vector3  strObjR = new Vector3(0, 0, 0) ;
	private Vector3  endObjR = new Vector3(0, 0, 14) ;
	
	/// <summary>
	/// EffectActive scales the side texts from 3 down to 0.7, while textObj[2] scales from 3 down
	/// to ObjS (1).
	/// </summary>
	private Vector3  strObjS = new Vector3(3, 3, 3) ;
	private Vector3  endObjS = new Vector3(0.7f, 0.7f, 0.7f) ;
	private Vector3  ObjS = new Vector3(1, 1, 1) ;
	
	/// <summary>
	/// textObj[2] starts turned 50 degrees on z and unwinds to zero.
	/// </summary>
	private Vector3  ObjR = new Vector3(0, 0, 50) ;
	
	/// <summary>
	/// The two side indexes that the foreach loops walk, so both sides get identical treatment.
	/// </summary>
	private int[] objNum = new int[] { 0 , 1 } ;
	
	public bool  result ;
	
	private float waitTime = 0.3f ;
		
	
	void Awake(){
		// Runs i from 0 to 2. The i < 2 branch covers the two-element arrays, and i < 3 is true
		// every pass, so all three text objects are cached and hidden. infoPanel, objEncounter and
		// animObj need at least 2 entries, and textObj needs 3.
		for(int i = 0 ; i < 3 ; i++){
			if( i < 2 ){
				twpObjEncounter[i] = objEncounter[i].GetComponent<TweenPosition>();
				twpInfoPanel[i] = infoPanel[i].GetComponent<TweenPosition>() ;
				animObjLose[i] = animObj[i].GetComponent<Animation>() ;
				animObj[i].SetActive(false);
			}
			if(i < 3){
				twrTextObj[i] = textObj[i].GetComponent<TweenRotation>();
				twsTextObj[i] = textObj[i].GetComponent<TweenScale>() ;
				textObj[i].SetActive(false);
			}
		}
		twpCtrlPanel = ctrlPanel.GetComponent<TweenPosition>() ;
		twpRewardPanel = rewardPanel.GetComponent<TweenPosition>() ;
	}

	
	private IEnumerator ResultActive()
	{
		textObj[2].SetActive(true);
		// AddChild parents the effect to pos[0], so it moves with pos[0] when a result branch
		// later repositions that anchor.
		instEffectResult[2] = NGUITools.AddChild(pos[0], effect[2]);
		twrTextObj[2].from = ObjR ;
		twrTextObj[2].to = strObjR ;
		twrTextObj[2].enabled = true ;
		// Setting from and to and then resetting restarts the tween from `from`, so the same
		// component can be replayed with new endpoints.
		twrTextObj[2].ResetToBeginning() ;
		twsTextObj[2].from = strObjS ;
		twsTextObj[2].to = ObjS ;
		twsTextObj[2].enabled = true ;
		twsTextObj[2].ResetToBeginning() ;
		
		foreach(var i in objNum){
			twpInfoPanel[i].from = strObj[i] ;
			twpInfoPanel[i].to = endObj ;
			twpInfoPanel[i].enabled = true ;
			twpInfoPanel[i].ResetToBeginning() ;
		}
		
		// The stages run 0.3 s apart. Info panels start at 0 s, encounters at 0.3 s, effects at
		// 0.6 s, the crack objects at 0.9 s, and the animations and final panels at 1.2 s.
		yield return new WaitForSeconds(waitTime);
		
		foreach(var i in objNum){
			twpObjEncounter[i].from = strObj[i] ;
			twpObjEncounter[i].to = endObj ;
			twpObjEncounter[i].enabled = true ;
			twpObjEncounter[i].ResetToBeginning() ;
			// If no Renderer is present, the texture swap is skipped. Reading `.material` gives
			// that renderer its own material instance.
			Renderer o = texChangeEnco[i].GetComponent<Renderer>();
			if( o != null ){
				o.material.SetTexture("_MainTex", TexEncounter[i].mainTexture );
			}
		}
		
		yield return new WaitForSeconds(waitTime);
		
		// `result` is read only here, after two waits, so a change made during the first 0.6 s
		// still picks the branch. True hides objEncounter[1] and paints the cracks with
		// TexEncounter[1].
		if(result){
			pos[0].transform.localPosition = posEffect[0] ;
			pos[1].transform.localPosition = posEffect[1] ;
			
			EffectActive();

			yield return new WaitForSeconds(waitTime);
			
			objEncounter[1].SetActive(false);
			textObj[1].SetActive(false);
			
			animObj[0].SetActive(true);
			animObj[1].SetActive(true);
			// Always walks exactly five entries, so texChangeCrack must hold at least five
			// objects.
			for(int i = 0 ; i < 5 ;i++ ){
				Renderer o = texChangeCrack[i].GetComponent<Renderer>();
				if( o != null ){
					o.material.SetTexture("_MainTex", TexEncounter[1].mainTexture );
				}	
			}
			
			yield return new WaitForSeconds(waitTime);
			
			// The Animation components must contain clips named "active" and "Crack".
			animObjLose[0].Play("active") ;
			animObjLose[1].Play("Crack") ;
		}
		
		// The mirror of the branch above. Anchors swap sides, objEncounter[0] is hidden and the
		// cracks use TexEncounter[0].
		if(!result){
			pos[0].transform.localPosition = posEffect[1] ;
			pos[1].transform.localPosition = posEffect[0] ;
			
			EffectActive();
			
			yield return new WaitForSeconds(waitTime);
			
			objEncounter[0].SetActive(false);
			textObj[1].SetActive(false);
			
			animObj[0].SetActive(true);
			animObj[1].SetActive(true);
			for(int i = 0 ; i < 5  ;i++ ){
				Renderer o = texChangeCrack[i].GetComponent<Renderer>();
				if( o != null ){
					o.material.SetTexture("_MainTex", TexEncounter[0].mainTexture );
				}	
			}
			
			yield return new WaitForSeconds(waitTime);
			
			animObjLose[0].Play("active") ;
			animObjLose[1].Play("Crack") ;
		}
		
		// Runs after either branch: the reward panel enters from the left and the control panel
		// from the right, both ending at the origin.
		twpRewardPanel.from = strObj[0];
		twpRewardPanel.to = endObj ;
		twpRewardPanel.enabled = true ;
		twpRewardPanel.ResetToBeginning();
		twpCtrlPanel.from = strObj[1];
		twpCtrlPanel.to = endObj ;
		twpCtrlPanel.enabled = true ;
		twpCtrlPanel.ResetToBeginning();
	}
	
	/// <summary>
	/// For both sides, shows the text, spawns that side's effect under its anchor, and schedules
	/// its destruction after 2 s. It also spins the text from 0 to 14 degrees on z while shrinking
	/// it from 3 to 0.7.
	/// </summary>
	private void EffectActive()
	{
		foreach(var i in objNum){
			textObj[i].SetActive(true);
			instEffectResult[i] = NGUITools.AddChild(pos[i], effect[i]);
			Destroy( instEffectResult[i] , 2);
			twrTextObj[i].from = strObjR ;
			twrTextObj[i].to = endObjR ;
			twrTextObj[i].enabled = true ;
			twrTextObj[i].ResetToBeginning() ;
			twsTextObj[i].from = strObjS ;
			twsTextObj[i].to = endObjS ;
			twsTextObj[i].enabled = true ;
			twsTextObj[i].ResetToBeginning() ;
		}
	}
}
