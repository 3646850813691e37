/*
 * Runs a timed battle start or completion banner: letterbox bars close in, a flame post stretches
 * open, the matching text sweeps across, then everything collapses and a callback fires by
 * SendMessage. Awake hides all parts and caches the flame post's scale tween. BattleNotice must be
 * run as a coroutine, and it schedules this GameObject's destruction at the end.
 */
using UnityEngine;
using System.Collections;
using SSL;

public class matineeBattleStart : MonoBehaviour
{
    public GameObject BattleText;
    public GameObject BattleCompleteText;
    public GameObject LetterBox;
    public GameObject CenterEffect;
    public GameObject effectFlamePost;

    public TweenPosition letterboxHTPos;
    public TweenPosition letterboxITPos;
    public TweenPosition battleStartTextTPos;
    public TweenPosition battleCompleteTextTPos;
    private TweenScale twsEffectFlamePost;

    private void Awake()
    {
        LetterBox.SetActive(false);
        BattleText.SetActive(false);
        BattleCompleteText.SetActive(false);
        CenterEffect.SetActive(false);
        effectFlamePost.SetActive(false);
        twsEffectFlamePost = effectFlamePost.GetComponent<TweenScale>();

    }
    
    /// <summary>
    /// About 2.2 seconds pass before the callback: 0.3 to open, 1.7 for the text and 0.2 to close.
    /// Only Ready and Complete sweep a text; any other status plays just the bars and flame.
    /// </summary>
    public IEnumerator BattleNotice(GameObject target, GameObject caller, string targetFunc, BattleTurnStatus notice = BattleTurnStatus.Ready)
    {
        LetterBox.SetActive(true);
        BattleText.SetActive(true);
        BattleCompleteText.SetActive(true);
        CenterEffect.SetActive(true);
        effectFlamePost.SetActive(true);

        if(null!=twsEffectFlamePost)
        {
            // The flame post grows on y only, from 0 to 2, and the closing step reverses it.
            twsEffectFlamePost.from = new Vector3(1, 0, 1);
            twsEffectFlamePost.to = new Vector3(1, 2, 1);
            twsEffectFlamePost.enabled = true;
            twsEffectFlamePost.ResetToBeginning();
        }
        if(null!=letterboxHTPos)
        {
            // 540 - 70 gives 470, so the top bar moves from y 470 to 256 and the bottom bar
            // mirrors it below zero.
            letterboxHTPos.from = new Vector3(0, (540 - 70), 20);
            letterboxHTPos.to = new Vector3(0, 256, 20);
            letterboxHTPos.enabled = true;
            letterboxHTPos.ResetToBeginning();
        }
        if(null!=letterboxITPos)
        {
            letterboxITPos.from = new Vector3(0, -(540 - 70), 20);
            letterboxITPos.to = new Vector3(0, -256, 20);
            letterboxITPos.enabled = true;
            letterboxITPos.ResetToBeginning();
        }
        yield return new WaitForSeconds(0.3f);

        switch (notice)
        {
            case BattleTurnStatus.Ready:
                if (null != battleStartTextTPos)
                {
                    // The text crosses from x -1130 to 1130 in one left-to-right sweep.
                    battleStartTextTPos.from = new Vector3(-1130, 0, -1);
                    battleStartTextTPos.to = new Vector3(1130, 0, -1);
                    battleStartTextTPos.enabled = true;
                    battleStartTextTPos.ResetToBeginning();
                }
                break;
            case BattleTurnStatus.Complete:
                if (null != battleCompleteTextTPos)
                {
                    battleCompleteTextTPos.from = new Vector3(-1130, 0, -1);
                    battleCompleteTextTPos.to = new Vector3(1130, 0, -1);
                    battleCompleteTextTPos.enabled = true;
                    battleCompleteTextTPos.ResetToBeginning();
                }
                break;
            default:
                break;
        }


        yield return new WaitForSeconds(1.7f);
        if (null != twsEffectFlamePost)
        {
            twsEffectFlamePost.from = new Vector3(1, 2, 1);
            twsEffectFlamePost.to = new Vector3(1, 0, 1);
            twsEffectFlamePost.enabled = true;
            twsEffectFlamePost.ResetToBeginning();
        }
        CenterEffect.SetActive(false);
        yield return new WaitForSeconds(0.2f);

        if (null != target && !string.IsNullOrEmpty(targetFunc))
        {
            // caller is passed as the message argument; no message is sent without a target and a
            // method name.
            target.SendMessage(targetFunc, caller);
        }
        LetterBox.SetActive(false);
        BattleText.SetActive(false);
        BattleCompleteText.SetActive(false);
        effectFlamePost.SetActive(false);
        // The object is destroyed 5 seconds later, after the callback has already fired.
        Destroy(this.gameObject, 5.0f);
    }

}
