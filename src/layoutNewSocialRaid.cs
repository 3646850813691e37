/*
 * Presents a raid battle against a boss, for social or outpost rooms, by pairing a
 * BattleManager_SocialRaid component with UI controls wired in the inspector. RaidInitialize adds
 * and initialises the manager, loads the dungeon background and readies the player, boss and
 * support-member widgets. The IBattleLayout methods (ShowBattleView, ShowMomentum,
 * ShowSupportAttack and the rest) each start a coroutine that plays one battle step. Many of those
 * coroutines end with UpdateBattleManager, which waits until waitStack is empty and then asks the
 * manager for its next state, unless the exit popup has set isPause. waitStack is the shared
 * handshake: a coroutine adds an animating object, hands it this GameObject and the name
 * MsgWaitEvent, and polls until that message removes the entry. A defeat shows the continue panel,
 * and a successful retry request resumes the battle through battleManager.Retry.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using Table;
using Dorvaria.Japan;
using SSL;
using SSL.Battle;
using Mosframe;

/// <summary>
/// Overrides each lifecycle step inherited from sslLayoutUnit (Initialize, Shutdown, LayoutEnable,
/// LayoutDisable). Assets are loaded through the inherited LoadBundle coroutine, which must finish
/// before GetBundleAsset is called for the same path and name.
/// </summary>
public class layoutNewSocialRaid : sslLayoutUnit, IBattleLayout
{
	/// <summary>
	/// Player-side widgets. BattleReady feeds all three with battleManager.Player; they are hidden
	/// after loading and shown again by BattleStart.
	/// </summary>
	[Serializable]
	public class PlayerLink
	{
		public ctrlSocialRaid_Leader leader;
		public ctrlSocialRaidBattle_PlayerStatus status;
		public ctrlBattle_PlayerDeck deck;
	}

	/// <summary>
	/// status drives the boss HUD, its animations and its messages. prefRaidBoss is hidden from the
	/// inspector because BattleReady fills it from the boss control's matineeRaidBoss_garage; it
	/// later anchors boss-side effects and receives the shield message.
	/// </summary>
	[Serializable]
	public class EnemyLink
	{
		public ctrlSocialRaidBattle_EnemyStatus status;
		[HideInInspector]
		public matineeRaidBoss_garage prefRaidBoss;
	}

	/// <summary>
	/// Support-member widgets. soundSupportSkillHit is played on every hit of bonus, holy, mix-card
	/// and support attacks.
	/// </summary>
	[Serializable]
	public class FriendLink
	{
		public ctrlSocialRaidMember scriptSocialMember;
		public ctrlSocialRaidMemberAttack scriptMemberAttack;
		public ctrlSocialRaidScrollMember scriptScrollMember;
		public ctrlSocialRaidHolySkill scriptHolySkill;
		public ctrlSocialRaidSupportMixSkill scriptSupportMixSkill;
		public string soundSupportSkillHit;
	}

	/// <summary>
	/// script is created at runtime: BattleLoading instantiates prefab under createPos and keeps
	/// its matineeSocialCut_garage, which ShowRaidCut and HideRaidCut then drive.
	/// </summary>
	[Serializable]
	public class SocialCutLink
	{
		[HideInInspector]
		public matineeSocialCut_garage script;
		public GameObject prefab;
		public GameObject createPos;
	}

	/// <summary>
	/// 같은 RenderLayer 안에 있는 게임오브젝트들은 SortingOrder를 UI Panel에서 각각 설정해줘일함
	/// 같은 RenderLayer 뎁스는 gapDistance를 이용해서 강제로 about to go 처럼 설정함
	/// </summary>
	[Serializable]
	public class RenderLayer
	{
		// 배경 레이어 
		public GameObject bgLayer;
		// 유저 스킬 FX 레이어
		public GameObject normalFXLayer;
		// UI 레이어
		public GameObject uiLayer;
		// 플레이어 상태 및 카드 FX 레이어
		public GameObject playerFXLayer;

		/// <summary>
		/// Forward spacing that ALLLayerSorting adds between consecutive layers.
		/// </summary>
		public float gapDistance = 5f;

		/// <summary>
		/// Stacks the layers in array order, each against the one before it. If all four start at
		/// zero with a gap of 5, normalFXLayer moves to z 5, uiLayer to 5 + 5 = 10 and
		/// playerFXLayer to 15. bgLayer is never moved.
		/// </summary>
		public void ALLLayerSorting()
		{
			GameObject[] layers = { bgLayer, normalFXLayer, uiLayer, playerFXLayer };
			for (int ii = 1; ii < layers.Length; ii++)
				LayerSorting(layers[ii], layers[ii - 1], gapDistance);
		}

		/// <summary>
		/// About To Go, Sorting UP
		/// </summary>
		/// <param name="target"></param>
		/// <param name="dest"></param>
		/// <param name="distance"></param>
		void LayerSorting(GameObject target, GameObject dest, float distance)
		{
			// The offset is added to the target's current position, so each call shifts the layer
			// again rather than setting an absolute depth.
			target.transform.localPosition += (dest.transform.localPosition + (Vector3.forward * distance));
		}
	}

	public MeshRenderer		background;
	public PlayerLink		player;
	public EnemyLink		enemy;
	public FriendLink		friend;
	public SocialCutLink	socialCut;
	public RenderLayer		renderLayer;

	/// <summary>
	/// Shows both the start banner and the completion banner; BattleStart and RunBattleComplete
	/// each wait on it through waitStack.
	/// </summary>
	public ctrlBattle_GameStart		scriptBattleStart;
	/// <summary>
	/// Retry panel. ShowBattleEnd shows it on a defeat; ContinueGame or a win hides it again.
	/// </summary>
	public GameObject				layerContinue;
	public ctrlBattle_Splash		scriptSplash;
	public ctrlBattle_Momentum		scriptMomentum;
	public ctrlBattle_AnimCamera	scriptAnimCamera;
	public ctrlBattle_Calculate		scriptCalculate;
	public GameObject				scrollCamera;
	/// <summary>
	/// Effect prefabs spawned one after the other by RunTimeoutEffects.
	/// </summary>
	public GameObject				effectWatch;
	public GameObject				effectSolidGlass;
	/// <summary>
	/// Both are refreshed by UpdateContinueUI with the retry item count and the matching sprite.
	/// </summary>
	public UILabel					inputMsgItemCount;
	public UIButtonManaged			iconBattleEnter;
	/// <summary>
	/// Spawned under posEtherEffect by ContinueGame and destroyed after three seconds.
	/// </summary>
	public GameObject				prefEtherEffect;
	public GameObject				posEtherEffect;

	/// <summary>
	/// Optional. When set, BattleStart spawns it under posStatBuff and calls SetBuffOccupation on
	/// it.
	/// </summary>
	public GameObject				prefBuffOccupation;
	public GameObject				posStatBuff;
	public Camera					playerFxCamera;

	/// <summary>
	/// Hidden at the start of Initialize and not touched anywhere else in this class.
	/// </summary>
	public GameObject				_goIntegratedBuff;

	/// <summary>
	/// ID of the open exit confirmation dialog, Guid.Empty when none is open;
	/// Cancel_ExitImmediately hides the dialog by this ID.
	/// </summary>
	private System.Guid			exitConfirmGUID = System.Guid.Empty;
	/// <summary>
	/// Replaced in RaidInitialize by a localized string and shown as the floating text when a
	/// target avoids.
	/// </summary>
	private String				AVOID_TEXT = "회피";

	/// <summary>
	/// Set in Awake. BattleLoading, BattleLoading_Map and BattleReady do nothing while it is false.
	/// </summary>
	private bool				isValid;
	private SOUNDDATA			soundBG;
	/// <summary>
	/// Objects whose animation is still running. Coroutines poll until it is empty, and
	/// MsgWaitEvent removes entries. Several steps clear it first, so an entry left by an earlier
	/// step cannot block them.
	/// </summary>
	private List<GameObject>	waitStack = new List<GameObject>();
	/// <summary>
	/// Only cleared when the battle ends with the boss defeated, just before the switch to the
	/// result layout.
	/// </summary>
	private Dictionary<SupportAttackInfo.supportAttackType, SupportAttackInfo>  supportAttacks = new Dictionary<SupportAttackInfo.supportAttackType, SupportAttackInfo>();

	private bool				isRestartGame = false;
	/// <summary>
	/// Set by OnClickContinue to reject repeated clicks. ClearButtonLock and the defeat branch of
	/// ShowBattleEnd release it.
	/// </summary>
	private bool				isLockButton = false;
	/// <summary>
	/// True between a successful ShowRaidCut and the next HideRaidCut, so hiding is skipped when no
	/// cut-in was shown.
	/// </summary>
	private bool				isShowRaidCut = false;
	/// <summary>
	/// Guards BattleMomentum against a second start while a momentum choice is pending; cleared
	/// when the choice arrives.
	/// </summary>
	private bool				flag_MMT = false;
	// 긴급회복 Item ID
	private int                 retryItemID = 0;

	private readonly string HOLY_SKILL_ATTACK_SOUND = "Effect_Battle_06"; // 은빛 검격
	/// <summary>
	/// Boss animation name used when the skill effect row gives no action animation.
	/// </summary>
	private readonly string DEFAULT_BOSS_FX_NAME	= "Attack";

	/// <summary>
	/// Cut-in texture names for mix-card attacks. GetRaidCutTexName uses the first when no season
	/// event is active; otherwise it appends the second to the season's ID and type.
	/// </summary>
	private readonly string TEX_MIX_CARD_CUT_DEFAULT	= "SR_TexMixCard";
	private readonly string TEX_MIX_CARD_CUT			= "_SeasonStrike";

	/// <summary>
	/// Message sent to the boss matinee by DrawShieldFX once SHIELD_BUN_EFFECT has loaded.
	/// </summary>
	private readonly string SHIELD_FX_NAME	= "Damage";
	private readonly string SHIELD_BUN_EFFECT	= "BE_R_102321_Skill3"; // 데미지 차단

	private readonly int SPLASH_SOUND_SEASONCARD	= 5200; // 시즌카드 우월
	private readonly int SPLASH_SOUND_PLAYER		= 5119; // 우월
	private readonly int SPLASH_SOUND_RAIDBOSS		= 5201; // 열세
	private readonly int SOUND_INDEX_AVOID			= 5100; // 회피
	private readonly int SOUND_INDEX_MMT			= 5005; // 모멘텀 상승
	private readonly int LIGHT_EFFECT_SOUND			= 5007; // 스킬이팩트 연출
	/// <summary>
	/// Skill ID used when a confused actor's card has no general attack of its own.
	/// </summary>
	private readonly int DEFAULT_GENERAL_ATTACK		= 1;
	/// <summary>
	/// Background music IDs that LayoutEnable picks by raid type.
	/// </summary>
	private readonly int OUTPOST_BOSS_BGM_ID		= 23;
	private readonly int RAID_BOSS_BGM_ID			= 16;
	/// <summary>
	/// Minimum remaining seconds on battleManager.RestTime for CheckAndTryToContinue to send a
	/// retry request.
	/// </summary>
	private readonly float RETRY_ALLOW_TIME			= 10.0f;

	/// <summary>
	/// Added as a component on this GameObject in RaidInitialize. The layout reads actors, turn,
	/// support members and state from it, and hands control back through UpdateState, Flag,
	/// SelectedSkillIndex, Retry and Exit.
	/// </summary>
	private BattleManager_SocialRaid	battleManager;
	/// <summary>
	/// Last index of the local account in the support member list, cached by IsChangedRank.
	/// </summary>
	private int			myRank;

	/// <summary>
	/// Last bad-condition type shown on each side, so AddBadCondEffect rebuilds the condition
	/// visuals only when the type changes.
	/// </summary>
	private Table.Enumerations.SkillAffectType playerCondType = Table.Enumerations.SkillAffectType.None;
	private Table.Enumerations.SkillAffectType  enemyCondType = Table.Enumerations.SkillAffectType.None;

	public override IEnumerator Initialize()
	{
		_goIntegratedBuff.SetActive(false);
		// The base coroutine runs to completion before RaidInitialize starts, so the raid setup
		// always follows the inherited one.
		yield return StartCoroutine(base.Initialize());
		yield return StartCoroutine(RaidInitialize());
	}

	public override IEnumerator Shutdown()
	{
		// Starts the splash release without waiting for it, then runs the base shutdown.
		BattleComplete();
		yield return StartCoroutine(base.Shutdown());
	}

	public override void LayoutEnable()
	{
		// Music is chosen by the current room's raid type. Other raid types, or absent room data,
		// start no music here. The holy-skill and member-attack widgets reset their paths after
		// the base enable.
		if (RaidStaticData.CurRaidData != null && RaidStaticData.CurRaidData.GetRaidRoomData() != null)
		{
			Table.Enumerations.RaidType raidType = RaidStaticData.CurRaidData.GetRaidRoomData().RaidType;
			switch (raidType)
			{
			case  Enumerations.RaidType.Social:
				sslProcess.I.Sound.Play_SoundBG(RAID_BOSS_BGM_ID);
				break;
			case Enumerations.RaidType.Outpost:
				sslProcess.I.Sound.Play_SoundBG(OUTPOST_BOSS_BGM_ID);
				break;
			}
		}
		
		base.LayoutEnable();
		friend.scriptHolySkill.ResetPaths();
		friend.scriptMemberAttack.ResetPaths();
	}

	public override void LayoutDisable()
	{
		sslProcess.I.Sound.Stop_Sound(soundBG);
		base.LayoutDisable();
	}

	protected override void Awake()
	{
		// Empties waitStack and marks the layout valid before any loading coroutine checks
		// isValid.
		base.Awake();
		waitStack.Clear();
		isValid = true;
	}

	private IEnumerator RaidInitialize()
	{
		AVOID_TEXT = Localization.Get("PE0855");

		// The entry cost's Name holds the retry item ID as text. If it does not parse, TryParse
		// leaves retryItemID at 0, and UpdateContinueUI then counts DB_Character.O.SoulStone
		// instead.
		if (RaidStaticData.CurRaidInfoData != null && RaidStaticData.CurRaidInfoData.Attribute != null)
			int.TryParse(RaidStaticData.CurRaidInfoData.Attribute.Cost.ENTER.Name, out retryItemID);

		// 초기화
		scriptBattleStart.gameObject.SetActive(true);
		// The widgets are switched on for the loading and ready steps below and switched off again
		// afterwards; BattleStart shows them when the battle actually begins.
		this.player.status.gameObject.SetActive(true);
		this.player.deck.gameObject.SetActive(true);
		this.player.leader.gameObject.SetActive(true);
		this.enemy.status.gameObject.SetActive(true);
		scriptSplash.gameObject.SetActive(true);
		scriptMomentum.gameObject.SetActive(true);
		this.friend.scriptHolySkill.gameObject.SetActive(true);

		// The manager lives on this same GameObject and is given this layout through Init.
		// BattleReady reads its Player and Enemy, so this must come before the ready step.
		battleManager = gameObject.AddComponent<BattleManager_SocialRaid>();
		if( battleManager != null )
		{
			battleManager.Init(this);
		}

		// 로딩
		yield return StartCoroutine(BattleLoading());
		// 실행
		yield return StartCoroutine(BattleReady());

		// 다시 끄기
		scriptBattleStart.gameObject.SetActive(false);
		this.player.status.gameObject.SetActive(false);
		this.player.deck.gameObject.SetActive(false);
		this.player.leader.gameObject.SetActive(false);
		this.enemy.status.gameObject.SetActive(false);
		scriptSplash.gameObject.SetActive(false);
		scriptMomentum.gameObject.SetActive(false);
		this.friend.scriptHolySkill.gameObject.SetActive(false);
		this.friend.scriptSocialMember.SetActive(false);
		this.layerContinue.SetActive(false);
		this.scriptCalculate.gameObject.SetActive(false);
		layerContinue.SetActive(false);

		if (RaidStaticData.CurRaidData == null || RaidStaticData.CurRaidData.Attribute == null ||
			RaidStaticData.CurRaidInfoData == null || RaidStaticData.CurRaidInfoData.Attribute == null)
		{
			// Without room or raid info the battle cannot run. A notice dialog is shown whose
			// button calls MoveBattleList, and the manager is never advanced.
			StartCoroutine(sslProcess.I.Layer.GetDialogAgent().NoticeDialog(Localization.Get("unitDMessageSocialKey1"), Localization.Get("common0"), MoveBattleList, Localization.Get("common8"), eNpcPopupT.NpcPopup_Kami));
			
			yield break;
		}

		// First hand-off to the manager, made only after loading and readying have finished and
		// the raid data has been checked.
		UpdateBattleManager();
	}

	private void MoveBattleList()
	{
		// Stores 3 in isPopRaidBattleList (QuitBattle stores 4 or 2), switches to the battle list
		// and re-enables key input.
		sslProcess.I.dataLocal.isPopRaidBattleList = 3;
		sslProcess.I.Layer.Change (eLayOutInst.BattleList, false);
		sslProcess.I.GetInput.SetClickAllow(true, sslInputManager.KEY_EVENT);
	}

	public IEnumerator BattleLoading()
	{
		if (!isValid || RaidStaticData.CurRaidData == null  || RaidStaticData.CurRaidInfoData == null)
			yield break;

		// Creates the cut-in object before the background loads. ShowRaidCut and HideRaidCut later
		// use socialCut.script, so this step has to run first.
		socialCut.script = NGUITools.AddChild(socialCut.createPos, socialCut.prefab).GetComponent<matineeSocialCut_garage>();

		yield return StartCoroutine(BattleLoading_Map());

		yield return null;
	}

	protected IEnumerator BattleLoading_Map()
	{
		if (!isValid)
			yield break;

		if (RaidStaticData.CurRaidInfoData == null || RaidStaticData.CurRaidInfoData.Attribute == null)
			yield break;

		// 2016.09.02
		CT_DungeonInfos.Row dungeonInfo = CT_DungeonInfos.I[RaidStaticData.CurRaidInfoData.Attribute.Info.DungeonID];
		// The dungeon row comes from the raid's dungeon ID. If the row or the material is absent,
		// the background keeps its current material.
		if (dungeonInfo == null)
			yield break;

		// 배경 적용
		yield return StartCoroutine(LoadBundle(ePathT.Tex2DDungeon, dungeonInfo.BackGroundImage));
		Material matBack = GetBundleAsset<Material>(ePathT.Tex2DDungeon, dungeonInfo.BackGroundImage);
		if (matBack != null)
			background.material = matBack;
	}

	// 전투 초기화 전에 준비 작업 수행
	public IEnumerator BattleReady()
	{
		// Every ready step reads battleManager.Player or battleManager.Enemy, so RaidInitialize
		// must have created and initialised the manager first.
		if (!isValid || RaidStaticData.CurRaidData == null  || RaidStaticData.CurRaidInfoData == null)
		{
			yield break;
		}
			
		// 플레이어 시작 셋팅
		yield return StartCoroutine(player.status.ReadyStatus(battleManager.Player));
		yield return StartCoroutine(player.deck.ReadyDeck(battleManager.Player));
		yield return StartCoroutine(player.leader.ReadyDeck(battleManager.Player));
		yield return StartCoroutine(scriptMomentum.ReadyMomentum(battleManager.Player));

		// 적 셋팅
		yield return StartCoroutine(enemy.status.ReadyStatus(battleManager.Enemy));
		yield return StartCoroutine (scriptSplash.Restore(null));

		// 지원 멤버 회차
		yield return StartCoroutine(friend.scriptSocialMember.ReadyMember(battleManager));
		// Note. 로딩으로 Active를 끈 후 다시 켜줌.
		friend.scriptSocialMember.setUser(true);
		// Shows a one-based rank and a change of old index minus new index. For example, moving
		// from index 4 to index 2 shows rank 3 with a change of 2.
		player.status.SetUserRanking(friend.scriptSocialMember.rankingIndex + 1, friend.scriptSocialMember.oldRankingIndex - friend.scriptSocialMember.rankingIndex, true);

		//  mixSkill에 아웃풋 게임오브젝트 셋팅시켜주기
		friend.scriptSupportMixSkill.raidBossObject = enemy.status.scriptBossControl.gameObject;
		enemy.prefRaidBoss = enemy.status.scriptBossControl.GetComponent<matineeRaidBoss_garage>();
	}

	// 전투 시작!!!!
	private IEnumerator BattleStart()
	{
		// Started by ShowBattleIntro. It clears the network loading lock, idles the boss, plays
		// the start banner and then shows the battle HUD.
		sslProcess.I.Layer.GetDialogAgent().UnLockDialog(eLoadingVis.Network);

		this.enemy.status.Idle();
		yield return new WaitForSeconds(0.5f);

		sslProcess.I.Sound.Play_Sound(5001);

		scriptBattleStart.gameObject.SetActive(true);
		// The banner is added before BattleNotice runs, so the wait loop below cannot see an empty
		// list before the banner has started.
		waitStack.Add(scriptBattleStart.gameObject);
		scriptBattleStart.BattleNotice(gameObject, "MsgWaitEvent", BattleTurnStatus.Ready);

		while (waitStack.Count != 0)
			yield return new WaitForSeconds(0.1f);

		scriptBattleStart.gameObject.SetActive(false);
		player.status.gameObject.SetActive(true);
		player.deck.gameObject.SetActive(true);
		player.leader.gameObject.SetActive(true);
		scriptCalculate.gameObject.SetActive(true);
		enemy.status.gameObject.SetActive(true);
		friend.scriptSocialMember.SetActive(true);

		if (prefBuffOccupation != null)
		{
			GameObject buffObj = NGUITools.AddChild(posStatBuff, prefBuffOccupation);
			if (buffObj != null)
			{
				ctrlBuffOccupation buff = buffObj.GetComponent<ctrlBuffOccupation>();
				if (buff != null)
				{
					buff.SetBuffOccupation();
				}
			}
		}

		// Flag is raised before the first update, as SetSelectedMmtIdx also does before the
		// manager is advanced.
		battleManager.Flag = true;
		UpdateBattleManager();
	}

	// 전투 모멘텀
	private IEnumerator BattleMomentum(BattleActor actor, float mmtWaitTime)
	{
		// A second call while a choice is pending returns at once; SetSelectedMmtIdx and
		// MsgMmtSelectEvent clear flag_MMT.
		if (flag_MMT)
			yield break;
		flag_MMT = true;
		// Cleared so that only the momentum widget gates the wait below.
		waitStack.Clear();
		
		waitStack.Add(scriptMomentum.gameObject);
		scriptMomentum.MomentumWait = mmtWaitTime;
		scriptMomentum.gameObject.SetActive(true);

		// The two calls differ only in the second callback name: MsgMmtSelectEvent for the player
		// and an empty string for the enemy.
		if (actor is BattleActor_Player)
			scriptMomentum.SocialraidMomentum(gameObject, "MsgMmtSelectEvent", "MsgMmtSelectEvent", actor);
		else
			scriptMomentum.SocialraidMomentum(gameObject, "MsgMmtSelectEvent", string.Empty, actor);

		sslProcess.I.Sound.Play_Sound(SOUND_INDEX_MMT);

		// The loop ends when MsgMmtSelectEvent removes the widget, which happens only after the
		// chosen index has been stored on the manager.
		while (waitStack.Count != 0)
			yield return new WaitForSeconds(0.1f);
		scriptMomentum.gameObject.SetActive(false);
		UpdateBattleManager();
	}

	private void SetSelectedMmtIdx(int idx)
	{
		// Stores the chosen momentum index and raises Flag; the UpdateBattleManager call at the
		// end of BattleMomentum then lets the manager act on it.
		this.flag_MMT = false;
		this.battleManager.SelectedSkillIndex = idx;
		this.battleManager.Flag = true;
	}

	// 전투 게이지 연산 체크
	private IEnumerator BattleAdventage(int aaa, int lva)
	{
		// Shows the calculation gauge for the current actor. Unlike most steps, it does not
		// advance the manager.
		scriptCalculate.BattleToggle(battleManager.CurActor);
		scriptCalculate.BattleCalc(aaa, lva);
		yield return null;
	}

	private IEnumerator BattleBossGossip(string gossip, bool onlyGossip)
	{
		// onlyGossip is true when called through ShowGossip, where the message is the whole step
		// and the manager is advanced afterwards. Inside a turn it is false, because the turn's
		// own end advances the manager.
		yield return StartCoroutine(this.enemy.status.SetBossMessage(gossip));
		if (onlyGossip)
			UpdateBattleManager();
	}

	// 전투 종료후 정리
	public void BattleComplete()
	{
		// Shows the splash and starts its Release without waiting; Shutdown calls this.
		scriptSplash.gameObject.SetActive(true);
		StartCoroutine(scriptSplash.Release());
	}

	#region..................................................................................Etc
	// 2/8일 패치노트 추가

	// 공격 이펙트 만들기
	/// <param name="parent"></param>
	/// <param name="prefab"></param>
	/// <param name="detpWidget"> layer에 따라 SortingDepth를 설정한다.</param>
	/// <param name="isAutoDestroy">ParticleSystem의 길이를 계산해서 시간이 되면 사라진다.</param>
	/// <returns>FX</returns>
	private GameObject CreateFX(GameObject parent, GameObject prefab, UIWidget detpWidget, bool isAutoDestroy = true)
	{
		// 임시로 이펙트가 존재하지 않았을 때 게임이 멈추지 않도록 처리
		if (parent == null || prefab == null)
			return null;

		// The object's lifetime is the longest ParticleSystem duration among its children, or 3
		// seconds when it has none. With children of 1.2 and 2.5 seconds it is destroyed after 2.5
		// seconds. detpWidget is passed to the object's ctrlRenderQueuePack to set its sorting
		// depth.
		GameObject obj = NGUITools.AddChild(parent, prefab);

		ParticleSystem[] ptcs = obj.GetComponentsInChildren<ParticleSystem>();
		float duration = 3.0f;
		
		if (0 < ptcs.Length)
		{
			ParticleSystem ptc = ptcs.OrderByDescending(data => data.duration).FirstOrDefault();
			duration = ptc.duration;
		}
		
		if (isAutoDestroy)
		{
			Destroy(obj, duration);
		}
		
		if (obj != null)
		{
			ctrlRenderQueuePack pack = obj.gameObject.GetComponent<ctrlRenderQueuePack>();
			pack.SetWidget(detpWidget);
		}

		return obj;
	}

	public IEnumerator ChangeRanking()
	{
		// With fewer than three support members or an inactive member panel, the panel is simply
		// rebuilt. Otherwise the scroll list animates the change: the panel fades out almost at
		// once and is rebuilt behind it, the scroll moves, and 1.5 seconds later the user's rank
		// updates. The panel then fades back in and the scroll hides. Both paths end by marking
		// the user and showing the one-based rank with its change.
		if (battleManager.SupportMembers.Count < 3 || !friend.scriptSocialMember.isActive)
		{
			friend.scriptSocialMember.DeleteMember();
			yield return StartCoroutine(friend.scriptSocialMember.ReadyMember(battleManager));
		}
		else
		{
			friend.scriptScrollMember.gameObject.SetActive(true);
			yield return StartCoroutine(friend.scriptScrollMember.ReadyMember(battleManager));

			friend.scriptSocialMember.setTweenActive(false, 0.001f);
			yield return StartCoroutine(friend.scriptSocialMember.ReadyMember(battleManager));
			friend.scriptScrollMember.StartMove();
			yield return new WaitForSeconds(1.5f);
			// 실제 순위가 업데이트 된 다음에 유저가 업데이트 되도록 수정.
			friend.scriptSocialMember.setUser(false);
			player.status.SetUserRanking(friend.scriptSocialMember.rankingIndex + 1, friend.scriptSocialMember.oldRankingIndex - friend.scriptSocialMember.rankingIndex, false);
			yield return new WaitForSeconds(0.4f);
			friend.scriptSocialMember.setTweenActive(true, 0.001f);
			yield return new WaitForSeconds(0.001f);
			friend.scriptScrollMember.gameObject.SetActive(false);
		}

		friend.scriptSocialMember.setUser(true);
		player.status.SetUserRanking(friend.scriptSocialMember.rankingIndex + 1, friend.scriptSocialMember.oldRankingIndex - friend.scriptSocialMember.rankingIndex, true);
	}

	private bool IsChangedRank()
	{
		List<RO_RaidMember> memberList = battleManager.SupportMembers;
		// Finds the local account by MID in the support member list. Its index is compared with
		// myRank, and the cache is updated whenever they differ.
		RO_RaidMember user = memberList.Find(x => x.MID == DB_Account.I.MID);
		int rank = memberList.IndexOf(user);

		if (myRank != rank)
		{
			myRank = rank;
			return true;
		}

		return false;
	}
	#endregion

	#region............................................................BattleTurnAction

	private void RunBattleThumbnailDamageAction(BattleActor actor, bool _switch)
	{
		// Enemies have no card thumbnails in this layout, so only a player actor's main and
		// support deck cards run the damage animation; _switch true starts it and false ends it.
		if (actor is BattleActor_Enemy)
		{
			return;
		}

		List<BattleCard> cards = actor.GetMainDeck();
		for (int ii = 0; ii < cards.Count; ii++)
		{
			if (_switch)
				StartCardThumbnailAction(cards[ii].Card2D);
			else
				EndCardThumbnailAction(cards[ii].Card2D);
		}

		cards = actor.GetSupportDeck();
		for (int ii = 0; ii < cards.Count; ii++)
		{
			if (_switch)
				StartCardThumbnailAction(cards[ii].Card2D);
			else
				EndCardThumbnailAction(cards[ii].Card2D);
		}
	}

	private void RunBattleThumbnailAvoidAction(BattleActor actor, bool _switch)
	{
		// Same walk over both decks as RunBattleThumbnailDamageAction, but for the avoid
		// animation.
		if (actor is BattleActor_Enemy)
		{
			return;
		}

		List<BattleCard> cards = actor.GetMainDeck();
		for (int ii = 0; ii < cards.Count; ii++)
		{
			if (_switch)
				StartCoroutine(cards[ii].Card2D.Active_RaidAvoidStart());
			else
				StartCoroutine(cards[ii].Card2D.Active_RaidAvoidEnd());
		}

		cards = actor.GetSupportDeck();
		for (int ii = 0; ii < cards.Count; ii++)
		{
			if (_switch)
				StartCoroutine(cards[ii].Card2D.Active_RaidAvoidStart());
			else
				StartCoroutine(cards[ii].Card2D.Active_RaidAvoidEnd());
		}
	}

	private void StartCardThumbnailAction(ctrlBattle_CardThumbnail thumbnail)
	{
		if (thumbnail != null)
			StartCoroutine(thumbnail.Active_RaidDamageStart());
	}

	private void EndCardThumbnailAction(ctrlBattle_CardThumbnail thumbnail)
	{
		if (thumbnail != null)
			StartCoroutine(thumbnail.Active_RaidDamageEnd());
	}

	private IEnumerator corutineRaidBossHit(float delay)
	{
		// Plays one boss hit reaction and then waits delay. corutineCard_Damage calls it
		// EffectDamageCnt times with a delay of 1 / EffectDamageCnt, so 4 hits come 0.25 seconds
		// apart and take one second in all.
		enemy.status.Hit();

		yield return new WaitForSeconds(delay);
	}

	private IEnumerator ApplyBuffOrDebuff(BattleActor actor)
	{
		// Refreshes buff effects, buff icons for the current turn, HP and momentum on whichever
		// status widget belongs to actor. HP and momentum are truncated to int for display.
		if (actor is BattleActor_Player)
		{
			// 버프카드
			yield return StartCoroutine(player.status.SetBuff(actor));
			yield return StartCoroutine(player.status.SetBuffIcon(actor, battleManager.Turn));
			player.status.SetHP((int)actor.CurHp, actor.MaxHp);
			player.status.SetMomentum((int)actor.CurMMT, actor.MaxMMT);
		}
		else
		{
			// 버프카드
			yield return StartCoroutine(enemy.status.SetBuff(actor));
			yield return StartCoroutine(enemy.status.SetBuffIcon(actor, battleManager.Turn));
			enemy.status.SetHP((int)actor.CurHp, actor.MaxHp);
			enemy.status.SetMomentum((int)actor.CurMMT, actor.MaxMMT);
		}
	}

	/// <summary>
	/// 버프 처리
	/// </summary>
	/// <param name="actor"></param>
	/// <returns></returns>
	private IEnumerator BattleBuffOrDebuff(BattleActor actor)
	{
		// 파바방 지속시간 적용 대기
		yield return new WaitForSeconds(1.0f);
		// UI 갱신
		yield return StartCoroutine(ApplyBuffOrDebuff(actor));

		// 흡수류는 상대방까지 업데이트 한다 
		if (actor.IsSucked)
		{
			BattleActor other = null;
			if (actor is BattleActor_Player)
			{
				other = battleManager.Enemy;
			}
			else
			{
				other = battleManager.Player;
			}
			yield return StartCoroutine(ApplyBuffOrDebuff(other));
		}

		// 갱신 완료 후 나쁜 이팩트연출
		yield return StartCoroutine(AddBadCondEffect(actor));
		// Bad conditions are refreshed for both sides, the acting side first, before the manager
		// is advanced.
		if (actor is BattleActor_Player)
		{
			yield return StartCoroutine(AddBadCondEffect(battleManager.Enemy));
		}
		else
		{
			yield return StartCoroutine(AddBadCondEffect(battleManager.Player));
		}

		UpdateBattleManager();
	}

	private IEnumerator ResetBattleBuff(BattleActor actor)
	{
		// Same as ApplyBuffOrDebuff without the buff effect step, followed by a bad-condition
		// refresh. It does not advance the manager.
		if (actor is BattleActor_Player)
		{
			yield return StartCoroutine(player.status.SetBuffIcon(actor, battleManager.Turn));
			player.status.SetHP((int)actor.CurHp, actor.MaxHp);
			player.status.SetMomentum((int)actor.CurMMT, actor.MaxMMT);
		}
		else
		{
			yield return StartCoroutine(enemy.status.SetBuffIcon(actor, battleManager.Turn));
			enemy.status.SetHP((int)actor.CurHp, actor.MaxHp);
			enemy.status.SetMomentum((int)actor.CurMMT, actor.MaxMMT);
		}

		yield return StartCoroutine(AddBadCondEffect(actor));
	}

	//............................................................................................................................
	/// <summary>
	/// 카드 턴 실행 액션
	/// </summary>
	/// <param name="actor"></param>
	/// <param name="card"></param>
	/// <param name="linkCards"></param>
	/// <returns></returns>
	private IEnumerator BattleTurnAction(BattleActor actor, BattleCard card, CT_SkillInfos.Row skillR, List<BattleCard> linkCards = null, int damage = 0)
	{
		// A turn runs in three strict phases: preparation (deck and skill icon), then the skill
		// and damage presentation, then the condition updates. The manager is advanced only after
		// all three have finished.
		yield return StartCoroutine(corutineCardBattlePrev(actor, card, skillR, linkCards));
		yield return StartCoroutine(corutineCardBattle(actor, card, skillR, linkCards, damage));
		yield return StartCoroutine(corutineCardBattlePost(actor));
		UpdateBattleManager();
	}

	private IEnumerator corutineCardBattlePrev(BattleActor actor, BattleCard card, CT_SkillInfos.Row skillR, List<BattleCard> linkCards)
	{
		// For a player turn, plays the effect sound, waits for the leader thumbnail effect of the
		// card's holy row and the deck start animation, and starts the skill icon without waiting.
		// For an enemy turn only the skill icon is set, on player.status as in the player branch.
		// Both branches end with a 0.7 second pause.
		if (actor == null)
			yield break;

		if (actor is BattleActor_Player)
		{
			//팀원 캐릭의 이펙트재생
			sslProcess.I.Sound.Play_Sound(LIGHT_EFFECT_SOUND);

			CT_HolyInfos.Row holyR = CT_HolyInfos.I[(int)card.CardHolyID];
			if (holyR != null)
				yield return StartCoroutine(player.leader.Active_ThumbnailEffect(holyR.ThumbnailEffect));

			StartCoroutine(player.status.SetSkillIcon(skillR));
			yield return StartCoroutine(player.deck.Active_DeckStart(actor, card, skillR, linkCards));
		}
		else
		{
			StartCoroutine(player.status.SetSkillIcon(skillR));
		}

		yield return new WaitForSeconds(0.7f);
	}

	private IEnumerator corutineCardBattle(BattleActor actor, BattleCard card, CT_SkillInfos.Row skillR, List<BattleCard> linkCards, int damage)
	{
		if (actor == null)
			yield break;

		// 보스 제스쳐
		if (actor is BattleActor_Enemy)
		{
			BattleActor_Enemy_RaidBoss boss = actor as BattleActor_Enemy_RaidBoss;
			string gossip = boss.Gossip;
			if (!string.IsNullOrEmpty(gossip))
			{
				// The gossip is cleared before it is shown, so the same line does not appear again
				// on a later turn.
				boss.Gossip = string.Empty;
				yield return StartCoroutine(BattleBossGossip(gossip, false));
			}
		}


		// 1. 스킬 사용 단계
		if (actor.IsSkillAttack)
		{
			bool isLinkSkill = false;
			// A MainLink skill counts as a link skill, which makes BattleCardSkill use the skill
			// splash even for a season card.
			if (skillR != null && skillR.UseType == Enumerations.SkillType.MainLink)
				isLinkSkill = true;

			
			yield return StartCoroutine(BattleCardSkill(actor, card, isLinkSkill));
		}

		
		// By default the target is the opposing actor.
		BattleActor target = actor is BattleActor_Player ? battleManager.Enemy : battleManager.Player;
		yield return StartCoroutine(corutineCard_Action(actor, card, skillR));
		// Support skills, and boss turns under skill guard, deal no damage here. Only a resist
		// reaction and a plain HP and momentum refresh for both sides follow.
		if (skillR.UseType == Enumerations.SkillType.Support || (actor is BattleActor_Enemy_RaidBoss && (actor as BattleActor_Enemy_RaidBoss).IsSkillGuard))
		{
			// 회피시 처리
			if (target.IsResist)
			{
				yield return StartCoroutine(corutine_Resist(target, skillR));
			}

			
			player.status.SetHP((int)battleManager.Player.CurHp, battleManager.Player.MaxHp);
			player.status.SetMomentum((int)battleManager.Player.CurMMT, battleManager.Player.MaxMMT);
			enemy.status.SetHP((int)battleManager.Enemy.CurHp, battleManager.Enemy.MaxHp);
			enemy.status.SetMomentum((int)battleManager.Enemy.CurMMT, battleManager.Enemy.MaxMMT);
		}
		else
		{
			if (actor.IsChaos)
			{
				// A confused actor hits itself, unless it is a boss with an event running. The
				// skill becomes the card's general attack, or DEFAULT_GENERAL_ATTACK when the card
				// has none.
				if (actor is BattleActor_Player || (actor as BattleActor_Enemy_RaidBoss).CurEvent == null)
				{
					target = actor;
					if (card.CardInfo != null && card.CardInfo.GeneralAttack > 0)
						skillR = CT_SkillInfos.I[card.CardInfo.GeneralAttack];
					else
						skillR = CT_SkillInfos.I[DEFAULT_GENERAL_ATTACK];
				}
			}
			yield return StartCoroutine(corutineCard_Damage(target, skillR, damage, false, actor.IsCritical));
		}	
	}

	private IEnumerator corutineCardBattlePost(BattleActor actor)
	{
		if (actor == null)
			yield break;

		// After a player turn, the deck end animation runs and the enemy's conditions are
		// refreshed; after an enemy turn, the player's conditions are. The acting side's
		// bad-condition visuals are refreshed last.
		if (actor is BattleActor_Player)
		{
			yield return StartCoroutine(player.deck.Active_DeckEnd());

            yield return StartCoroutine(corutineCard_Condition(battleManager.Enemy));
		}
		else
		{
		    yield return StartCoroutine(corutineCard_Condition(battleManager.Player));
		}

        yield return StartCoroutine(AddBadCondEffect(actor));
	}
	//............................................................................................................................


	// 1. 스킬 사용
	private IEnumerator BattleCardSkill(BattleActor actor, BattleCard card, bool isLinkSkill)
	{
		if (actor == null || card == null)
			yield break;

		// Cleared so that only this splash gates the waits below.
		waitStack.Clear();

		scriptSplash.gameObject.SetActive(true);
		if (actor is BattleActor_Player)
		{
			// A season card that is not used as a link skill fades in the season splash and leaves
			// it shown; corutineCard_Action fades it out later. Other player cards and all boss
			// skills play the skill splash in and out and hide it here.
			if (!isLinkSkill && card.IsSeasonCard)
			{
				scriptSplash.rootSeason.gameObject.SetActive(true);
				waitStack.Add(scriptSplash.gameObject);
				sslProcess.I.Sound.Play_Sound(SPLASH_SOUND_SEASONCARD);

				StartCoroutine(scriptSplash.SeasonSplashFadeIn(gameObject, "MsgWaitEvent", actor, card));

				// The season fade-in was started without yielding, so this loop is what waits for
				// it to report back through MsgWaitEvent.
				while (waitStack.Count != 0)
				{
					yield return new WaitForSeconds(0.1f);
				}
			}
			else
			{
				scriptSplash.rootSkill.gameObject.SetActive(true);
				waitStack.Add(scriptSplash.gameObject);
				sslProcess.I.Sound.Play_Sound(SPLASH_SOUND_PLAYER);

				yield return StartCoroutine(scriptSplash.SkillSplashFadeInOut(gameObject, "MsgWaitEvent", actor, card, isLinkSkill));
				
				scriptSplash.gameObject.SetActive(false);
			}
		}
		else
		{
			scriptSplash.rootSkill.gameObject.SetActive(true);
			waitStack.Add(scriptSplash.gameObject);
			sslProcess.I.Sound.Play_Sound(SPLASH_SOUND_RAIDBOSS);
			yield return StartCoroutine(scriptSplash.SkillSplashFadeInOut(gameObject, "MsgWaitEvent", actor, card, isLinkSkill));
			scriptSplash.gameObject.SetActive(false);
		}

		yield return null;
	}

	// 2. 스킬 사용자에 따라 모션 + 사운드
	private IEnumerator corutineCard_Action(BattleActor actor, BattleCard card, CT_SkillInfos.Row skillR)
	{
		// 이펙트와 애니메이션, 사운드
		var skillEffectInfo = CT_SkillEffectInfos.I[skillR.SkillEffectID];
		// The animation name and sound come from the skill effect row. If that row is absent, they
		// stay empty and zero.
		string fxName = string.Empty;
		int soundIdx = 0;
		if (skillEffectInfo != null)
		{
			fxName = skillEffectInfo.ActionAnimation;
			soundIdx = (int)skillEffectInfo.SoundAction;
		}

		if (actor is BattleActor_Enemy_RaidBoss)
		{
			BattleActor_Enemy_RaidBoss boss = battleManager.Enemy as BattleActor_Enemy_RaidBoss;

			// Boss animation names keep only the text after the last underscore. 'Attack1' first
			// becomes 'Attack', 'Boss_Roar' becomes 'Roar', a name without an underscore stays
			// whole because LastIndexOf gives -1, and an empty name falls back to
			// DEFAULT_BOSS_FX_NAME.
			if (fxName.Equals("Attack1"))
				fxName = "Attack";

			fxName = !string.IsNullOrEmpty(fxName) ? fxName.Substring(fxName.LastIndexOf("_") + 1) : DEFAULT_BOSS_FX_NAME;
			yield return StartCoroutine(enemy.status.PlayAnimation(skillR, fxName));
			// After the animation, a boss attack under skill guard may play the exception cut-in.
			yield return StartCoroutine(coroutineException(actor));
		}
		else
		{
			sslProcess.I.Sound.Play_Sound(soundIdx);
		}

		// 버프카드
		yield return StartCoroutine(player.status.SetBuffIcon(battleManager.Player, battleManager.Turn));
		yield return StartCoroutine(enemy.status.SetBuffIcon(battleManager.Enemy, battleManager.Turn));
		
		if (actor is BattleActor_Player)
			yield return StartCoroutine(player.status.SetBuff(actor));
		else
			yield return StartCoroutine(enemy.status.SetBuff(actor));

		// Closes a season splash that BattleCardSkill left open.
		if (card.IsSeasonCard)
			yield return StartCoroutine(scriptSplash.SeasonSplashFadeOut(gameObject, "MsgWaitEvent", actor));
	}

	// 3. 스킬 사용에 따라 모션 + 데미지 + 사운드
	private IEnumerator corutineCard_Damage(BattleActor target, CT_SkillInfos.Row skillR, int damage, bool isLinkSkill = false, bool isCritical = false)
	{
		if (target == null)
			yield break;

		// Cleared so that only the camera animation started below gates the final wait.
		waitStack.Clear();

		string effectName = string.Empty;
		int soundIdx = 0;
		GameObject effect = null;
		bool isNeedBattleThumbnailEnd = false;

		CT_SkillEffectInfos.Row skillEffectInfo = null;
		if (skillR != null)
			skillEffectInfo = CT_SkillEffectInfos.I[skillR.SkillEffectID];

		CT_SkillEffectInfos.Row reflectionSkillEffectInfo = null;
		if (target.ReflectionSkill != null)
			reflectionSkillEffectInfo = CT_SkillEffectInfos.I[target.ReflectionSkill.SkillEffectID];

		CT_SkillEffectInfos.Row AbsorbSkillEffectInfo = null;
		if (target.AbsorbSkill != null)
			AbsorbSkillEffectInfo = CT_SkillEffectInfos.I[target.AbsorbSkill.SkillEffectID];

		// isEvent is true only for a player target while the boss has an event running. It turns
		// off the reflect and absorb handling toward the player.
		bool isEvent = false;
		if (target is BattleActor_Player)
			isEvent = (battleManager.Enemy as BattleActor_Enemy_RaidBoss).CurEvent != null;

		// isPass is set when the target passes or when the skill itself is a pass type. It also
		// turns off reflect and absorb.
		bool isPass = false;
		if (skillR != null)
		{
			if (target.IsPass
				|| skillR.SkillType == Enumerations.SkillAffectType.CAPass
				|| skillR.SkillType == Enumerations.SkillAffectType.DAPass)
			{
				isPass = true;
			}
		}

		// The sound follows a priority where the first match wins: chaos, then avoid, then
		// reflect, then absorb, then the skill's own damage sound. A reflect without a
		// ReflectionSkill falls through to the later cases.
		if (target.IsChaos)
		{
			if (skillEffectInfo != null)
				soundIdx = (int)skillEffectInfo.SoundDamage;
		}
		else if (target.IsAvoid)
		{
			// 회피 (우선 하드코딩...)
			soundIdx = SOUND_INDEX_AVOID;
		}
		else if (!isEvent && !isPass && target.IsReflect && target.ReflectionSkill != null)
		{
			soundIdx = (int)reflectionSkillEffectInfo.SoundDamage;
		}
		else if (!isEvent && !isPass && target.IsAbsorb && target.AbsorbSkill != null)
		{
			soundIdx = (int)AbsorbSkillEffectInfo.SoundDamage;
		}
		else if (skillR != null)
		{
			soundIdx = (int)skillEffectInfo.SoundDamage;
		}

		// The effect follows the same priority. Avoid shows no effect, and isNormalFx marks
		// effects that go to the shared FX layer instead of the boss position. Under chaos, a
		// skill with ID 1 or less shows no damage effect.
		bool isNormalFx = false;
		if (target.IsChaos)
		{
			isNormalFx = true;
			if (skillR != null && skillR.SkillID > 1)
				effectName = skillEffectInfo.EffectDamage;
		}
		else if (target.IsAvoid)
		{
			// 회피
			effectName = string.Empty;
		}
		else if (!isEvent && !isPass && target.IsReflect && target.ReflectionSkill != null)
		{
			effectName = reflectionSkillEffectInfo.EffectDamage;
		}
		else if (!isEvent && !isPass && target.IsAbsorb && target.AbsorbSkill != null)
		{
			effectName = AbsorbSkillEffectInfo.EffectDamage;
		}
		else if (skillR != null)
		{
			isNormalFx = true;
			effectName = skillEffectInfo.EffectDamage;
		}

		if (!string.IsNullOrEmpty(effectName))
		{
			yield return StartCoroutine(LoadBundle(ePathT.Effect, effectName));
			effect = GetBundleAsset<GameObject>(ePathT.Effect, effectName);
		}

		// 카메라 연출
		if (target is BattleActor_Enemy)
		{
			// 아군 공격
		}
		else if (target.IsChaos)
		{
			// 혼란
			ctrlBattle_AnimCamera.eCameraAni aniCameraType = ctrlBattle_AnimCamera.eCameraAni.PlayNormalDamage1;
			if (isCritical)
				aniCameraType = ctrlBattle_AnimCamera.eCameraAni.PlaySkillDamage1;
			else if (skillR != null)
				aniCameraType = ctrlBattle_AnimCamera.eCameraAni.PlaySkillDamage1;

			// The camera reports completion through MsgWaitEvent, and the wait loop near the end
			// of this coroutine holds until it does.
			waitStack.Add(scriptAnimCamera.gameObject);
			scriptAnimCamera.AnimationStart(gameObject, "MsgWaitEvent", aniCameraType);
		}
		else if (target.IsAvoid)
		{
			// 회피
			ctrlBattle_AnimCamera.eCameraAni aniCameraType = (isCritical || skillR != null) ? ctrlBattle_AnimCamera.eCameraAni.PlaySkillDamage2 : ctrlBattle_AnimCamera.eCameraAni.PlaySkillDamage4;

			waitStack.Add(scriptAnimCamera.gameObject);
			scriptAnimCamera.AnimationStart(gameObject, "MsgWaitEvent", aniCameraType);
		}
		else if (!isEvent && !isPass && target.IsReflect)
		{
			// 반사
		}
		else if (!isEvent && !isPass && target.IsAbsorb)
		{
			// 흡수
		}
		else
		{
			// 일반 공격으로 카메라 연출하기

			ctrlBattle_AnimCamera.eCameraAni aniCameraType = ctrlBattle_AnimCamera.eCameraAni.PlayNormalDamage1;
			if (isCritical)
				aniCameraType = ctrlBattle_AnimCamera.eCameraAni.PlaySkillDamage1;
			else if (skillR != null)
				aniCameraType = ctrlBattle_AnimCamera.eCameraAni.PlaySkillDamage1;

			waitStack.Add(scriptAnimCamera.gameObject);
			scriptAnimCamera.AnimationStart(gameObject, "MsgWaitEvent", aniCameraType);
		}

		// Only a positive sound index is played.
		if (soundIdx > 0)
			sslProcess.I.Sound.Play_Sound(soundIdx);

		if (effect != null)
		{
			// On the player side, the effect attaches to the player FX layer, sorted against the
			// leader thumbnail, and only for reflect, absorb or a skill ID above 1. On the boss
			// side, normal effects go to the shared FX layer and the others to the boss position.
			if (target is BattleActor_Player)
			{
				// 플레이어 팀에 이펙트를 붙인다.
				if (target.IsReflect || target.IsAbsorb || skillR.SkillID > 1)
					CreateFX(renderLayer.playerFXLayer, effect, player.leader.prefBattleThumbnail.inputThumbnail, true);
			}
			else
			{
				// 적 팀에 이펙트를 붙인다.
				if (isNormalFx)
					CreateFX(renderLayer.normalFXLayer, effect, null, true);
				else
					CreateFX(enemy.prefRaidBoss.pos, effect, null, true);
			}
		}
		
		//.......................................................................BG액션
		if (target is BattleActor_Enemy)
		{
			// Card thumbnail reactions follow. isNeedBattleThumbnailEnd records that the matching
			// end call is due after the camera wait.
			if (target.IsChaos)
			{
				// 혼란

			}
			else if (target.IsAvoid)
			{
				// 회피
			}
			else if (!isPass && target.IsReflect)
			{
				// 반사
				RunBattleThumbnailDamageAction(target, true);
				isNeedBattleThumbnailEnd = true;
			}
			else if (!isPass && target.IsAbsorb)
			{
				// 흡수
			}
		}
		else
		{
			// For a player target, chaos and normal hits start the card damage animation and avoid
			// starts the avoid animation. During a boss event, a normal hit also runs the support
			// members' thumbnail effect.
			if (target.IsChaos)
			{
				// 혼란
				RunBattleThumbnailDamageAction(target, true);
				isNeedBattleThumbnailEnd = true;
			}
			else if (target.IsAvoid)
			{
				// 회피
				RunBattleThumbnailAvoidAction(target, true);
			}
			else if (!isEvent && !isPass && target.IsReflect)
			{
				// 반사
			}
			else if (!isEvent && !isPass && target.IsAbsorb)
			{
				// 흡수
			}
			else
			{
				// 일반 공격
				RunBattleThumbnailDamageAction(target, true);
				isNeedBattleThumbnailEnd = true;

				BattleActor_Enemy_RaidBoss boss = battleManager.Enemy as BattleActor_Enemy_RaidBoss;
				if (boss != null && boss.CurEvent != null)
				{
					StartCoroutine(friend.scriptSocialMember.ActionThumbnailFX(true));
				}
			}
		}

		//.......................................................................데미지 연출
		if (target is BattleActor_Enemy)
		{
			// Damage numbers are skipped only when damage is int.MinValue; any other value,
			// including 0 and negatives, is shown.
			if (target.IsChaos)
			{
				// 혼란
				if (damage > int.MinValue)
				{
					enemy.status.SetDamage(target, skillR, damage, isCritical);

					for (int hit = 0; hit < skillEffectInfo.EffectDamageCnt; hit++)
						yield return StartCoroutine(corutineRaidBossHit(1f / skillEffectInfo.EffectDamageCnt));
				}
			}
			else if (target.IsAvoid)
			{
				// 회피
				yield return StartCoroutine(enemy.status.ShowInputPoint(AVOID_TEXT));
				// An avoiding raid boss also speaks its avoid line from the boss table row of its
				// elemental card.
				if (target.IsAvoid && target is BattleActor_Enemy_RaidBoss)
				{
					var boss = target.GetElementalCard();
					var bossInfo = CT_RaidBossInfos.I[boss.Idx];
					if (bossInfo != null)
					{
						yield return StartCoroutine(enemy.status.SetBossMessage(bossInfo.MentAvoid));
					}
				}
			}
			else
			{
				// 일반 데미지
				if (damage > int.MinValue)
				{
					// A reflected hit is shown on the player's status and an absorbed one on the
					// boss's, and neither plays the boss hit reactions.
					if (!isPass && target.IsReflect)
					{
						// 반사
						player.status.SetDamage(target, skillR, damage, isCritical);
					}
					else if (!isPass && target.IsAbsorb)
					{
						// 흡수
						enemy.status.SetDamage(target, skillR, damage, isCritical);
					}
					else
					{
						// 일반 공격
						enemy.status.SetDamage(target, skillR, damage, isCritical);

						for (int hit = 0; hit < skillEffectInfo.EffectDamageCnt; hit++)
							yield return StartCoroutine(corutineRaidBossHit(1f / skillEffectInfo.EffectDamageCnt));
					}
				}
			}
		}
		else
		{
			if (target.IsChaos)
			{
				// 혼란
				if (damage > int.MinValue)
				{
					player.status.SetDamage(target, skillR, damage, isCritical);
				}
			}
			else if (target.IsAvoid)
			{
				// 회피
				yield return StartCoroutine(player.status.ShowInputPoint(AVOID_TEXT));
			}
			else
			{
				if (damage > int.MinValue)
				{
					// Toward the player, a reflect shows on the boss and an absorb on the player,
					// both only outside events and passes.
					if (!isEvent && !isPass && target.IsReflect)
					{
						// 반사
						enemy.status.SetDamage(target, skillR, damage, isCritical);
					}
					else if (!isEvent && !isPass && target.IsAbsorb)
					{
						// 흡수
						player.status.SetDamage(target, skillR, damage, isCritical);
					}
					else
					{
						player.status.SetDamage(target, skillR, damage, isCritical);
					}
				}
			}
		}

		// While the target is countering, the buff and HP refresh is left out of this step.
		if (target.IsCounter)
		{
		}
		else
		{
			yield return StartCoroutine(player.status.SetBuff(battleManager.Player));
			yield return StartCoroutine(enemy.status.SetBuff(battleManager.Enemy));
		}

		if (target.IsCounter)
		{
		}
		else
		{
			player.status.SetHP((int)battleManager.Player.CurHp, battleManager.Player.MaxHp);
			player.status.SetMomentum((int)battleManager.Player.CurMMT, battleManager.Player.MaxMMT);
			enemy.status.SetHP((int)battleManager.Enemy.CurHp, battleManager.Enemy.MaxHp);
			enemy.status.SetMomentum((int)battleManager.Enemy.CurMMT, battleManager.Enemy.MaxMMT);
		}

		// Holds until the camera animation, if one was started above, has reported back.
		while (waitStack.Count != 0)
			yield return new WaitForSeconds(0.2f);

		// Card animations started above end only after the camera has finished.
		if (isNeedBattleThumbnailEnd)
			RunBattleThumbnailDamageAction(target, false);

		if (target is BattleActor_Player && target.IsAvoid)
			RunBattleThumbnailAvoidAction(target, false);

		// 회피시 처리
		if (target.IsResist)
		{
			// The resist reaction runs after the damage presentation, and corutine_Resist clears
			// IsResist itself.
			yield return StartCoroutine(corutine_Resist(target, skillR));
		}

		// 카운터 처리
		if (target.IsCounter)
		{
			// corutine_Counter only clears IsCounter.
			yield return StartCoroutine(corutine_Counter(target));
		}

		// A fixed one-second pause closes every damage step.
		yield return new WaitForSeconds(1.0f);
	}

	private IEnumerator corutine_Resist(BattleActor actor, CT_SkillInfos.Row skillR)
	{
		// IsResist is cleared before anything else, so the flag is used up even when skillR is
		// null or the boss row is absent.
		actor.IsResist = false;

		if (skillR == null)
			yield break;

		var skillEffectInfo = CT_SkillEffectInfos.I[skillR.SkillEffectID];
		int soundIdx = (int)skillEffectInfo.ResistSound;
		string effectName = string.Empty;
		string ment = string.Empty;
		GameObject effect = null;

		// A player shows the skill's resist effect. A boss takes its effect and line from its
		// table row by the resisted skill type; DeBuffSP is grouped with silence, and unlisted
		// types use the default pair.
		if (actor is BattleActor_Player)
		{
			// 해당 카드 어빌리티 효과
			effectName = skillEffectInfo.EffectResist;
		}
		else
		{
			var boss = battleManager.Enemy.GetElementalCard();
			var bossInfo = CT_RaidBossInfos.I[boss.Idx];
			if (bossInfo == null)
				yield break;

			switch (skillR.SkillType)
			{
				case Enumerations.SkillAffectType.CABlind:
				case Enumerations.SkillAffectType.DABlind:
					effectName = bossInfo.EffectResistBlind;
					ment = bossInfo.MentResistBlind;
					break;
				case Enumerations.SkillAffectType.CAChaos:
				case Enumerations.SkillAffectType.DAChaos:
					effectName = bossInfo.EffectResistChaos;
					ment = bossInfo.MentResistChaos;
					break;
				case Enumerations.SkillAffectType.CACharm:
				case Enumerations.SkillAffectType.DACharm:
					effectName = bossInfo.EffectResistCharm;
					ment = bossInfo.MentResistCharm;
					break;
				case Enumerations.SkillAffectType.CASilence:
				case Enumerations.SkillAffectType.DASilence:
				case Enumerations.SkillAffectType.DeBuffSP:
					effectName = bossInfo.EffectResistSilence;
					ment = bossInfo.MentResistSilence;
					break;
				case Enumerations.SkillAffectType.CAFrozen:
				case Enumerations.SkillAffectType.DAFrozen:
					effectName = bossInfo.EffectResistFrozen;
					ment = bossInfo.MentResistFrozen;
					break;
				default:
					effectName = bossInfo.EffectResistDefault;
					ment = bossInfo.MentResistDefault;
					break;
			}
		}

		if (soundIdx > 0)
			sslProcess.I.Sound.Play_Sound(soundIdx);

		// The sound plays when its index is positive. The effect attaches to the leader thumbnail
		// layer or to the boss position, and any line is shown before the closing one-second
		// pause.
		yield return StartCoroutine(LoadBundle(ePathT.Effect, effectName));
		effect = GetBundleAsset<GameObject>(ePathT.Effect, effectName);
		if (effect != null)
		{
			if (actor is BattleActor_Player)
			{
				CreateFX(renderLayer.playerFXLayer, effect, player.leader.prefBattleThumbnail.inputThumbnail, true);
			}
			else
			{
				CreateFX(enemy.prefRaidBoss.pos, effect, null, true);
			}
		}
		if (!string.IsNullOrEmpty(ment))
			yield return StartCoroutine(this.enemy.status.SetBossMessage(ment));
		yield return new WaitForSeconds(1.0f);
	}

	private IEnumerator corutine_Counter(BattleActor actor)
	{
		actor.IsCounter = false;

		yield return null;
	}

	// 4. 사용 종료에 따라 상태이상이 있으면 버프
	private IEnumerator corutineCard_Condition(BattleActor target)
	{
		// The boss's fail-resist line is started without waiting, while the condition visuals are
		// awaited.
		StartCoroutine(ShowBadCondMent(target));
		yield return StartCoroutine(AddBadCondEffect(target));
	}

	private IEnumerator ShowBadCondMent(BattleActor target)
	{
		// Runs only for a non-player target with an active CCSkill. It picks the boss's
		// fail-resist line by condition type, with unlisted types using the default line, and
		// starts it without waiting.
		if (target == null || target is BattleActor_Player || target.CCSkill == null)
			yield break;

		var boss = battleManager.Enemy.GetElementalCard();
		var bossInfo = CT_RaidBossInfos.I[boss.Idx];
		if (bossInfo != null)
		{
			string ment = string.Empty;
			switch (target.CCSkill.SkillType)
			{
				case Enumerations.SkillAffectType.CABlind:
				case Enumerations.SkillAffectType.DABlind:
					ment = bossInfo.MentFailResistBlind;
					break;
				case Enumerations.SkillAffectType.CAChaos:
				case Enumerations.SkillAffectType.DAChaos:
					ment = bossInfo.MentFailResistChaos;
					break;
				case Enumerations.SkillAffectType.CACharm:
				case Enumerations.SkillAffectType.DACharm:
					ment = bossInfo.MentFailResistCharm;
					break;
				case Enumerations.SkillAffectType.CASilence:
				case Enumerations.SkillAffectType.DASilence:
					ment = bossInfo.MentFailResistSilence;
					break;
				case Enumerations.SkillAffectType.CAFrozen:
				case Enumerations.SkillAffectType.DAFrozen:
					ment = bossInfo.MentFailResistFrozen;
					break;
				default:
					ment = bossInfo.MentFailResistDefault;
					break;
			}

			if (!string.IsNullOrEmpty(ment))
				StartCoroutine(this.enemy.status.SetBossMessage(ment));
		}

		yield return null;
	}

	// 나쁜 이펙트
	private IEnumerator AddBadCondEffect(BattleActor target)
	{
		if (target == null)
			yield break;

		// Condition visuals are rebuilt only when the type differs from the cached one. If the
		// boss is under Chaos on two calls in a row, the second call skips straight to the 0.3
		// second wait. No CCSkill, or a CCCount of 0 or less, clears both the visuals and the
		// cache.
		if (target is BattleActor_Enemy)
		{
			if (target.CCSkill == null)
			{
				enemyCondType = Enumerations.SkillAffectType.None;
				enemy.status.ClearBadCondition();
			}
			else if (target.CCCount <= 0)
			{
				enemyCondType = Enumerations.SkillAffectType.None;
				enemy.status.ClearBadCondition();
			}
			else
			{
				if (enemyCondType != target.CCSkill.SkillType)
				{
					enemyCondType = target.CCSkill.SkillType;
					enemy.status.ClearBadCondition();
					yield return StartCoroutine(enemy.status.AddBadConditionIE(target.CCSkill.SkillType, (int)target.CCSkill.SkillID));
				}
			}
		}
		else
		{
			if (target.CCSkill == null)
			{
				playerCondType = Enumerations.SkillAffectType.None;
				player.status.ClearBadCondition();
			}
			else if (target.CCCount <= 0)
			{
				playerCondType = Enumerations.SkillAffectType.None;
				player.status.ClearBadCondition();
			}
			else
			{
				if (playerCondType != target.CCSkill.SkillType)
				{
					playerCondType = target.CCSkill.SkillType;
					player.status.ClearBadCondition();
					yield return StartCoroutine(player.status.AddBadConditionIE(target.CCSkill.SkillType, (int)target.CCSkill.SkillID));
				}
			}
		}

		yield return new WaitForSeconds(0.3f);
	}
	#endregion

	#region...........................................................................................공로면

	private IEnumerator coroutineException(BattleActor actor)
	{
		BattleActor_Enemy_RaidBoss boss = actor as BattleActor_Enemy_RaidBoss;
		// Runs only for a raid boss under skill guard, and only with raid info present, a
		// BattleActor_Player_Raid player and an active season event that has attributes.
		if (boss == null || !boss.IsSkillGuard || RaidStaticData.CurRaidInfoData == null)
			yield break;

		BattleActor_Player_Raid player = battleManager.Player as BattleActor_Player_Raid;
		if (player == null)
			yield break;

		DB_Season.Row dbSeasonR = DB_Season.I.GetActiveEvent<DB_Season.Row>();
		if (dbSeasonR == null || dbSeasonR.Attribute == null)
			yield break;
		
		List<int> ssCardIds = player.GetSkillGuardCardList();

		if (RaidStaticData.CurRaidData != null && RaidStaticData.CurRaidData.Attribute != null)
		{
			// The splash label comes from the raid effect settings row of type Exception when one
			// exists; otherwise the label keeps its current text.
			CT_RaidEffectSettingInfos.Row cutR = CT_RaidEffectSettingInfos.I.Find<CT_RaidEffectSettingInfos.Row>(new string[] { "RaidID", "SocialEffect" }, new object[] { RaidStaticData.CurRaidData.Attribute.EnemyID, Table.Enumerations.SocialEffect.Exception });
			if (cutR != null)
				scriptSplash.inputLabel.text = Localization.Get(cutR.Name);
		}

		scriptSplash.gameObject.SetActive(true);
		scriptSplash.rootSkill.gameObject.SetActive(true);
		waitStack.Add(scriptSplash.gameObject);

		// ExceptionFadeInOut shows the player's guard card list and reports back through
		// MsgWaitEvent, and the loop below waits for that.
		StartCoroutine(scriptSplash.ExceptionFadeInOut(ssCardIds, gameObject, "MsgWaitEvent"));
		sslProcess.I.Sound.Play_Sound("Effect_Skill_Cut");

		while (waitStack.Count != 0)
		{
			yield return new WaitForSeconds(0.1f);
		}

		scriptSplash.gameObject.SetActive(false);
	}

	private void OnApplicationPause(bool pause)
	{
		if (pause == false)
			CheckCurrentRoomInfo();
	}
	private void CheckCurrentRoomInfo()
	{
	}

	private void QuitBattle()
	{
		// Stores 4 in isPopRaidBattleList for outposts and 2 otherwise, then returns to the battle
		// list with all input allowed.
		Table.Enumerations.RaidType raidType = RaidStaticData.CurRaidData.GetRaidRoomData().RaidType;
		switch (raidType)
		{
		case Enumerations.RaidType.Outpost:
			sslProcess.I.dataLocal.isPopRaidBattleList = 4;
			break;
		default:
			sslProcess.I.dataLocal.isPopRaidBattleList = 2;
			break;
		}

		sslProcess.I.Layer.Change(eLayOutInst.BattleList, false);
		sslProcess.I.GetInput.SetClickAllowAll();
	}

	// 전투 종료!!!!
	private IEnumerator RunBattleComplete(bool isBossDead, Action<bool> completeCollback)
	{
		// Plays the completion banner the same way BattleStart plays the start banner, and passes
		// isBossDead to the callback once the banner has reported back.
		waitStack.Clear();

		sslProcess.I.Sound.Play_Sound(5002);

		scriptBattleStart.gameObject.SetActive(true);
		waitStack.Add(scriptBattleStart.gameObject);
		scriptBattleStart.BattleNotice(gameObject, "MsgWaitEvent", BattleTurnStatus.Complete);

		while (waitStack.Count != 0)
			yield return new WaitForSeconds(0.1f);

		scriptBattleStart.gameObject.SetActive(false);
		completeCollback(isBossDead);
	}

#region 사회형 레이드 연출 부분
	// Start ==============================================================================
	// 역 속성 검색
	private Enumerations.HolyID GetReverseHoly(Enumerations.RaidBossHoly holyId)
	{
		// Maps the boss's element to the player-side holy ID used for the counter cut-in; for
		// example, RaidBossHoly.Tree gives Tirsha. Unmapped values give None.
		switch (holyId)
		{
			case Enumerations.RaidBossHoly.Tree:
				return Enumerations.HolyID.Tirsha;
			case Enumerations.RaidBossHoly.Fire:
				return Enumerations.HolyID.Feisis;
			case Enumerations.RaidBossHoly.Light:
				return Enumerations.HolyID.Setinel;
			case Enumerations.RaidBossHoly.Water:
				return Enumerations.HolyID.Odius;
			case Enumerations.RaidBossHoly.Dark:
				return Enumerations.HolyID.Toninure;
			default:
				return Enumerations.HolyID.None;
		}
	}

	// 속성효과 타입 검색
	private Enumerations.SocialEffect GetElementalEffectType(int _holyID)
	{
		// Holy IDs map to SocialEffect.Holy1 through Holy5, for example Tirsha to Holy2; any other
		// value gives None.
		switch ((Enumerations.HolyID)_holyID)
		{
			case Enumerations.HolyID.Odius:
				return Enumerations.SocialEffect.Holy1;
			case Enumerations.HolyID.Tirsha:
				return Enumerations.SocialEffect.Holy2;
			case Enumerations.HolyID.Toninure:
				return Enumerations.SocialEffect.Holy3;
			case Enumerations.HolyID.Feisis:
				return Enumerations.SocialEffect.Holy4;
			case Enumerations.HolyID.Setinel:
				return Enumerations.SocialEffect.Holy5;
			default:
				return Enumerations.SocialEffect.None;
		}
	}

	// 나의 속성효과 타입 검색
	private Enumerations.SocialEffect GetMyElementalEffectType()
	{
		// Expects a leader deck whose elemental card has a card row, and reads that row's holy ID.
		RO_Deck leader = RO_Deck.GetLeader();
		CT_CardInfos.Row cardInfo = CT_CardInfos.I[leader.GetElementalCard().CardID];
		return GetElementalEffectType((int)cardInfo.HolyID);
	}

	// 컷인 ID 검색
	private string GetRaidCutTexName(Enumerations.SocialEffect _type)
	{
		// Mix-card cut-ins use the active season event: the name is its SeasonID, then its
		// attribute Type, then TEX_MIX_CARD_CUT, or TEX_MIX_CARD_CUT_DEFAULT when no event is
		// active. Holy and Bonus cut-ins use the SocialRaid texture of the player's elemental card
		// when its data is InventoryData with a card row. Anything else returns an empty string,
		// which ShowRaidCut treats as no cut-in.
		switch (_type)
		{
			case Enumerations.SocialEffect.MixCard:
				DB_Season.Row event_info = DB_Season.I.GetActiveEvent<DB_Season.Row>();
				if (event_info == null)
					return TEX_MIX_CARD_CUT_DEFAULT;

				return string.Format("{0}{1}{2}", event_info.SeasonID.ToString(), event_info.Attribute.Type.ToString(), TEX_MIX_CARD_CUT);

			case Enumerations.SocialEffect.Holy1:
			case Enumerations.SocialEffect.Holy2:
			case Enumerations.SocialEffect.Holy3:
			case Enumerations.SocialEffect.Holy4:
			case Enumerations.SocialEffect.Holy5:
			case Enumerations.SocialEffect.Bonus:
				BattleCard battleCard = battleManager.Player.GetElementalCard();
				InventoryData cardData = battleCard.Data as InventoryData;
				if (cardData != null)
				{
					CT_CardInfos.Row cardInfo = CT_CardInfos.I[cardData.CardID];
					if (cardInfo != null)
						return cardInfo.SocialRaid;
				}
				break;
		}

		return string.Empty;
	}

	// 컷인 보여주기
	private IEnumerator ShowRaidCut(Enumerations.SocialEffect _type)
	{
		// Shows a cut-in only when the settings table has a row for this boss's EnemyID and effect
		// type, a texture name exists and the material loads. Any miss ends the coroutine without
		// setting isShowRaidCut.
		if (RaidStaticData.CurRaidData == null || RaidStaticData.CurRaidData.Attribute == null)
			yield break;

		var room = RaidStaticData.CurRaidData.Attribute;

		var cutInfo = CT_RaidEffectSettingInfos.I.Find<CT_RaidEffectSettingInfos.Row>(new string[] { "RaidID", "SocialEffect" }, new object[] { room.EnemyID, (int)_type });
		if (cutInfo == null)
			yield break;

		string cutName = GetRaidCutTexName(_type);
		if (string.IsNullOrEmpty(cutName))
			yield break;

		yield return StartCoroutine(LoadBundle(ePathT.CardPng, cutName));
		Material cutMat = GetBundleAsset<Material>(ePathT.CardPng, cutName);
		if (cutMat == null)
			yield break;

		isShowRaidCut = true;
		yield return StartCoroutine(socialCut.script.Show(cutInfo.NameType, cutMat, cutInfo.Name, cutInfo.Description));
	}

	// 컷인 숨기기
	private IEnumerator HideRaidCut()
	{
		if (isShowRaidCut)
		{
			isShowRaidCut = false;
			yield return StartCoroutine(socialCut.script.Hide());
		}
	}

	// 사회형 레이드 스킬 이팩트 확인
	private string GetRaidCutSkillEffect(Enumerations.SocialEffect _type)
	{
		if (RaidStaticData.CurRaidData == null || RaidStaticData.CurRaidData.Attribute == null)
			return string.Empty;

		var room = RaidStaticData.CurRaidData.Attribute;

		// Reads the effect bundle name from the same settings row that ShowRaidCut uses, or
		// returns an empty string when there is no raid data or no row.
		var cutInfo = CT_RaidEffectSettingInfos.I.Find<CT_RaidEffectSettingInfos.Row>(new string[] { "RaidID", "SocialEffect" }, new object[] { room.EnemyID, (int)_type });
		if (cutInfo != null)
			return cutInfo.SkillEffect;

		return string.Empty;
	}

	// 기본 공격
	private IEnumerator RunBonusAttack(int damage)
	{
		// Plays the leader thumbnail effect, then the Bonus cut-in and effect on the shared FX
		// layer, then one hit that shows the whole damage over one second, and finally hides the
		// cut-in.
		CT_HolyInfos.Row holyR = CT_HolyInfos.I[(int)battleManager.Player.ActorHolyID];
		if (holyR != null)
			yield return StartCoroutine(player.leader.Active_ThumbnailEffect(holyR.ThumbnailEffect));
		yield return StartCoroutine(ShowRaidCut(Enumerations.SocialEffect.Bonus));

		string effectName = GetRaidCutSkillEffect(Enumerations.SocialEffect.Bonus);
		yield return StartCoroutine(LoadBundle(ePathT.Effect, effectName));
		GameObject EffectObj = GetBundleAsset<GameObject>(ePathT.Effect, effectName);
		if (EffectObj != null)
		{
			CreateFX(renderLayer.normalFXLayer, EffectObj, null, true);
		}

		sslProcess.I.Sound.Play_Sound(friend.soundSupportSkillHit);
		enemy.status.Hit();
		yield return StartCoroutine(UpdateSupportSkillDamage(damage, 1.0f, 0));

		yield return StartCoroutine(HideRaidCut());
	}

	// 홀리스킬 공격
	public IEnumerator RunHolySkillAttack(int damage)
	{
		var boss = battleManager.Enemy;
		var elemetal = boss.GetElementalCard();
		// The cut-in type is derived from the boss element: a Tree boss gives Tirsha and so Holy2.
		Enumerations.HolyID playerHoly = GetReverseHoly((Enumerations.RaidBossHoly)elemetal.GetHoly());
		Enumerations.SocialEffect effectType = GetElementalEffectType((int)playerHoly);
		yield return StartCoroutine(ShowRaidCut(effectType));

		friend.scriptSocialMember.setTweenActive(false, 0.5f);
		friend.scriptHolySkill.gameObject.SetActive(true);
		friend.scriptHolySkill.Restore();

		// The damage is split into five pieces. Each hit reported by the holy-skill widget takes
		// the next piece and shows it for 0.2 seconds, with an index that rises by one per hit.
		Queue<int> damageQueue = MakeRandomDamageList(damage, 5);
		int damageIndex = 0;
		
		// Damage numbers are started without waiting, so the loop below waits on the emptying
		// queue rather than on those coroutines.
		friend.scriptHolySkill.CallbackHit = () =>
		{
			enemy.status.Hit();
			sslProcess.I.Sound.Play_Sound(friend.soundSupportSkillHit);
			StartCoroutine(UpdateSupportSkillDamage(damageQueue.Dequeue(), 0.2f, damageIndex++));
		};

		// 은색 바람 소리 (은빛 검격)
		sslProcess.I.Sound.Play_Sound(HOLY_SKILL_ATTACK_SOUND);

		yield return StartCoroutine(friend.scriptHolySkill.RunAttackMode());

		// 데미지 숫자는 모두 사라진 후 몹이 사라질 수 있도록 기다림.
		while (0 < damageQueue.Count)
			yield return null;

		friend.scriptSocialMember.setTweenActive(true, 0.5f);
		friend.scriptHolySkill.gameObject.SetActive(false);

		yield return StartCoroutine(HideRaidCut());
	}

	// 플레이어 믹스 스킬 공격(확률)
	private IEnumerator RunMixCardSkillAttack(int damage)
	{
		// Same sequence as RunBonusAttack, without the leader thumbnail effect, using the MixCard
		// cut-in and effect.
		yield return StartCoroutine(ShowRaidCut(Enumerations.SocialEffect.MixCard));

		string effectName = GetRaidCutSkillEffect(Enumerations.SocialEffect.MixCard);
		yield return StartCoroutine(LoadBundle(ePathT.Effect, effectName));
		GameObject EffectObj = GetBundleAsset<GameObject>(ePathT.Effect, effectName);
		if (EffectObj != null)
		{
			CreateFX(renderLayer.normalFXLayer, EffectObj, null, true);
		}

		sslProcess.I.Sound.Play_Sound(friend.soundSupportSkillHit);
		enemy.status.Hit();
		yield return StartCoroutine(UpdateSupportSkillDamage(damage, 1.0f, 0));

		yield return StartCoroutine(HideRaidCut());
	}

	// 지원 멤버 공격
	private IEnumerator RunSupportAttack(int damage)
	{
		List<RO_RaidMember> memberList = battleManager.SupportMembers;
		if (memberList.Count == 0)
			yield break;

		friend.scriptSocialMember.setTweenActive(false, 0.5f);

		friend.scriptMemberAttack.AttackReady();
		// The effect count comes from the member count, forced to 1 for negative damage and capped
		// at 5. Each number shows for 1 / count seconds, so four effects show 0.25 seconds each.
		int attackEffectCount = friend.scriptMemberAttack.ClacAttackEffectCount(memberList.Count);
		if (damage < 0)
			attackEffectCount = 1;
		attackEffectCount = Math.Min(5, attackEffectCount);
		Queue<int> damageQueue = MakeRandomDamageList(damage, attackEffectCount);
		int damageIndex = 0;

		float showDuration = 1.0f / attackEffectCount;
		// Each hit takes the next queued piece. Positive damage shows it with an index cycling
		// from 0 to 4. Negative damage shows no number but draws the shield on every fifth hit,
		// starting with the first; with -300, the queue holds just -300 and the first hit draws
		// the shield. Hits after the queue is empty show the whole damage at index 0.
		friend.scriptMemberAttack.CallbackHit = () =>
		{
			enemy.status.Hit();
			sslProcess.I.Sound.Play_Sound(friend.soundSupportSkillHit);

			if (damageQueue.Count > 0)
			{
				int attackDamage = damageQueue.Dequeue();
				int index = damageIndex++;
				if (damage > 0)
					StartCoroutine(UpdateSupportSkillDamage(attackDamage, showDuration, index % 5));
				if (index % 5 == 0 && damage < 0)
				{
					// Damage FX
					StartCoroutine(DrawShieldFX());
				}
			}
			else
			{
				StartCoroutine(UpdateSupportSkillDamage(damage, showDuration, 0));
				if (damage < 0)
				{
					// Damage FX
					StartCoroutine(DrawShieldFX());
				}
			}
		};

		// The member panel fades back in after the attack, but the coroutine still waits until
		// every queued piece has been taken.
		yield return StartCoroutine(friend.scriptMemberAttack.RunAttackMode(battleManager));
		friend.scriptSocialMember.setTweenActive(true, 0.5f);

		// 데미지 숫자는 모두 사라진 후 몹이 사라질 수 있도록 기다림.
		while (0 < damageQueue.Count)
			yield return null;

		yield return new WaitForSeconds(0.5f);
	}
	/// <summary>
	/// 데미지 분배
	/// </summary>
	/// <param name="damage">데미지 최대 값</param>
	/// <param name="damageCount">랜더 링 수</param>
	/// <returns></returns>
	private Queue<int> MakeRandomDamageList( int damage, int damageCount)
	{
		List<float> limitRate = new List<float>();
		// Each of the first damageCount - 1 pieces is a random int from 0 up to, but not
		// including, damage / damageCount, and the last piece is whatever remains, so the pieces
		// always add up to damage. For 100 split over 5, draws of 5, 12, 0 and 19 leave 64 as the
		// last piece.
		int randNumber = damage / damageCount;
		Queue<int> returnList = new Queue<int>();

		for (int ii = 0; ii < damageCount - 1; ii++)
		{
			int randomDamage = UnityEngine.Random.Range(0, randNumber);
			returnList.Enqueue(randomDamage);
			damage -= randomDamage;
		}

		returnList.Enqueue(damage);
		return returnList;
	}

	// 보스 HP 업데이트 
	private IEnumerator UpdateSupportSkillDamage(int damage, float showDuration, int damageIndex)
	{
		// Every support hit's number and boss HP change goes through the boss status's
		// SetSupportDamage for the boss actor.
		yield return StartCoroutine(this.enemy.status.SetSupportDamage(battleManager.Enemy, damage, showDuration, damageIndex));
	}

	// 데미지 차단 연출
	private IEnumerator DrawShieldFX()
	{
		// Waits one physics step, loads the shield bundle, and sends SHIELD_FX_NAME to the boss
		// matinee once the asset is found.
		yield return new WaitForFixedUpdate();
		yield return StartCoroutine(LoadBundle(ePathT.Effect, SHIELD_BUN_EFFECT));
		GameObject EffectObj = GetBundleAsset<GameObject>(ePathT.Effect, SHIELD_BUN_EFFECT);
		if(EffectObj != null)
		{
			enemy.prefRaidBoss.SendMessage(SHIELD_FX_NAME);
		}
	}
#endregion

	private IEnumerator RunTimeoutEffects()
	{
		// Spawns the watch effect, then half a second later the glass effect, both on the shared
		// FX layer, and holds for three more seconds before the timeout gossip.
		CreateFX(renderLayer.normalFXLayer, effectWatch, null, true);
		yield return new WaitForSeconds(0.5f);
		CreateFX(renderLayer.normalFXLayer, effectSolidGlass, null, true);
		yield return new WaitForSeconds(3.0f);
	}

	private IEnumerator OpenExitConfirmPopup()
	{
		string exitMent = string.Empty;
		// Any raid type other than the string "social" gets the other exit text. The dialog's ID
		// is read right after it is shown, so Cancel_ExitImmediately can hide that exact dialog.
		if (RaidStaticData.CurRaidInfoData.RaidType != "social")
		{
			exitMent = Localization.Get("PE0992");
		}
		else
		{
			exitMent = Localization.Get("PE0809");
		}
		
		yield return StartCoroutine(sslProcess.I.Layer.GetDialogAgent().ConfirmDialog(exitMent, Localization.Get("PE0456"), Localization.Get("PE0537"),  OK_ExitImmediately, Cancel_ExitImmediately, Localization.Get("common8"), eNpcPopupT.NpcPopup_Mei, false));
		exitConfirmGUID = sslProcess.I.Layer.GetDialogAgent().GetLastID();
	}

	/// <summary>
	/// Set while the exit confirmation is open. UpdateBattleManager defers to PauseBattle until it
	/// clears.
	/// </summary>
	private bool isPause = false;
	
	private IEnumerator PauseBattle()
	{
		// Waits one frame at a time while paused, then calls UpdateBattleManager again, which
		// performs the normal update once isPause is false.
		while(isPause)
		{
			yield return null;
		}
		
		UpdateBattleManager();
	}
#endregion

#region..................................................................................Method
	// waitStack 에서 gameObject 제거
	public void MsgWaitEvent(GameObject sender)
	{
		// Completion callback for every animation waited on through waitStack; removing the sender
		// lets the polling loops end. A null or unknown sender leaves the list unchanged.
		if (sender != null)
		{
			waitStack.Remove(sender);
		}
	}

	// 모멘텀 액션 버튼 선택
	private void MsgMmtSelectEvent(object[] objArray)
	{
		// Expects an array holding the sender object and the chosen index. The index is stored
		// before the sender is removed, so the manager already has the choice when BattleMomentum
		// resumes.
		GameObject sender = objArray[0] as GameObject;
		int mmtIndex = Convert.ToInt32(objArray[1]);
		SetSelectedMmtIdx(mmtIndex);
		MsgWaitEvent(sender);
		flag_MMT = false;
	}

	// Exit 버튼 누르기
	public void OnClickExit_Immediately()
	{
		// Pauses the hand-off to the manager before opening the confirmation, so a step that
		// finishes in the meantime waits in PauseBattle.
		isPause = true;
		sslProcess.I.Sound.Play_Sound(100);
		StartCoroutine(OpenExitConfirmPopup());
	}

	public void OK_ExitImmediately()
	{
		// Forgets the dialog ID and leaves through OnClickExit.
		exitConfirmGUID = System.Guid.Empty;
		StopCoroutine(PauseBattle());
		OnClickExit();
	}

	public void Cancel_ExitImmediately()
	{
		sslProcess.I.GetInput.SetClickAllow(true, sslInputManager.KEY_EVENT);
		if (exitConfirmGUID != System.Guid.Empty)
			sslProcess.I.Layer.GetDialogAgent().Hide(exitConfirmGUID, true);
		exitConfirmGUID = System.Guid.Empty;
		isPause = false;
	}

	// Exit 버튼 누르기
	public void OnClickExit()
	{
		sslProcess.I.Sound.Play_Sound(100);
		// Without a manager, only the click sound plays. Otherwise the manager exits and the
		// layout changes to Occupation for raid types other than "social" and to Main for social
		// raids.
		if (battleManager == null)
			return;

		battleManager.Exit();
		if (RaidStaticData.CurRaidInfoData.RaidType != "social")
		{
			sslProcess.I.Layer.Change(eLayOutInst.Occupation, false);
		}
		else
		{
			sslProcess.I.Layer.Change(eLayOutInst.Main, false);
		}
		sslProcess.I.GetInput.SetClickAllow(true, sslInputManager.KEY_EVENT);
	}

	//긴급회복 버튼 누르기
	public void OnClickContinue()
	{
		// 중복 클릭금지
		if (isLockButton)
			return;
		isLockButton = true;
		sslProcess.I.Sound.Play_Sound(111);
		// The lock holds until ClearButtonLock runs, which ContinueGame, OpenShop and
		// SoulStoneCharge call, or until ShowBattleEnd resets it on the next defeat.
		StartCoroutine(CheckAndTryToContinue());
	}

	/// <summary>
	/// 남은 시간이 RETRY_ALLOW_TIME 초보다 많을 때만 재도전 요청을 보낸다
	/// </summary>
	private IEnumerator CheckAndTryToContinue()
	{
		if (battleManager.RestTime.TotalSeconds > RETRY_ALLOW_TIME)
		{
			NetSend_ItemUse();
		}

		yield return null;
	}
	
	public void ClearButtonLock()
	{
		isLockButton = false;
		sslProcess.I.GetInput.SetClickAllow(true, sslInputManager.KEY_EVENT);
	}

	// 게임을 재시작한다.
	private IEnumerator ContinueGame()
	{
		// Called after the retry request succeeds. It shows the ether effect for three seconds,
		// waits 1.5 seconds, hides the continue panel, lets the manager retry and releases the
		// button lock.
		GameObject etherObj = NGUITools.AddChild(posEtherEffect, prefEtherEffect);
		etherObj.transform.localPosition = Vector3.zero;
		Destroy(etherObj, 3.0f);
		yield return new WaitForSeconds(1.5f);

		layerContinue.SetActive(false);
		battleManager.Retry();
		ClearButtonLock();
	}

	public void OpenShopPopup()
	{
		StartCoroutine(OpenShop());
	}

	private IEnumerator OpenShop()
	{
		// Shows the shop with SocialRaid items on top and registers UpdateItemCount on this
		// GameObject as its close callback, then clears the network lock and the button lock.
		yield return StartCoroutine(sslProcess.I.Layer.GetDialogAgent().LockDialog(eLoadingVis.Network, true));

		yield return StartCoroutine(sslProcess.I.Layer.GetDialogAgent().Show(eDialogInst.ShopPopup));

		System.Guid shopPopupID = sslProcess.I.Layer.GetDialogAgent().GetLastID();
		if (System.Guid.Empty == shopPopupID)
		{
			yield break;
		}

		unitDShopPopup shopPopup = sslProcess.I.Layer.GetDialogAgent().Find(shopPopupID) as unitDShopPopup;
		if (null == shopPopup)
		{
			yield break;
		}

		yield return StartCoroutine(shopPopup.SetItemToTop(Table.Enumerations.ShopType.SocialRaid));
		shopPopup.SetCloseFunc(gameObject, "UpdateItemCount");
		shopPopup.DialogEnable();

		sslProcess.I.Layer.GetDialogAgent().UnLockDialog(eLoadingVis.Network);

		ClearButtonLock();
	}

	public void SoulStoneChargePopup()
	{
		StartCoroutine(SoulStoneCharge());
	}

	private IEnumerator SoulStoneCharge()
	{
		// Shows the soul-key message dialog, fills it with null data when it is found, then clears
		// the network lock and the button lock.
		yield return StartCoroutine(sslProcess.I.Layer.GetDialogAgent().Show(eDialogInst.MessageSoulKey));

		unitDMessageSoulKey chargePopup = sslProcess.I.Layer.GetDialogAgent().FindType(eDialogInst.MessageSoulKey) as unitDMessageSoulKey;
		if (chargePopup != null)
		{
			yield return StartCoroutine(chargePopup.SetData(null, null));
		}

		sslProcess.I.Layer.GetDialogAgent().UnLockDialog(eLoadingVis.Network);

		ClearButtonLock();
	}


	// 아이템 갱신
	private void UpdateContinueUI()
	{
		// With retryItemID 0, the count is DB_Character.O.SoulStone; otherwise it is the owned
		// count of that item. Outpost rooms use the Button_soul sprites and other rooms the ether
		// sprites, each switching to its _empty variant when the count is 0.
		int itemAmt = 0;
		if(retryItemID == 0)
			itemAmt = (int) DB_Character.O.SoulStone.Value;
		else
			itemAmt = RO_Item.GetItemCount(retryItemID);

		RaidRoomData curData = RaidStaticData.CurRaidData != null ? RaidStaticData.CurRaidData.GetRaidRoomData() : null;

		string typename = curData.RaidType != Enumerations.RaidType.Outpost ? "ether" : "Button_soul";
		if (itemAmt == 0)
		{
			typename = curData.RaidType != Enumerations.RaidType.Outpost ? "ether_empty" : "Button_soul_empty";
		}

		iconBattleEnter.normalSprite = typename;
		iconBattleEnter.disabledSprite = typename;

		inputMsgItemCount.text = string.Format(Localization.Get("PE0247"), itemAmt);
	}

	public void NetSend_ItemUse()
	{
		// Locks input behind the network overlay and builds the season mix-card ID list. The raid
		// type comes from raid info (default "social") and the room index from the room data
		// (default 0).
		StartCoroutine(sslProcess.I.Layer.GetDialogAgent().LockDialog(eLoadingVis.Network, true));
		RO_Deck leader = RO_Deck.GetLeader();
		Dictionary<DeckSlotNum, InventoryData> deckCards = leader.GetInventorys();
		InventoryData leaderCard = deckCards[leader.Attribute.GetLeaderSlotNum()];
		DB_CardMultiple.Row mixCard = DB_CardMultiple.GetSeasonCards("season");
		List<int> mixCards = RO_Deck.GetMixCardList(mixCard.Attribute.Cards);
		string RaidType = "social";
		DB_Raid.Row raid = (DB_Raid.Row)DB_Raid.InRaid[DB_Raid.InRaidIdx];
		if (RaidStaticData.CurRaidInfoData != null)
		{
			RaidType = RaidStaticData.CurRaidInfoData.RaidType;
		}
		long roomidx = 0;
		if (RaidStaticData.CurRaidData != null)
		{
			roomidx = RaidStaticData.CurRaidData.Idx;
		}
		// The InRaid request is made inside the success callback of GetRaidList. ResultCode 0
		// continues the game. 10216 opens the shop notice for social rooms and the soul-stone
		// charge popup otherwise. Any other code, or a null InRaid result, shows an error whose
		// button calls JoinError.
		RM.GetRaidList(1, RaidType, 0, 10).RequestSuccess((RM_Base rm1) => {
			RM_Base curRoom = RM.InRaid(RaidType, roomidx, mixCards.ToArray());
			if (curRoom != null)
			{
				curRoom.Request((RM_Base rm2) =>
				{
					switch (rm2.Method.ResultCode)
					{
						case 0:
							StartCoroutine(ContinueGame());
							break;
						case 10216:
							if(RaidStaticData.CurRaidData.GetRaidRoomData().RaidType == Enumerations.RaidType.Social)
								StartCoroutine(sslProcess.I.Layer.GetDialogAgent().NoticeDialog(Localization.Get("PE0819"), Localization.Get("common0"), OpenShopPopup, Localization.Get("PE0818"), eNpcPopupT.NpcPopup_Tina));
							else
								SoulStoneChargePopup();		// 아웃포스트의 경우 소울스톤 충전 팝업 노출
							break;
						default:
							sslDialogAgent dialog = sslProcess.I.Layer.GetDialogAgent();
							dialog.StartCoroutine(dialog.NoticeDialog(Localization.Get("PE0885"), Localization.Get("PE0451"), ()=>{JoinError();}, Localization.Get("common8"), eNpcPopupT.NpcPopup_Tina));
							break;
					}
				});
			}
			else
			{
				sslDialogAgent dialog = sslProcess.I.Layer.GetDialogAgent();
				dialog.StartCoroutine(dialog.NoticeDialog(Localization.Get("PE0885"), Localization.Get("PE0451"), () => { JoinError(); }, Localization.Get("common8"), eNpcPopupT.NpcPopup_Tina));
			}
		});
	}

	public void JoinError()
	{
		// Sets IsRaidEnd to true while the room's _EndTime is still after DB_Result.I.ServerTime
		// and to false otherwise, then ends the battle through the win path of ShowBattleEnd with
		// no gossip.
		if (RaidStaticData.CurRaidData._EndTime > DB_Result.I.ServerTime)
		{
			RaidStaticData.IsRaidEnd = true;
		}
		else
		{
			RaidStaticData.IsRaidEnd = false;
		}

		ShowBattleEnd (true, string.Empty);
	}

	private IEnumerator SupportAttack(SupportAttackInfo.supportAttackType type, int dmg)
	{
		// Dispatches by support attack type. A SUPPORT_ATTACK with 0 damage and BOSS_DIE_ALREADY
		// play nothing, but every type still refreshes the ranking and advances the manager.
		switch (type)
		{
		case SupportAttackInfo.supportAttackType.BONUS_ATTACK:
			yield return StartCoroutine(RunBonusAttack(dmg));
			break;
		case SupportAttackInfo.supportAttackType.HOLY_ATTACK:
			yield return StartCoroutine(RunHolySkillAttack(dmg));
			break;
		case SupportAttackInfo.supportAttackType.SUPPORT_SKILL:
			yield return StartCoroutine(RunMixCardSkillAttack(dmg));
			break;
		case SupportAttackInfo.supportAttackType.SUPPORT_ATTACK:
			if (dmg != 0)
				yield return StartCoroutine(RunSupportAttack(dmg));
			break;
		case SupportAttackInfo.supportAttackType.BOSS_DIE_ALREADY:
			break;
		}

		yield return StartCoroutine(ChangeRanking());
		UpdateBattleManager();
	}
	
	private IEnumerator UpdateBattleState()
	{
		// Waits one frame at a time until no animation is pending, then lets the manager compute
		// its next state.
		while (waitStack.Count != 0)
			yield return null;
		battleManager.UpdateState();
	}
	
	private IEnumerator BattleEnd(string gossip)
	{
		// On timeout, the timeout effects and gossip play before the completion banner, and the
		// layout returns to Main. Any other end shows the gossip and banner, clears supportAttacks
		// and opens the raid result layout.
		if (battleManager.State == BattleManager.BattleState.TIMEOUT)
		{
			yield return StartCoroutine(RunTimeoutEffects());
			yield return StartCoroutine(this.enemy.status.SetBossMessage(gossip));
			
			yield return StartCoroutine(RunBattleComplete(false, (bool isBossDead) =>
			{
				sslProcess.I.Layer.Change (eLayOutInst.Main, false);
			}));
		}
		else
		{
			yield return StartCoroutine(this.enemy.status.SetBossMessage(gossip));
			yield return StartCoroutine(RunBattleComplete(true, (bool isBossDead) =>
			{
				this.supportAttacks.Clear();
				sslProcess.I.Layer.Change (eLayOutInst.SocialRaidResult, false);
			}));
		}
	}
	#endregion

#region IBattleLayout Implements
	// Note. 타입 캐스팅을 위한 임시 코드.
	public BattleData GetBattleData()
	{
		return null;
	}
	
	/// <summary>
	/// 게임 시작시 시작 게시판을 띄운다
	/// </summary>
	public void ShowBattleIntro(GameObject sender)
	{
		// The intro coroutine ends by raising the manager's Flag and advancing it.
		StartCoroutine(BattleStart());
	}
	
	/// <summary>
	/// manager에게 다음 상태를 계산하도록 지시한다.
	/// </summary>
	public void UpdateBattleManager()
	{
		// While paused, the update is parked in PauseBattle, which calls back here once isPause
		// clears. Otherwise UpdateBattleState waits for waitStack to empty before calling
		// UpdateState.
		if (isPause)
		{
			StartCoroutine(PauseBattle());
			return;
		}
		
		if (battleManager != null)
		{
			StartCoroutine(UpdateBattleState());
		}
	}
	
	/// <summary>
	/// 전투가 끝나면 종료 배너가 뜬다.
	/// </summary>
	/// <param name="isPlayerWin"></param>
	/// <param name="bossGossip"></param>
	public void ShowBattleEnd(bool isPlayerWin, string bossGossip)
	{
		// A win, or the error path from JoinError, clears the data-wait lock, hides the continue
		// panel and runs BattleEnd. A loss shows the gossip, refreshes the retry count and
		// sprites, unlocks the retry button and shows the continue panel; the gossip step also
		// advances the manager.
		if (isPlayerWin)
		{
			sslProcess.I.Layer.GetDialogAgent().UnLockDialog(eLoadingVis.DataWait);
			layerContinue.SetActive(false);
			StartCoroutine(BattleEnd(bossGossip));
		}
		else
		{
			ShowGossip(bossGossip);
			UpdateContinueUI();
			isLockButton = false;
			layerContinue.SetActive(true);
		}
	}
	
	/// <summary>
	/// 모멘텀 실행
	/// </summary>
	public void ShowMomentum(BattleActor actor, float mmtWaitTime)
	{
		StartCoroutine(BattleMomentum(actor, mmtWaitTime));
	}
	
	/// <summary>
	/// 턴 실행(카드 실행)
	/// </summary>
	/// <param name="actor"></param>
	public void ShowBattleView(BattleActor actor, int damage = 0) 
	{
		// The skill falls back in order: the selected skill's info, then the elemental card's
		// general attack, then skill ID 1. Link cards are gathered only for MainLink skills, and
		// the selected card is used directly, so it must be set on the actor.
		var skill = actor.SelectedSkill;
		CT_SkillInfos.Row skillR = skill == null ? null : skill.SkillInfo;
		
		if (skillR == null)
		{
			BattleCard elemental = actor.GetElementalCard();
			skillR = CT_SkillInfos.I[elemental.GeneralAttack];
			if (skillR == null)
				skillR = CT_SkillInfos.I[1];
		}
			
		// 컨트롤러가 죽어있는 경우에는 수정이 필요함!
		var card = actor.SelectedCard;
		List<BattleCard> linkCards = (skillR.UseType == Enumerations.SkillType.MainLink ? card.GetLinkCards() : null);
		
		StartCoroutine(BattleTurnAction(actor, card, skillR, linkCards, damage));
	}
	
	/// <summary>
	/// 턴종료(어드벤티지 표시)
	/// </summary>
	/// <param name="aaa"></param>
	/// <param name="lva"></param>
	public void ShowAdventage(int aaa, int lva)
	{
		StartCoroutine(BattleAdventage(aaa, lva));
	}
	
	/// <summary>
	/// 버프
	/// </summary>
	/// <param name="actor"></param>
	public void ShowBuff(BattleActor actor)
	{
		StartCoroutine(BattleBuffOrDebuff(actor));
	}
	
	/// <summary>
	/// 디버프 
	/// </summary>
	/// <param name="actor"></param>
	public void ShowDebuff(BattleActor actor)
	{
		// Buffs and debuffs share the same presentation in BattleBuffOrDebuff.
		StartCoroutine(BattleBuffOrDebuff(actor));
	}

	/// <summary>
	/// 지원공격 
	/// </summary>
	public void ShowSupportAttack(SupportAttackInfo.supportAttackType type, int dmg)
	{
		StartCoroutine(SupportAttack(type, dmg));
	}
	
	/// <summary>
	/// 독백 
	/// </summary>
	/// <param name="ment"></param>
	public void ShowGossip(string ment)
	{
		// Runs the gossip as a whole step, so the manager is advanced afterwards.
		StartCoroutine(BattleBossGossip(ment, true));
	}
	
	/// <summary>
	/// 플레이어의 상태 초기화 
	/// </summary>
	/// <param name="player"></param>
	public void ResetPlayerState(BattleActor actor)
	{
		// Unlike ShowBuff, this refresh does not advance the manager.
		StartCoroutine(ResetBattleBuff(actor));
	}
	#endregion
}
