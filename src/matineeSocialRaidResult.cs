/*
 * Shows a social raid result. The monster image slides down into place while the win or lose text
 * scales down from 6x and rotates in, and that outcome's frame is shown. A win or lose effect
 * prefab is spawned under pos, linked to the layout's background texture, destroyed on a timer and
 * tracked for cleanup. Init must supply the layout before WinStart or LoseStart, because both read
 * its texBackground. LoseStart is a coroutine that later swaps the lose text for an animated text
 * effect.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Mosframe.AssetBundle;
using SSL;
using LitJson;

public class matineeSocialRaidResult : MonoBehaviour
{
    public GameObject WinText;
    public GameObject LoseText;
    public GameObject[] effectFrame;
    public GameObject MonsterImage;
    public GameObject effectWin;
    public GameObject effectLose;
    public GameObject effectLoseTextAnim;
    public GameObject pos;
    /// <summary>
    /// Lifetime in seconds of the spawned effect: index 0 is used for a win and index 1 for a loss.
    /// </summary>
    public float[] destroyTime;

    private layoutSocialRaidResult _socialraidResult;
    /// <summary>
    /// The monster image drops from y 730 to y 0, keeping x -200 and z -3.
    /// </summary>
    private Vector3 strMonsterImage = new Vector3(-200f, 730f, -3f);
    private Vector3 endMonsterImage = new Vector3(-200f, 0f, -3f);
    private TweenPosition twpMonsterImage;
    private TweenScale twsWinText;
    private TweenRotation twrWinText;
    private TweenScale twsLoseText;
    private TweenRotation twrLoseText;
    /// <summary>
    /// The result text starts at 6x scale with a z rotation of 260° and settles at 1x scale and
    /// 14°.
    /// </summary>
    private Vector3 strTextS = new Vector3(6f, 6f, 6f);
    private Vector3 endTextS = new Vector3(1f, 1f, 1f);
    private Vector3 strTextR = new Vector3(0f, 0f, 260f);
    private Vector3 endTextR = new Vector3(0f, 0f, 14f);
    /// <summary>
    /// Tint written to the monster material's _Color: mid grey (0.5) on a win and full white on a
    /// loss.
    /// </summary>
    private Color winMonsterColor = new Color(0.5f, 0.5f, 0.5f, 1f);
    private Color LoseMonsterColor = new Color(1f, 1f, 1f, 1f);
    private GameObject instEffectWin;
    private GameObject instEffectLose;
    private GameObject instEffectLoseTextAnim;
    /// <summary>
    /// Seconds LoseStart waits before hiding the lose text and spawning the text animation.
    /// </summary>
    private float changeObject = 0.6f;

    /// <summary>
    /// Win and lose effect instances destroyed in OnDestroy.
    /// </summary>
    private List<GameObject> InstList = new List<GameObject>();

    private void Awake()
    {
        if (MonsterImage != null
            && WinText != null
            && LoseText != null)
        {
            twpMonsterImage = MonsterImage.GetComponent<TweenPosition>();
            twsWinText = WinText.GetComponent<TweenScale>();
            twrWinText = WinText.GetComponent<TweenRotation>();
            twsLoseText = LoseText.GetComponent<TweenScale>();
            twrLoseText = LoseText.GetComponent<TweenRotation>();
        }

        // Both texts and both frames start hidden; each start method shows only its own text and
        // frame.
        WinText.SetActive(false);
        LoseText.SetActive(false);
        effectFrame[0].SetActive(false);
        effectFrame[1].SetActive(false);
    }

    /// <summary>
    /// Must be called before WinStart or LoseStart, since both pass the layout's texBackground to
    /// the spawned effect.
    /// </summary>
    public void Init(layoutSocialRaidResult socialraidResult)
    {
        _socialraidResult = socialraidResult;
    }

    private void OnDestroy()
    {
        // Each tracked instance is removed with DestroyImmediate, with asset destruction allowed,
        // and then the list is emptied.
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
        Renderer color = MonsterImage.GetComponent<Renderer>();
        if (color != null)
        {
            color.material.SetColor("_Color", winMonsterColor);
        }

        // The effect is spawned as a child of pos; if it carries a ctrlRenderQueuePack, that pack
        // is given the background widget.
        GameObject Effect_p1 = NGUITools.AddChild(pos, effectWin);
        if (Effect_p1 != null)
        {
            InstList.Add(Effect_p1);
            ctrlRenderQueuePack rqPack = Effect_p1.GetComponent<ctrlRenderQueuePack>();
            if (rqPack != null)
            {
                rqPack.SetWidget(_socialraidResult.texBackground);
            }
        }
        // Timed removal of the effect; the instance also stays listed in InstList.
        Destroy(Effect_p1, destroyTime[0]);

        twpMonsterImage.from = this.strMonsterImage;
        twpMonsterImage.to = this.endMonsterImage;
        twpMonsterImage.enabled = true;
        twpMonsterImage.ResetToBeginning();
        twsWinText.from = this.strTextS;
        twsWinText.to = this.endTextS;
        twsWinText.enabled = true;
        twsWinText.ResetToBeginning();
        twrWinText.from = this.strTextR;
        twrWinText.to = this.endTextR;
        twrWinText.enabled = true;
        twrWinText.ResetToBeginning();
    }

    /// <summary>
    /// Must be run with StartCoroutine. The first part matches WinStart but uses the lose text,
    /// frame 1, the white tint and effectLose.
    /// </summary>
    public IEnumerator LoseStart()
    {
        LoseText.SetActive(true);
        effectFrame[1].SetActive(true);
        Renderer color = MonsterImage.GetComponent<Renderer>();
        if (color != null)
        {
            color.material.SetColor("_Color", LoseMonsterColor);
        }

        GameObject Effect_p1 = NGUITools.AddChild(pos, effectLose);
        if (Effect_p1 != null)
        {
            InstList.Add(Effect_p1);
            ctrlRenderQueuePack rqPack = Effect_p1.GetComponent<ctrlRenderQueuePack>();
            if (rqPack != null)
            {
                rqPack.SetWidget(_socialraidResult.texBackground);
            }
        }
        Destroy(Effect_p1, destroyTime[1]);

        twpMonsterImage.from = this.strMonsterImage;
        twpMonsterImage.to = this.endMonsterImage;
        twpMonsterImage.enabled = true;
        twpMonsterImage.ResetToBeginning();
        twsLoseText.from = this.strTextS;
        twsLoseText.to = this.endTextS;
        twsLoseText.enabled = true;
        twsLoseText.ResetToBeginning();
        twrLoseText.from = this.strTextR;
        twrLoseText.to = this.endTextR;
        twrLoseText.enabled = true;
        twrLoseText.ResetToBeginning();

        // The lose text plays its scale and rotation tweens for changeObject seconds before the
        // swap.
        yield return new WaitForSeconds(this.changeObject);

        LoseText.SetActive(false);
        // The text animation is not added to InstList; it is kept in a field so End can destroy
        // it.
        instEffectLoseTextAnim = NGUITools.AddChild(pos, effectLoseTextAnim);
    }

    /// <summary>
    /// Hides both texts and both frames, restarts the monster tween with its target set to the
    /// off-screen start position, and destroys the lose text animation.
    /// </summary>
    private void End()
    {
        WinText.SetActive(false);
        LoseText.SetActive(false);
        effectFrame[0].SetActive(false);
        effectFrame[1].SetActive(false);
        twpMonsterImage.to = this.strMonsterImage;
        twpMonsterImage.enabled = true;
        twpMonsterImage.ResetToBeginning();
        Destroy(instEffectLoseTextAnim);
    }
}
