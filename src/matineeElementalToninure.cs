/*
 * Animates a character figure whose body renderers blend between two colors through two coroutines
 * that restart themselves each frame. They share changeComplete, which runs from 0 to 1, and
 * changeColor, which gates them. ColorChangeGray raises the value only while changeColor is false,
 * and ColorChangeOriginal lowers it only while it is true. When either reaches its end, it clamps
 * the value and calls BaseAni, which picks the idle or stop clip and restarts the baseAni tween.
 * Separate public methods slide and scale the figure, play the breast action, and set up the holy
 * starting pose.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class matineeElementalToninure : matineeElementalBase {

	public matineeElementalToninureTileAni	eye;
	public Animation	scriptAnimation;
	public GameObject	elemental;	
	public TweenPosition   baseAni;
	public TweenPosition   baseSlide;
	public TweenScale      baseScale;	
	public GameObject[]    allBody;
	public Color[]         transColor;	
	public GameObject      BreastBtn;
	
	float changeComplete;
	bool  changeColor;
	[HideInInspector]
	public bool selected;
	/// <summary>
	/// At 0.05 per frame, a full blend from 0 to 1 takes about 20 passes.
	/// </summary>
	float Speed=0.05f;
	
	void Awake()
	{
		selected = false;
		scriptAnimation = elemental.GetComponent<Animation>();		
	}
	
	void Start()
	{
		StartCoroutine ("EyeAni");
	}
	
	void Update()
	{
	}
	
	void BaseAni()
	{
		// Exact matches on 0 and 1 work only because the coroutines clamp the value first; both
		// branches restart the baseAni tween from its beginning.
		if (changeComplete==0f)
		{
			scriptAnimation.Play("idle");
			StopCoroutine ("ColorChangeGray");
            StopCoroutine ("ColorChangeOriginal");
            baseAni.ResetToBeginning();			
		}
		
	    if (changeComplete==1f)
		{
			scriptAnimation.Play("stop");
			StopCoroutine ("ColorChangeGray");
            StopCoroutine ("ColorChangeOriginal");
            baseAni.ResetToBeginning();						
		}
	}
	
    public IEnumerator ColorChangeGray()
    {
	    BreastBtn.SetActive(false);	  	
     
        for (int i = 0; i < allBody.Length; i++) 
	    { 
	        var renderer = allBody[i].GetComponent<Renderer>();
            if (renderer != null) {
                // Blends from transColor[0] at 0 to transColor[1] at 1, using the value from
                // before this pass's step. The eye always gets transColor[2].
                renderer.material.color = Color.Lerp(transColor[0],transColor[1],changeComplete);
	        }			
	    }

	    { 
	        var renderer = eye.GetComponent<Renderer>();
            if (renderer != null) {
                renderer.material.SetColor("_Color",transColor[2]);
	        }			
        }		

	    if (!changeColor)
	    {
	        changeComplete += Speed;
	    }
	
	    // Clamping to exactly 1 lets BaseAni's equality test succeed despite float drift from
	    // repeated 0.05 additions.
	    if (changeComplete >= 1f)
	    {
	        changeComplete = 1f;
	        changeColor = true;
	        StopCoroutine ("ColorChangeGray");
	        StopCoroutine ("ColorChangeOriginal");
	        BaseAni ();
	    }
	
	    if (changeComplete <= 0f)
	    {
	        changeColor = false;
	        StartCoroutine ("ColorChangeGray");
	    }
		scriptAnimation.Play ("stop");
		yield return null;
		StartCoroutine ("ColorChangeGray");
    }
	
	public IEnumerator ColorChangeOriginal()
    {
        for (int i = 0; i < allBody.Length; i++) 
	    { 
	        var renderer = allBody[i].GetComponent<Renderer>();
            if (renderer != null) {
                renderer.material.color = Color.Lerp(transColor[0],transColor[1],changeComplete);
	        }			
        }

	    if (changeColor)
	    {
	        changeComplete -= Speed;
        }
	
	    if (changeComplete >= 1f)
	    {
	        changeColor = false;
	        StartCoroutine ("ColorChangeOriginal");
        }	
		
	    // Reaching 0 restores full original color, plays idle through BaseAni and shows BreastBtn
	    // again.
	    if (changeComplete <= 0f)
	    {
	        changeComplete = 0f;
	        StopCoroutine ("ColorChangeOriginal");
	        StopCoroutine ("ColorChangeGray");
	        BaseAni ();
	        changeColor = true;
	        BreastBtn.SetActive(true);
	    }		
		scriptAnimation.Play ("idle");
		yield return null;
		StartCoroutine ("ColorChangeOriginal");
    }	

    private IEnumerator EyeAni()
    {
        // Plays the eye tiles at 21 frames per second for 0.4 s, then sets index 1 and holds at
        // 0.25 frames per second before repeating.
        eye.framesPerSecond = 21f;   
        yield return new WaitForSeconds(0.4f);
        eye.index=1;
	    eye.framesPerSecond = 0.25f;
        yield return new WaitForSeconds(4f);	
        StartCoroutine ("EyeAni");	    
    }

	public void BreastAction()
	{
      scriptAnimation.Play ("breast");
      scriptAnimation.PlayQueued ("idle");	  
	  // Same action as the other figure, but with this figure's voice clip.
	  PlayVoiceClip(Table.Enumerations.Npc.NPCSpica);
	}

	public void CharacterSlideR()
	{
	    baseSlide.from= new Vector3 (0, 0,0);
		baseSlide.to  = new Vector3 (100,0,0);
		baseSlide.enabled = true;
		baseSlide.ResetToBeginning();
	}

	public void CharacterSlideL()
	{
	    baseSlide.from= new Vector3 (0, 0,0);
		baseSlide.to  = new Vector3 (-100,0,0);
		baseSlide.enabled = true;
		baseSlide.ResetToBeginning();
	}

	public void CharacterScale()
	{
		baseScale.from= new Vector3 (0.88f,0.88f,0.88f);
		baseScale.to  = new Vector3 (0.78f,0.78f,0.78f);
		baseScale.enabled = true;
		baseScale.ResetToBeginning();		
	}

	public void CharacterScaleUp()
	{
		baseScale.from= new Vector3 (0.78f,0.78f,0.78f);
		baseScale.to  = new Vector3 (0.88f,0.88f,0.88f);
		baseScale.enabled = true;
		baseScale.ResetToBeginning();		
	}

	public void HolyStartSetting()
	{
	    BreastBtn.SetActive(false);
	    for (int i = 0; i < allBody.Length; i++) 
	    { 
	        var renderer = allBody[i].GetComponent<Renderer>();
            if (renderer != null) {
                renderer.material.SetColor("_Color",transColor[1]);
	        }				
	    }

	    { 
	        var renderer = eye.GetComponent<Renderer>();
            if (renderer != null) {
                renderer.material.SetColor("_Color",transColor[2]);
	        }			
	    }		
	    scriptAnimation.Play ("stop");
		// Pins the scale at the reduced 0.78 size and freezes baseAni at the origin, matching the
		// fully shifted transColor[1] look set above.
		baseScale.from= new Vector3 (0.78f,0.78f,0.78f);
		baseScale.to  = new Vector3 (0.78f,0.78f,0.78f);
		baseScale.enabled = true;
		baseScale.ResetToBeginning();	
		
		baseAni.from = new Vector3 (0,0,0);
		baseAni.to   = new Vector3 (0,0,0);
		baseAni.enabled = false;
		baseAni.ResetToBeginning();		
	}		
}
