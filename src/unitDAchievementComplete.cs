using UnityEngine;
using SSL;
using System.Collections;
using System.Collections.Generic;
using Dorvaria.Japan;
using Table;
using static Table.Enumerations;

/// <summary>
/// 업적 완료 Dialog
/// </summary>
public class unitDAchievementComplete : sslDialogUnit
{
	#region [Serialize]
	/// <summary>
	/// Achievement-complete dialog. The panel and the NPC slide in from the left, then the
	/// completion effect plays on the finished item.
	/// </summary>
	[SerializeField]
	private GameObject rootObject;

	[SerializeField]
	private GameObject _goDailyRoot;

	[SerializeField]
	private GameObject _goCommonRoot;
	#region [CommonRoot]
	[SerializeField]
	private UILabel lbl_Title;

	[SerializeField]
	private UILabel lbl_Desc;

	[SerializeField]
	private UITexture texNpc;

	[SerializeField]
	private string npcName;					// 대화 NPC 이름

	[SerializeField]
	private TweenPosition twPosPanel;		// 대화 Panel

	[SerializeField]
	private TweenPosition twPosNpc;			// 대화 NPC

	[SerializeField]
	private float panelInTerm = 0.5f;		// 대화창 팝업 Term

	[SerializeField]
	private float npcInTerm = 0.35f;		// 대화창 InTerm

	[SerializeField]
	private float moveOutTerm = 0.5f;		// 대화창 Out

	[SerializeField]
	private string effectName = string.Empty; // UIEffect Prefab Name

	[SerializeField]
	private ctrlAchieveInfoItem[] achieveItem;

	[SerializeField]
	private ctrlAchieveQuestRewardItem[] rewardDaily;

	[SerializeField]
	private ctrlAchieveQuestRewardItem[] rewardCommon;
	#endregion

	[SerializeField]
	private UILabel _lblAllComplete;

	#endregion
	#region [Values Field]
	/// <summary>
	/// Upper bound on reward slots filled, even when the reward table has more rows.
	/// </summary>
	private int MAX_REWARD_COUNT = 2;
	private string _closeTimeEventFunc = string.Empty;
	private GameObject _closeTimeEventTarget = null;		// Notify Handle 이 필요한 경우	

	/// <summary>
	/// Off-screen start positions. The NPC starts 100 units further left than the panel.
	/// </summary>
	private Vector3 posPanel = new Vector3(-700.0f, 0.0f, 0.0f);
	private Vector3 posNpc = new Vector3(-800.0f, 0.0f, 0.0f);

	[SerializeField]
	private GameObject rootEffect = null;
	[SerializeField]
	private UIWidget baseWidget = null;
	private GameObject completeEffect = null;
	EventDelegate onCompleteMoveIn;
	EventDelegate onCompleteMoveOut;

	/// <summary>
	/// Set only after the slide-in finishes, so the back button cannot close the dialog while it is
	/// still entering.
	/// </summary>
	private bool canBeCloseAll = false;
	
	#endregion

	#region[Override]	

	public override void GotoTop()
	{
		base.GotoTop();
	}

	public override IEnumerator Initialize()
	{
		yield return StartCoroutine(base.Initialize());

		yield return StartCoroutine(InitControls());
		
		AndroidManager.I.SetBackButtonAction(MsgClickCloseAllPopup);

		yield return null;
	}

	public override IEnumerator Shutdown()
	{
		// Particles are stopped and cleared before the effect is destroyed. The delegates are
		// cleared so they do not keep this dialog referenced.
		if (null != completeEffect)
		{
			ParticleSystem[] particles = completeEffect.GetComponentsInChildren<ParticleSystem>();
			if (null != completeEffect)
			{
				foreach (ParticleSystem ps in particles)
				{
					ps.Stop();
					ps.Clear();
				}
			}
			Destroy(completeEffect);
			completeEffect = null; 
		}
		if (onCompleteMoveIn != null) 
		{
			onCompleteMoveIn.Clear();
			onCompleteMoveIn = null;
		}

		if (onCompleteMoveOut != null) 
		{
			onCompleteMoveOut.Clear();
			onCompleteMoveOut = null;
		}

		AndroidManager.I.RemoveBackButtonAction();

		yield return StartCoroutine(base.Shutdown());
	}

	#region unityMessage

	protected override void Awake()
	{
		base.Awake();

		onCompleteMoveIn = new EventDelegate(this, "MsgEndMoveIn");
		onCompleteMoveOut = new EventDelegate(this, "MsgEndMoveOut");
	}

