/*
 * Shows a single-monster battle result: WinStart or LoseStart reveals the matching text and frame,
 * tints the monster image, drops it in from above and spins and shrinks the text into place. Awake
 * caches the tweens and hides everything, and Init must supply the layoutBattleResult before
 * either start method runs, because spawned effects read its texBackground. Result effects are
 * kept in InstList with a timed destroy, and OnDestroy clears textures and force-destroys what the
 * list holds. End hides the texts and frames, retargets the monster tween and removes the lose
 * text animation.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Dorvaria.Japan;

public class matineeBattleResult : MonoBehaviour {

    public GameObject WinText;
    public GameObject LoseText;
    public GameObject[] effectFrame;
    public GameObject MonsterImage;
    public GameObject effectWin;
    public GameObject effectLose;
    public GameObject effectLoseTextAnim;
    public GameObject pos;
    /// <summary>
    /// Seconds before a spawned effect is destroyed: index 0 for the win effect and index 1 for the
    /// lose effect, so at least two entries are required.
    /// </summary>
    public float[] destroyTime;

    /// <summary>
    /// Every effect spawned by WinStart or LoseStart; the lose text animation is kept separately in
    /// instEffectLoseTextAnim.
    /// </summary>
    private List <GameObject> InstList = new List<GameObject>();

	private layoutBattleResult _battleResult;
	private TweenPosition twpMonsterImage;
    private TweenScale twsWinText;
    private TweenRotation twrWinText;
    private TweenScale twsLoseText;
    private TweenRotation twrLoseText;

    /// <summary>
    /// The monster image slides from 730 units above down to its resting point, with z fixed at -5.
    /// </summary>
    private Vector3 strMonsterImage = new Vector3(0, 730, -5);
    private Vector3 endMonsterImage = new Vector3(0, 0, -5);

    /// <summary>
    /// Result text starts at 6x scale turned 260 degrees and ends at 1x with a 14 degree tilt.
    /// </summary>
    private Vector3 strTextS = new Vector3(6, 6, 6);
    private Vector3 endTextS = new Vector3(1, 1, 1);
    private Vector3 strTextR = new Vector3(0, 0, 260);
    private Vector3 endTextR = new Vector3(0, 0, 14);

    private GameObject instEffectWin;
    private GameObject instEffectLose;
    private GameObject instEffectLoseTextAnim;
    /// <summary>
    /// A win darkens the monster to half brightness, and a loss leaves it at full white.
    /// </summary>
    private Color winMonsterColor = new Color(0.5f, 0.5f, 0.5f, 1.0f);
    private Color LoseMonsterColor = new Color(1.0f, 1.0f, 1.0f, 1.0f);

    /// <summary>
    /// Seconds LoseStart waits before swapping the static lose text for its animation.
    /// </summary>
    private float changeObject = 0.6f;

    private void Awake()
    {
        // Tween references are cached only when all three objects are assigned; otherwise they
        // stay null.
        if(null != MonsterImage  &&  null != WinText && null != LoseText)
        {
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
        //テクスチャの開放
        ctrlRenderQueuePack crp = this.gameObject.GetComponent<ctrlRenderQueuePack>();
        // For each live render queue entry, the main textures on this GameObject's own renderer
        // are cleared, so the clearing repeats once per entry.
        if (null != crp && null != crp.RenderQueue)
        {
            foreach (ctrlRenderQueue rq in crp.RenderQueue)
            {
                if (null!=rq && null != rq.gameObject)
                {
                    Renderer renderer = this.GetComponent<Renderer>();
                    if (renderer !=null && renderer.materials != null )
                    {
                        foreach (Material m in renderer.materials)
                        {
                            m.mainTexture = null;
                        }
                    }
                }
            }
        }

        //テクスチャの開放.
        {
            // The monster image loses both its texture and its material reference.
            Renderer renderer = MonsterImage.GetComponent<Renderer>();
            if (null != renderer && null != renderer.material)
            {
                renderer.material.mainTexture = null;
                renderer.material = null;
            }


            //各種エフェクト破棄.
            if (InstList.Count != 0)
            {
                for (int i = 0; i < InstList.Count; i++)
                {
                    // The true argument also permits destroying assets.
                    DestroyImmediate(InstList[i], true);
                }
                InstList.Clear();
            }
        }
    }

    /// <summary>
    /// Synchronous win sequence; Init must have been called first, because an effect with a
    /// ctrlRenderQueuePack reads _battleResult.
    /// </summary>
    public void WinStart()
    {
        WinText.SetActive(true);
        effectFrame[0].SetActive(true);
        Renderer renderer = MonsterImage.GetComponent<Renderer>();
        if ( null != renderer)
        {
            renderer.material.SetColor("_Color", winMonsterColor);
        }
        //エフェクト生成.
        GameObject Effect_p1 = NGUITools.AddChild(pos, effectWin);
        if (null != Effect_p1)
        {
            InstList.Add(Effect_p1);

            ctrlRenderQueuePack rqPack = Effect_p1.GetComponent<ctrlRenderQueuePack>();
            if (null != rqPack)
            {
                rqPack.SetWidget(_battleResult.texBackground);
            }
        }
        //エフェクト破棄.
        Destroy(Effect_p1, destroyTime[0]);

        // Each tween restarts from its from value, so calling again replays the whole entrance.
        twpMonsterImage.from = strMonsterImage;
        twpMonsterImage.to = endMonsterImage;
        twpMonsterImage.enabled = true;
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

    /// <summary>
    /// Plays the same entrance as WinStart with the lose text and frame, then after changeObject
    /// seconds (0.6) replaces the lose text with a spawned text animation.
    /// </summary>
    public IEnumerator LoseStart()
    {
        LoseText.SetActive(true);
        effectFrame[1].SetActive(true);
        Renderer renderer = MonsterImage.GetComponent<Renderer>();
        if ( null != renderer)
        {
            renderer.material.SetColor("_Color", LoseMonsterColor);
        }
        //エフェクト生成.
        GameObject Effect_p1 = NGUITools.AddChild(pos, effectLose);
        if (null != Effect_p1)
        {
            InstList.Add(Effect_p1);
            ctrlRenderQueuePack rqPack = Effect_p1.GetComponent<ctrlRenderQueuePack>();
            if (null != rqPack)
            {
                rqPack.SetWidget(_battleResult.texBackground);
            }
        }
        //エフェクト破棄.
        Destroy(Effect_p1, destroyTime[1]);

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

        yield return new WaitForSeconds(changeObject);

        LoseText.SetActive(false);
        // This instance is not added to InstList; End destroys it.
        instEffectLoseTextAnim = NGUITools.AddChild(pos, effectLoseTextAnim);
        if (null != instEffectLoseTextAnim)
        {
            ctrlRenderQueuePack rqPack = instEffectLoseTextAnim.GetComponent<ctrlRenderQueuePack>();
            if (null != rqPack)
            {
                rqPack.SetWidget(_battleResult.texBackground);
            }
        }
    }

    /// <summary>
    /// Hides both texts and frames and points the monster tween back at the off-screen start
    /// position.
    /// </summary>
    void End()
    {
        WinText.SetActive(false);
        LoseText.SetActive(false);
        effectFrame[0].SetActive(false);
        effectFrame[1].SetActive(false);

        twpMonsterImage.to = strMonsterImage;
        twpMonsterImage.enabled = true;
        twpMonsterImage.ResetToBeginning();

        Destroy(instEffectLoseTextAnim);
    }
}
