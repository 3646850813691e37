/*
 * Plays a timed encounter intro: the monster sprite gets its texture from an asset bundle, then
 * two coroutines animate the scene in parallel. Start hides the three effect objects and requests
 * the bundle, with Setting as the callback that copies the loaded material's texture onto the
 * monster. EncounterStart drives the frame: tinted panels slide in, six ribbons unfold in turn, a
 * spawn effect appears and the encounter text lands, and then everything folds back out. It also
 * starts MonsterSpawn, which brings the monster in, pulses it and shrinks it away. All motion
 * works by rewriting the endpoints of existing tween components and replaying them, with
 * WaitForSeconds setting the timing.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Mosframe;
using Mosframe.AssetBundle;

using SSR = sslResourceManager;

/// <summary>
/// Overrides the base class's coroutine Start and its OnDestroy, and each override calls the base
/// version first.
/// </summary>
public class matineeEncounter : xAssetBundleBehaviour
{
    public GameObject EffectRibbon;
    public GameObject EncounterText;
    /// <summary>
    /// Used as a prefab: each EncounterStart run instantiates a new copy, keeps no reference to it
    /// and never destroys it here.
    /// </summary>
    public Transform EffectMonSpawn;
    /// <summary>
    /// Must carry a Renderer for the texture and shader swaps to apply; it stays hidden until
    /// MonsterSpawn shows it.
    /// </summary>
    public GameObject EcounterMon;

    /// <summary>
    /// Scratch colour shared by both coroutines; each one assigns it right before use with no yield
    /// in between, so their interleaving cannot mix the values.
    /// </summary>
    private Color newColor;

    /// <summary>
    /// Handed to the resource manager's DropStack when this object is destroyed.
    /// </summary>
    protected Stack<SSR.BundleStack> frameStack = new Stack<SSR.BundleStack>();

	// Use this for initialization
    protected override IEnumerator Start()
    {
        // Yielding on the base coroutine lets the base setup finish before the bundle is
        // requested.
        yield return StartCoroutine( base.Start() );

        // All three start hidden, and the animation coroutines switch them on at their cue.
        EffectRibbon.SetActive(false);
        EcounterMon.SetActive(false);
        EncounterText.SetActive(false);

        // Setting runs as the completion callback, so the asset is read only after this load
        // finishes.
        StartCoroutine( LoadBundle( SSL.ePathT.Tex2DBack, "Encounter_100510", Setting, true ) );
    }
    
    protected override void OnDestroy()
    {
        base.OnDestroy();
        // The base teardown runs before the stack is dropped.
        sslProcess.I.Resources.DropStack( frameStack );
    }
    
    public void Setting()
    {
        // Uses the same path type and name as the load request in Start, so the result depends on
        // that load having completed.
        Material material = GetBundleAsset<Material>( SSL.ePathT.Tex2DBack, "Encounter_100510", true );
    
        
        Renderer renderer = EcounterMon.GetComponent<Renderer>();
        if (renderer != null)
        {
            // Reading renderer.material gives this renderer its own material instance, so the
            // texture swap does not change the shared material.
            renderer.material.SetTexture("_MainTex", material.mainTexture );
        }
    }

	// Update is called once per frame
	void Update () 
    {
	}

    /// <summary>
    /// Timeline, with t in seconds from the call: ribbons unfold from t=0 to 0.5, the spawn effect
    /// appears at 0.6, the text at 1.4, the fold-out runs from 3.4 to 3.9, and the container hides
    /// after ribbon5's duration.
    /// </summary>
    IEnumerator EncounterStart()
    {
        // GameObject.Find only returns active objects, so this is activated before the lookups
        // below.
        EffectRibbon.SetActive(true);

        // Runs alongside this coroutine from the same frame, so its 1s delay brings the monster in
        // after the ribbons (0.5) and before the text (1.4).
        StartCoroutine( MonsterSpawn() );

        // up down
        GameObject UpDownPan0 = GameObject.Find("UpDownPan0");
        GameObject UpDownPan1 = GameObject.Find("UpDownPan1");

		// Opaque red, applied to both panels' _Color.
		newColor = new Color(1f,0f,0f,1f);

		Renderer rendererUpDownPan0 = UpDownPan0.GetComponent<Renderer>();
        if (rendererUpDownPan0 != null)
        {
            rendererUpDownPan0.material.SetColor("_Color", newColor);
        }

		Renderer rendererUpDownPan1 = UpDownPan1.GetComponent<Renderer>();
        if (rendererUpDownPan1 != null)
        {
            rendererUpDownPan1.material.SetColor("_Color", newColor);
        }

        var twUpDownPan0 = UpDownPan0.GetComponent<TweenPosition>();
        if (null != twUpDownPan0)
        {
            // The lower panel rises from y=-546 to y=-183, a 363-unit move at a constant z of 10.
            twUpDownPan0.from = new Vector3(0f, -546f,10f);
            twUpDownPan0.to = new Vector3(0f, -183f,10f);
            twUpDownPan0.enabled = true;
            twUpDownPan0.ResetToBeginning();
        }

        var twUpDownPan1 = UpDownPan1.GetComponent<TweenPosition>();
        if (null != twUpDownPan1)
        {
            // Mirror of the lower panel: it comes down from y=546 to y=183.
            twUpDownPan1.from = new Vector3(0f, 546f,10f);
            twUpDownPan1.to = new Vector3(0f, 183f,10f);
            twUpDownPan1.enabled = true;
            twUpDownPan1.ResetToBeginning();
        }

        GameObject Ribbon0 = GameObject.Find("ribbon0");
        var twRibbon0 = Ribbon0.GetComponent<TweenScale>();
        if (null != twRibbon0)
        {
            // Only y starts at 0, so the ribbon grows vertically while x and z stay at this
            // ribbon's own size of 1.3.
            twRibbon0.from = new Vector3(1.3f, 0f, 1.3f);
            twRibbon0.to = new Vector3(1.3f, 1.3f, 1.3f);
            twRibbon0.enabled = true;
            twRibbon0.ResetToBeginning();
        }

        // A 0.1s stagger before each of the next five ribbons, so ribbon5 starts 0.5s after
        // ribbon0.
        yield return new WaitForSeconds(0.1f);
        GameObject Ribbon1 = GameObject.Find("ribbon1");
        var twRibbon1 = Ribbon1.GetComponent<TweenScale>();
        if (null != twRibbon1)
        {
            twRibbon1.from = new Vector3(1f, 0f, 1f);
            twRibbon1.to = new Vector3(1f, 1f, 1f);
            twRibbon1.enabled = true;
            twRibbon1.ResetToBeginning();
        }

        yield return new WaitForSeconds(0.1f);
        GameObject Ribbon2 = GameObject.Find("ribbon2");
        var twRibbon2 = Ribbon2.GetComponent<TweenScale>();
        if (null != twRibbon2)
        {
            twRibbon2.from = new Vector3(0.7f, 0f, 0.7f);
            twRibbon2.to = new Vector3(0.7f, 0.7f, 0.7f);
            twRibbon2.enabled = true;
            twRibbon2.ResetToBeginning();
        }

        yield return new WaitForSeconds(0.1f);
        GameObject Ribbon3 = GameObject.Find("ribbon3");
        var twRibbon3 = Ribbon3.GetComponent<TweenScale>();
        if (null != twRibbon3)
        {
            twRibbon3.from = new Vector3(0.97f, 0f, 0.97f);
            twRibbon3.to = new Vector3(0.97f, 0.97f, 0.97f);
            twRibbon3.enabled = true;
            twRibbon3.ResetToBeginning();
        }

        yield return new WaitForSeconds(0.1f);
        GameObject Ribbon4 = GameObject.Find("ribbon4");
        var twRibbon4 = Ribbon4.GetComponent<TweenScale>();
        if (null != twRibbon4)
        {
            twRibbon4.from = new Vector3(0.6f, 0f, 0.6f);
            twRibbon4.to = new Vector3(0.6f, 0.6f, 0.6f);
            twRibbon4.enabled = true;
            twRibbon4.ResetToBeginning();
        }

        yield return new WaitForSeconds(0.1f);
        GameObject Ribbon5 = GameObject.Find("ribbon5");
        var twRibbon5 = Ribbon5.GetComponent<TweenScale>();
        if (null != twRibbon5)
        {
            twRibbon5.from = new Vector3(0.7f, 0f, 0.7f);
            twRibbon5.to = new Vector3(0.7f, 0.7f, 0.7f);
            twRibbon5.enabled = true;
            twRibbon5.ResetToBeginning();
        }

        yield return new WaitForSeconds(0.1f);
        GameObject effect_p = GameObject.Find("tag_spawneffect");
        // Spawned at the marker's world position with no rotation, 0.1s after the last ribbon
        // starts (t=0.6).
        Instantiate(EffectMonSpawn, effect_p.transform.position, Quaternion.identity );

        yield return new WaitForSeconds(0.8f);
        // The 0.8s wait puts the text's entrance at t=1.4.
        EncounterText.SetActive(true);
        var twEncounterText = EncounterText.GetComponent<TweenScale>();
        if (null != twEncounterText)
        {
            // The text shrinks from five times its size down to normal over 0.2s, while the
            // rotation tween below turns it from 50° to 0° on z.
            twEncounterText.from = new Vector3(5f, 5f, 5f);
            twEncounterText.to = new Vector3(1f, 1f, 1f);
            twEncounterText.duration = 0.2f;
            twEncounterText.enabled = true;
            twEncounterText.ResetToBeginning();
        }

        var twEncounterTextR = EncounterText.GetComponent<TweenRotation>();
        if (null != twEncounterTextR)
        {
            twEncounterTextR.from = new Vector3(0f, 0f, 50f);
            twEncounterTextR.to = new Vector3(0f, 0f, 0f);
            twEncounterTextR.enabled = true;
            twEncounterTextR.ResetToBeginning();
        }

        // Hold for 2s, so the fold-out starts at t=3.4.
        yield return new WaitForSeconds(2f);

        if (null != twRibbon0)
        {
            // The same tweens replay with from and to swapped; ribbon durations are not set in
            // this method, so each keeps the value its component already has.
            twRibbon0.from = new Vector3(1.3f, 1.3f, 1.3f);
            twRibbon0.to = new Vector3(1.3f, 0f, 1.3f);
            twRibbon0.enabled = true;
            twRibbon0.ResetToBeginning();
        }

        yield return new WaitForSeconds(0.1f);
        if (null != twRibbon1)
        {
            twRibbon1.from = new Vector3(1f, 1f, 1f);
            twRibbon1.to = new Vector3(1f, 0f, 1f);
            twRibbon1.enabled = true;
            twRibbon1.ResetToBeginning();
        }

        yield return new WaitForSeconds(0.1f);
        if (null != twRibbon2)
        {
            twRibbon2.from = new Vector3(0.7f, 0.7f, 0.7f);
            twRibbon2.to = new Vector3(0.7f, 0f, 0.7f);
            twRibbon2.enabled = true;
            twRibbon2.ResetToBeginning();
        }

        yield return new WaitForSeconds(0.1f);
        if (null != twRibbon3)
        {
            twRibbon3.from = new Vector3(0.97f, 0.97f, 0.97f);
            twRibbon3.to = new Vector3(0.97f, 0f, 0.97f);
            twRibbon3.enabled = true;
            twRibbon3.ResetToBeginning();
        }

        yield return new WaitForSeconds(0.1f);
        if (null != twRibbon4)
        {
            twRibbon4.from = new Vector3(0.6f, 0.6f, 0.6f);
            twRibbon4.to = new Vector3(0.6f, 0f, 0.6f);
            twRibbon4.enabled = true;
            twRibbon4.ResetToBeginning();
        }

        yield return new WaitForSeconds(0.1f);
        if (null != twRibbon5)
        {
            twRibbon5.from = new Vector3(0.7f, 0.7f, 0.7f);
            twRibbon5.to = new Vector3(0.7f, 0f, 0.7f);
            twRibbon5.enabled = true;
            twRibbon5.ResetToBeginning();
        }

        if (null != twEncounterText)
        {
            // The text collapses on y over 0.1s, starting together with ribbon5's fold (t=3.9).
            twEncounterText.from = new Vector3(1f, 1f, 1f);
            twEncounterText.to = new Vector3(1f, 0f, 1f);
            twEncounterText.duration = 0.1f;
            twEncounterText.enabled = true;
            twEncounterText.ResetToBeginning();
        }

        if (null != twUpDownPan0)
        {
            // The panels slide back to their starting offsets at the same moment.
            twUpDownPan0.from = new Vector3(0f, -183f,10f);
            twUpDownPan0.to = new Vector3(0f, -546f,10f);
            twUpDownPan0.enabled = true;
            twUpDownPan0.ResetToBeginning();
        }

        if (null != twUpDownPan1)
        {
            twUpDownPan1.from = new Vector3(0f, 183f,10f);
            twUpDownPan1.to = new Vector3(0f, 546f,10f);
            twUpDownPan1.enabled = true;
            twUpDownPan1.ResetToBeginning();
        }

        // The ribbon container is hidden once the last ribbon has finished folding away.
        if (null != twRibbon5)
        {
            yield return new WaitForSeconds(twRibbon5.duration);
        }
        EffectRibbon.SetActive(false);
    }

    /// <summary>
    /// Timeline from its own start: shown at t=1.0, pulsed from 1.2 to 1.4, pulsed again at 3.3,
    /// shrunk from 3.5 and hidden at 4.0.
    /// </summary>
    IEnumerator MonsterSpawn()
    {
        yield return new WaitForSeconds(1f);

        EcounterMon.SetActive(true);

        // Shader.Find looks shaders up by name, so both named shaders must be available to the
        // build.
        Shader TransShader = Shader.Find("Custom/MatineeAlphaTint");
		Renderer renderer = EcounterMon.GetComponent<Renderer>();
        if (renderer != null)
        {
			renderer.material.shader = TransShader;
            // Black at 0.7 alpha is written to _Color right after the tint shader is assigned.
            newColor = new Color(0f, 0f, 0f, 0.7f);
			renderer.material.SetColor("_Color", newColor);
        }

        var twEcounterMon = EcounterMon.GetComponent<TweenScale>();
        if (null != twEcounterMon)
        {
            // Grows from half size to full while the rotation below turns it from 40° to 0° on z.
            twEcounterMon.from = new Vector3(0.5f, 0.5f, 0.5f);
            twEcounterMon.to = new Vector3(1f, 1f, 1f);
            twEcounterMon.enabled = true;
            twEcounterMon.ResetToBeginning();
        }

        var twEncounterMonR = EcounterMon.GetComponent<TweenRotation>();
        if (null != twEncounterMonR)
        {
            twEncounterMonR.from = new Vector3(0f, 0f, 40f);
            twEncounterMonR.to = new Vector3(0f, 0f, 0f);
            twEncounterMonR.enabled = true;
            twEncounterMonR.ResetToBeginning();
        }

        yield return new WaitForSeconds(0.2f);
		// After 0.2s the tint shader is swapped for the plain alpha shader; _Color is left as it
		// was.
		TransShader = Shader.Find("Custom/MatineeAlpha");
		if (renderer != null)
		{
			renderer.material.shader = TransShader;
		}

        if (null != twEcounterMon)
        {
            // The first pulse goes 1 → 1.1 in 0.1s, and the wait then lets it finish before the
            // 1.1 → 1 return.
            twEcounterMon.from = new Vector3(1f, 1f, 1f);
            twEcounterMon.to = new Vector3(1.1f, 1.1f, 1.1f);
            twEcounterMon.duration = 0.1f;
            twEcounterMon.enabled = true;
            twEcounterMon.ResetToBeginning();
        }


        yield return new WaitForSeconds(0.1f);
        if (null != twEcounterMon)
        {
            twEcounterMon.from = new Vector3(1.1f, 1.1f, 1.1f);
            twEcounterMon.to = new Vector3(1f, 1f, 1f);
            twEcounterMon.duration = 0.1f;
            twEcounterMon.enabled = true;
            twEcounterMon.ResetToBeginning();
        }

        yield return new WaitForSeconds(2f);

        if (null != twEcounterMon)
        {
            twEcounterMon.from = new Vector3(1f, 1f, 1f);
            twEcounterMon.to = new Vector3(1.1f, 1.1f, 1.1f);
            // A slower 0.2s swell; the next wait matches it, so the exit starts at full 1.1 scale.
            twEcounterMon.duration = 0.2f;
            twEcounterMon.enabled = true;
            twEcounterMon.ResetToBeginning();
        }

		yield return new WaitForSeconds(0.2f);
		TransShader = Shader.Find("Custom/MatineeAlphaTint");
		if (renderer != null)
		{
			// The tint shader and colour from the entrance are restored for the exit.
			renderer.material.shader = TransShader;
            newColor = new Color(0f, 0f, 0f, 0.7f);
			renderer.material.SetColor("_Color", newColor);
		}

        if (null != twEcounterMon)
        {
            twEcounterMon.from = new Vector3(1.1f, 1.1f, 1.1f);
            // Shrinks to nothing over 0.5s while rotating to -40°, mirroring the +40° entrance.
            twEcounterMon.to = new Vector3(0f, 0f, 0f);
            twEcounterMon.duration = 0.5f;
            twEcounterMon.enabled = true;
            twEcounterMon.ResetToBeginning();
        }

        if (null != twEncounterMonR)
        {
            twEncounterMonR.from = new Vector3(0f, 0f, 0f);
            twEncounterMonR.to = new Vector3(0f, 0f, -40f);
            twEncounterMonR.duration = 0.5f;
            twEncounterMonR.enabled = true;
            twEncounterMonR.ResetToBeginning();
        }

        // This wait equals both 0.5s tween durations, so the object is hidden just as the shrink
        // ends.
        yield return new WaitForSeconds(0.5f);
        EcounterMon.SetActive(false);
    }	
}
