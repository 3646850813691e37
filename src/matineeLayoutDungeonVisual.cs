/*
 * Plays a dungeon-entry title sequence on top and bottom letterbox bars and three text objects.
 * Awake caches the TweenPosition components of Name, Line and Desc and of the scene objects
 * letterbox_h and letterbox_i, and disables them so they do not play on their own. TextLabeAction
 * then reuses these same tweens for both the entry and the exit by rewriting from and to and
 * restarting each one. This relies on Awake having found every object.
 */
using System.Collections;
using UnityEngine;

public class matineeLayoutDungeonVisual : MonoBehaviour
{
    public Transform EffectText = null;
    public Transform EffectCenter = null;
    public GameObject Name = null;
    public GameObject Line = null;
    public GameObject Desc = null;
    public ctrlDungeon_Enter TextAni = null;


    /// <summary>
    /// Filled in by Awake; they stay null when the matching objects are not assigned or not found.
    /// </summary>
    private TweenPosition twName = null;
    private TweenPosition twLine = null;
    private TweenPosition twDesc = null;
    private TweenPosition twLetterBoxH = null;
    private TweenPosition twLetterBoxL = null;
    /// <summary>
    /// Seconds the texts stay on screen between sliding in and sliding out.
    /// </summary>
    public float WaitTime = 1.3f;

    private void Awake()
    {
        // Only caches the text tweens when all three objects are assigned.
        if(null != Name && null != Line && null != Desc)
        {
            twName = Name.GetComponent<TweenPosition>();
            twLine = Line.GetComponent<TweenPosition>();
            twDesc = Desc.GetComponent<TweenPosition>();

            twName.enabled = false;
            twLine.enabled = false;
            twDesc.enabled = false;
        }

        GameObject LetterBoxH = GameObject.Find("letterbox_h");
        GameObject LetterBoxL = GameObject.Find("letterbox_i");

        if (null != LetterBoxH && null != LetterBoxL)
        {
            twLetterBoxH = LetterBoxH.GetComponent<TweenPosition>();
            twLetterBoxL = LetterBoxL.GetComponent<TweenPosition>();

            twLetterBoxH.enabled = false;
            twLetterBoxL.enabled = false;

        }

    }
    // Use this for initialization
    void Start () {

    }

    // Update is called once per frame
    void Update () {

    }

    /// <summary>
    /// Timeline: 0.2 seconds for the bars, then WaitTime, then 0.03 and 0.2 seconds for the
    /// staggered exit; with the default 1.3 the last exit tweens start 1.73 seconds in.
    /// </summary>
    IEnumerator TextLabeAction()
    {
        GameObject Effect_p = GameObject.Find("tagEffectP");
        Instantiate(EffectText, Effect_p.transform.position, Quaternion.identity);

        twLetterBoxH.enabled = true;
        twLetterBoxL.enabled = true;

        // The bars slide inward from y ±470 to ±253.
        twLetterBoxH.from = new Vector3(0, 470, 0);
        twLetterBoxL.from = new Vector3(0, -470, 0);

        twLetterBoxH.to = new Vector3(0, 253, 0);
        twLetterBoxL.to = new Vector3(0, -253, 0);

        twLetterBoxH.ResetToBeginning();
        twLetterBoxL.ResetToBeginning();


        //時差とウエイト
        yield return new WaitForSeconds(0.2f);

        twName.enabled = true;
        twLine.enabled = true;
        twDesc.enabled = true;

        // Name enters from the right (x 1280); Line and Desc enter from the left (x -1280).
        twName.from = new Vector3(1280, 35, 0);
        twLine.from = new Vector3(-1280, 0, 0);
        twDesc.from = new Vector3(-1280, -30, 0);

        twName.to = new Vector3(0, 35, 0);
        twLine.to = new Vector3(0, 0, 0);
        twDesc.to = new Vector3(0, -30, 0);

        twName.ResetToBeginning();
        twLine.ResetToBeginning();
        twDesc.ResetToBeginning();

        GameObject Effect_p2 = GameObject.Find("tagEffectP");
        Instantiate(EffectCenter, Effect_p2.transform.position, Quaternion.identity);




        yield return new WaitForSeconds(WaitTime);


        // Name leaves to the left, then Desc and finally Line leave to the right.
        twName.enabled = true;

        twName.from = new Vector3(0, 35, 0);


        twName.to = new Vector3(-1280, 35, 0);

        twName.ResetToBeginning();

        yield return new WaitForSeconds(0.03f);

        twDesc.enabled = true;

        twDesc.from = new Vector3(0, -30, 0);

        twDesc.to = new Vector3(1280, -30, 0);

        twDesc.ResetToBeginning();


        yield return new WaitForSeconds(0.2f);

        twLine.enabled = true;

        twLine.from = new Vector3(0, 0, 0);

        twLine.to = new Vector3(1280, 0, 0);

        twLine.ResetToBeginning();

        twLetterBoxH.enabled = true;
        twLetterBoxL.enabled = true;

        // The bars return to ±470, reversing their entry.
        twLetterBoxH.from = new Vector3(0, 253, 0);
        twLetterBoxL.from = new Vector3(0, -253, 0);

        twLetterBoxH.to = new Vector3(0, 470, 0);
        twLetterBoxL.to = new Vector3(0, -470, 0);

        twLetterBoxH.ResetToBeginning();
        twLetterBoxL.ResetToBeginning();
    }
}
