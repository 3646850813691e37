/*
 * Animates one character figure: its body renderers fade between two colors in per-frame
 * coroutines, its eye runs a tile animation, and tweens slide and scale it. ColorChangeGray and
 * ColorChangeOriginal share changeComplete, a blend value from 0 to 1, and changeColor, which
 * decides which of them may move that value. Gray only advances while changeColor is false, and
 * original only retreats while it is true. Each pass of either coroutine recolors the body, steps
 * the value, yields one frame and starts itself again by name. On reaching an end it calls
 * BaseAni. A fire effect is shown while the original colors come back.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class matineeElementalTirsha : matineeElementalBase {

	public matineeElementalTirshaTileAni	eye;
	public Animation	scriptAnimation;
	public GameObject	elemental;	
	public TweenPosition   baseAni;
	public TweenPosition   baseSlide;
	public TweenScale      baseScale;	
	public GameObject[]    allBody;
	public Color[]         transColor;	
	public GameObject      BreastBtn;
	public GameObject		effectFire;
	public GameObject		effectPos;	
	/// <summary>
	/// Fire effect instance created in Start under effectPos and kept hidden except during
	/// ColorChangeOriginal.
	/// </summary>
	GameObject              instobj = null;
	
	float changeComplete;
	bool  changeColor;
	[HideInInspector]
	public bool selected;
	/// <summary>
	/// Blend step per pass; at 0.05 a full fade takes about 20 frames.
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
		instobj = NGUITools.AddChild(effectPos, effectFire);
		NGUITools.SetActive(instobj,false);
	}
	
	void Update()
	{
	}
	
	void BaseAni()
	{
		// The exact comparisons hold because both coroutines clamp changeComplete to 0 or 1 before
		// calling here; any value in between does nothing.
		if (changeComplete==0f)
		{
			scriptAnimation.Play("idle");
			StopCoroutine ("ColorChangeGray");
            StopCoroutine ("ColorChangeOriginal");			
		}
		
	    if (changeComplete==1f)
		{
			scriptAnimation.Play("stop");
			StopCoroutine ("ColorChangeGray");
            StopCoroutine ("ColorChangeOriginal");			
		}
	}
	
    public IEnumerator ColorChangeGray()
    {
	    NGUITools.SetActive(instobj,false);
	    BreastBtn.SetActive(false);	  	
     
        for (int i = 0; i < allBody.Length; i++) 
	    { 
	        var renderer = allBody[i].GetComponent<Renderer>();
            if (renderer != null) {
                // The color uses the value from before this pass's step, so it lags the counter by
                // one step. transColor needs at least three entries, since index 2 colors the eye.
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
	
	    // Sums of 0.05 can land just under or over 1, so the value is clamped before BaseAni tests
	    // for exactly 1.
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
        NGUITools.SetActive(instobj,true);
       	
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
		
	    if (changeComplete <= 0f)
	    {
	        changeComplete = 0;
	        StopCoroutine ("ColorChangeOriginal");
	        StopCoroutine ("ColorChangeGray");
	        BaseAni ();
	        changeColor = true;
	        // The button comes back only once the original colors are fully restored;
	        // ColorChangeGray hides it again.
	        BreastBtn.SetActive(true);
	    }		
		scriptAnimation.Play ("idle");
		yield return null;
		StartCoroutine ("ColorChangeOriginal");
    }	

    private IEnumerator EyeAni()
    {
        // Runs a quick burst at 21 frames per second for 0.4 s, then sets index to 1 and drops to
        // one frame every 4 s, then repeats forever.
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
	  PlayVoiceClip(Table.Enumerations.Npc.NPCDenebola);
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
	    NGUITools.SetActive(instobj,false);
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
		// Equal from and to pin the scale at 0.78, the size CharacterScale shrinks to. baseAni is
		// zeroed and disabled so it stays at rest.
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