	#endregion /unityMessagae

	#endregion /override

	#region[Functions]
	
	/// <summary>
	/// Loads the NPC material. The NPC texture and root stay hidden until a Set*Achievement call
	/// shows them.
	/// </summary>
	private IEnumerator InitControls()
	{
		yield return StartCoroutine(LoadBundle(ePathT.Tex2DNpc, npcName));

		Material matNpcDungeon = GetBundleAsset<Material>(ePathT.Tex2DNpc, npcName) as Material;
		if (null != matNpcDungeon)
		{
			texNpc.material = matNpcDungeon;
			texNpc.mainTexture = matNpcDungeon.mainTexture;
		}

		this.texNpc.enabled = false;

		rootObject.SetActive(false);
	}

	/// <summary>
	/// Fills the daily list. The DailyAchievementCount row drives the all-complete label and the
	/// rewards; every other row takes the next item slot in list order.
	/// </summary>
	private IEnumerator SetDailyAchievement(AchievementManager.Data Info)
	{
		rootObject.SetActive(true);

        _goDailyRoot.SetActive(true); 

		// DailyList
		List<AchievementManager.Data> list = AchievementManager.I.GetFieldTypeList(AchievementCategory.Daily);
		int index = 0;

		foreach(AchievementManager.Data r in list)
		{
			if(r.Info.AchievementFieldType == AchievementFieldType.DailyAchievementCount)
			{
				// 모두완료 체크
				if(Info != null && Info.State == AchievementManager.STATE.Complete)
				{
					_lblAllComplete.text = Localization.Get("PE0869");
				}
				else 
				{
					_lblAllComplete.text = Localization.Get("PE0868");
				}
				if(r.Info.RewardID == 0)
				{
					bool Requesting = true;
					
					// A RewardID of 0 means the reward is not known yet. Event info is requested
					// and the coroutine waits frame by frame for the callback. The id is the
					// achievement id minus 100000000.
					RM.GetEventInfo(r.Info.AchievementID - 100000000).RequestSuccess((RM_Base rm) => 
					{
						Requesting = false;
					}, true);

					while (Requesting)
					{
						yield return new WaitForEndOfFrame();
					}
				}

				List<CT_RewardInfos.Row> rewardList = CT_RewardInfos.I.Finds<CT_RewardInfos.Row>("RewardlID", r.Info.RewardID);
				int rewardCount = 0;
				for (int i = 0; i < rewardList.Count; i++)
				{
					// Stops at the first empty slot, so rewards beyond the slots in the array are
					// dropped.
					if (null == rewardDaily[rewardCount])
					{
						break;
					}

					yield return StartCoroutine(rewardDaily[rewardCount].SetReward(rewardList[i]));

					rewardCount++;

					if (rewardCount >= MAX_REWARD_COUNT)
					{
						break;
					}
				}
			}
			else 
			{
				if(Info != null && Info.IDx == r.IDx)
				{
					// The effect attaches to the item that was just completed. Its sprite becomes
					// the render-queue base, shrunk to 1x1 so it does not show.
					rootEffect = achieveItem[index]._goComplete;
					baseWidget = achieveItem[index]._goComplete.GetComponent<UISprite>();
					baseWidget.width = 1;
					baseWidget.height = 1;
				}
				achieveItem[index].gameObject.SetActive(true);
				yield return StartCoroutine(achieveItem[index].Init(r));
				index++;
			}
		}

		sslProcess.I.Sound.Play_Sound(209);

		EventDelegate.Add(twPosNpc.onFinished, onCompleteMoveIn, true);

		// The NPC starts panelInTerm - npcInTerm later than the panel and takes npcInTerm, so both
		// arrive together. With the defaults it starts at 0.15 s and arrives at 0.5 s.
		StartTweenMove(this.twPosPanel, posPanel, Vector3.zero, 0.0f, panelInTerm);
		StartTweenMove(this.twPosNpc, posNpc, Vector3.zero, panelInTerm - npcInTerm, npcInTerm);
	}

