/*
 * Plays an arena result sequence with two opposing sides and a centre, driven by NGUI tweens and
 * Unity timers. Awake caches the tween and Animation components from the inspector-assigned
 * objects and hides the texts and lose animations, and ResultActive must then be run as a
 * coroutine to reveal them in 0.3 second stages. After looking up the battle outcome, it calls
 * EffectActive, which spawns short-lived side effects whose placement swaps with the outcome,
 * greys the losing side and finally slides the reward and control panels in. OnDestroy removes the
 * effect in slot 2, since those in slots 0 and 1 are destroyed on a 2-second timer.
 */
using UnityEngine;
using System.Collections;
using Dorvaria.Japan;



public class matineeArenaResult : MonoBehaviour
{

    /// <summary>
    /// Awake reads two entries from infoPanel, objEncounter and animObj and three from textObj, so
    /// the inspector must fill at least those counts, each object carrying the components fetched
    /// there.
    /// </summary>
    public GameObject[] infoPanel = new GameObject[2];
    public GameObject[] textObj = new GameObject[3];
    public GameObject[] effect = new GameObject[3];
    public GameObject rewardPanel;
    public GameObject ctrlPanel;

    public GameObject[] objEncounter = new GameObject[2];
    public GameObject[] pos = new GameObject[2];
    public GameObject[] animObj = new GameObject[2];
    public GameObject[] texChangeEnco = new GameObject[2];
    public GameObject[] texChangeCrack = new GameObject[5];

    private GameObject[] instEffectResult = new GameObject[3];

    private TweenPosition[] twpObjEncounter = new TweenPosition[2];
    private TweenRotation[] twrTextObj = new TweenRotation[3];
    private TweenScale[] twsTextObj = new TweenScale[3];
    private Animation[] animObjLose = new Animation[2];
    private TweenPosition twpRewardPanel;
    private TweenPosition twpCtrlPanel;
    private TweenPosition[] twpInfoPanel = new TweenPosition[2];

    private Animation animObjLoseText;
    /// <summary>
    /// Local positions for the left and right effect anchors; the loss branch swaps them, so each
    /// effect prefab appears on the opposite side.
    /// </summary>
    private Vector3[] posEffect = new Vector3[] { new Vector3(-350, -100, 0), new Vector3(350, -100, 0) };
    /// <summary>
    /// Slide start offsets 650 units left and right of the origin endObj; index 0 is reused for the
    /// reward panel and index 1 for the control panel.
    /// </summary>
    private Vector3[] strObj = new Vector3[] { new Vector3(-650f, 0, 0), new Vector3(650f, 0, 0) };
	private Vector3 endObj = new Vector3(0, 0, 0);
    private Vector3 strObjR = new Vector3(0, 0, 0);
    /// <summary>
    /// Side texts in EffectActive rotate from strObjR to a 14 degree tilt and shrink from strObjS
    /// (3x) to endObjS (0.7x), while the centre text turns from ObjR (50 degrees) back to zero and
    /// settles at ObjS.
    /// </summary>
    private Vector3 endObjR = new Vector3(0, 0, 14);
    private Vector3 strObjS = new Vector3(3, 3, 3);
    private Vector3 endObjS = new Vector3(0.7f, 0.7f, 0.7f);
    private Vector3 ObjS = new Vector3(1, 1, 1);
    private Vector3 ObjR = new Vector3(0, 0, 50);
    /// <summary>
    /// Gap between the stages of ResultActive; at 0.3 the lose animations start 1.2 seconds in,
    /// after four waits, before the panels move.
    /// </summary>
    private float waitTime= 0.3f;

    /// <summary>
    /// Half-brightness tint applied to every renderer of the losing side.
    /// </summary>
    private Color loseColor = new Color(0.5f, 0.5f, 0.5f, 1.0f);

