/*
 * Fades a character's body renderers between two colors and plays its animation clips and tweens.
 * changeComplete is the 0-to-1 blend and changeColor says which direction may step it.
 * ColorChangeGray raises it by Speed a frame and ColorChangeOriginal lowers it; each runs one
 * pass, yields a frame and starts itself again by name until an end stops both. BaseAni then plays
 * the clip for that end, and BreastBtn stays hidden from the gray fade until the color is back.
 */
using UnityEngine;
using System.Collections;

public class matineeElemental : matineeElementalBase {
	
	public matineeAnimEye_garage eye;
	public Animation scriptAnimation;
	public GameObject elemental;

	public TweenPosition      baseAni;
	public TweenPosition      baseSlide;
	public TweenScale         baseScale;
	public GameObject[] allBody;
	public Color[] transColor;
	public GameObject BreastBtn;
	/// <summary>
	/// Blend between transColor[0] and transColor[1], clamped to exactly 0 or 1 at each end so
	/// BaseAni's equality tests match.
	/// </summary>
	float changeComplete;
	bool changeColor;
	[HideInInspector] public bool selected;
	float Speed = 0.05f;
	
	void Awake () {
		selected = false;
		scriptAnimation = elemental.GetComponent<Animation>();
	}
	
	void Start () {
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
		// Reached when changeColor is true at 0, as ColorChangeOriginal leaves it; setting it
		// false lets the following passes step upward.
		if(changeComplete <= 0) {
			changeColor = false;
			StartCoroutine ("ColorChangeGray");	
		}
		scriptAnimation.Play ("stop");
		yield return null;
		StartCoroutine ("ColorChangeGray");
	}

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
	
	public void BreastAction() {
		// Queuing idle returns the character to it once the move clip ends.
		scriptAnimation.Play ("move");
		scriptAnimation.PlayQueued ("idle");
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
	
	
	/// <summary>
	/// 0.8 to 0.7 is a 12.5% shrink; ResetToBeginning replays the tween from its from value on each
	/// call.
	/// </summary>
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
	/// Applies the end state of ColorChangeGray at once but leaves changeComplete alone, so if it
	/// is still 0 a later ColorChangeOriginal paints transColor[0] on its first pass and ends
	/// without fading.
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
		// A 0.7-to-0.7 tween pins the scale at the size CharacterScale ends on.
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
