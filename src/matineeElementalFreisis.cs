/*
 * Controls a character whose eye is a sprite-sheet animation: Start launches EyeAni, which loops
 * forever between a fast burst of eye frames and a slow hold. The body fades between transColor[0]
 * and transColor[1] through two self-restarting coroutines that share changeComplete and
 * changeColor, one stepping the blend up and the other down. BaseAni chooses the idle or stop clip
 * once an end is reached.
 */
using UnityEngine;
using System.Collections;

public class matineeElementalFreisis : matineeElementalBase {
	
	public matineeElementalFreisisTileAni eye;
	public Animation scriptAnimation;
	public GameObject elemental;

	public TweenPosition      baseAni;
	public TweenPosition      baseSlide;
	public TweenScale         baseScale;
	public GameObject[] allBody;
	public Color[] transColor;
	public GameObject BreastBtn;
	float changeComplete;
	/// <summary>
	/// While false only ColorChangeGray steps the blend, and while true only ColorChangeOriginal
	/// does; ColorChangeGray sets it true on reaching 1.
	/// </summary>
	bool changeColor;
	[HideInInspector] public bool selected;
	float Speed = 0.05f;
	
	void Awake () {
		selected = false;
		scriptAnimation = elemental.GetComponent<Animation>();
	}
	
	void Start () {
		StartCoroutine ("EyeAni");
	}
	
	void OnDestory() {
	}
	
	void Update () {
	}
	
	void BaseAni() {
		if(changeComplete == 0) {
			scriptAnimation.Play ("idle");
			StopCoroutine ("ColorChangeGray");
			StopCoroutine ("ColorChangeOriginal");
		}

		if(changeComplete == 1) {
			scriptAnimation.Play ("stop");
			StopCoroutine ("ColorChangeGray");
			StopCoroutine ("ColorChangeOriginal");
		}
	}

	public IEnumerator ColorChangeGray() {
		BreastBtn.SetActive(false);
		for(int i = 0 ; i < allBody.Length ; ++i) {
			Renderer rdr = allBody[i].GetComponent <Renderer>();
			if(rdr != null) {
				rdr.material.color = Color.Lerp(transColor[0],transColor[1],changeComplete);	
			}
		}
		Renderer eyeRender = eye.GetComponent <Renderer>();
		if(eyeRender != null) {
			eyeRender.material.SetColor ("_Color",transColor[2]);
		}
		if(changeColor == false) {
			changeComplete += Speed;
		}
		if(changeComplete >= 1) {
			changeComplete = 1;
			changeColor = true;
			StopCoroutine ("ColorChangeGray");
			StopCoroutine ("ColorChangeOriginal");
			BaseAni();	
		}
		if(changeComplete <= 0) {
			changeColor = false;
			StartCoroutine ("ColorChangeGray");	
		}
		scriptAnimation.Play ("stop");
		yield return null;
		StartCoroutine ("ColorChangeGray");
	}

	/// <summary>
	/// Unlike ColorChangeGray it leaves BreastBtn and the eye color alone, and it plays idle on
	/// each pass instead of stop.
	/// </summary>
	public IEnumerator ColorChangeOriginal() {
		for(int i = 0 ; i < allBody.Length ; ++i) {
			Renderer rdr = allBody[i].GetComponent <Renderer>();
			if(rdr != null) {
				rdr.material.color = Color.Lerp(transColor[0],transColor[1],changeComplete);	
			}
		}
		if(changeColor == true) {
			changeComplete -= Speed;
		}
		if(changeComplete >= 1) {
			changeColor = false;
			StartCoroutine ("ColorChangeOriginal");
		}
		// From 1, about twenty steps of 0.05 bring the value to 0 or just below; it is clamped to
		// 0 so BaseAni's exact test picks idle.
		if(changeComplete <= 0) {
			changeComplete = 0;
			StopCoroutine ("ColorChangeOriginal");
			StopCoroutine ("ColorChangeGray");
			BaseAni();
			changeColor = true;
			BreastBtn.SetActive(true);
		}
		scriptAnimation.Play ("idle");
		yield return null;
		StartCoroutine ("ColorChangeOriginal");
	}
	
	/// <summary>
	/// At 21 frames a second the tiling loop shows each cell for about 0.048 s; index is then set
	/// to 1, and 0.25 frames a second holds each cell for 4 s. The tiling loop reads
	/// framesPerSecond only when it next waits, so each change takes effect after its current wait.
	/// </summary>
	IEnumerator EyeAni(){
		eye.framesPerSecond = 21;
		yield return new WaitForSeconds(0.4f);
		eye.index = 1;
		eye.framesPerSecond = 0.25f;
		yield return new WaitForSeconds(4);
		StartCoroutine ("EyeAni");
	}
	
	public void BreastAction() {
		scriptAnimation.Play ("breast");
		scriptAnimation.PlayQueued ("idle");
		PlayVoiceClip(Table.Enumerations.Npc.NPCAquarius);
	}
	
	public void CharacterSlideR() {
		baseSlide.from = new Vector3 (0, 0, 0);
		baseSlide.to = new Vector3 (100, 0, 0);
		baseSlide.enabled = true;
		baseSlide.ResetToBeginning ();
	}
	
	public void CharacterSlideL() {
		baseSlide.from = new Vector3 (0, 0, 0);
		baseSlide.to = new Vector3 (-100, 0, 0);
		baseSlide.enabled = true;
		baseSlide.ResetToBeginning ();
	}
	
	
	public void CharacterScale() {
		baseScale.from = new Vector3 (0.8f, 0.8f, 0.8f);
		baseScale.to = new Vector3 (0.7f, 0.7f, 0.7f);
		baseScale.enabled = true;
		baseScale.ResetToBeginning ();
	}


	public void CharacterScaleUp() {
		baseScale.from = new Vector3 (0.7f, 0.7f, 0.7f);
		baseScale.to = new Vector3 (0.8f, 0.8f, 0.8f);
		baseScale.enabled = true;
		baseScale.ResetToBeginning ();
	}
	
	/// <summary>
	/// Snaps to the state ColorChangeGray ends in: body set to transColor[1], eye set to
	/// transColor[2], scale pinned at 0.7 and the baseAni tween disabled.
	/// </summary>
	public void HolyStartSetting() {
		BreastBtn.SetActive(false);
		for(int i = 0 ; i < allBody.Length ; ++i) {
			Renderer rdr = allBody[i].GetComponent <Renderer>();
			if(rdr != null) {
				rdr.material.SetColor ("_Color",transColor[1]);
			}
		}
		Renderer eyeRender = eye.GetComponent <Renderer>();
		if(eyeRender != null) {
			eyeRender.material.SetColor ("_Color",transColor[2]);
		}
		
		scriptAnimation.Play ("stop");
		baseScale.from = new Vector3 (0.7f, 0.7f, 0.7f);
		baseScale.to = new Vector3 (0.7f, 0.7f, 0.7f);
		baseScale.enabled = true;
		baseScale.ResetToBeginning ();
		
		baseAni.from = new Vector3 (0, 0, 0);
		baseAni.to = new Vector3 (0, 0, 0);
		baseAni.enabled = false;
		baseAni.ResetToBeginning ();
	}
}