    private void Awake()
    {
        // The loop runs three times; the first two passes also cache per-side components, and
        // every pass caches that text's tweens and hides the text until ResultActive shows it.
        for (int i = 0; i < 3; i++)
        {
            if(i < 2)
            {
                twpObjEncounter[i] = objEncounter[i].GetComponent<TweenPosition>();
                twpInfoPanel[i] = infoPanel[i].GetComponent<TweenPosition>();
                animObjLose[i] = animObj[i].GetComponent<Animation>();
                animObj[i].SetActive(false);
            }
            if(i < 3)
            {
                twrTextObj[i] = textObj[i].GetComponent<TweenRotation>();
                twsTextObj[i] = textObj[i].GetComponent<TweenScale>();
                textObj[i].SetActive(false);
            }
        }
        twpCtrlPanel = ctrlPanel.GetComponent<TweenPosition>();
        twpRewardPanel = rewardPanel.GetComponent<TweenPosition>();
    }

    /// <summary>
    /// Start with StartCoroutine. Stage one shows the centre text with its effect and slides both
    /// info panels inward, stage two slides the encounter objects in, and only then is the outcome
    /// read.
    /// </summary>
    public IEnumerator ResultActive()
    {
        textObj[(int)matineeArena.pos.CENTER].SetActive(true);
        // The centre effect is parented under the left anchor, which the outcome branches later
        // move to a posEffect position.
        instEffectResult[(int)matineeArena.pos.CENTER] = NGUITools.AddChild(pos[(int)matineeArena.pos.LEFT], effect[(int)matineeArena.pos.CENTER]);
        if ( null != instEffectResult[(int)matineeArena.pos.CENTER])
        {		
            ctrlRenderQueuePack rqPack = instEffectResult[(int)matineeArena.pos.CENTER].GetComponent<ctrlRenderQueuePack>();
            if (null != rqPack)
            {
                // Needs a layoutArenaResult component on this same GameObject to supply
                // texBackground.
                rqPack.SetWidget(this.gameObject.GetComponent<layoutArenaResult>().texBackground);
            }

        }
        twrTextObj[(int)matineeArena.pos.CENTER].from = ObjR;
        twrTextObj[(int)matineeArena.pos.CENTER].to = strObjR;
        twrTextObj[(int)matineeArena.pos.CENTER].enabled = true;
        twrTextObj[(int)matineeArena.pos.CENTER].ResetToBeginning();
        twsTextObj[(int)matineeArena.pos.CENTER].from = strObjS;
        twsTextObj[(int)matineeArena.pos.CENTER].to = ObjS;
        twsTextObj[(int)matineeArena.pos.CENTER].enabled = true;
        twsTextObj[(int)matineeArena.pos.CENTER].ResetToBeginning();
        for(int i = 0; i < 2; i++)
		{
			twpInfoPanel[i].from = strObj[i];
			twpInfoPanel[i].to = endObj;
			twpInfoPanel[i].enabled = true;
			twpInfoPanel[i].ResetToBeginning();
		}
		yield return new WaitForSeconds(waitTime);

		for(int i = 0; i < 2; i++)
		{
			twpObjEncounter[i].from = strObj[i];
			twpObjEncounter[i].to = endObj;
			twpObjEncounter[i].enabled = true;
			twpObjEncounter[i].ResetToBeginning();
			Renderer texChangeRend = texChangeEnco[i].GetComponent<Renderer>();
			if ( null != texChangeRend )
			{
				texChangeRend.material.SetTexture("_MainTax", texChangeEnco[i].GetComponent<Renderer>().material.mainTexture);
			}
		}
		yield return new WaitForSeconds(waitTime);


        // IsWinLose true asks the battle database for the Win record and false asks for Lose; the
        // branches below test the record's Status, not the flag.
        BattleData battledata = DB_Battle.GetBattle().GetBattleData(!sslProcess.I.dataLocal.IsWinLose ? SSL.BattleStatus.Lose : SSL.BattleStatus.Win);
        
        // With no record the coroutine stops here, so the side effects and the reward and control
        // panels never appear.
        if(null == battledata)
        {
            yield break;
        }

        bool result = (battledata.Status == SSL.BattleStatus.Win);

        if (result)
        {
            // On a win each anchor takes its own posEffect slot, e.g. the left anchor goes to
            // (-350, -100, 0).
            pos[(int)matineeArena.pos.LEFT].transform.localPosition = posEffect[(int)matineeArena.pos.LEFT];
            pos[(int)matineeArena.pos.RIGHT].transform.localPosition = posEffect[(int)matineeArena.pos.RIGHT];

            // EffectActive must follow the anchor move because it spawns the effects under these
            // anchors.
            EffectActive();

            yield return new WaitForSeconds(waitTime);

            // Every renderer beneath the right encounter object, children included, gets the grey
            // tint.
            Renderer[] objRenderer = objEncounter[(int)matineeArena.pos.RIGHT].GetComponentsInChildren<Renderer>();
            if ( null != objRenderer )
            {
                foreach(Renderer rd in objRenderer)
                {
                    rd.material.SetColor("_Color", loseColor);
                }
            }

            // Each branch hides the losing side's text and shows that side's lose animation.
            textObj[(int)matineeArena.pos.RIGHT].SetActive(false);
            animObj[(int)matineeArena.pos.RIGHT].SetActive(true);

            yield return new WaitForSeconds(waitTime);

            // The winning side plays its "active" clip while the losing side plays "Crack".
            animObjLose[(int)matineeArena.pos.LEFT].Play("active");
            animObjLose[(int)matineeArena.pos.RIGHT].Play("Crack");
        }

        // Mirror of the win branch with left and right swapped, including the anchor positions.
        if (!result)
        {
            pos[(int)matineeArena.pos.LEFT].transform.localPosition = posEffect[(int)matineeArena.pos.RIGHT];
            pos[(int)matineeArena.pos.RIGHT].transform.localPosition = posEffect[(int)matineeArena.pos.LEFT];

            EffectActive();

            yield return new WaitForSeconds(waitTime);

            Renderer[] objRenderer = objEncounter[(int)matineeArena.pos.LEFT].GetComponentsInChildren<Renderer>();
            if ( null != objRenderer )
            {
                foreach(Renderer rd in objRenderer)
                {
                    rd.material.SetColor("_Color", loseColor);
                }
            }

            textObj[(int)matineeArena.pos.LEFT].SetActive(false);
            animObj[(int)matineeArena.pos.LEFT].SetActive(true);

            yield return new WaitForSeconds(waitTime);

            animObjLose[(int)matineeArena.pos.RIGHT].Play("active");
            animObjLose[(int)matineeArena.pos.LEFT].Play("Crack");
        }

        // Both outcomes end here; the reward panel enters from the left offset and the control
        // panel from the right.
        twpRewardPanel.from = strObj[0];
        twpRewardPanel.to = endObj;
        twpRewardPanel.enabled = true;
        twpRewardPanel.ResetToBeginning();
        
		twpCtrlPanel.from = strObj[1];
		twpCtrlPanel.to = endObj;
		twpCtrlPanel.enabled = true;
		twpCtrlPanel.ResetToBeginning();
    }

