/*
 * Plays a season-skill banner for one of two sides, where index 0 is the player side and index 1
 * is the other side. Awake caches each side's TweenPosition components, hides both turn roots and
 * fills the off-screen and resting positions. A SeasonFadeIn overload loads the season cut
 * material from an asset bundle and copies its texture onto the boss renderer. It then fills the
 * skill labels, shows the turn root and starts the tweens one after another, spaced by waitTime.
 * The matching SeasonFadeOut plays the same tweens in reverse order back to their off-screen
 * positions and then hides the turn root. One overload pair reads a BattleTurnContent; the other
 * reads a BattleActor and BattleCard.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Mosframe.AssetBundle;
using LitJson;
using SSL;
using SSL.Battle;
using Mosframe;

public class matineeSeasonBoss : xAssetBundleBehaviour
{
    public Material bossImage;
    /// <summary>
    /// Parent object under which the effect prefab instance is spawned during fade-in.
    /// </summary>
    public GameObject pos;
    protected Stack<sslResourceManager.BundleStack> frameStack = new Stack<sslResourceManager.BundleStack>();
    /// <summary>
    /// Per-side arrays set in the inspector; every method reads entry 0 for the player side and
    /// entry 1 for the other side.
    /// </summary>
    public GameObject[] boss = new GameObject[2];
    public GameObject[] mainText = new GameObject[2];
    public GameObject[] bossBg = new GameObject[2];
    public GameObject[] subText = new GameObject[2];
    public GameObject[] seasonText = new GameObject[2];
    public GameObject[] effect = new GameObject[2];
    public GameObject[] turn = new GameObject[2];
    public UILabel[] skillName = new UILabel[2];
    public UILabel[] skillInfo = new UILabel[2];

    /// <summary>
    /// Latest effect instance spawned for each side; each one is scheduled for destruction
    /// destroyTime seconds after it is spawned.
    /// </summary>
    private GameObject[] instEffect = new GameObject[2];
    /// <summary>
    /// Tweens cached from the matching GameObjects in Awake; the fade methods overwrite their
    /// from/to values before each play.
    /// </summary>
    private TweenPosition[] twpBoss = new TweenPosition[2];
    private TweenPosition[] twpMainText = new TweenPosition[2];
    private TweenPosition[] twpBossBg = new TweenPosition[2];
    private TweenPosition[] twpSubText = new TweenPosition[2];
    private TweenPosition[] twpSeasonText = new TweenPosition[2];
    /// <summary>
    /// Delay between the starts of successive tweens. Fade-in starts five tweens with four waits
    /// between them, so the last tween starts 4 × 0.2 = 0.8 s after the first.
    /// </summary>
    private float waitTime = 0.2f;
    private float destroyTime = 3f;
    /// <summary>
    /// The str positions are off-screen starts and the end positions are resting places; side 1
    /// mirrors side 0 on x.
    /// </summary>
    private Vector3[] strBoss = new Vector3[2];
    private Vector3[] endBoss = new Vector3[2];
    private Vector3[] strMainText = new Vector3[2];
    private Vector3[] strBossBg = new Vector3[2];
    private Vector3[] endBossBg = new Vector3[2];
    private Vector3[] strSubText = new Vector3[2];
    private Vector3[] strSeasonText = new Vector3[2];
    /// <summary>
    /// Resting local position shared by the main, season and sub text tweens.
    /// </summary>
    private Vector3 endCenter = new Vector3(0f, 0f, 0f);

    protected override void Awake()
    {
        base.Awake();

        // Tweens are cached only when pos is set and the arrays are non-empty; the loop then reads
        // indices 0 and 1 of each array.
        if (boss.Length != 0
            && pos != null
            && mainText.Length != 0
            && bossBg.Length != 0
            && subText.Length != 0
            && seasonText.Length != 0)
        {
            for (int i = 0; i < 2; i++)
            {
                twpBoss[i] = boss[i].GetComponent<TweenPosition>();
                twpMainText[i] = mainText[i].GetComponent<TweenPosition>();
                twpBossBg[i] = bossBg[i].GetComponent<TweenPosition>();
                twpSubText[i] = subText[i].GetComponent<TweenPosition>();
                twpSeasonText[i] = seasonText[i].GetComponent<TweenPosition>();
                // Both banners start hidden, and fade-in shows the one for its side.
                turn[i].SetActive(false);
            }
        }

        // Example for side 0: the boss slides from (-652, -720) up and inward to (-280, 0); side 1
        // uses the same numbers with x negated.
        strBoss[0] = new Vector3(-652f, -720f, 0f);
        strBoss[1] = new Vector3(652f, -720f, 0f);
        endBoss[0] = new Vector3(-280f, 0f, 0f);
        endBoss[1] = new Vector3(280f, 0f, 0f);
        // Main and sub text enter from above (y 736 and 530) and season text from below (y -214),
        // all ending at endCenter.
        strMainText[0] = new Vector3(366f, 736f, 0f);
        strMainText[1] = new Vector3(-366f, 736f, 0f);
        strBossBg[0] = new Vector3(-750f, 0f, 0f);
        strBossBg[1] = new Vector3(750f, 0f, 0f);
        endBossBg[0] = new Vector3(-279f, 0f, 0f);
        endBossBg[1] = new Vector3(279f, 0f, 0f);
        strSubText[0] = new Vector3(266f, 530f, 0f);
        strSubText[1] = new Vector3(-266f, 530f, 0f);
        strSeasonText[0] = new Vector3(-106f, -214f, 0f);
        strSeasonText[1] = new Vector3(106f, -214f, 0f);
    }

    /// <summary>
    /// Fade-in driven by a battle turn. Nothing is shown if the turn data is null, the current
    /// history has no ex_SkillR, or the chosen party or its season info is missing.
    /// </summary>
    public IEnumerator SeasonFadeIn(BattleTurnContent turnData)
    {
        if (turnData == null)
            yield break;

        // The history entry comes from HistoryIndex, and its deckSlotNum picks which of the turn
        // owner's parties supplies the season info.
        BattleHistory battledata = turnData.Historys[turnData.HistoryIndex];
        if (battledata.ex_SkillR == null)
            yield break;

        sysBattleParty selectParty = turnData.turnOwner.partys[battledata.deckSlotNum];
        if (selectParty == null || selectParty._SeasonInfo == null)
            yield break;

        // A Player turn maps to side 0; any other formation maps to side 1.
        int turnNum = (turnData.Turn == eBattleFormationT.Player) ? 0 : 1;

        // Waits for the bundle load to finish so the GetBundleAsset call below can return the
        // material.
        yield return StartCoroutine(LoadBundle(
            ePathT.CardPng, selectParty._SeasonInfo.SeasonCut, true));

        Material mat = GetBundleAsset<Material>(
            ePathT.CardPng, selectParty._SeasonInfo.SeasonCut, true);

        if (mat != null)
        {
            Renderer renderer = boss[turnNum].GetComponent<Renderer>();
            if (renderer != null)
            {
                // Only the texture is copied, onto this renderer's own material instance. If the
                // material is not found, the boss keeps whatever texture it had before.
                renderer.material.SetTexture("_MainTex", mat.mainTexture);
            }
        }

        skillName[turnNum].text = battledata.ex_SkillR.Name;

        // Fills a localized format string with the party's SeasonMultiple.
        skillInfo[turnNum].text = string.Format(
            Localization.Get("matineeSeasonBoss0"),
            selectParty._SeasonInfo.SeasonMultiple);

        turn[turnNum].SetActive(true);

        // Each tween step sets from/to, enables the tween and calls ResetToBeginning, so it
        // restarts from 'from' even if it has played before.
        twpBossBg[turnNum].from = strBossBg[turnNum];
        twpBossBg[turnNum].to = endBossBg[turnNum];
        twpBossBg[turnNum].enabled = true;
        twpBossBg[turnNum].ResetToBeginning();

        yield return new WaitForSeconds(waitTime);

        // The effect spawns as the boss starts to slide in and removes itself after destroyTime (3
        // s).
        if (effect[turnNum] != null)
        {
            instEffect[turnNum] = NGUITools.AddChild(pos, effect[turnNum]);
            Destroy(instEffect[turnNum], destroyTime);
        }

        twpBoss[turnNum].from = strBoss[turnNum];
        twpBoss[turnNum].to = endBoss[turnNum];
        twpBoss[turnNum].enabled = true;
        twpBoss[turnNum].ResetToBeginning();

        yield return new WaitForSeconds(waitTime);

        twpMainText[turnNum].from = strMainText[turnNum];
        twpMainText[turnNum].to = endCenter;
        twpMainText[turnNum].enabled = true;
        twpMainText[turnNum].ResetToBeginning();

        yield return new WaitForSeconds(waitTime);

        twpSeasonText[turnNum].from = strSeasonText[turnNum];
        twpSeasonText[turnNum].to = endCenter;
        twpSeasonText[turnNum].enabled = true;
        twpSeasonText[turnNum].ResetToBeginning();

        yield return new WaitForSeconds(waitTime);

        twpSubText[turnNum].from = strSubText[turnNum];
        twpSubText[turnNum].to = endCenter;
        twpSubText[turnNum].enabled = true;
        twpSubText[turnNum].ResetToBeginning();

        // The coroutine ends right after starting the last tween, so a caller that yields on it
        // resumes while the sub text is still moving.
        yield return null;
    }

    /// <summary>
    /// Fade-out driven by a battle turn. It stops early if the turn data or its turn owner is null,
    /// and it picks the side the same way fade-in does.
    /// </summary>
    public IEnumerator SeasonFadeOut(BattleTurnContent turnData)
    {
        if (turnData == null)
            yield break;

        sysBattlePlayer User = turnData.turnOwner;
        if (User == null)
            yield break;

        int turnNum = (turnData.Turn == eBattleFormationT.Player) ? 0 : 1;

        // Reverse of fade-in: sub text first and background last, each going from its resting
        // position back to its start.
        twpSubText[turnNum].from = endCenter;
        twpSubText[turnNum].to = strSubText[turnNum];
        twpSubText[turnNum].enabled = true;
        twpSubText[turnNum].ResetToBeginning();

        yield return new WaitForSeconds(waitTime);

        twpSeasonText[turnNum].from = endCenter;
        twpSeasonText[turnNum].to = strSeasonText[turnNum];
        twpSeasonText[turnNum].enabled = true;
        twpSeasonText[turnNum].ResetToBeginning();

        yield return new WaitForSeconds(waitTime);

        twpMainText[turnNum].from = endCenter;
        twpMainText[turnNum].to = strMainText[turnNum];
        twpMainText[turnNum].enabled = true;
        twpMainText[turnNum].ResetToBeginning();

        yield return new WaitForSeconds(waitTime);

        twpBoss[turnNum].from = endBoss[turnNum];
        twpBoss[turnNum].to = strBoss[turnNum];
        twpBoss[turnNum].enabled = true;
        twpBoss[turnNum].ResetToBeginning();

        yield return new WaitForSeconds(waitTime);

        twpBossBg[turnNum].from = endBossBg[turnNum];
        twpBossBg[turnNum].to = strBossBg[turnNum];
        twpBossBg[turnNum].enabled = true;
        twpBossBg[turnNum].ResetToBeginning();

        // Gives the background tween time to play before the whole banner is hidden.
        yield return new WaitForSeconds(0.3f);

        turn[turnNum].SetActive(false);

        yield return null;
    }

    /// <summary>
    /// Card-driven fade-in. The side is 0 when the actor is a BattleActor_Player, and the skill
    /// name comes from the card's Skill_01 instead of the turn history. Otherwise it runs the same
    /// sequence as the turn-based overload.
    /// </summary>
    public IEnumerator SeasonFadeIn(SSL.Battle.BattleActor actor, SSL.Battle.BattleCard card)
    {
        if (actor == null || card == null || card.SeasonCardInfo == null)
            yield break;

        int turnNum = (actor is SSL.Battle.BattleActor_Player) ? 0 : 1;

        yield return StartCoroutine(LoadBundle(
            ePathT.CardPng, card.SeasonCardInfo.SeasonCut, true));

        Material mat = GetBundleAsset<Material>(
            ePathT.CardPng, card.SeasonCardInfo.SeasonCut, true);

        if (mat != null)
        {
            Renderer renderer = boss[turnNum].GetComponent<Renderer>();
            if (renderer != null)
            {
                renderer.material.SetTexture("_MainTex", mat.mainTexture);
            }
        }

        skillName[turnNum].text = card.Skill_01.Name;

        skillInfo[turnNum].text = string.Format(
            Localization.Get("matineeSeasonBoss0"),
            card.SeasonCardInfo.SeasonMultiple);

        turn[turnNum].SetActive(true);

        twpBossBg[turnNum].from = strBossBg[turnNum];
        twpBossBg[turnNum].to = endBossBg[turnNum];
        twpBossBg[turnNum].enabled = true;
        twpBossBg[turnNum].ResetToBeginning();

        yield return new WaitForSeconds(waitTime);

        if (effect[turnNum] != null)
        {
            instEffect[turnNum] = NGUITools.AddChild(pos, effect[turnNum]);
            Destroy(instEffect[turnNum], destroyTime);
        }

        twpBoss[turnNum].from = strBoss[turnNum];
        twpBoss[turnNum].to = endBoss[turnNum];
        twpBoss[turnNum].enabled = true;
        twpBoss[turnNum].ResetToBeginning();

        yield return new WaitForSeconds(waitTime);

        twpMainText[turnNum].from = strMainText[turnNum];
        twpMainText[turnNum].to = endCenter;
        twpMainText[turnNum].enabled = true;
        twpMainText[turnNum].ResetToBeginning();

        yield return new WaitForSeconds(waitTime);

        twpSeasonText[turnNum].from = strSeasonText[turnNum];
        twpSeasonText[turnNum].to = endCenter;
        twpSeasonText[turnNum].enabled = true;
        twpSeasonText[turnNum].ResetToBeginning();

        yield return new WaitForSeconds(waitTime);

        twpSubText[turnNum].from = strSubText[turnNum];
        twpSubText[turnNum].to = endCenter;
        twpSubText[turnNum].enabled = true;
        twpSubText[turnNum].ResetToBeginning();

        yield return null;
    }

    /// <summary>
    /// Actor-driven fade-out using the same side rule as the card overload and the same reverse
    /// sequence and timing.
    /// </summary>
    public IEnumerator SeasonFadeOut(SSL.Battle.BattleActor actor)
    {
        if (actor == null)
            yield break;

        int turnNum = (actor is SSL.Battle.BattleActor_Player) ? 0 : 1;

        twpSubText[turnNum].from = endCenter;
        twpSubText[turnNum].to = strSubText[turnNum];
        twpSubText[turnNum].enabled = true;
        twpSubText[turnNum].ResetToBeginning();

        yield return new WaitForSeconds(waitTime);

        twpSeasonText[turnNum].from = endCenter;
        twpSeasonText[turnNum].to = strSeasonText[turnNum];
        twpSeasonText[turnNum].enabled = true;
        twpSeasonText[turnNum].ResetToBeginning();

        yield return new WaitForSeconds(waitTime);

        twpMainText[turnNum].from = endCenter;
        twpMainText[turnNum].to = strMainText[turnNum];
        twpMainText[turnNum].enabled = true;
        twpMainText[turnNum].ResetToBeginning();

        yield return new WaitForSeconds(waitTime);

        twpBoss[turnNum].from = endBoss[turnNum];
        twpBoss[turnNum].to = strBoss[turnNum];
        twpBoss[turnNum].enabled = true;
        twpBoss[turnNum].ResetToBeginning();

        yield return new WaitForSeconds(waitTime);

        twpBossBg[turnNum].from = endBossBg[turnNum];
        twpBossBg[turnNum].to = strBossBg[turnNum];
        twpBossBg[turnNum].enabled = true;
        twpBossBg[turnNum].ResetToBeginning();

        yield return new WaitForSeconds(0.3f);

        turn[turnNum].SetActive(false);

        yield return null;
    }
}
