/*
 * Plays a card battle as a scene, turn by turn, while a sysBattlePipeline component does the
 * battle maths. Initialize loads the current battle, builds both sides, spawns one 3D card per
 * party slot and dresses the dungeon backdrop. It then readies the status, deck, splash and
 * momentum panels and starts BattleRoutine. BattleRoutine calls BattlePipe once per turn until the
 * pipeline sets runStat_BattleFinish, then plays the win or loss ending and sends the result
 * through RM requests. Most steps share the waitStack list: they add each GameObject whose
 * animation they start, pass "MsgWaitEvent" as its callback, and poll every 0.1 s until
 * MsgWaitEvent has removed every entry.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Linq = Mosframe.Linq;
using Mosframe;
using Dorvaria.Japan;
using static Table.Enumerations;
using SSLServer.Packet;
using System.Linq;

public class layoutBattle : sslLayoutUnit
{
	/// <summary>
	/// Tracks the single momentum prompt shown during a tutorial. It moves only forward: None until
	/// BattleMomentum first opens the picker in a tutorial, Occured while the tutorial waits, and
	/// Used once Update has sent WaitOK.
	/// </summary>
	private enum TutorialBattleState
	{
		None,
		Occured,
		Used
	}

	public int RTWidth = 380;

	public int RTHeight = 520;

	/// <summary>
	/// GetCardRT returns this. BattleComplete releases it and destroys its object five seconds
	/// later.
	/// </summary>
	private ctrlRTCard CardRT;

	public GameObject spawn2DPos;

	/// <summary>
	/// Awake needs exactly two entries. BattleLoading_Map colours index 0 from the dungeon's
	/// MainLight value and index 1 from its SubLight value.
	/// </summary>
	public Light[] lights;

	public GameObject prefab3DCard;

	public GameObject spawnPerson;

	public GameObject spawnEnemy;

	public GameObject ground;

	public GameObject halfcolumn;

	public GameObject sky;

	/// <summary>
	/// The objectRotation components under these objects are turned off while the map loads and
	/// turned back on in BattleStart.
	/// </summary>
	public GameObject[] spawn3DPos;

	public UIButton btnSkip;

	public UIButton btnCamera;

	public ctrlBattle_GameStart scriptBattleStart;

	public ctrlBattle_PlayerStatus scriptPlayerStatus;

	public ctrlBattle_EnemyStatus scriptEnemyStatus;

	public ctrlBattle_PlayerDeck scriptPlayerDeck;

	public ctrlBattle_Splash scriptSplash;

	public ctrlBattle_Momentum scriptMomentum;

	public ctrlBattle_AnimCamera scriptAnimCamera;

	public ctrlBattle_Calculate scriptCalculate;

	/// <summary>
	/// BattleRoutine places this prefab under posBuff after the intro and the tutorial pause, just
	/// before the turn loop starts.
	/// </summary>
	public GameObject prefBuffOccupation;

	public GameObject posBuff;

	/// <summary>
	/// Holds the objects whose completion callback a step is still waiting for. Steps clear it
	/// before adding their own entries, so a callback left over from an earlier step never blocks a
	/// later wait loop.
	/// </summary>
	private List<GameObject> waitStack = new List<GameObject>();

	/// <summary>
	/// Set only by Awake, and only when every required reference is assigned. While it is false,
	/// BattlePipeline is never created, and the loading, ready, skip and camera methods return at
	/// once.
	/// </summary>
	private bool isValid;

	/// <summary>
	/// The battle outcome that the result senders read. It is true when the player's HP is above
	/// zero once the turn loop ends.
	/// </summary>
	private bool isBattleFlag;

	/// <summary>
	/// The handle from Play_SoundBG. It is paused while the rare-card popup plays and resumed when
	/// the popup completes.
	/// </summary>
	private SOUNDDATA soundBG;

	private sysBattlePipeline BattlePipeline;

	private BattleData battleCurrent;

	/// <summary>
	/// The first reward card with rarity 4 or more that OnResult found. BattleGetCardPopup shows
	/// it.
	/// </summary>
	private InventoryData getRewardCard;

	/// <summary>
	/// Holds the 3D cards that the current step gave effects or damage colour to, so the step can
	/// undo them at its end. WaitSignal_Damage also reads it during damage animations.
	/// </summary>
	private List<ctrlBattle_3DCard> cardList = new List<ctrlBattle_3DCard>();

	/// <summary>
	/// Holds the enemy friend-slot cards used in the current action step. These cards are hidden
	/// after the action instead of being left on the field.
	/// </summary>
	private List<ctrlBattle_3DCard> cardHide = new List<ctrlBattle_3DCard>();

	private List<ctrlBattle_3DCard> cardListReverse = new List<ctrlBattle_3DCard>();

	/// <summary>
	/// Holds the cards that carry a bad-condition effect. corutineCard_Condition removes their
	/// effects before it applies new ones.
	/// </summary>
	private List<ctrlBattle_3DCard> CardConditionList = new List<ctrlBattle_3DCard>();

	/// <summary>
	/// The damage sound and effect chosen by corutineCard_Damage. Both are reset to 0 and null at
	/// the start of every damage step. WaitSignal_Damage reads them when a card's damage animation
	/// raises its event.
	/// </summary>
	private int global_DamageSound;

	private GameObject global_DamageEffectObj;

	private TutorialBattleState tutoBattleState;

	public layoutBattle()
		: base()
	{
	}

	/// <summary>
	/// The six panels are turned on while loading and readying, then turned off again. BattleReady
	/// has already started BattleRoutine without waiting for it. BattleRoutine begins with a 0.5 s
	/// wait and turns each panel back on once the fight reaches it.
	/// </summary>
	public override IEnumerator Initialize()
	{
		yield return StartCoroutine(base.Initialize());
		string.Format("layoutBattle:Enter", new object[0]);
		scriptBattleStart.gameObject.SetActive(true);
		scriptPlayerStatus.gameObject.SetActive(true);
		scriptEnemyStatus.gameObject.SetActive(true);
		scriptPlayerDeck.gameObject.SetActive(true);
		scriptSplash.gameObject.SetActive(true);
		scriptMomentum.gameObject.SetActive(true);
		yield return StartCoroutine(BattleLoading());
		yield return StartCoroutine(BattleReady());
		scriptBattleStart.gameObject.SetActive(false);
		scriptPlayerStatus.gameObject.SetActive(false);
		scriptEnemyStatus.gameObject.SetActive(false);
		scriptPlayerDeck.gameObject.SetActive(false);
		scriptSplash.gameObject.SetActive(false);
		scriptMomentum.gameObject.SetActive(false);
		scriptCalculate.gameObject.SetActive(false);
	}

	/// <summary>
	/// BattleComplete releases the panels and clears the pipeline before the base shutdown runs.
	/// battleCurrent is then cleared, so a later LayoutEnable starts no battle music.
	/// </summary>
	public override IEnumerator Shutdown()
	{
		yield return StartCoroutine(BattleComplete());
		battleCurrent = null;
		string.Format("layoutBattle:Leave", new object[0]);
		yield return StartCoroutine(base.Shutdown());
	}

	/// <summary>
	/// Chooses the background track from the enemy type: one ID for another player, one for a boss,
	/// and a default for everything else. This depends on BattleLoading having set battleCurrent
	/// first. Without it, no music starts.
	/// </summary>
	public override void LayoutEnable()
	{
		if (battleCurrent != null)
		{
			if (battleCurrent.MonsterType == MonsterType.AnotherPlayer)
			{
				soundBG = sslProcess.I.Sound.Play_SoundBG(9);
			}
			else if (battleCurrent.MonsterType == MonsterType.Boss)
			{
				soundBG = sslProcess.I.Sound.Play_SoundBG(16);
			}
			else
			{
				soundBG = sslProcess.I.Sound.Play_SoundBG(8);
			}
		}
		base.LayoutEnable();
	}

	public override void LayoutDisable()
	{
		base.LayoutDisable();
	}

	public ctrlRTCard GetCardRT()
	{
		return CardRT;
	}

	/// <summary>
	/// Checks every serialized reference before creating the pipeline. If any is missing, or lights
	/// does not hold exactly two entries, only an error is logged. isValid then stays false and
	/// BattlePipeline stays null.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();
		if (btnSkip != null && spawn2DPos != null && prefab3DCard != null && spawnPerson != null && spawnEnemy != null && ground != null && halfcolumn != null && spawn3DPos.Length > 0 && scriptPlayerStatus != null && scriptPlayerDeck != null && scriptSplash != null && scriptMomentum != null && scriptBattleStart != null && scriptAnimCamera != null && scriptCalculate != null && scriptEnemyStatus != null && lights.Length == 2)
		{
			waitStack.Clear();
			BattlePipeline = base.gameObject.AddComponent<sysBattlePipeline>();
			// The pipeline gets this layout through Init right after it is added as a component,
			// before any loading coroutine uses it.
			BattlePipeline.Init(this);
			isValid = true;
		}
		else
		{
			Debug.LogError("layoutBattle in not Valid");
		}
	}

	/// <summary>
	/// Order matters. The battle with status Ing supplies the enemy that MakeEnemy builds.
	/// DataLoading runs before the card and map steps read BattlePipeline.Users, because the
	/// parties and cards depend on that data.
	/// </summary>
	public IEnumerator BattleLoading()
	{
		if (!isValid)
		{
			yield break;
		}
		battleCurrent = DB_Battle.GetBattle().GetBattleData(SSL.BattleStatus.Ing);
		yield return StartCoroutine(BattlePipeline.MakePlayer());
		yield return StartCoroutine(BattlePipeline.MakeEnemy(battleCurrent));
		yield return StartCoroutine(BattlePipeline.DataLoading());
		yield return StartCoroutine(BattleLoading_Card(BattlePipeline.Users));
		yield return StartCoroutine(BattleLoading_Map(BattlePipeline.Users));
		yield return null;
	}

	/// <summary>
	/// Spawns one 3D card per party slot for both sides. Player cards go under spawnPerson and
	/// enemy cards under spawnEnemy. Each card is stored in its party's card3D, which is how every
	/// later step finds the card for a deck slot.
	/// </summary>
	protected IEnumerator BattleLoading_Card(sysBattleInfo users)
	{
		if (!isValid || users == null)
		{
			yield break;
		}
		List<sysBattlePlayer> userList = new List<sysBattlePlayer>();
		userList.Clear();
		userList.Add(users.Player);
		userList.Add(users.Enemy);
		foreach (sysBattlePlayer user in userList)
		{
			GameObject checkSpawnPos = null;
			switch (user.formationT)
			{
			case SSL.eBattleFormationT.Player:
				checkSpawnPos = spawnPerson;
				break;
			case SSL.eBattleFormationT.Enemy:
				checkSpawnPos = spawnEnemy;
				break;
			}
			// Cards are readied one after another. Each ReadyBattleCard call finishes before the
			// next card is created.
			foreach (KeyValuePair<SSL.DeckSlotNum, sysBattleParty> party in user.partys)
			{
				// FriendElementalSlot never gets a 3D card, so its party's card3D keeps whatever
				// value it held before.
				if (party.Key == SSL.DeckSlotNum.FriendElementalSlot)
				{
					continue;
				}
				GameObject cardObject = NGUITools.AddChild(checkSpawnPos, prefab3DCard);
				ctrlBattle_3DCard cardScript = cardObject.GetComponent<ctrlBattle_3DCard>();
				if (cardScript != null)
				{
					cardScript.DeckSlot = party.Key;
					party.Value.card3D = cardScript;
					yield return StartCoroutine(cardScript.ReadyBattleCard(user, party));
				}
			}
		}
	}

	protected IEnumerator BattleLoading_Map(sysBattleInfo users)
	{
		if (!isValid || users == null)
		{
			yield break;
		}
		foreach (GameObject spawnPos in spawn3DPos)
		{
			// Rotation stays off while the backdrop is swapped. BattleStart turns it back on.
			objectRotation[] rots = spawnPos.GetComponentsInChildren<objectRotation>();
			foreach (objectRotation scriptrot in rots)
			{
				scriptrot.enabled = false;
			}
		}
		CT_DungeonInfos.Row dungeonR = sslProcess.I.dataLocal.current_Dungeon;
		// With no current dungeon row, the backdrop keeps its scene materials and the lights keep
		// their colours.
		if (dungeonR == null)
		{
			yield break;
		}
		// Only the Y axis is stretched, by the dungeon's PanoramaHeight.
		halfcolumn.transform.localScale = new Vector3(1f, dungeonR.PanoramaHeight, 1f);
		yield return StartCoroutine(LoadBundle(SSL.ePathT.Tex2DDungeon, dungeonR.PanoramaImage, true));
		Material PanoramaMat = GetBundleAsset<Material>(SSL.ePathT.Tex2DDungeon, dungeonR.PanoramaImage, true);
		MeshRenderer[] PanaramaRenderers = halfcolumn.GetComponentsInChildren<MeshRenderer>();
		foreach (MeshRenderer renderer in PanaramaRenderers)
		{
			if (renderer != null && PanoramaMat != null)
			{
				// Unity's Renderer.materials returns a copy of the array. The first slot is
				// changed on that copy, and the array is then assigned back so the renderer uses
				// it.
				Material[] mats = renderer.materials;
				if (mats.Length > 0)
				{
					mats[0] = PanoramaMat;
				}
				renderer.materials = mats;
			}
		}
		yield return StartCoroutine(LoadBundle(SSL.ePathT.Tex2DDungeon, dungeonR.GroundImage, true));
		Material GroundMat = GetBundleAsset<Material>(SSL.ePathT.Tex2DDungeon, dungeonR.GroundImage, true);
		MeshRenderer GroundRenderer = ground.GetComponent<MeshRenderer>();
		if (GroundRenderer != null && GroundMat != null)
		{
			Material[] mats = GroundRenderer.materials;
			if (mats.Length > 0)
			{
				mats[0] = GroundMat;
			}
			GroundRenderer.materials = mats;
		}
		yield return StartCoroutine(LoadBundle(SSL.ePathT.Tex2DDungeon, dungeonR.SkyImage, true));
		Material SkyMat = GetBundleAsset<Material>(SSL.ePathT.Tex2DDungeon, dungeonR.SkyImage, true);
		MeshRenderer SkyRenderer = sky.GetComponent<MeshRenderer>();
		if (SkyRenderer != null && SkyMat != null)
		{
			Material[] mats = SkyRenderer.materials;
			if (mats.Length > 0)
			{
				mats[0] = SkyMat;
			}
			SkyRenderer.materials = mats;
			// Sets the sky texture to Repeat so it tiles instead of clamping at its edges.
			SkyMat.mainTexture.wrapMode = TextureWrapMode.Repeat;
		}
		// MainLight and SubLight are three numbers separated by dots, each divided by 255. For
		// example, "255.128.0" gives the colour (1, 0.502, 0). A value with fewer than three parts
		// throws when it is indexed, and a part that is not a number throws in float.Parse.
		string[] MainLightValue = dungeonR.MainLight.Split('.');
		string[] SubLightValue = dungeonR.SubLight.Split('.');
		lights[0].color = new Color(float.Parse(MainLightValue[0]) / 255f, float.Parse(MainLightValue[1]) / 255f, float.Parse(MainLightValue[2]) / 255f);
		lights[1].color = new Color(float.Parse(SubLightValue[0]) / 255f, float.Parse(SubLightValue[1]) / 255f, float.Parse(SubLightValue[2]) / 255f);
	}

	/// <summary>
	/// Starts the camera on its first idle pose. It then readies the player panel, the enemy panel,
	/// the enemy's own info status if it has one, the deck, the splash and the momentum panel, in
	/// that order. Finally it hands the users to the camera and calls BattleStart directly.
	/// </summary>
	public IEnumerator BattleReady()
	{
		if (!isValid)
		{
			yield break;
		}
		if (scriptAnimCamera != null)
		{
			scriptAnimCamera.AnimationStart(null, null, ctrlBattle_AnimCamera.eCameraAni.IdleFirst1);
		}
		yield return StartCoroutine(scriptPlayerStatus.ReadyStatus(BattlePipeline.Player));
		yield return StartCoroutine(scriptEnemyStatus.ReadyStatus(BattlePipeline.Enemy));
		if (BattlePipeline.Enemy.GetInfoStatus() != null)
		{
			yield return StartCoroutine(BattlePipeline.Enemy.GetInfoStatus().ReadyStatus(BattlePipeline.Enemy));
		}
		yield return StartCoroutine(scriptPlayerDeck.ReadyDeck(BattlePipeline.Player));
		yield return StartCoroutine(scriptSplash.Restore());
		yield return StartCoroutine(scriptMomentum.ReadyMomentum(BattlePipeline.Player));
		scriptAnimCamera.Ready(BattlePipeline.Users);
		BattleStart();
	}

	/// <summary>
	/// A callback for objects that report readiness. It removes the sender and, when no entries
	/// remain, disables the first priority camera and starts the battle.
	/// </summary>
	public void MsgBattleReadyComplete(GameObject sender)
	{
		if (sender != null)
		{
			waitStack.Remove(sender);
			Debug.Log("BattleLayout Ready Wait > " + sender.name.ToString() + waitStack.Count.ToString());
			if (waitStack.Count == 0)
			{
				priorityCam[0].enabled = false;
				BattleStart();
			}
		}
	}

	/// <summary>
	/// Hides the skip and camera buttons until BattleRoutine shows them after the intro. It turns
	/// the spawn rotation back on and lifts the Battle loading dialog. BattleRoutine runs on its
	/// own, so this method returns at once.
	/// </summary>
	private void BattleStart()
	{
		btnSkip.gameObject.SetActive(false);
		btnCamera.gameObject.SetActive(false);
		foreach (GameObject spawnPos in spawn3DPos)
		{
			objectRotation[] rots = spawnPos.GetComponentsInChildren<objectRotation>();
			foreach (objectRotation scriptrot in rots)
			{
				scriptrot.enabled = true;
			}
		}
		sslProcess.I.Layer.GetDialogAgent().UnLockDialog(SSL.eLoadingVis.Battle);
		StartCoroutine(BattleRoutine());
	}

	/// <summary>
	/// The CardRT object is activated so its Release can run, and it is destroyed only after five
	/// seconds. The panels are activated before their Release coroutines are awaited one by one.
	/// They are nulled afterwards, so any later call on them fails instead of touching released
	/// objects.
	/// </summary>
	private IEnumerator BattleComplete()
	{
		if (CardRT != null)
		{
			CardRT.gameObject.SetActive(true);
			StartCoroutine(CardRT.Release());
			UnityEngine.Object.Destroy(CardRT.gameObject, 5f);
			CardRT = null;
		}
		scriptSplash.gameObject.SetActive(true);
		scriptPlayerStatus.gameObject.SetActive(true);
		scriptPlayerDeck.gameObject.SetActive(true);
		scriptMomentum.gameObject.SetActive(true);
		yield return StartCoroutine(scriptSplash.Release());
		yield return StartCoroutine(scriptPlayerStatus.Release());
		yield return StartCoroutine(scriptPlayerDeck.Release());
		yield return StartCoroutine(scriptMomentum.Release());
		yield return StartCoroutine(BattlePipeline.Clear());
		scriptSplash = null;
		scriptPlayerStatus = null;
		scriptPlayerDeck = null;
		scriptMomentum = null;
	}

	/// <summary>
	/// Shows a boss line only in boss dungeons, and only when a monster owns the enemy turn and the
	/// current history entry uses a skill with a non-empty CollectionNotice. The wait ends when the
	/// enemy status panel calls MsgWaitEvent.
	/// </summary>
	private IEnumerator coroutinePattern_MessageShow(BattleTurnContent turnData)
	{
		if (turnData == null)
		{
			yield break;
		}
		if (sslProcess.I.dataLocal.current_Dungeon.DungeonSubType != DungeonSubType.Boss)
		{
			yield break;
		}
		waitStack.Clear();
		if (turnData.turnOwner.playerT == SSL.eBattlePlayerT.Monster && turnData.Turn == SSL.eBattleFormationT.Enemy)
		{
			BattleHistory battledata = turnData.Historys[turnData.HistoryIndex];
			if (battledata.ex_SkillR != null)
			{
				waitStack.Add(scriptEnemyStatus.gameObject);
				if (battledata.ex_SkillR.CollectionNotice != string.Empty)
				{
					yield return StartCoroutine(scriptEnemyStatus.SetBossMsg(base.gameObject, "MsgWaitEvent", battledata.ex_SkillR.CollectionNotice));
					while (waitStack.Count != 0)
					{
						yield return new WaitForSeconds(0.1f);
					}
				}
			}
		}
		yield return null;
	}

	/// <summary>
	/// Runs only for skill entries. It uses the season splash when the skill links no other slots
	/// and the acting party has season info. Otherwise it uses the normal skill splash, which is
	/// turned off once its callback arrives. The season splash stays up until corutineCard_Action
	/// starts its fade-out.
	/// </summary>
	private IEnumerator corutineCard_SkillShow(BattleTurnContent turnData)
	{
		if (turnData == null)
		{
			yield break;
		}
		BattleHistory battledata = turnData.Historys[turnData.HistoryIndex];
		sysBattlePlayer User = turnData.turnOwner;
		if (User == null)
		{
			yield break;
		}
		waitStack.Clear();
		if (battledata.ex_SkillR != null)
		{
			scriptSplash.gameObject.SetActive(true);
			bool isSeason = false;
			if (battledata.ex_DeckLinks.Count == 0 && User.partys[battledata.deckSlotNum]._SeasonInfo != null)
			{
				isSeason = true;
			}
			if (!isSeason)
			{
				scriptSplash.rootSkill.gameObject.SetActive(true);
				waitStack.Add(scriptSplash.gameObject);
				sslProcess.I.Sound.Play_Sound(5119);
				StartCoroutine(scriptSplash.SkillSplashFadeInOut(base.gameObject, "MsgWaitEvent", turnData));
				while (waitStack.Count != 0)
				{
					yield return new WaitForSeconds(0.1f);
				}
				scriptSplash.gameObject.SetActive(false);
			}
			else
			{
				scriptSplash.rootSeason.gameObject.SetActive(true);
				waitStack.Add(scriptSplash.gameObject);
				sslProcess.I.Sound.Play_Sound(5200);
				StartCoroutine(scriptSplash.SeasonSplashFadeIn(base.gameObject, "MsgWaitEvent", turnData));
				while (waitStack.Count != 0)
				{
					yield return new WaitForSeconds(0.1f);
				}
			}
		}
		yield return null;
	}

	/// <summary>
	/// Brings the acting cards onto the field. A skill spawns the card in the entry's deck slot
	/// plus every linked slot, 0.3 s apart. A plain attack spawns only the elemental-slot card. The
	/// step ends once every spawn animation has called MsgWaitEvent, and then all spawn effects are
	/// removed.
	/// </summary>
	private IEnumerator corutineCard_Spawn(BattleTurnContent turnData)
	{
		if (turnData == null)
		{
			yield break;
		}
		BattleHistory battledata = turnData.Historys[turnData.HistoryIndex];
		sysBattlePlayer User = turnData.turnOwner;
		if (User == null)
		{
			yield break;
		}
		waitStack.Clear();
		cardList.Clear();
		cardListReverse.Clear();
		switch (turnData.Turn)
		{
		case SSL.eBattleFormationT.Player:
		{
			if (battledata.ex_SkillR != null)
			{
				ctrlBattle_3DCard card3D = User.partys[battledata.deckSlotNum].card3D;
				cardList.Add(card3D);
				GameObject EffectSkillObj = null;
				// The spawn effect is loaded once and reused for each linked card and for the main
				// card.
				if (!string.IsNullOrEmpty(battledata.ex_SkillER.EffectSpawn))
				{
					yield return StartCoroutine(LoadBundle(SSL.ePathT.Effect, battledata.ex_SkillER.EffectSpawn, true));
					EffectSkillObj = GetBundleAsset<GameObject>(SSL.ePathT.Effect, battledata.ex_SkillER.EffectSpawn, true);
				}
				if (battledata.ex_DeckLinks.Count > 0)
				{
					int spawnCount = 0;
					waitStack.Add(card3D.AnimRoot.gameObject);
					card3D.gameObject.SetActive(true);
					// SpawnCard gets the card's index and the total number of cards spawned. With
					// two linked slots, the main card is 0 of 3 and the links are 1 and 2 of 3.
					card3D.SpawnCard(User, spawnCount++, battledata.ex_DeckLinks.Count + 1);
					card3D.AnimRoot.AnimationStart(battledata.ex_SkillER.SpawnAnimation, base.gameObject, "MsgWaitEvent");
					card3D.CardFade(true, 1f);
					foreach (SSL.DeckSlotNum deckSlot in battledata.ex_DeckLinks)
					{
						yield return new WaitForSeconds(0.3f);
						ctrlBattle_3DCard card3Dlink = User.partys[deckSlot].card3D;
						cardList.Add(card3Dlink);
						if (battledata.ex_SkillER.SoundSpawn != 0)
						{
							sslProcess.I.Sound.Play_Sound(battledata.ex_SkillER.SoundSpawn.Value);
						}
						if (EffectSkillObj != null)
						{
							card3Dlink.AddEffect(EffectSkillObj, true);
						}
						waitStack.Add(card3Dlink.AnimRoot.gameObject);
						card3Dlink.gameObject.SetActive(true);
						card3Dlink.SpawnCard(User, spawnCount++, battledata.ex_DeckLinks.Count + 1);
						card3Dlink.AnimRoot.AnimationStart(battledata.ex_SkillER.SpawnAnimation, base.gameObject, "MsgWaitEvent");
						card3Dlink.CardFade(true, 1f);
					}
				}
				else
				{
					waitStack.Add(card3D.AnimRoot.gameObject);
					card3D.gameObject.SetActive(true);
					card3D.SpawnCard(User, 0, 1);
					card3D.AnimRoot.AnimationStart(battledata.ex_SkillER.SpawnAnimation, base.gameObject, "MsgWaitEvent");
					card3D.CardFade(true, 1f);
				}
				// The main card's spawn sound and effect come after all linked cards have been
				// spawned.
				if (battledata.ex_SkillER.SoundSpawn.Value != 0)
				{
					sslProcess.I.Sound.Play_Sound(battledata.ex_SkillER.SoundSpawn.Value);
				}
				if (EffectSkillObj != null)
				{
					card3D.AddEffect(EffectSkillObj, true);
				}
			}
			else if (battledata.ex_AttackR != null)
			{
				// A plain attack always comes from the owner's ElementalSlot card, whatever slot
				// the history entry names.
				ctrlBattle_3DCard card3D = User.partys[SSL.DeckSlotNum.ElementalSlot].card3D;
				cardList.Add(card3D);
				if (battledata.ex_AttackER.SoundSpawn.Value != 0)
				{
					sslProcess.I.Sound.Play_Sound(battledata.ex_AttackER.SoundSpawn.Value);
				}
				waitStack.Add(card3D.AnimRoot.gameObject);
				card3D.gameObject.SetActive(true);
				card3D.SpawnCard(User, 0, 1);
				card3D.AnimRoot.AnimationStart(battledata.ex_AttackER.SpawnAnimation, base.gameObject, "MsgWaitEvent");
				card3D.CardFade(true, 1f);
				if (!string.IsNullOrEmpty(battledata.ex_AttackER.EffectSpawn))
				{
					yield return StartCoroutine(LoadBundle(SSL.ePathT.Effect, battledata.ex_AttackER.EffectSpawn, true));
					GameObject EffectNormalObj = GetBundleAsset<GameObject>(SSL.ePathT.Effect, battledata.ex_AttackER.EffectSpawn, true);
					if (EffectNormalObj)
					{
						card3D.AddEffect(EffectNormalObj, true);
					}
				}
			}
			break;
		}
		case SSL.eBattleFormationT.Enemy:
			// On the enemy side, only user and monster owners spawn cards. Any other player type
			// adds nothing to waitStack, so the wait below ends at once.
			switch (battledata.playerT)
			{
			case SSL.eBattlePlayerT.User:
			case SSL.eBattlePlayerT.Monster:
			{
				if (battledata.ex_SkillR != null)
				{
					ctrlBattle_3DCard card3D = User.partys[battledata.deckSlotNum].card3D;
					cardList.Add(card3D);
					GameObject EffectSkillObj = null;
					if (!string.IsNullOrEmpty(battledata.ex_SkillER.EffectSpawn))
					{
						yield return StartCoroutine(LoadBundle(SSL.ePathT.Effect, battledata.ex_SkillER.EffectSpawn, true));
						EffectSkillObj = GetBundleAsset<GameObject>(SSL.ePathT.Effect, battledata.ex_SkillER.EffectSpawn, true);
					}
					if (battledata.ex_DeckLinks.Count > 0)
					{
						int spawnCount2 = 0;
						waitStack.Add(card3D.AnimRoot.gameObject);
						card3D.gameObject.SetActive(true);
						card3D.SpawnCard(User, spawnCount2++, battledata.ex_DeckLinks.Count + 1);
						card3D.AnimRoot.AnimationStart(battledata.ex_SkillER.SpawnAnimation, base.gameObject, "MsgWaitEvent");
						card3D.CardFade(true, 1f);
						foreach (SSL.DeckSlotNum deckSlot2 in battledata.ex_DeckLinks)
						{
							yield return new WaitForSeconds(0.3f);
							ctrlBattle_3DCard card3Dlink = User.partys[deckSlot2].card3D;
							cardList.Add(card3Dlink);
							if (battledata.ex_SkillER.SoundSpawn.Value != 0)
							{
								sslProcess.I.Sound.Play_Sound(battledata.ex_SkillER.SoundSpawn.Value);
							}
							if (EffectSkillObj != null)
							{
								card3Dlink.AddEffect(EffectSkillObj, true);
							}
							waitStack.Add(card3Dlink.AnimRoot.gameObject);
							card3Dlink.gameObject.SetActive(true);
							card3Dlink.SpawnCard(User, spawnCount2++, battledata.ex_DeckLinks.Count + 1);
							card3Dlink.AnimRoot.AnimationStart(battledata.ex_SkillER.SpawnAnimation, base.gameObject, "MsgWaitEvent");
							card3Dlink.CardFade(true, 1f);
						}
					}
					else
					{
						waitStack.Add(card3D.AnimRoot.gameObject);
						card3D.gameObject.SetActive(true);
						card3D.SpawnCard(User, 0, 1);
						card3D.AnimRoot.AnimationStart(battledata.ex_SkillER.SpawnAnimation, base.gameObject, "MsgWaitEvent");
						card3D.CardFade(true, 1f);
					}
					if (battledata.ex_SkillER.SoundSpawn.Value != 0)
					{
						sslProcess.I.Sound.Play_Sound(battledata.ex_SkillER.SoundSpawn.Value);
					}
					if (EffectSkillObj != null)
					{
						card3D.AddEffect(EffectSkillObj, true);
					}
				}
				else if (battledata.ex_AttackR != null)
				{
					ctrlBattle_3DCard card3D = User.partys[SSL.DeckSlotNum.ElementalSlot].card3D;
					cardList.Add(card3D);
					if (battledata.ex_AttackER.SoundSpawn != 0)
					{
						sslProcess.I.Sound.Play_Sound(battledata.ex_AttackER.SoundSpawn.Value);
					}
					waitStack.Add(card3D.AnimRoot.gameObject);
					card3D.gameObject.SetActive(true);
					card3D.SpawnCard(User, 0, 1);
					card3D.AnimRoot.AnimationStart(battledata.ex_AttackER.SpawnAnimation, base.gameObject, "MsgWaitEvent");
					card3D.CardFade(true, 1f);
					if (!string.IsNullOrEmpty(battledata.ex_AttackER.EffectSpawn))
					{
						yield return StartCoroutine(LoadBundle(SSL.ePathT.Effect, battledata.ex_AttackER.EffectSpawn, true));
						GameObject EffectNormalObj = GetBundleAsset<GameObject>(SSL.ePathT.Effect, battledata.ex_AttackER.EffectSpawn, true);
						if (EffectNormalObj)
						{
							card3D.AddEffect(EffectNormalObj, true);
						}
					}
				}
				break;
			}
			}
			break;
		}
		// Every card added to waitStack above must call MsgWaitEvent before this loop ends.
		// OnClick_CameraButton clears the list, which also ends the loop.
		while (waitStack.Count != 0)
		{
			yield return new WaitForSeconds(0.1f);
		}
		foreach (ctrlBattle_3DCard card in cardList)
		{
			card.RemoveEffect();
		}
		yield return null;
	}

	/// <summary>
	/// Plays the action animation on the same cards that corutineCard_Spawn showed. It refreshes
	/// both buff panels while the animations run, then tidies the cards once they have finished. It
	/// finishes by starting the season splash fade-out without waiting for it.
	/// </summary>
	private IEnumerator corutineCard_Action(BattleTurnContent turnData)
	{
		if (turnData == null)
		{
			yield break;
		}
		BattleHistory battledata = turnData.Historys[turnData.HistoryIndex];
		sysBattlePlayer User = turnData.turnOwner;
		if (User == null)
		{
			yield break;
		}
		waitStack.Clear();
		cardList.Clear();
		cardHide.Clear();
		if (battledata.ex_SkillR != null)
		{
			ctrlBattle_3DCard card3D = User.partys[battledata.deckSlotNum].card3D;
			cardList.Add(card3D);
			// Enemy cards in FriendSlot1 to FriendSlot4 are marked to be hidden after the action,
			// unlike main-slot cards, which stay visible. The range test depends on those slots
			// being ordered from FriendSlot1 to FriendSlot4 in the enum.
			if (turnData.Turn == SSL.eBattleFormationT.Enemy && battledata.deckSlotNum >= SSL.DeckSlotNum.FriendSlot1 && battledata.deckSlotNum <= SSL.DeckSlotNum.FriendSlot4)
			{
				cardHide.Add(card3D);
			}
			GameObject EffectSkillObj = null;
			if (!string.IsNullOrEmpty(battledata.ex_SkillER.EffectAction))
			{
				yield return StartCoroutine(LoadBundle(SSL.ePathT.Effect, battledata.ex_SkillER.EffectAction, true));
				EffectSkillObj = GetBundleAsset<GameObject>(SSL.ePathT.Effect, battledata.ex_SkillER.EffectAction, true);
			}
			if (battledata.ex_DeckLinks.Count > 0)
			{
				waitStack.Add(card3D.AnimRoot.gameObject);
				card3D.AnimRoot.AnimationStart(battledata.ex_SkillER.ActionAnimation, base.gameObject, "MsgWaitEvent");
				foreach (SSL.DeckSlotNum deckSlot in battledata.ex_DeckLinks)
				{
					// Linked cards start their action 0.1 s apart, which is tighter than the 0.3 s
					// spacing used at spawn.
					yield return new WaitForSeconds(0.1f);
					ctrlBattle_3DCard card3Dlink = User.partys[deckSlot].card3D;
					cardList.Add(card3Dlink);
					if (turnData.Turn == SSL.eBattleFormationT.Enemy && deckSlot >= SSL.DeckSlotNum.FriendSlot1 && deckSlot <= SSL.DeckSlotNum.FriendSlot4)
					{
						cardHide.Add(card3Dlink);
					}
					if (battledata.ex_SkillER.SoundAction.Value != 0)
					{
						sslProcess.I.Sound.Play_Sound(battledata.ex_SkillER.SoundAction.Value);
					}
					if (EffectSkillObj != null)
					{
						card3Dlink.AddEffect(EffectSkillObj, true);
					}
					waitStack.Add(card3Dlink.AnimRoot.gameObject);
					card3Dlink.AnimRoot.AnimationStart(battledata.ex_SkillER.ActionAnimation, base.gameObject, "MsgWaitEvent");
				}
			}
			else
			{
				waitStack.Add(card3D.AnimRoot.gameObject);
				card3D.AnimRoot.AnimationStart(battledata.ex_SkillER.ActionAnimation, base.gameObject, "MsgWaitEvent");
			}
			if (battledata.ex_SkillER.SoundAction.Value != 0)
			{
				sslProcess.I.Sound.Play_Sound(battledata.ex_SkillER.SoundAction.Value);
			}
			if (EffectSkillObj != null)
			{
				card3D.AddEffect(EffectSkillObj, true);
			}
		}
		else
		{
			ctrlBattle_3DCard card3D = User.partys[SSL.DeckSlotNum.ElementalSlot].card3D;
			if (card3D != null)
			{
				cardList.Add(card3D);
				waitStack.Add(card3D.AnimRoot.gameObject);
				card3D.AnimRoot.AnimationStart(battledata.ex_AttackER.ActionAnimation, base.gameObject, "MsgWaitEvent");
			}
			if (battledata.ex_AttackER.SoundAction.Value != 0)
			{
				sslProcess.I.Sound.Play_Sound(battledata.ex_AttackER.SoundAction.Value);
			}
			// An EffectAction of "0" is treated like an empty name, so no effect is loaded.
			if (!string.IsNullOrEmpty(battledata.ex_AttackER.EffectAction) && !battledata.ex_AttackER.EffectAction.Equals("0"))
			{
				yield return StartCoroutine(LoadBundle(SSL.ePathT.Effect, battledata.ex_AttackER.EffectAction, true));
				GameObject EffectObj = GetBundleAsset<GameObject>(SSL.ePathT.Effect, battledata.ex_AttackER.EffectAction, true);
				if (EffectObj)
				{
					card3D.AddEffect(EffectObj, true);
				}
			}
		}
		// Buffs are refreshed before the wait loop, so the panels update while the action
		// animations are still playing.
		yield return StartCoroutine(scriptPlayerStatus.SetBuff(turnData, true));
		yield return StartCoroutine(scriptEnemyStatus.SetBuff(turnData, true));
		if (BattlePipeline.Enemy.GetInfoStatus() != null)
		{
			yield return StartCoroutine(BattlePipeline.Enemy.GetInfoStatus().SetBuff(turnData, true));
		}
		while (waitStack.Count != 0)
		{
			yield return new WaitForSeconds(0.1f);
		}
		switch (battledata.playerT)
		{
		case SSL.eBattlePlayerT.User:
		case SSL.eBattlePlayerT.Monster:
		{
			foreach (ctrlBattle_3DCard card in cardList)
			{
				card.RemoveEffect();
				// Player cards are always hidden after acting. Enemy cards go back to Idle1 at
				// their reset position, and only those listed in cardHide are then hidden.
				switch (turnData.Turn)
				{
				case SSL.eBattleFormationT.Player:
					card.gameObject.SetActive(false);
					break;
				case SSL.eBattleFormationT.Enemy:
				{
					bool bHide = false;
					foreach (ctrlBattle_3DCard hide in cardHide)
					{
						if (hide == card)
						{
							bHide = true;
							break;
						}
					}
					if (bHide)
					{
						card.AnimRoot.AnimationStart(ctrlBattle_AnimCard.eCardAni.Idle1);
						card.ResetPosition();
						card.gameObject.SetActive(false);
					}
					else
					{
						card.AnimRoot.AnimationStart(ctrlBattle_AnimCard.eCardAni.Idle1);
						card.ResetPosition();
						card.gameObject.SetActive(true);
					}
					break;
				}
				}
			}
			switch (turnData.Turn)
			{
			case SSL.eBattleFormationT.Player:
				// In perspective view the player's elemental card stays visible between actions,
				// so it is shown again and put back to idle here.
				if (scriptAnimCamera.viewType == ctrlBattle_AnimCamera.eCameraView.Perspective && User.partys.ContainsKey(SSL.DeckSlotNum.ElementalSlot))
				{
					sysBattleParty elemental = User.partys[SSL.DeckSlotNum.ElementalSlot];
					elemental.card3D.gameObject.SetActive(true);
					elemental.card3D.AnimRoot.AnimationStart(ctrlBattle_AnimCard.eCardAni.Idle1);
				}
				break;
			}
			break;
		}
		}
		StartCoroutine(scriptSplash.SeasonSplashFadeOut(base.gameObject, "MsgWaitEvent", turnData));
		yield return null;
	}

	/// <summary>
	/// Raised by the damage animation that corutineCard_Damage starts with AnimationStartEvent. The
	/// damage effect and sound are applied only to elemental-slot cards in cardList, timed to the
	/// animation rather than to the start of the step.
	/// </summary>
	public void WaitSignal_Damage(GameObject sender)
	{
		foreach (ctrlBattle_3DCard card in cardList)
		{
			if (card.DeckSlot == SSL.DeckSlotNum.ElementalSlot)
			{
				if (global_DamageEffectObj != null)
				{
					card.AddEffect(global_DamageEffectObj, true);
				}
				if (global_DamageSound != 0)
				{
					sslProcess.I.Sound.Play_Sound(global_DamageSound);
				}
			}
		}
	}

	/// <summary>
	/// Chooses who takes the hit. It plays any reflect or shield effect, routes the damage number
	/// to a status panel, and plays the hit or dodge animations. It then adds any passive-skill
	/// effect, waits at least 1.5 s for every animation, and ends by clearing the damage colours,
	/// effects and thumbnail damage states.
	/// </summary>
	private IEnumerator corutineCard_Damage(BattleTurnContent turnData)
	{
		if (turnData == null)
		{
			yield break;
		}
		BattleHistory battledata = turnData.Historys[turnData.HistoryIndex];
		sysBuffInfo ReflectSkill = null;
		sysBattlePlayer HitTarget = null;
		sysBuffInfo ChaosSkill = null;
		waitStack.Clear();
		cardList.Clear();
		global_DamageSound = 0;
		global_DamageEffectObj = null;
		ChaosSkill = turnData.IsOwnerBuffChaos();
		// Chaos on the turn owner makes the owner hit itself, except on a momentum entry, which
		// falls through to the reflect check.
		if (ChaosSkill != null && battledata.turnT != SSL.eBattleTurnT.Momentum)
		{
			HitTarget = turnData.turnOwner;
		}
		else
		{
			// A reflect buff on the enemy also turns the hit back on the owner. Otherwise the
			// enemy is hit, and any absorb shield it has is kept in ReflectSkill so that its
			// effect still plays.
			ReflectSkill = turnData.IsEnemyBuffReflect();
			if (ReflectSkill != null)
			{
				HitTarget = turnData.turnOwner;
			}
			else
			{
				HitTarget = turnData.turnEnemy;
				ReflectSkill = turnData.IsEnemyBuffAbsorbShield();
			}
			if (HitTarget == null)
			{
				yield break;
			}
			// The reflect or shield effect plays on the side that holds the buff. For a player in
			// first-person view it plays on the camera over the player panel; in every other case
			// it plays on that side's elemental card. It stays for 1 s before it is removed.
			if (ReflectSkill != null)
			{
				int ReflectSound = (int)ReflectSkill.skillER.SoundDamage;
				GameObject ReflectEffect = null;
				if (!string.IsNullOrEmpty(ReflectSkill.skillER.EffectDamage))
				{
					yield return StartCoroutine(LoadBundle(SSL.ePathT.Effect, ReflectSkill.skillER.EffectDamage, true));
					ReflectEffect = GetBundleAsset<GameObject>(SSL.ePathT.Effect, ReflectSkill.skillER.EffectDamage, true);
				}
				if (turnData.turnEnemy.formationT == SSL.eBattleFormationT.Player)
				{
					if (ReflectSound != 0)
					{
						sslProcess.I.Sound.Play_Sound(ReflectSound);
					}
					if (scriptAnimCamera.viewType == ctrlBattle_AnimCamera.eCameraView.First)
					{
						if (ReflectEffect != null)
						{
							scriptAnimCamera.AddEffect(ReflectEffect, scriptPlayerStatus.GetTopUI(), false);
						}
					}
					else if (scriptAnimCamera.viewType == ctrlBattle_AnimCamera.eCameraView.Perspective && ReflectEffect != null)
					{
						foreach (KeyValuePair<SSL.DeckSlotNum, sysBattleParty> party in turnData.turnEnemy.partys)
						{
							if (party.Key == SSL.DeckSlotNum.ElementalSlot)
							{
								sysBattleParty enemyCard3D = party.Value;
								cardList.Add(enemyCard3D.card3D);
								enemyCard3D.card3D.AddEffect(ReflectEffect, true);
							}
						}
					}
				}
				else
				{
					foreach (KeyValuePair<SSL.DeckSlotNum, sysBattleParty> party in turnData.turnEnemy.partys)
					{
						if (party.Key == SSL.DeckSlotNum.ElementalSlot)
						{
							sysBattleParty enemyCard3D = party.Value;
							cardList.Add(enemyCard3D.card3D);
							enemyCard3D.card3D.AddEffect(ReflectEffect, true);
						}
					}
				}
				yield return new WaitForSeconds(1f);
				foreach (ctrlBattle_3DCard card in cardList)
				{
					card.RemoveEffect();
				}
				cardList.Clear();
			}
		}
		switch (battledata.formationT)
		{
		case SSL.eBattleFormationT.Player:
			// The damage number goes to the owner's own panel only for a true BuffReflect or
			// chaos. An absorb shield also sits in ReflectSkill but has a different type, so that
			// damage still lands on the opponent's panel.
			if ((ReflectSkill != null && ReflectSkill.skillR.SkillType == SkillAffectType.BuffReflect) || ChaosSkill != null)
			{
				scriptPlayerStatus.SetDamage(BattlePipeline.Player, battledata);
			}
			else
			{
				scriptEnemyStatus.SetDamage(BattlePipeline.Enemy, battledata);
				if (BattlePipeline.Enemy.GetInfoStatus() != null)
				{
					BattlePipeline.Enemy.GetInfoStatus().SetDamage(BattlePipeline.Enemy, battledata);
				}
			}
			break;
		case SSL.eBattleFormationT.Enemy:
			if ((ReflectSkill != null && ReflectSkill.skillR.SkillType == SkillAffectType.BuffReflect) || ChaosSkill != null)
			{
				scriptEnemyStatus.SetDamage(BattlePipeline.Enemy, battledata);
				if (BattlePipeline.Enemy.GetInfoStatus() != null)
				{
					BattlePipeline.Enemy.GetInfoStatus().SetDamage(BattlePipeline.Enemy, battledata);
				}
			}
			else
			{
				scriptPlayerStatus.SetDamage(BattlePipeline.Player, battledata);
			}
			break;
		}
		// Hit animations play only when damage is above zero, and only when no absorb shield is
		// up, unless the owner is under chaos. Zero or negative damage plays the dodge branch
		// instead.
		if (battledata.damagePoint > 0f)
		{
			if (turnData.IsEnemyBuffAbsorbShield() == null || turnData.IsOwnerBuffChaos() != null)
			{
				string DamageAniName = string.Empty;
				if (battledata.ex_SkillR != null)
				{
					global_DamageSound = (int)battledata.ex_SkillER.SoundDamage;
					if (!string.IsNullOrEmpty(battledata.ex_SkillER.EffectDamage))
					{
						yield return StartCoroutine(LoadBundle(SSL.ePathT.Effect, battledata.ex_SkillER.EffectDamage, true));
						global_DamageEffectObj = GetBundleAsset<GameObject>(SSL.ePathT.Effect, battledata.ex_SkillER.EffectDamage, true);
					}
					DamageAniName = battledata.ex_SkillER.DamageAnimation;
				}
				else if (battledata.ex_AttackR != null)
				{
					global_DamageSound = (int)battledata.ex_AttackER.SoundDamage;
					if (!string.IsNullOrEmpty(battledata.ex_AttackER.EffectDamage))
					{
						yield return StartCoroutine(LoadBundle(SSL.ePathT.Effect, battledata.ex_AttackER.EffectDamage, true));
						global_DamageEffectObj = GetBundleAsset<GameObject>(SSL.ePathT.Effect, battledata.ex_AttackER.EffectDamage, true);
					}
					DamageAniName = battledata.ex_AttackER.DamageAnimation;
				}
				if (HitTarget.formationT == SSL.eBattleFormationT.Player)
				{
					if (scriptAnimCamera.viewType == ctrlBattle_AnimCamera.eCameraView.First)
					{
						ctrlBattle_AnimCamera.eCameraAni aniCameraType = ctrlBattle_AnimCamera.eCameraAni.PlayNormalDamage1;
						// A critical hit or a skill uses the skill-damage camera shake. Only a
						// non-critical plain attack uses the normal shake.
						aniCameraType = ((!battledata.isCritical) ? ((battledata.ex_SkillR == null) ? ctrlBattle_AnimCamera.eCameraAni.PlayNormalDamage1 : ctrlBattle_AnimCamera.eCameraAni.PlaySkillDamage1) : ctrlBattle_AnimCamera.eCameraAni.PlaySkillDamage1);
						waitStack.Add(scriptAnimCamera.gameObject);
						scriptAnimCamera.AnimationStart(base.gameObject, "MsgWaitEvent", aniCameraType);
						if (global_DamageSound != 0)
						{
							sslProcess.I.Sound.Play_Sound(global_DamageSound);
						}
						if (global_DamageEffectObj != null)
						{
							scriptAnimCamera.AddEffect(global_DamageEffectObj, scriptPlayerStatus.GetTopUI(), false);
						}
					}
					else if (scriptAnimCamera.viewType == ctrlBattle_AnimCamera.eCameraView.Perspective)
					{
						foreach (KeyValuePair<SSL.DeckSlotNum, sysBattleParty> party in HitTarget.partys)
						{
							if (party.Key == SSL.DeckSlotNum.ElementalSlot)
							{
								sysBattleParty enemyCard3D = party.Value;
								cardList.Add(enemyCard3D.card3D);
								// In perspective view the hit card flashes red. Its damage effect
								// and sound wait for the WaitSignal_Damage event instead of
								// playing immediately.
								enemyCard3D.card3D.DamageColorStart(Color.red, 0.2f);
								waitStack.Add(enemyCard3D.card3D.AnimRoot.gameObject);
								enemyCard3D.card3D.AnimRoot.AnimationStartEvent(DamageAniName, base.gameObject, "MsgWaitEvent", "WaitSignal_Damage");
							}
						}
					}
					foreach (KeyValuePair<SSL.DeckSlotNum, sysBattleParty> party in HitTarget.partys)
					{
						// The player's 2D thumbnails for slots MainSlot1 through FriendSlot4 and
						// for AssistSlot enter their damage state here and leave it at the end of
						// this step.
						if (party.Key >= SSL.DeckSlotNum.MainSlot1 && party.Key <= SSL.DeckSlotNum.FriendSlot4 || party.Key == SSL.DeckSlotNum.AssistSlot)
						{
							ctrlBattle_CardThumbnail targetT = party.Value.card2D;
							if (targetT != null)
							{
								targetT.Active_DamageStart();
							}
						}
					}
				}
				else
				{
					// An enemy hit shakes its elemental card and all four main-slot cards, each
					// flashing red.
					foreach (KeyValuePair<SSL.DeckSlotNum, sysBattleParty> party in HitTarget.partys)
					{
						if (party.Key == SSL.DeckSlotNum.ElementalSlot || party.Key == SSL.DeckSlotNum.MainSlot1 || party.Key == SSL.DeckSlotNum.MainSlot2 || party.Key == SSL.DeckSlotNum.MainSlot3 || party.Key == SSL.DeckSlotNum.MainSlot4)
						{
							sysBattleParty enemyCard3D = party.Value;
							cardList.Add(enemyCard3D.card3D);
							enemyCard3D.card3D.DamageColorStart(Color.red, 0.2f);
							waitStack.Add(enemyCard3D.card3D.AnimRoot.gameObject);
							enemyCard3D.card3D.AnimRoot.AnimationStartEvent(DamageAniName, base.gameObject, "MsgWaitEvent", "WaitSignal_Damage");
						}
					}
				}
				yield return new WaitForSeconds(0.5f);
			}
		}
		else
		{
			sslProcess.I.Sound.Play_Sound(5100);
			if (HitTarget.formationT == SSL.eBattleFormationT.Player)
			{
				if (scriptAnimCamera.viewType == ctrlBattle_AnimCamera.eCameraView.First)
				{
					ctrlBattle_AnimCamera.eCameraAni aniCameraType = ctrlBattle_AnimCamera.eCameraAni.PlayNormalDamage1;
					aniCameraType = ((!battledata.isCritical) ? ((battledata.ex_SkillR == null) ? ctrlBattle_AnimCamera.eCameraAni.Defence1 : ctrlBattle_AnimCamera.eCameraAni.Defence1) : ctrlBattle_AnimCamera.eCameraAni.Defence1);
					waitStack.Add(scriptAnimCamera.gameObject);
					scriptAnimCamera.AnimationStart(base.gameObject, "MsgWaitEvent", aniCameraType);
				}
				else if (scriptAnimCamera.viewType == ctrlBattle_AnimCamera.eCameraView.Perspective)
				{
					ctrlBattle_AnimCard.eCardAni aniType = ctrlBattle_AnimCard.eCardAni.Avoid1;
					foreach (KeyValuePair<SSL.DeckSlotNum, sysBattleParty> party in HitTarget.partys)
					{
						if (party.Key == SSL.DeckSlotNum.ElementalSlot)
						{
							sysBattleParty enemyCard3D = party.Value;
							waitStack.Add(enemyCard3D.card3D.AnimRoot.gameObject);
							enemyCard3D.card3D.AnimRoot.AnimationStart(aniType, base.gameObject, "MsgWaitEvent");
						}
					}
				}
			}
			else
			{
				ctrlBattle_AnimCard.eCardAni aniType = ctrlBattle_AnimCard.eCardAni.Avoid1;
				foreach (KeyValuePair<SSL.DeckSlotNum, sysBattleParty> party in HitTarget.partys)
				{
					if (party.Key == SSL.DeckSlotNum.ElementalSlot || party.Key == SSL.DeckSlotNum.MainSlot1 || party.Key == SSL.DeckSlotNum.MainSlot2 || party.Key == SSL.DeckSlotNum.MainSlot3 || party.Key == SSL.DeckSlotNum.MainSlot4)
					{
						sysBattleParty enemyCard3D = party.Value;
						waitStack.Add(enemyCard3D.card3D.AnimRoot.gameObject);
						enemyCard3D.card3D.AnimRoot.AnimationStart(aniType, base.gameObject, "MsgWaitEvent");
					}
				}
			}
			yield return new WaitForSeconds(0.5f);
		}
		// A passive skill triggered this turn adds its damage effect to the opponent, using the
		// same camera or elemental-card choice as the reflect effect.
		if (turnData.passiveSkillOn != null)
		{
			int passiveSound = (int)turnData.passiveSkillE.SoundDamage;
			GameObject passiveEffect = null;
			if (!string.IsNullOrEmpty(turnData.passiveSkillE.EffectDamage))
			{
				yield return StartCoroutine(LoadBundle(SSL.ePathT.Effect, turnData.passiveSkillE.EffectDamage, true));
				passiveEffect = GetBundleAsset<GameObject>(SSL.ePathT.Effect, turnData.passiveSkillE.EffectDamage, true);
			}
			if (turnData.turnEnemy.formationT == SSL.eBattleFormationT.Player)
			{
				if (passiveSound != 0)
				{
					sslProcess.I.Sound.Play_Sound(passiveSound);
				}
				if (scriptAnimCamera.viewType == ctrlBattle_AnimCamera.eCameraView.First)
				{
					if (passiveEffect != null)
					{
						scriptAnimCamera.AddEffect(passiveEffect, scriptPlayerStatus.GetTopUI(), false);
					}
				}
				else if (scriptAnimCamera.viewType == ctrlBattle_AnimCamera.eCameraView.Perspective && passiveEffect != null)
				{
					foreach (KeyValuePair<SSL.DeckSlotNum, sysBattleParty> party in turnData.turnEnemy.partys)
					{
						if (party.Key == SSL.DeckSlotNum.ElementalSlot)
						{
							sysBattleParty enemyCard3D = party.Value;
							cardList.Add(enemyCard3D.card3D);
							enemyCard3D.card3D.AddEffect(passiveEffect, true);
						}
					}
				}
			}
			else
			{
				foreach (KeyValuePair<SSL.DeckSlotNum, sysBattleParty> party in turnData.turnEnemy.partys)
				{
					if (party.Key == SSL.DeckSlotNum.ElementalSlot)
					{
						sysBattleParty enemyCard3D = party.Value;
						cardList.Add(enemyCard3D.card3D);
						enemyCard3D.card3D.AddEffect(passiveEffect, true);
					}
				}
			}
		}
		// A fixed 1.5 s pause always comes first, then the wait for every animation callback, so
		// short animations still leave the effects on screen briefly.
		yield return new WaitForSeconds(1.5f);
		while (waitStack.Count != 0)
		{
			yield return new WaitForSeconds(0.1f);
		}
		if (HitTarget.formationT == SSL.eBattleFormationT.Player)
		{
			foreach (KeyValuePair<SSL.DeckSlotNum, sysBattleParty> party in HitTarget.partys)
			{
				if (party.Key >= SSL.DeckSlotNum.MainSlot1 && party.Key <= SSL.DeckSlotNum.FriendSlot4 || party.Key == SSL.DeckSlotNum.AssistSlot)
				{
					ctrlBattle_CardThumbnail targetT = party.Value.card2D;
					if (targetT != null)
					{
						targetT.Active_DamageEnd();
					}
				}
			}
		}
		foreach (ctrlBattle_3DCard card in cardList)
		{
			card.DamageColorEnd();
			card.RemoveEffect();
		}
		yield return null;
	}

	/// <summary>
	/// Clears last turn's condition effects from the camera and from every card in
	/// CardConditionList. It then looks for charm buffs on the opponent. The last charm in
	/// applyBuff decides the effect, which goes on the camera for a player in first-person view and
	/// on the elemental card otherwise.
	/// </summary>
	private IEnumerator corutineCard_Condition(BattleTurnContent turnData)
	{
		if (turnData != null)
		{
			GameObject effBadCondition = null;
			sysBattlePlayer playEnemy = turnData.turnEnemy;
			scriptAnimCamera.RemoveEffect();
			foreach (ctrlBattle_3DCard data in CardConditionList)
			{
				data.RemoveEffect();
			}
			for (int i = 0; i < playEnemy.applyBuff.Count; i++)
			{
				switch (playEnemy.applyBuff[i].skillR.SkillType)
				{
				case SkillAffectType.DACharm:
				case SkillAffectType.CACharm:
					yield return StartCoroutine(LoadBundle(SSL.ePathT.Effect, playEnemy.applyBuff[i].skillER.BadCondition, true));
					effBadCondition = GetBundleAsset<GameObject>(SSL.ePathT.Effect, playEnemy.applyBuff[i].skillER.BadCondition, true);
					break;
				}
			}
			if (playEnemy.formationT == SSL.eBattleFormationT.Player)
			{
				if (scriptAnimCamera.viewType == ctrlBattle_AnimCamera.eCameraView.First)
				{
					if (effBadCondition != null)
					{
						scriptAnimCamera.AddEffect(effBadCondition, scriptPlayerStatus.GetTopUI(), true);
					}
				}
				else if (scriptAnimCamera.viewType == ctrlBattle_AnimCamera.eCameraView.Perspective && effBadCondition != null)
				{
					foreach (KeyValuePair<SSL.DeckSlotNum, sysBattleParty> party in playEnemy.partys)
					{
						if (party.Key == SSL.DeckSlotNum.ElementalSlot)
						{
							sysBattleParty enemyCard3D = party.Value;
							CardConditionList.Add(enemyCard3D.card3D);
							enemyCard3D.card3D.AddEffect(effBadCondition, true);
						}
					}
				}
			}
			else
			{
				foreach (KeyValuePair<SSL.DeckSlotNum, sysBattleParty> party in playEnemy.partys)
				{
					if (party.Key == SSL.DeckSlotNum.ElementalSlot)
					{
						sysBattleParty enemyCard3D = party.Value;
						CardConditionList.Add(enemyCard3D.card3D);
						enemyCard3D.card3D.AddEffect(effBadCondition, true);
					}
				}
			}
			yield return null;
		}
	}

	/// <summary>
	/// Each frame, once the tutorial momentum prompt has occurred and the tutorial is waiting, this
	/// sends WaitOK once. It then moves the state to Used so the message is never sent again.
	/// </summary>
	private void Update()
	{
		if (sslProcess.I.enableTutorial && sslProcess.I.Tutorial.IsPlaying && tutoBattleState == TutorialBattleState.Occured && sslProcess.I.Tutorial.IsWaiting())
		{
			tutoBattleState = TutorialBattleState.Used;
			StartCoroutine(sslProcess.I.Tutorial.WaitSend(eTutWait.WaitOK));
		}
	}

	/// <summary>
	/// Before the action, the player's deck panel plays its turn-start animation, while the enemy
	/// side highlights its cards through coroutineEnemyDeckStart.
	/// </summary>
	private IEnumerator corutineCardBattlePrev(BattleTurnContent turnData)
	{
		if (turnData == null)
		{
			yield break;
		}
		switch (turnData.Turn)
		{
		case SSL.eBattleFormationT.Player:
			yield return StartCoroutine(scriptPlayerDeck.Active_DeckStart(turnData));
			break;
		case SSL.eBattleFormationT.Enemy:
			yield return StartCoroutine(coroutineEnemyDeckStart(turnData));
			break;
		}
		yield return null;
	}

	/// <summary>
	/// Chooses the playback steps from the entry's turn type. A Main turn under owner chaos goes
	/// straight to damage. Support plays spawn and action without damage. A Momentum turn plays all
	/// three from a main slot, or from the assist slot with a Main or MainLink skill. From a friend
	/// slot, or the assist slot with a Support skill, it plays no damage. Any other slot plays only
	/// the message and splash.
	/// </summary>
	private IEnumerator corutineCardBattle(BattleTurnContent turnData)
	{
		if (turnData == null)
		{
			yield break;
		}
		yield return StartCoroutine(coroutinePattern_MessageShow(turnData));
		yield return StartCoroutine(corutineCard_SkillShow(turnData));
		BattleHistory battledata = turnData.Historys[turnData.HistoryIndex];
		switch (battledata.turnT)
		{
		case SSL.eBattleTurnT.Main:
			if (turnData.IsOwnerBuffChaos() != null)
			{
				yield return StartCoroutine(corutineCard_Damage(turnData));
			}
			else
			{
				yield return StartCoroutine(corutineCard_Spawn(turnData));
				yield return StartCoroutine(corutineCard_Action(turnData));
				yield return StartCoroutine(corutineCard_Damage(turnData));
			}
			break;
		case SSL.eBattleTurnT.Support:
			yield return StartCoroutine(corutineCard_Spawn(turnData));
			yield return StartCoroutine(corutineCard_Action(turnData));
			break;
		case SSL.eBattleTurnT.Momentum:
			if ((battledata.deckSlotNum >= SSL.DeckSlotNum.MainSlot1 && battledata.deckSlotNum <= SSL.DeckSlotNum.MainSlot4) || (battledata.deckSlotNum == SSL.DeckSlotNum.AssistSlot && (battledata.ex_SkillR.UseType == SkillType.MainLink || battledata.ex_SkillR.UseType == SkillType.Main)))
			{
				yield return StartCoroutine(corutineCard_Spawn(turnData));
				yield return StartCoroutine(corutineCard_Action(turnData));
				yield return StartCoroutine(corutineCard_Damage(turnData));
			}
			else if ((battledata.deckSlotNum >= SSL.DeckSlotNum.FriendSlot1 && battledata.deckSlotNum <= SSL.DeckSlotNum.FriendSlot4) || (battledata.deckSlotNum == SSL.DeckSlotNum.AssistSlot && battledata.ex_SkillR.UseType == SkillType.Support))
			{
				yield return StartCoroutine(corutineCard_Spawn(turnData));
				yield return StartCoroutine(corutineCard_Action(turnData));
			}
			break;
		}
		yield return null;
	}

	/// <summary>
	/// After the action, each side's deck wind-down runs, then the opponent's charm condition
	/// effects are refreshed.
	/// </summary>
	private IEnumerator corutineCardBattlePost(BattleTurnContent turnData)
	{
		if (turnData == null)
		{
			yield break;
		}
		switch (turnData.Turn)
		{
		case SSL.eBattleFormationT.Player:
			yield return StartCoroutine(scriptPlayerDeck.Active_DeckEnd());
			break;
		case SSL.eBattleFormationT.Enemy:
			yield return StartCoroutine(coroutineEnemyDeckEnd());
			break;
		}
		yield return StartCoroutine(corutineCard_Condition(turnData));
		yield return null;
	}

	/// <summary>
	/// Marks the start of the turn on the owner's panel, then refreshes that side's buffs. The
	/// enemy's extra info status is refreshed as well when it exists.
	/// </summary>
	private IEnumerator BattleTurnBuff(BattleTurnContent turnData)
	{
		if (turnData == null)
		{
			yield break;
		}
		switch (turnData.Turn)
		{
		case SSL.eBattleFormationT.Player:
			scriptPlayerStatus.TurnStart();
			yield return StartCoroutine(scriptPlayerStatus.SetBuff(turnData, true));
			break;
		case SSL.eBattleFormationT.Enemy:
			scriptEnemyStatus.TurnStart();
			yield return StartCoroutine(scriptEnemyStatus.SetBuff(turnData, true));
			if (BattlePipeline.Enemy.GetInfoStatus() != null)
			{
				yield return StartCoroutine(BattlePipeline.Enemy.GetInfoStatus().SetBuff(turnData, true));
			}
			break;
		}
		yield return null;
	}

	/// <summary>
	/// Decides whether momentum fires this turn. The player's gauge is full when statPlay.MMT
	/// reaches statBase.MMT, and it fires only if momentum skills are available and momentum is not
	/// already on.
	/// </summary>
	private IEnumerator BattleMomentum(BattleTurnContent turnData)
	{
		if (turnData == null)
		{
			yield break;
		}
		waitStack.Clear();
		switch (turnData.Turn)
		{
		case SSL.eBattleFormationT.Player:
			if (!turnData.Momentum_On && turnData.turnOwner.figure.statPlay.MMT >= turnData.turnOwner.figure.statBase.MMT && turnData.turnOwner.collectSkillMomentum.Count > 0)
			{
				turnData.Momentum_On = true;
				// int.MinValue marks that no choice has been made yet. If it is still set after
				// the picker closes, the gauge is kept. Any other choice resets MMT to 0.
				turnData.Momentum_Choose = int.MinValue;
				if (!BattlePipeline.runStat_BattleFast)
				{
					waitStack.Add(scriptMomentum.gameObject);
					if (sslProcess.I.enableTutorial && sslProcess.I.Tutorial.IsPlaying && tutoBattleState == TutorialBattleState.None)
					{
						tutoBattleState = TutorialBattleState.Occured;
						// The tutorial gives the picker a wait of 30000 instead of 5, so it
						// effectively waits for the tutorial. Update then sends the tutorial's
						// WaitOK.
						scriptMomentum.MomentumWait = 30000f;
					}
					else
					{
						scriptMomentum.MomentumWait = 5f;
					}
					btnSkip.gameObject.SetActive(false);
					btnCamera.gameObject.SetActive(false);
					scriptMomentum.gameObject.SetActive(true);
					scriptMomentum.BattleMomentum(base.gameObject, "MsgWaitEvent", turnData);
					sslProcess.I.Sound.Play_Sound(5005);
					while (waitStack.Count != 0)
					{
						yield return new WaitForSeconds(0.1f);
					}
					scriptMomentum.gameObject.SetActive(false);
					btnSkip.gameObject.SetActive(true);
					btnCamera.gameObject.SetActive(true);
				}
				else
				{
					// In fast mode, choice 0 is taken without showing the picker.
					turnData.Momentum_Choose = 0;
				}
				if (turnData.Momentum_Choose != int.MinValue)
				{
					turnData.turnOwner.figure.statPlay.MMT = 0;
				}
			}
			break;
		case SSL.eBattleFormationT.Enemy:
			// The enemy needs no picker. Whenever its gauge is full and it has momentum skills, it
			// takes choice 0 and its MMT is reset.
			if (turnData.turnOwner.figure.statPlay.MMT >= turnData.turnOwner.figure.statBase.MMT && turnData.turnOwner.collectSkillMomentum.Count > 0)
			{
				turnData.Momentum_On = true;
				turnData.Momentum_Choose = 0;
				turnData.turnOwner.figure.statPlay.MMT = 0;
			}
			break;
		}
		yield return null;
	}

	private IEnumerator BattleTurnAction(BattleTurnContent turnData)
	{
		if (turnData == null)
		{
			yield break;
		}
		yield return StartCoroutine(corutineCardBattlePrev(turnData));
		yield return StartCoroutine(corutineCardBattle(turnData));
		yield return StartCoroutine(corutineCardBattlePost(turnData));
	}

	/// <summary>
	/// On the player's turn, the player's damage over time plays first, followed by the enemy's
	/// recovery and damage over time when the enemy has an extra info status. On the enemy's turn,
	/// the enemy's damage over time plays, then the player's recovery. Each branch ends the turn on
	/// its owner's panel.
	/// </summary>
	private IEnumerator BattleTurnDot(BattleTurnContent turnData)
	{
		if (turnData == null)
		{
			yield break;
		}
		switch (turnData.Turn)
		{
		case SSL.eBattleFormationT.Player:
			yield return StartCoroutine(scriptPlayerStatus.SetDot(turnData, 1.5f));
			if (BattlePipeline.Enemy.GetInfoStatus() != null)
			{
				yield return StartCoroutine(BattlePipeline.Enemy.GetInfoStatus().SetRecoveryHP(turnData));
				yield return StartCoroutine(scriptEnemyStatus.SetDot(turnData));
			}
			scriptPlayerStatus.TurnEnd();
			break;
		case SSL.eBattleFormationT.Enemy:
			if (BattlePipeline.Enemy.GetInfoStatus() != null)
			{
				yield return StartCoroutine(BattlePipeline.Enemy.GetInfoStatus().SetDot(turnData));
			}
			yield return StartCoroutine(scriptEnemyStatus.SetDot(turnData));
			yield return StartCoroutine(scriptPlayerStatus.SetRecoveryHP(turnData));
			scriptEnemyStatus.TurnEnd();
			break;
		}
		yield return null;
	}

	/// <summary>
	/// Runs from the MsgCameraIntroSpawn event during the intro camera. It uses the skill row with
	/// key 1 for spawn effects, animation and sound. The coroutine uses no waitStack entries, so
	/// the intro does not wait for it.
	/// </summary>
	private IEnumerator coroutineEnemyCameraReady()
	{
		CT_SkillInfos.Row normalSkill = CT_SkillInfos.I[1L];
		CT_SkillEffectInfos.Row normalSkillE = CT_SkillEffectInfos.I[normalSkill.SkillEffectID];
		if (normalSkill == null)
		{
			yield break;
		}
		sysBattlePlayer Enemy = BattlePipeline.Enemy;
		cardList.Clear();
		GameObject EffectSpawnObj = null;
		if (!string.IsNullOrEmpty(normalSkillE.EffectSpawn))
		{
			yield return StartCoroutine(LoadBundle(SSL.ePathT.Effect, normalSkillE.EffectSpawn, true));
			EffectSpawnObj = GetBundleAsset<GameObject>(SSL.ePathT.Effect, normalSkillE.EffectSpawn, true);
		}
		foreach (KeyValuePair<SSL.DeckSlotNum, sysBattleParty> party in Enemy.partys)
		{
			// Leader monsters and a user's elemental cards only fade in quickly. A user's
			// artifacts are skipped, and any other owner type is skipped entirely. Every remaining
			// card spawns 0.15 s after the one before.
			if (Enemy.playerT == SSL.eBattlePlayerT.Monster)
			{
				MonsterData data = party.Value.data as MonsterData;
				if (data.IsLeader)
				{
					party.Value.card3D.CardFade(true, 0.1f);
					continue;
				}
			}
			else if (Enemy.playerT == SSL.eBattlePlayerT.User)
			{
				InventoryData data = party.Value.data as InventoryData;
				if (data.GetItemType == ItemType.Elemental)
				{
					if (party.Value.card3D != null)
					{
						party.Value.card3D.CardFade(true, 0.1f);
					}
					continue;
				}
				if (data.GetItemType == ItemType.Artifact)
				{
					continue;
				}
			}
			else
			{
				continue;
			}
			yield return new WaitForSeconds(0.15f);
			ctrlBattle_3DCard card3D = party.Value.card3D;
			cardList.Add(card3D);
			if (normalSkillE.SoundSpawn.Value != 0)
			{
				sslProcess.I.Sound.Play_Sound(normalSkillE.SoundSpawn.Value);
			}
			if (EffectSpawnObj != null)
			{
				card3D.AddEffect(EffectSpawnObj, true);
			}
			card3D.AnimRoot.AnimationStart(normalSkillE.SpawnAnimation);
			card3D.CardFade(true, 2f);
		}
		yield return new WaitForSeconds(3f);
		// After the reveal, a user enemy keeps only its elemental and main-slot cards visible. All
		// other slots are hidden.
		if (Enemy.playerT == SSL.eBattlePlayerT.User)
		{
			foreach (KeyValuePair<SSL.DeckSlotNum, sysBattleParty> party in Enemy.partys)
			{
				if (party.Key == SSL.DeckSlotNum.ElementalSlot || party.Key == SSL.DeckSlotNum.MainSlot1 || party.Key == SSL.DeckSlotNum.MainSlot2 || party.Key == SSL.DeckSlotNum.MainSlot3 || party.Key == SSL.DeckSlotNum.MainSlot4)
				{
					continue;
				}
				ctrlBattle_3DCard card3D = party.Value.card3D;
				if (card3D != null)
				{
					card3D.gameObject.SetActive(false);
				}
			}
		}
		foreach (ctrlBattle_3DCard card in cardList)
		{
			card.RemoveEffect();
		}
		yield return null;
	}

	/// <summary>
	/// Highlights the enemy cards taking part before an enemy action. A plain attack uses the
	/// HolyInfos row with key 0. A skill uses the holy effect of the acting card, read from the
	/// card row for users and from the monster's card for monsters.
	/// </summary>
	private IEnumerator coroutineEnemyDeckStart(BattleTurnContent turnData)
	{
		if (turnData == null)
		{
			yield break;
		}
		if (turnData.Turn != SSL.eBattleFormationT.Enemy)
		{
			yield break;
		}
		waitStack.Clear();
		cardList.Clear();
		sslProcess.I.Sound.Play_Sound(5007);
		BattleHistory battledata = turnData.Historys[turnData.HistoryIndex];
		string selectEffectName = string.Empty;
		GameObject EffectObj = null;
		if (battledata.ex_AttackR != null)
		{
			selectEffectName = CT_HolyInfos.I[0L].CardEffect;
			if (!string.IsNullOrEmpty(selectEffectName))
			{
				yield return StartCoroutine(LoadBundle(SSL.ePathT.Effect, selectEffectName, true));
				EffectObj = GetBundleAsset<GameObject>(SSL.ePathT.Effect, selectEffectName, true);
			}
			foreach (KeyValuePair<SSL.DeckSlotNum, sysBattleParty> party in turnData.turnOwner.partys)
			{
				switch (party.Key)
				{
				case SSL.DeckSlotNum.ElementalSlot:
				case SSL.DeckSlotNum.MainSlot1:
				case SSL.DeckSlotNum.MainSlot2:
				case SSL.DeckSlotNum.MainSlot3:
				case SSL.DeckSlotNum.MainSlot4:
					if (party.Value.card3D != null && EffectObj != null)
					{
						cardList.Add(party.Value.card3D);
						party.Value.card3D.AddEffect(EffectObj, true);
					}
					break;
				}
			}
		}
		else if (battledata.ex_SkillR != null)
		{
			sysBattleParty selectParty = turnData.turnOwner.partys[battledata.deckSlotNum];
			switch (selectParty._userType)
			{
			case SSL.eBattlePlayerT.User:
				CT_CardInfos.Row CardR = selectParty._cardInfo;
				if (CardR != null)
				{
					selectEffectName = CT_HolyInfos.I[(int)CardR.HolyID].CardEffect;
				}
				break;
			case SSL.eBattlePlayerT.Monster:
				CT_EnemyInfos.Row MonR = selectParty._monsterInfo;
				{
					CT_CardInfos.Row r = CT_CardInfos.I[MonR.CardID];
					if (r != null)
					{
						selectEffectName = CT_HolyInfos.I[(int)r.HolyID].CardEffect;
					}
					break;
				}
			}
			if (!string.IsNullOrEmpty(selectEffectName))
			{
				yield return StartCoroutine(LoadBundle(SSL.ePathT.Effect, selectEffectName, true));
				EffectObj = GetBundleAsset<GameObject>(SSL.ePathT.Effect, selectEffectName, true);
			}
			// Skill types in the DA group highlight the elemental card and all four main-slot
			// cards. The CA group highlights only the acting party's card. Other skill types
			// highlight nothing.
			switch (battledata.ex_SkillR.SkillType)
			{
			case SkillAffectType.DABlood:
			case SkillAffectType.DABurns:
			case SkillAffectType.DAFrozen:
			case SkillAffectType.DAPoison:
			case SkillAffectType.DASucking:
			case SkillAffectType.DA:
				foreach (KeyValuePair<SSL.DeckSlotNum, sysBattleParty> party in turnData.turnOwner.partys)
				{
					if (!(party.Value.card3D != null))
					{
						continue;
					}
					switch (party.Key)
					{
					case SSL.DeckSlotNum.ElementalSlot:
					case SSL.DeckSlotNum.MainSlot1:
					case SSL.DeckSlotNum.MainSlot2:
					case SSL.DeckSlotNum.MainSlot3:
					case SSL.DeckSlotNum.MainSlot4:
						if (EffectObj != null)
						{
							cardList.Add(party.Value.card3D);
							party.Value.card3D.AddEffect(EffectObj, true);
						}
						break;
					}
				}
				break;
			case SkillAffectType.CABlood:
			case SkillAffectType.CABurns:
			case SkillAffectType.CAFrozen:
			case SkillAffectType.CAPoison:
			case SkillAffectType.CASucking:
				if (EffectObj != null)
				{
					cardList.Add(selectParty.card3D);
					selectParty.card3D.AddEffect(EffectObj, true);
				}
				break;
			}
		}
		// After 1 s every highlighted card is shown, set to Idle1 and cleared of its effect.
		yield return new WaitForSeconds(1f);
		foreach (ctrlBattle_3DCard card in cardList)
		{
			card.gameObject.SetActive(true);
			card.AnimRoot.AnimationStart(ctrlBattle_AnimCard.eCardAni.Idle1);
			card.RemoveEffect();
		}
		yield return null;
	}

	/// <summary>
	/// Yields a single frame. The enemy side has no deck wind-down of its own.
	/// </summary>
	private IEnumerator coroutineEnemyDeckEnd()
	{
		yield return null;
	}

	/// <summary>
	/// Runs one turn. The pipeline builds the turn and applies skips. Unless fast mode is on, the
	/// calculation toggle and buff display are updated. Unless the turn is skipped, momentum is
	/// decided before the history is generated, so that the generated entries can depend on the
	/// choice. Then each entry is calculated and, outside fast mode, played back.
	/// </summary>
	private IEnumerator BattlePipe()
	{
		BattleTurnContent TurnData = BattlePipeline.BattleTurn_Make();
		if (TurnData == null)
		{
			yield break;
		}
		BattlePipeline.BattleTurn_TurnSkip(TurnData);
		if (!BattlePipeline.runStat_BattleFast)
		{
			scriptCalculate.BattleToggle(TurnData);
			yield return StartCoroutine(BattleTurnBuff(TurnData));
		}
		if (!TurnData.isTurnSkip)
		{
			yield return StartCoroutine(BattleMomentum(TurnData));
			BattlePipeline.BattleTurn_Generate(TurnData);
			for (int i = 0; i < TurnData.Historys.Count; i++)
			{
				TurnData.HistoryIndex = i;
				BattleHistory battledata = TurnData.Historys[TurnData.HistoryIndex];
				switch (battledata.turnT)
				{
				case SSL.eBattleTurnT.Main:
				case SSL.eBattleTurnT.Support:
				case SSL.eBattleTurnT.Momentum:
					// Main, support and momentum entries copy statBase into statPlay through
					// CopyTurn before each calculation.
					TurnData.turnOwner.figure.statPlay.CopyTurn(TurnData.turnOwner.figure.statBase);
					break;
				}
				BattlePipeline.BattleTurn_CalculateAction(TurnData);
				scriptCalculate.BattleCalc(TurnData);
				if (!BattlePipeline.runStat_BattleFast)
				{
					yield return StartCoroutine(BattleTurnAction(TurnData));
				}
				// Game over stops the turn at once and sets the flag that ends BattleRoutine's
				// loop. The remaining entries and damage over time are skipped.
				if (TurnData.isGameOver)
				{
					BattlePipeline.runStat_BattleFinish = true;
					yield break;
				}
			}
		}
		// Damage over time is calculated even for a skipped turn, and it is played back only
		// outside fast mode.
		BattlePipeline.BattleTurn_CalculateDot(TurnData);
		if (!BattlePipeline.runStat_BattleFast)
		{
			yield return StartCoroutine(BattleTurnDot(TurnData));
			yield return new WaitForEndOfFrame();
		}
		if (TurnData.isGameOver)
		{
			BattlePipeline.runStat_BattleFinish = true;
			yield break;
		}
		yield return null;
	}

	/// <summary>
	/// Plays the intro camera, whose event triggers the enemy reveal. A saved camera type of 1
	/// switches to the other view. The start notice is waited for, then the panels and buttons
	/// appear. Turns run until the pipeline reports the finish, then the ending plays and the
	/// result is sent.
	/// </summary>
	private IEnumerator BattleRoutine()
	{
		yield return new WaitForSeconds(0.5f);
		waitStack.Add(scriptAnimCamera.gameObject);
		scriptAnimCamera.SetViewType(ctrlBattle_AnimCamera.eCameraView.First);
		List<string> events = new List<string>();
		events.Add("MsgCameraIntroSpawn");
		scriptAnimCamera.AnimationStart(base.gameObject, "MsgWaitEvent", ctrlBattle_AnimCamera.eCameraAni.MainIntro1, events);
		while (waitStack.Count != 0)
		{
			yield return new WaitForSeconds(0.1f);
		}
		if (LocalDataManager.I.GetBattleCameraType() == 1)
		{
			scriptAnimCamera.SetViewToggle(BattlePipeline.Player);
		}
		sslProcess.I.Sound.Play_Sound(5001);
		scriptBattleStart.gameObject.SetActive(true);
		waitStack.Add(scriptBattleStart.gameObject);
		scriptBattleStart.BattleNotice(base.gameObject, "MsgWaitEvent", SSL.BattleTurnStatus.Ready);
		while (waitStack.Count != 0)
		{
			yield return new WaitForSeconds(0.1f);
		}
		scriptBattleStart.gameObject.SetActive(false);
		scriptPlayerStatus.gameObject.SetActive(true);
		scriptEnemyStatus.gameObject.SetActive(true);
		scriptCalculate.gameObject.SetActive(true);
		scriptPlayerDeck.gameObject.SetActive(true);
		btnSkip.gameObject.SetActive(true);
		btnCamera.gameObject.SetActive(true);
		if (BattlePipeline.Enemy.GetInfoStatus() != null)
		{
			BattlePipeline.Enemy.GetInfoStatus().BattleStart();
		}
		if (sslProcess.I.enableTutorial && sslProcess.I.Tutorial.IsPlaying)
		{
			// While the tutorial holds the pause, every WaitOK request is answered and the loop
			// polls every 0.1 s, so turns cannot start early.
			while (sslProcess.I.Tutorial.TutorialPause)
			{
				if (sslProcess.I.Tutorial.IsWaiting())
				{
					yield return StartCoroutine(sslProcess.I.Tutorial.WaitSend(eTutWait.WaitOK));
				}
				yield return new WaitForSeconds(0.1f);
			}
		}
		if (prefBuffOccupation != null)
		{
			GameObject buffObj = NGUITools.AddChild(posBuff, prefBuffOccupation);
			if (buffObj != null)
			{
				ctrlBuffOccupation buff = buffObj.GetComponent<ctrlBuffOccupation>();
				if (buff != null)
				{
					buff.SetBuffOccupation();
				}
			}
		}
		while (!BattlePipeline.runStat_BattleFinish)
		{
			yield return StartCoroutine(BattlePipe());
		}
		// OnClick_SkipButton locked the DataWait dialog when fast mode began. It is lifted once
		// every turn has been calculated.
		if (BattlePipeline.runStat_BattleFast)
		{
			sslProcess.I.Layer.GetDialogAgent().UnLockDialog(SSL.eLoadingVis.DataWait);
		}
		scriptPlayerStatus.SetStatus(BattlePipeline.Player);
		scriptEnemyStatus.SetStatus(BattlePipeline.Enemy);
		// The player wins only with HP above zero. The enemy's cards then play their death
		// animation and fade out before the completion notice. The enemy's remaining HP is
		// recorded as 0.
		if (BattlePipeline.Player.figure.statPlay.HP > 0)
		{
			waitStack.Clear();
			yield return StartCoroutine(LoadBundle(SSL.ePathT.Effect, "BE_FadeOut", true));
			GameObject EffectDie = GetBundleAsset<GameObject>(SSL.ePathT.Effect, "BE_FadeOut", true);
			foreach (KeyValuePair<SSL.DeckSlotNum, sysBattleParty> party in BattlePipeline.Enemy.partys)
			{
				if (party.Value.card3D == null)
				{
					continue;
				}
				if (EffectDie != null)
				{
					party.Value.card3D.AddEffect(EffectDie, true);
				}
				waitStack.Add(party.Value.card3D.AnimRoot.gameObject);
				party.Value.card3D.AnimRoot.AnimationStart(ctrlBattle_AnimCard.eCardAni.Dead1, base.gameObject, "MsgWaitEvent");
				party.Value.card3D.CardFade(false, 1f);
			}
			while (waitStack.Count != 0)
			{
				yield return new WaitForSeconds(0.1f);
			}
			yield return new WaitForSeconds(0.5f);
			foreach (KeyValuePair<SSL.DeckSlotNum, sysBattleParty> party in BattlePipeline.Enemy.partys)
			{
				if (party.Value.card3D != null)
				{
					party.Value.card3D.RemoveEffect();
				}
			}
			scriptPlayerDeck.gameObject.SetActive(false);
			sslProcess.I.Sound.Play_Sound(5002);
			scriptBattleStart.gameObject.SetActive(true);
			waitStack.Add(scriptBattleStart.gameObject);
			scriptBattleStart.BattleNotice(base.gameObject, "MsgWaitEvent", SSL.BattleTurnStatus.Complete);
			while (waitStack.Count != 0)
			{
				yield return new WaitForSeconds(0.1f);
			}
			scriptBattleStart.gameObject.SetActive(false);
			battleCurrent.PVP_TotalMonsterHP = 0;
			sslProcess.I.dataLocal.IsWinLose = (isBattleFlag = true);
			// A non-zero ArenaIdx marks an arena fight, which reports through the arena path and
			// ends on the arena result layout.
			if (battleCurrent.ArenaIdx != 0)
			{
				NetSend_ArenaBattleResult();
			}
			else
			{
				NetSend_BattleResult();
			}
			yield break;
		}
		// On a loss, the player's cards die instead, and the enemy's remaining HP is stored for
		// the result.
		waitStack.Clear();
		yield return StartCoroutine(LoadBundle(SSL.ePathT.Effect, "BE_FadeOut", true));
		GameObject EffectDie2 = GetBundleAsset<GameObject>(SSL.ePathT.Effect, "BE_FadeOut", true);
		foreach (KeyValuePair<SSL.DeckSlotNum, sysBattleParty> party2 in BattlePipeline.Player.partys)
		{
			if (party2.Value.card3D != null)
			{
				if (EffectDie2 != null)
				{
					party2.Value.card3D.AddEffect(EffectDie2, true);
				}
				waitStack.Add(party2.Value.card3D.AnimRoot.gameObject);
				party2.Value.card3D.AnimRoot.AnimationStart(ctrlBattle_AnimCard.eCardAni.Dead1, base.gameObject, "MsgWaitEvent");
				party2.Value.card3D.CardFade(false, 1f);
			}
		}
		while (waitStack.Count != 0)
		{
			yield return new WaitForSeconds(0.1f);
		}
		yield return new WaitForSeconds(0.5f);
		foreach (KeyValuePair<SSL.DeckSlotNum, sysBattleParty> party2 in BattlePipeline.Enemy.partys)
		{
			if (party2.Value.card3D != null)
			{
				party2.Value.card3D.RemoveEffect();
			}
		}
		scriptPlayerDeck.gameObject.SetActive(false);
		sslProcess.I.Sound.Play_Sound(5002);
		scriptBattleStart.gameObject.SetActive(true);
		waitStack.Add(scriptBattleStart.gameObject);
		scriptBattleStart.BattleNotice(base.gameObject, "MsgWaitEvent", SSL.BattleTurnStatus.Complete);
		while (waitStack.Count != 0)
		{
			yield return new WaitForSeconds(0.1f);
		}
		scriptBattleStart.gameObject.SetActive(false);
		battleCurrent.PVP_TotalMonsterHP = BattlePipeline.Enemy.figure.statPlay.HP;
		sslProcess.I.dataLocal.IsWinLose = (isBattleFlag = false);
		if (battleCurrent.ArenaIdx != 0)
		{
			NetSend_ArenaBattleResult();
		}
		else
		{
			NetSend_BattleResult();
		}
	}

	/// <summary>
	/// Sends the outcome. Both sides' points are their base ATK plus base HP. A loss also sends the
	/// enemy's remaining HP. After success, the player's current MMT is sent with SetMomentum,
	/// unclamped, and OnResult runs with the win flag.
	/// </summary>
	public void NetSend_BattleResult()
	{
		BattleEndBase netParam = new BattleEndBase();
		netParam._IsWinLose = isBattleFlag;
		netParam._TotalMonsterHP = ((!isBattleFlag) ? BattlePipeline.Enemy.figure.statPlay.HP : 0);
		// _KeepMMT is capped at 1000. An MMT of 1250 gives 1000, and 800 stays 800.
		netParam._KeepMMT = ((BattlePipeline.Users.Player.figure.statPlay.MMT <= 1000) ? BattlePipeline.Users.Player.figure.statPlay.MMT : 1000);
		int PointPlayer = BattlePipeline.Users.Player.figure.statBase.ATK + BattlePipeline.Users.Player.figure.statBase.HP;
		int PointEnemy = BattlePipeline.Users.Enemy.figure.statBase.ATK + BattlePipeline.Users.Enemy.figure.statBase.HP;
		if (isBattleFlag)
		{
			RM.BattleWin(PointPlayer, PointEnemy).RequestSuccess(delegate(RM_Base rm1)
			{
				int point = BattlePipeline.Users.Player.figure.statPlay.MMT;
				RM.SetMomentum(11, point).RequestSuccess(delegate(RM_Base rm2)
				{
					OnResult(rm1 as RM_EndBattle, true);
				}, true);
			}, true);
		}
		else
		{
			RM.BattleLose(netParam._TotalMonsterHP, PointPlayer, PointEnemy).RequestSuccess(delegate(RM_Base rm1)
			{
				int point = BattlePipeline.Users.Player.figure.statPlay.MMT;
				RM.SetMomentum(11, point).RequestSuccess(delegate(RM_Base rm2)
				{
					OnResult(rm1 as RM_EndBattle, false);
				}, true);
			}, true);
		}
	}

	/// <summary>
	/// Resets the mercenary and the out flag and stores the outcome. It marks IsOut when the active
	/// daily event's landmark differs from the dungeon's, during a "Day" dungeon. It requests a
	/// level-up when needed, then either shows the rare-card popup or switches to the battle result
	/// layout.
	/// </summary>
	public void OnResult(RM_EndBattle rm, bool IsWinLose)
	{
		RO_Mercenary.currMercenary = null;
		sslProcess.I.dataLocal.IsOut = false;
		sslProcess.I.dataLocal.IsWinLose = IsWinLose;
		if (DB_Dungeon.I.InDungeon.Type == "Day")
		{
			DB_WeekDailyDungeon.Row dailyEventRow = DB_WeekDailyDungeon.I.GetActiveEvent<DB_WeekDailyDungeon.Row>();
			CT_DungeonInfos.Row dungeonRow = CT_DungeonInfos.I[DB_Dungeon.I.InDungeon.DungeonID];
			if (dailyEventRow.LandMarkID != dungeonRow.LandMarkID)
			{
				sslProcess.I.dataLocal.IsOut = true;
			}
		}
		CT_CharExpInfos.Row expInfo = CT_CharExpInfos.I[DB_Character.O.Level.Value];
		// A level-up is requested when NextExp is not zero and Exp has reached TotalExp plus
		// NextExp. For example, with TotalExp 1000 and NextExp 200, an Exp of 1250 qualifies,
		// because 1250 is at least 1200.
		if (expInfo.NextExp != 0 && DB_Character.O.Exp.Value >= expInfo.NextExp + expInfo.TotalExp)
		{
			RM.LevelUp().RequestSuccess(null, true);
		}
		List<InventoryData> RewardGetCards = rm.GetRewardCards();
		if (RewardGetCards.Count != 0)
		{
			for (int i = 0; i < RewardGetCards.Count; i++)
			{
				// Only the first card with rarity 4 or more gets the popup. The method returns
				// here, and GetCardComplete makes the layout change once the popup finishes.
				if (RewardGetCards[i].GetRare >= 4)
				{
					getRewardCard = RewardGetCards[i];
					StartCoroutine(BattleGetCardPopup());
					return;
				}
			}
		}
		sslProcess.I.Layer.Change(SSL.eLayOutInst.BattleResult);
	}

	private IEnumerator BattleGetCardPopup()
	{
		yield return StartCoroutine(sslProcess.I.Layer.GetDialogAgent().Show(SSL.eDialogInst.BattleGetCard, PlayCardGet));
	}

	/// <summary>
	/// The callback run when the dialog with this id is shown. It pauses the music, vibrates the
	/// device and fills the popup, passing GetCardComplete as its completion callback.
	/// </summary>
	public void PlayCardGet(Guid id)
	{
		if (soundBG != null)
		{
			soundBG.Pause();
		}
		unitDBattleGetCard popup = sslProcess.I.Layer.GetDialogAgent().Find(id) as unitDBattleGetCard;
		if (popup != null)
		{
			Handheld.Vibrate();
			StartCoroutine(popup.SetBattleGetCardPopup(getRewardCard, GetCardComplete));
		}
	}

	/// <summary>
	/// Resumes the battle music and moves to the result layout, the same layout that OnResult would
	/// have switched to without the popup.
	/// </summary>
	public void GetCardComplete()
	{
		if (soundBG != null)
		{
			soundBG.Play();
		}
		sslProcess.I.Layer.Change(SSL.eLayOutInst.BattleResult);
	}

	/// <summary>
	/// Follows the same win and lose requests as NetSend_BattleResult, then fetches the player's
	/// arena rank before switching to the arena result. This path skips OnResult, so no rewards,
	/// level-up check or rare-card popup follow.
	/// </summary>
	public void NetSend_ArenaBattleResult()
	{
		BattleEndBase netParam = new BattleEndBase();
		netParam._IsWinLose = isBattleFlag;
		netParam._TotalMonsterHP = ((!isBattleFlag) ? BattlePipeline.Enemy.figure.statPlay.HP : 0);
		netParam._KeepMMT = ((BattlePipeline.Users.Player.figure.statPlay.MMT <= 1000) ? BattlePipeline.Users.Player.figure.statPlay.MMT : 1000);
		int PointPlayer = BattlePipeline.Users.Player.figure.statBase.ATK + BattlePipeline.Users.Player.figure.statBase.HP;
		int PointEnemy = BattlePipeline.Users.Enemy.figure.statBase.ATK + BattlePipeline.Users.Enemy.figure.statBase.HP;
		if (isBattleFlag)
		{
			RM.BattleWin(PointPlayer, PointEnemy).RequestSuccess(delegate(RM_Base rm1)
			{
				int point = BattlePipeline.Users.Player.figure.statPlay.MMT;
				RM.SetMomentum(11, point).RequestSuccess(delegate
				{
					RM.GetArenaMyRank().RequestSuccess(delegate
					{
						sslProcess.I.Layer.Change(SSL.eLayOutInst.ArenaResult);
					}, true);
				}, true);
			}, true);
		}
		else
		{
			RM.BattleLose(netParam._TotalMonsterHP, PointPlayer, PointEnemy).RequestSuccess(delegate
			{
				int point = BattlePipeline.Users.Player.figure.statPlay.MMT;
				RM.SetMomentum(11, point).RequestSuccess(delegate
				{
					RM.GetArenaMyRank().RequestSuccess(delegate
					{
						sslProcess.I.Layer.Change(SSL.eLayOutInst.ArenaResult);
					}, true);
				}, true);
			}, true);
		}
	}

	/// <summary>
	/// Re-sends the result from the player's current HP. A win also clears ReturnStage. Each
	/// outcome goes through the arena or normal sender, depending on ArenaIdx.
	/// </summary>
	public void MsgBattleResultOK()
	{
		if (BattlePipeline.Player.figure.statPlay.HP > 0)
		{
			sslProcess.I.dataLocal.ReturnStage = SSL.eLayOutInst.None;
			isBattleFlag = true;
			if (battleCurrent.ArenaIdx != 0)
			{
				NetSend_ArenaBattleResult();
			}
			else
			{
				NetSend_BattleResult();
			}
		}
		else
		{
			isBattleFlag = false;
			if (battleCurrent.ArenaIdx != 0)
			{
				NetSend_ArenaBattleResult();
			}
			else
			{
				NetSend_BattleResult();
			}
		}
	}

	public void MsgBattleResultCancel()
	{
		sslProcess.I.MsgQuitOK();
	}

	/// <summary>
	/// Shared completion callback for every animation and panel that a step waits on. List.Remove
	/// drops only the first match, so an object added twice must report twice. A sender not in the
	/// list is ignored.
	/// </summary>
	public void MsgWaitEvent(GameObject sender)
	{
		if (sender != null)
		{
			waitStack.Remove(sender);
		}
	}

	/// <summary>
	/// Raised as an event of the intro camera animation that BattleRoutine starts.
	/// </summary>
	public void MsgCameraIntroSpawn(GameObject sender)
	{
		StartCoroutine(coroutineEnemyCameraReady());
	}

	/// <summary>
	/// Ignored during a tutorial. The first press turns on fast mode, which skips the turn
	/// presentation and the momentum picker. It also locks the DataWait dialog, which BattleRoutine
	/// lifts after the last turn. Later presses do nothing.
	/// </summary>
	public void OnClick_SkipButton()
	{
		if (!isValid)
		{
			return;
		}
		if (sslProcess.I.enableTutorial && sslProcess.I.Tutorial.IsPlaying)
		{
			return;
		}
		if (!BattlePipeline.runStat_BattleFast)
		{
			BattlePipeline.runStat_BattleFast = true;
			sslProcess.I.Sound.Play_Sound(100);
			StartCoroutine(sslProcess.I.Layer.GetDialogAgent().LockDialog(SSL.eLoadingVis.DataWait));
		}
	}

	public void OnClick_CameraButton()
	{
		if (isValid)
		{
			sslProcess.I.Sound.Play_Sound(100);
			// Clearing waitStack ends any wait loop in progress at once. That step continues
			// without its pending callbacks.
			waitStack.Clear();
			scriptAnimCamera.SetViewToggle(BattlePipeline.Player);
			// The view after the toggle is saved as 0 for first-person and 1 for perspective.
			// BattleRoutine reads this value at the next battle's start.
			int toggle = 0;
			switch (scriptAnimCamera.viewType)
			{
			case ctrlBattle_AnimCamera.eCameraView.First:
				toggle = 0;
				break;
			case ctrlBattle_AnimCamera.eCameraView.Perspective:
				toggle = 1;
				break;
			}
			LocalDataManager.I.SetBattleCameraType(toggle);
		}
	}
}
