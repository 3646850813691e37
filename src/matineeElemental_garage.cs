/*
 * Controls an elemental character. Two coroutines fade every allBody renderer between white and
 * half gray, sharing the changeComplete progress. It also switches the character's legacy
 * Animation clips ("idle", "stop", "breast") and restarts tweens for sliding and shrinking.
 * HolyStartSetting jumps straight to the gray, stopped state with no fade.
 */
using UnityEngine;
using System.Collections;

public class matineeElemental_garage : matineeElementalBase
{
    public matineeAnimElementalEye eye;

    public Animation scriptAnimation;

    public GameObject elemental;

    public TweenPosition baseAni;
    public TweenPosition baseSlide;
    public TweenScale baseScale;

    [HideInInspector]
    public bool selected;

    public GameObject[] allBody;

    public GameObject BreastBtn;

    /// <summary>
    /// Each fade step moves changeComplete by Speed after an accountTime wait. At 0.05 per 0.02 s,
    /// a full 0→1 fade takes at least 20 steps, about 0.4 s, and longer at low frame rates.
    /// </summary>
    private float Speed = 0.05f;
    private float accountTime = 0.02f;
    private float changeComplete;

    private bool changeColor;

    private Vector3[] posBaseSlide =
    {
        new Vector3( 100.0f , 0.0f , 0.0f ),
        new Vector3( 0.0f , 0.0f , 0.0f ),
        new Vector3( -100.0f , 0.0f , 0.0f )
    };

    private Vector3[] posBaseScale =
    {
        new Vector3( 0.8f , 0.8f , 0.01f ),
        new Vector3( 0.7f , 0.7f , 0.01f )
    };
    
    /// <summary>
    /// 0 is the normal tint, 1 the half-gray tint, and 2 a zero-alpha black applied to the eye.
    /// </summary>
    private Color[] transColor =
    {
        new Color( 1.0f , 1.0f , 1.0f , 1.0f ),
        new Color( 0.5f , 0.5f , 0.5f , 1.0f ),
        new Color( 0.0f , 0.0f , 0.0f , 0.0f )
    };

	void Awake ()
    {
        selected = false;
        // Replaces any inspector value with the Animation on elemental, which must be assigned.
        scriptAnimation = elemental.GetComponent<Animation>();
	}
	
	void Update ()
    {
	}

    /// <summary>
    /// Acts only when changeComplete is exactly 0 or exactly 1, playing idle or stop and stopping
    /// both fades. StopCoroutine with a name ends only coroutines started by that name.
    /// </summary>
    private void BaseAni()
    {
        if ( changeComplete == 0.0f )
        {
            scriptAnimation.Play( "idle" );

            StopCoroutine( "ColorChangeGray" );
            StopCoroutine( "ColorChangeOriginal" );
        }
            
        if ( changeComplete == 1.0f )
        {
            scriptAnimation.Play( "stop" );

            StopCoroutine( "ColorChangeGray" );
            StopCoroutine( "ColorChangeOriginal" );
        }
    }

    public IEnumerator ColorChangeGray()
    {
        BreastBtn.SetActive( false );

        scriptAnimation.Play( "stop" );

        // Runs until progress passes 1.1. Color.Lerp clamps t at 1, so the last few passes keep
        // the gray tint.
        while ( changeComplete <= 1.1f )
        {
            for ( int i = 0; i < allBody.Length; i++ )
            {
                Renderer colorRenderer = allBody[i].GetComponent<Renderer>();

                if ( colorRenderer != null )
                {
                    colorRenderer.material.SetColor( "_Color" , Color.Lerp( transColor[0] , transColor[1] , changeComplete ) );
                }
            }

            yield return new WaitForSeconds( accountTime );
            changeComplete += Speed;
        }

        // eye is the matineeAnimElementalEye component, so this tints the renderer on that
        // component's own GameObject, not on its eye field.
        Renderer rendererEye = eye.GetComponent<Renderer>();

        if ( rendererEye != null )
        {
            rendererEye.material.SetColor( "_Color" , transColor[2] );
        }
    }

    public IEnumerator ColorChangeOriginal()
    {
        // Continues from wherever the gray fade left changeComplete and ends just below 0. Passes
        // with progress above 1 stay gray before the colour starts to return.
        while ( changeComplete >= 0.0f )
        {
            for ( int i = 0; i < allBody.Length; i++ )
            {
                Renderer colorRenderer = allBody[i].GetComponent<Renderer>();

                if ( colorRenderer != null )
                {
                    colorRenderer.material.SetColor( "_Color" , Color.Lerp( transColor[0] , transColor[1] , changeComplete ) );
                }
            }

            yield return new WaitForSeconds( accountTime );
            changeComplete -= Speed;
        }

        Renderer rendererEye = eye.GetComponent<Renderer>();

        if ( rendererEye != null )
        {
            rendererEye.material.SetColor( "_Color" , transColor[0] );
        }

        // The idle clip and BreastBtn return only after the fade finishes.
        scriptAnimation.Play( "idle" );

        BreastBtn.SetActive( true );
    }

    public void BreastAction()
    {
        scriptAnimation.Play( "breast" );
        scriptAnimation.PlayQueued( "idle" );
    }

    public void CharacterSlideR()
    {
        // Slides start at the centre and move 100 units right (R) or left (L).
        baseSlide.from = posBaseSlide[1];
        baseSlide.to = posBaseSlide[0];
        baseSlide.enabled = true;
        baseSlide.ResetToBeginning();
    }

    public void CharacterSlideL()
    {
        baseSlide.from = posBaseSlide[1];
        baseSlide.to = posBaseSlide[2];
        baseSlide.enabled = true;
        baseSlide.ResetToBeginning();
    }

    public void CharacterScale()
    {
        baseScale.from = posBaseScale[0];
        baseScale.to = posBaseScale[1];
        baseScale.enabled = true;
        baseScale.ResetToBeginning();
    }

    public void CharacterScaleUp()
    {
        baseScale.from = posBaseScale[1];
        baseScale.to = posBaseScale[0];
        baseScale.enabled = true;
        baseScale.ResetToBeginning();
    }

    /// <summary>
    /// Leaves changeComplete untouched, so a later ColorChangeOriginal starts from its current
    /// value. At 0, that coroutine makes one pass that restores white and then ends.
    /// </summary>
    public void HolyStartSetting()
    {
        BreastBtn.SetActive( false );

        for ( int i = 0; i < allBody.Length; i++ )
        {
            Renderer colorRenderer = allBody[i].GetComponent<Renderer>();

            if ( colorRenderer != null )
            {
                colorRenderer.material.SetColor( "_Color" , transColor[1] );
            }
        }

        Renderer rendererEye = eye.GetComponent<Renderer>();

        if ( rendererEye != null )
        {
            rendererEye.material.SetColor( "_Color" , transColor[2] );
        }

        scriptAnimation.Play( "stop" );

        // from and to are equal, so the tween pins the scale at 0.7. baseAni is reset to the
        // origin but left disabled.
        baseScale.from = posBaseScale[1];
        baseScale.to = posBaseScale[1];
        baseScale.enabled = true;
        baseScale.ResetToBeginning();

        baseAni.from = posBaseSlide[1];
        baseAni.to = posBaseSlide[1];
        baseAni.enabled = false;
        baseAni.ResetToBeginning();
    }
}