    /// <summary>
    /// Handles sides 0 and 1 only: shows each side text, spawns effect[i] under anchor pos[i] and
    /// replays its rotate and scale tweens from the start.
    /// </summary>
    private void EffectActive()
    {
        for(int i = 0; i < 2; i++)
        {
            textObj[i].SetActive(true);
            instEffectResult[i] = NGUITools.AddChild(pos[i], effect[i]);
            if ( null != instEffectResult[i])
            {		
                ctrlRenderQueuePack rqPack = instEffectResult[i].GetComponent<ctrlRenderQueuePack>();
                if (null != rqPack)
                {
                    rqPack.SetWidget(this.gameObject.GetComponent<layoutArenaResult>().texBackground);
                }

            }
            // Each side effect lives 2 seconds, so OnDestroy does not need to remove it.
            Destroy(instEffectResult[i], 2f);

            twrTextObj[i].from = strObjR;
            twrTextObj[i].to = endObjR;
            twrTextObj[i].enabled = true;
            twrTextObj[i].ResetToBeginning();
            twsTextObj[i].from = strObjS;
            twsTextObj[i].to = endObjS;
            twsTextObj[i].enabled = true;
            twsTextObj[i].ResetToBeginning();
        }
    }

    /// <summary>
    /// Destroys the slot-2 effect, which has no timed destroy, then drops the array references.
    /// </summary>
    void OnDestroy()
    {
        Destroy(instEffectResult[2]);
        instEffectResult = null;
        effect = null;
    }
}
