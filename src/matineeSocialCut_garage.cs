/*
 * Shows and hides a skill cut-in. Awake caches five position tweens and hides the effect. Show
 * puts the given material's texture on the elemental renderer and fills three labels. It then
 * slides in the background, the elemental (turning the effect on), the title, the info and the
 * name, 0.2 s apart. Hide moves the same elements back out in the reverse order and turns the
 * effect off. Both are coroutines that callers must start.
 */
using UnityEngine;
using System.Collections;

public class matineeSocialCut_garage : MonoBehaviour
{
	public GameObject  elemental ;
	public GameObject  elementalBg ;
	public GameObject  skillNameText ;
	public GameObject  skilInfoText ;
	public GameObject  skillTitleText ;
	public GameObject  effect ;
	public UILabel labelSkillName ;
	public UILabel labelSkillInfo ;
	public UILabel labelSkillTitle ;
	public Texture[] attackerImage ;
	

	private GameObject instEffect ;
	//tween
	private TweenPosition twpElemental ;
	private TweenPosition twpElementalBg ;
	private TweenPosition twpSkillNameText;
	private TweenPosition twpskilInfoText;
	private TweenPosition twpSkillTitleText;
	
	/// <summary>
	/// Gap between each element's slide. In Show the name starts 0.8 s after the background.
	/// </summary>
	private float waitTime = 0.2f ;
	
	/// <summary>
	/// Each pair is [off-screen start, resting position]; Show tweens from 0 to 1, and Hide from 1
	/// to 0.
	/// </summary>
	Vector3[] posElementalBg = new Vector3[]{ new Vector3(-750, 0, 0), new Vector3(-279, 0, 0) } ;
	Vector3[] posElemental = new Vector3[]{ new Vector3(-652, -720, 0), new Vector3(-280, 0, 0) } ;
	/// <summary>
	/// Off-screen offsets for the three labels, which always come to rest at posCenter (the local
	/// origin).
	/// </summary>
	Vector3 posSkilNameText = new Vector3(-389, -769, 0) ;
	Vector3 posSkilTitleText = new Vector3( -106, -214, 0) ;
	Vector3 posSkillInfoText = new Vector3(266, 530, 0) ;
	Vector3 posCenter = new Vector3(0, 0, 0) ;
	
	void Awake()
	{
		// The tweens are cached only when all five objects are assigned. `effect` is not part of
		// this check but is deactivated inside it.
		if( elemental != null && skillNameText != null && elementalBg != null && skilInfoText != null && skillTitleText != null ){
			for(int i = 0 ; i < 2 ; i++){
				twpElemental  = elemental.GetComponent<TweenPosition>();
				twpSkillNameText = skillNameText.GetComponent<TweenPosition>();
				twpElementalBg  = elementalBg.GetComponent<TweenPosition>();
				twpskilInfoText  = skilInfoText.GetComponent<TweenPosition>();
				twpSkillTitleText  = skillTitleText.GetComponent<TweenPosition>();
			}
			
			effect.SetActive(false);
		}
	}
	
	public IEnumerator Show( string _nameType, Material _cutMat , string _cutName , string _cutInfo  ) {
		
		// When the elemental has a Renderer, _cutMat must be non-null for its texture to be read.
		Renderer o = elemental.GetComponent<Renderer>();
		if( o != null ){
			o.material.SetTexture("_MainTex", _cutMat.mainTexture);
		}
		
		labelSkillName.text = _cutName ;
		labelSkillInfo.text = _cutInfo ;
		// _nameType fills the title label, not the name label.
		labelSkillTitle.text = _nameType ;
		
		twpElementalBg.from = posElementalBg[0];
		twpElementalBg.to = posElementalBg[1];
		twpElementalBg.enabled = true;
		twpElementalBg.ResetToBeginning();
		yield return new WaitForSeconds(waitTime);
		
		effect.SetActive(true);
		twpElemental.from = posElemental[0];
		twpElemental.to = posElemental[1];
		twpElemental.enabled = true;
		twpElemental.ResetToBeginning();
		yield return new WaitForSeconds(waitTime);
		
		twpSkillTitleText.from = posSkilTitleText;
		twpSkillTitleText.to = posCenter;
		twpSkillTitleText.enabled = true;
		twpSkillTitleText.ResetToBeginning();
		yield return new WaitForSeconds(waitTime);
		
		twpskilInfoText.from = posSkillInfoText;
		twpskilInfoText.to = posCenter;
		twpskilInfoText.enabled = true;
		twpskilInfoText.ResetToBeginning();
		yield return new WaitForSeconds(waitTime);
		
		twpSkillNameText.from = posSkilNameText;
		twpSkillNameText.to = posCenter;
		twpSkillNameText.enabled = true;
		twpSkillNameText.ResetToBeginning();
	}
	
	public IEnumerator Hide( ) {
		
		twpSkillNameText.from = posCenter;
		twpSkillNameText.to = posSkilNameText;
		twpSkillNameText.enabled = true;
		twpSkillNameText.ResetToBeginning();
		yield return new WaitForSeconds(waitTime);
		
		twpskilInfoText.from = posCenter;
		twpskilInfoText.to = posSkillInfoText;
		twpskilInfoText.enabled = true;
		twpskilInfoText.ResetToBeginning();
		yield return new WaitForSeconds(waitTime);
		
		twpSkillTitleText.from = posCenter;
		twpSkillTitleText.to = posSkilTitleText;
		twpSkillTitleText.enabled = true;
		twpSkillTitleText.ResetToBeginning();
		yield return new WaitForSeconds(waitTime);
		
		twpElemental.from = posElemental[1];
		twpElemental.to = posElemental[0];
		twpElemental.enabled = true;
		twpElemental.ResetToBeginning();
		yield return new WaitForSeconds(waitTime);
		
		twpElementalBg.from = posElementalBg[1];
		twpElementalBg.to = posElementalBg[0];
		twpElementalBg.enabled = true;
		twpElementalBg.ResetToBeginning();
		
		// The effect turns off as soon as the background starts sliding out, not when it finishes.
		effect.SetActive(false);
	}
}
