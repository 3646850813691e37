/*
 * Plays the win or lose result sequence over a monster image. WinStart or LoseStart shows the
 * matching text and frame, tints the monster's material, spawns an effect prefab under pos, and
 * restarts the monster's slide tween and the text's scale and rotation tweens from fixed start
 * values. Awake caches those tweens and hides both texts and frames. Init has to run before either
 * start call whenever the spawned effect carries a ctrlRenderQueuePack, because that branch reads
 * the background texture from the stored layout. LoseStart is a coroutine that swaps the lose text
 * for a separate animation object after a short delay.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class matineeBattleResult_garage : MonoBehaviour
{
    public GameObject WinText;
    public GameObject LoseText;
    /// <summary>
    /// Index 0 is the win frame and index 1 the lose frame, so Awake, WinStart, LoseStart and End
    /// need at least two entries.
    /// </summary>
    public GameObject[] effectFrame;

    public GameObject sprDungeonBG;
    public GameObject MonsterImage;
    public GameObject effectWin;
    public GameObject effectLose;
    public GameObject effectLoseTextAnim;
    public GameObject pos;
	/// <summary>
	/// Lifetime in seconds of the spawned effect: index 0 is used by WinStart and index 1 by
	/// LoseStart.
	/// </summary>
	public float[] destroyTime;

	private layoutBattleResult _battleResult;
	/// <summary>
	/// Holds each effect spawned by WinStart or LoseStart so that OnDestroy can remove any that are
	/// still present.
	/// </summary>
	private List<GameObject> InstList = new List<GameObject>();

    private TweenPosition twpMonsterImage;
    private TweenScale twsWinText;
    private TweenRotation twrWinText;
    private TweenScale twsLoseText;
    private TweenRotation twrLoseText;

    private GameObject instEffectWin;
    private GameObject instEffectLose;
    private GameObject instEffectLoseTextAnim;

    /// <summary>
    /// The monster slides from 730 units above down to the origin, and z stays at -3 throughout.
    /// </summary>
    private Vector3 strMonsterImage = new Vector3(0, 730, -3);
    private Vector3 endMonsterImage = new Vector3(0, 0, -3);

    /// <summary>
    /// The result text starts at six times its size, turned 260 degrees on z, and settles at normal
    /// scale turned 14 degrees.
    /// </summary>
    private Vector3 strTextS = new Vector3(6, 6, 6);
    private Vector3 endTextS = new Vector3(1, 1, 1);

    private Vector3 strTextR = new Vector3(0, 0, 260);
    private Vector3 endTextR = new Vector3(0, 0, 14);

    /// <summary>
    /// A win dims the monster to half brightness, while a loss restores full white.
    /// </summary>
    private Color winMonsterColor = new Color(0.5f, 0.5f, 0.5f, 1f);
    private Color LoseMonsterColor = new Color(1f, 1f, 1f, 1f);

    /// <summary>
    /// Seconds that LoseStart waits before it replaces the lose text with the text animation
    /// object.
    /// </summary>
    private float changeObject = 0.6f;


    // Use this for initialization
    void Awake()
    {
        if (MonsterImage != null && WinText != null && LoseText != null)
        {
            // The tween components are looked up once here and reused by WinStart, LoseStart and
            // End.
            twpMonsterImage = MonsterImage.GetComponent<TweenPosition>();
            twsWinText = WinText.GetComponent<TweenScale>();
            twrWinText = WinText.GetComponent<TweenRotation>();

            twsLoseText = LoseText.GetComponent<TweenScale>();
            twrLoseText = LoseText.GetComponent<TweenRotation>();
        }

        WinText.SetActive(false);
        LoseText.SetActive(false);
        effectFrame[0].SetActive(false);
        effectFrame[1].SetActive(false);

    }

	public void Init(layoutBattleResult battleResult)
	{
		_battleResult = battleResult;
	}


    void OnDestroy()
    {
        // Removes whatever is still held in the list when this component is destroyed, then
        // empties the list.
        if (InstList.Count != 0)
        {
            for (int i = 0; i < InstList.Count; i++)
            {
                DestroyImmediate(InstList[i], true);
            }
            InstList.Clear();
        }
    }

    public void WinStart()
    {
        WinText.SetActive(true);
        effectFrame[0].SetActive(true);

        Renderer rend = MonsterImage.GetComponent<Renderer>();
        if (rend != null)
        {
            // Writing through renderer.material gives this renderer its own material instance, so
            // the shared material is left untouched.
            rend.material.SetColor("_Color", winMonsterColor);
        }

        GameObject Effect_p1 = NGUITools.AddChild(pos, effectWin);
        if (Effect_p1 != null)
        {
            InstList.Add(Effect_p1);
            ctrlRenderQueuePack c = Effect_p1.GetComponent<ctrlRenderQueuePack>();
            if (c != null)
            {
                // Passes the result layout's background texture to the effect, which is why Init
                // must have run first.
                c.SetWidget(_battleResult.texBackground);
            }
        }
		// The effect is removed after destroyTime[0] seconds, but its reference stays in InstList.
		Destroy (Effect_p1, destroyTime [0]);

        twpMonsterImage.from = strMonsterImage;
        twpMonsterImage.to = endMonsterImage;
        twpMonsterImage.enabled = true;
        // ResetToBeginning after new from/to values restarts the tween from its start even if it
        // has already played.
        twpMonsterImage.ResetToBeginning();

        twsWinText.from = strTextS;
        twsWinText.to = endTextS;
        twsWinText.enabled = true;
        twsWinText.ResetToBeginning();

        twrWinText.from = strTextR;
        twrWinText.to = endTextR;
        twrWinText.enabled = true;
        twrWinText.ResetToBeginning();
    }

    public IEnumerator LoseStart()
    {
        LoseText.SetActive(true);
        effectFrame[1].SetActive(true);

        Renderer rend = MonsterImage.GetComponent<Renderer>();
        if (rend != null)
        {
            rend.material.SetColor("_Color", LoseMonsterColor);
        }

        GameObject Effect_p1 = NGUITools.AddChild(pos, effectLose);
        if (Effect_p1 != null)
        {
            InstList.Add(Effect_p1);
            ctrlRenderQueuePack rqPack = Effect_p1.GetComponent<ctrlRenderQueuePack>();
            if (rqPack != null)
            {
                rqPack.SetWidget(_battleResult.texBackground);
            }
        }
		Destroy (Effect_p1, destroyTime [1]);

        twpMonsterImage.from = strMonsterImage;
        twpMonsterImage.to = endMonsterImage;
        twpMonsterImage.enabled = true;
        twpMonsterImage.ResetToBeginning();

        twsLoseText.from = strTextS;
        twsLoseText.to = endTextS;
        twsLoseText.enabled = true;
        twsLoseText.ResetToBeginning();

        twrLoseText.from = strTextR;
        twrLoseText.to = endTextR;
        twrLoseText.enabled = true;
        twrLoseText.ResetToBeginning();

        // After 0.6 s of text tweening, the lose text is hidden and a separate prefab takes its
        // place; it is kept in instEffectLoseTextAnim, not InstList, so only End destroys it.
        yield return new WaitForSeconds(changeObject);
        LoseText.SetActive(false);
        instEffectLoseTextAnim = NGUITools.AddChild(pos, effectLoseTextAnim);
    }

    private void End()
    {
        WinText.SetActive(false);
        LoseText.SetActive(false);
        effectFrame[0].SetActive(false);
        effectFrame[1].SetActive(false);

        // Only the tween's target is changed, and its start is still strMonsterImage from the last
        // start call, so the reset places the image at the top position (0, 730).
        twpMonsterImage.to = strMonsterImage;
        twpMonsterImage.enabled = true;
        twpMonsterImage.ResetToBeginning();
        Destroy(instEffectLoseTextAnim);
    }
}