	/// <summary>
	/// Info must not be null here; SetAchieveDialog sends null to the daily path instead.
	/// </summary>
	private IEnumerator SetCommonAchievement(AchievementManager.Data Info)
	{
		rootObject.SetActive(true);

        _goCommonRoot.SetActive(true); 

        // Title is cut to 30 and description to 120 by GetLimitedSize.
        lbl_Title.text = SSLUtil.GetLimitedSize(Info.Info.Name, 30);
        lbl_Desc.text = SSLUtil.GetLimitedSize(Info.Info.Purpose, 120);

		if (null != rewardCommon)
		{
			foreach (ctrlAchieveQuestRewardItem item in rewardCommon)
			{
				// Slots are reset first so rewards from an earlier showing do not stay visible.
				item.ResetRewardItem();
			}
		}

        // 리워드 정보가 없을경우 리워드 정보 받아오기
        if(Info.Info.RewardID == 0)
        {
            bool Requesting = true;

            RM.GetEventInfo(Info.Info.AchievementID - 100000000).RequestSuccess((RM_Base rm) => 
            {
                Requesting = false;
            }, true);

            while (Requesting)
            {
                yield return new WaitForEndOfFrame();
            }
        }

		List<CT_RewardInfos.Row> rewardList = CT_RewardInfos.I.Finds<CT_RewardInfos.Row>("RewardlID", Info.Info.RewardID);
		int rewardCount = 0;
		for (int i = 0; i < rewardList.Count; i++)
		{
			if (null == rewardCommon[rewardCount])
			{
				break;
			}

			yield return StartCoroutine(rewardCommon[rewardCount].SetReward(rewardList[i]));

			rewardCount++;

			if (rewardCount >= MAX_REWARD_COUNT)
			{
				break;
			}
		}

		sslProcess.I.Sound.Play_Sound(209);

		// Needs a child named dlg_root_effect under the common root. The title label sets the
		// effect's render order.
		rootEffect = _goCommonRoot.transform.FindChild("dlg_root_effect").gameObject;
		baseWidget = lbl_Title;

		EventDelegate.Add(twPosNpc.onFinished, onCompleteMoveIn, true);

		StartTweenMove(this.twPosPanel, posPanel, Vector3.zero, 0.0f, panelInTerm);
		StartTweenMove(this.twPosNpc, posNpc, Vector3.zero, panelInTerm - npcInTerm, npcInTerm);
	}

	void OnCompleteSound()
	{
		sslProcess.I.Sound.Play_Sound(210);
	}

	/// <summary>
	/// TweenPosition From To 설정 및 시작.
	/// </summary>
	/// <param name="tw"></param>
	/// <param name="from"></param>
	/// <param name="to"></param>
	/// <param name="delay"></param>
	/// <param name="duration"></param>
	void StartTweenMove(TweenPosition tw, Vector3 from, Vector3 to, float delay, float duration)
	{
		// Also shows the NPC texture, which InitControls hid.
		tw.enabled = true;
		tw.from = from;
		tw.to = to;
		tw.delay = delay;
		tw.duration = duration;
		tw.style = UITweener.Style.Once;
		tw.ResetToBeginning();
		texNpc.enabled = true;
	}

	/// <summary>
	/// 퇴장 연출 시퀀스
	/// 1. Tweening
	/// </summary>
	IEnumerator StartMoveOut()
	{
		// The slide-out only runs when content is showing. The wait always lasts moveOutTerm, so
		// closing takes the same time either way.
		if (rootObject.activeSelf)
		{
			EventDelegate.Add(twPosNpc.onFinished, onCompleteMoveOut, true);

			StartTweenMove(this.twPosPanel, Vector3.zero, posPanel, 0.0f, moveOutTerm);
			StartTweenMove(this.twPosNpc, Vector3.zero, posNpc, 0.0f, moveOutTerm);
		}

		yield return new WaitForSeconds(moveOutTerm);
	}

	/// <summary>
	/// ClosePopup 
	/// 1. Close 이벤트 신호 전송
	/// 2. Close 연출 
	/// </summary>
	IEnumerator ClosePopup()
	{
        // 닫힐 때 무언가 이벤트 수행이 필요할 경우
        SendClosingReport();
		// The close report goes out before the slide-out. The dialog lock and input are released
		// only after it, just before hiding.
		yield return StartCoroutine(StartMoveOut());
        sslProcess.I.Layer.GetDialogAgent().UnLockDialog(eLoadingVis.Data);
		canBeCloseAll = false;

		sslProcess.I.GetInput.SetClickAllowAll();
        this.Hide();

	}

	/// <summary>
	/// Close 시 지정된 event target 해제
	/// </summary>
	private void RemoveCloseTimeEvent()
	{
		_closeTimeEventTarget = null;
		_closeTimeEventFunc = string.Empty;
	}

    /// <summary>
    /// Close 시에 어떤 연출이 필요한 경우 method target 에게 별도 신호 send
    /// (대부분 event 발생 시 리워드 정보 save 루틴 실행에 쓰임
    /// </summary>
    private void SendClosingReport()
    {
        // The target gets one call at most, because the handler is removed after it is sent.
        if (null == _closeTimeEventTarget || string.IsNullOrEmpty(_closeTimeEventFunc))
            return;

        _closeTimeEventTarget.SendMessage( _closeTimeEventFunc, this.gameObject );

        RemoveCloseTimeEvent();
    }

	/// <summary>
	/// 완료 Effect
	/// </summary>
	IEnumerator SetEffect()
	{
		// Without an effect root or an effect name, no effect or sound plays.
		if (null == rootEffect || string.Empty == effectName)
		{
			yield break;
		}

		yield return StartCoroutine(LoadBundle(ePathT.Effect, effectName));

		GameObject prefEffect = GetBundleAsset<GameObject>(ePathT.Effect, effectName) as GameObject;
		if (null == prefEffect)
		{
			yield break;
		}

		completeEffect = NGUITools.AddChild(rootEffect, prefEffect);
		sslProcess.I.Sound.Play_Sound(210);
		if (null == baseWidget)
		{
			yield break;
		}

		ctrlRenderQueuePack rq = completeEffect.GetComponent<ctrlRenderQueuePack>();
		if (null == rq)
		{
			yield break;
		}

		rq.SetWidget(baseWidget);
		sslProcess.I.Sound.Play_Sound(213);
	}

	#endregion /Functions

	#region[Public Methods]

	public void SetAchieveDialog(AchievementManager.Data Data, GameObject OnCloseObject, string OnCloseMethod)
	{	
		// 데일리 퀘스트가 아닌 경우에만 완료창을 활성화하고
		// 데일리 퀘스트만 축적시키는 형태
		if(Data != null && Data.Info.AchievementFieldType == AchievementFieldType.DailyAchievementCount)
		{
			this.Hide();
			return;
		}

		_closeTimeEventTarget = OnCloseObject;
		_closeTimeEventFunc = OnCloseMethod;

		// A null Data goes to the daily path, which handles null Info.
		if(Data == null || Data.Info.AchievementCategory == AchievementCategory.Daily)
		{
			StartCoroutine(SetDailyAchievement(Data));
		}
		else 
		{
			StartCoroutine(SetCommonAchievement(Data));
		}
	}

	// 닫힐 때 무언가 연출이 필요한 경우 away from reward & progress UI
	public void SetCloseTimeEvent(GameObject targetObject, string targetFunc )
	{
		_closeTimeEventTarget = targetObject;
		_closeTimeEventFunc = targetFunc;
	}
	#endregion


	#region [Messages]


	/// <summary>
	/// Called when the NPC tween finishes. The delegate was added with oneShot, so each slide-in
	/// triggers it once.
	/// </summary>
	public void MsgEndMoveIn()
	{
		canBeCloseAll = true;
		StartCoroutine(SetEffect());
	}
	/// <summary>
	/// 퇴장 연출 완료 시 끔
	/// </summary>
	public void MsgEndMoveOut()
	{

		if(null != completeEffect)
		{
			ParticleSystem[] particles = completeEffect.GetComponentsInChildren<ParticleSystem>();
			if (null != completeEffect)
			{
				foreach (ParticleSystem ps in particles)
				{
					ps.Stop();
					ps.Clear();
				}
			}
			Destroy(completeEffect);
			completeEffect = null; 
		}
	}

	public void MsgClickClose(GameObject sender)
	{
		// Locks other dialogs during the close; ClosePopup unlocks them.
		StartCoroutine(sslProcess.I.Layer.GetDialogAgent().LockDialog(eLoadingVis.Data));
		sslProcess.I.Sound.Play_Sound(101);
		StartCoroutine(ClosePopup());
	}

	/// <summary>
	/// Back-button path. It is ignored until the slide-in has finished.
	/// </summary>
	public void MsgClickCloseAllPopup()
	{
		if(!canBeCloseAll)
		{
			return;
		}

		StartCoroutine(sslProcess.I.Layer.GetDialogAgent().LockDialog(eLoadingVis.Data));
		sslProcess.I.Sound.Play_Sound(101);
		StartCoroutine(ClosePopup());
	}
	
	public void MsgQuitOK()
	{
		sslProcess.I.MsgQuitOK();
	}

	#endregion messages


}
