/*
 * Presents a card battle in Unity. It picks a battle manager for the current battle, preloads card
 * models, skill effects and map assets, then plays each step the manager reports as staged
 * coroutines of camera, card and HUD animations, and finally posts the result to the server. The
 * manager drives it through the Show* methods of IBattleLayout, and several of them end in
 * UpdateBattleManager, which waits until waitStack is empty and then calls
 * battleManager.UpdateState for the next step. Each animation adds its GameObject to waitStack and
 * names MsgWaitEvent as the callback that removes it, so waitStack is the shared hand-off that
 * orders the steps. Initialize must run before any Show* call, and Shutdown nulls four HUD panel
 * references, so it has to come last.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Dorvaria.Japan;
using SSL;
using SSL.Battle;
using SSLServer.Packet;
using static Table.Enumerations;
using UnityEngine;
using Random = UnityEngine.Random;
using Table;
using PRIRORA.Battle;

/// <summary>
/// Serves as the IBattleLayout view for a BattleManager component that it adds to its own
/// GameObject in Initialize. The manager receives this object through Init(this) and calls back
/// into it.
/// </summary>
public class layoutNewBattle : sslLayoutUnit, IBattleLayout
{
    /// <summary>
    /// Tracks the one-time tutorial hand-off at the player's first momentum choice. ShowMomentum
    /// moves the state from None to Occured, and Update moves it from Occured to Used after sending
    /// WaitOK, so the send happens at most once per layout instance.
    /// </summary>
    enum TutorialBattleState
    {
        None,
        Occured,
        Used,
    };
    /// <summary>
    /// Released and scheduled for destruction in BattleComplete; GetCardRT hands it out.
    /// </summary>
    ctrlRTCard CardRT;

    public int RTWidth = 380;
    public int RTHeight = 520;

    /*****
	 * 인스펙션
	 */

    public GameObject spawn2DPos;

    /// <summary>
    /// Awake requires exactly two entries here. BattleLoading_Map colours index 0 from the
    /// dungeon's MainLight and index 1 from its SubLight.
    /// </summary>
    public Light[] lights;

    /// <summary>
    /// Pending animation owners. A step adds the GameObject whose animation will call back
    /// MsgWaitEvent, then polls until this list is empty, and UpdateBattleState also waits on it
    /// before advancing the manager. Clearing the list, as several steps and the camera button do,
    /// releases any coroutine that is still polling.
    /// </summary>
    readonly List<GameObject> waitStack = new List<GameObject>();

    GameObject target;
    string targetFunc;

    public GameObject prefab3DCard;
    public GameObject spawnPerson;
    public GameObject spawnEnemy;

    public GameObject ground;
    public GameObject halfcolumn;
    public GameObject sky;

    /// <summary>
    /// Roots whose objectRotation children are switched off while the map loads and switched on
    /// again in BattleStart.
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
    public GameObject prefBuffOccupation;
    public GameObject posBuff;
    public GameObject _goIntegratedBuff;
    /// <summary>
    /// 3D cards touched by the current step. MsgWaitEvent strips effects from every card listed
    /// here, and the spawn, action and damage steps clear and refill it.
    /// </summary>
    readonly List<ctrlBattle_3DCard> cardList = new List<ctrlBattle_3DCard>();
    /// <summary>
    /// Support cards of a user enemy that corutineCard_Action hides again once the action has
    /// finished.
    /// </summary>
    readonly List<ctrlBattle_3DCard> cardHide = new List<ctrlBattle_3DCard>();
    readonly List<ctrlBattle_3DCard> cardListReverse = new List<ctrlBattle_3DCard>();

    /// <summary>
    /// Sound that corutineCard_Damage plays for an avoid, in place of a skill's damage sound.
    /// </summary>
    readonly int SOUND_INDEX_AVOID = 5100;
    readonly int SOUND_INDEX_BANNER_ACTION = 5001;

    /// <summary>
    /// Reset to int.MinValue at the start of each player momentum prompt.
    /// </summary>
    int selectedMmtIdx = int.MinValue;
    /// <summary>
    /// Set only in Awake, when the required inspector references are present. While it is false,
    /// loading, readying and both buttons do nothing.
    /// </summary>
    private bool isValid;
    private readonly int PVE_BGM_ID = 8;
    private readonly int PVP_BGM_ID = 9;
    private readonly int BOSS_BGM_ID = 16;
    private SOUNDDATA soundBG;
    private bool isBattleFlag;
    private BattleManager battleManager;
    private TutorialBattleState tutoBattleState;
    private int WaitCount;

    /// <summary>
    /// Runs the base setup, chooses the battle manager, then loads and readies the battle. The HUD
    /// panels are switched on for the loading and ready coroutines and switched off again
    /// afterwards. PlayBattleStart turns the needed ones back on once the intro finishes.
    /// </summary>
    public override IEnumerator Initialize()
    {
        yield return (StartCoroutine(base.Initialize()));

        scriptBattleStart.gameObject.SetActive(true);
        scriptPlayerStatus.gameObject.SetActive(true);
        scriptEnemyStatus.gameObject.SetActive(true);
        scriptPlayerDeck.gameObject.SetActive(true);
        scriptSplash.gameObject.SetActive(true);
        scriptMomentum.gameObject.SetActive(true);

        // Only the battle in the Ing state is used. When there is none, the coroutine stops here
        // and the panels stay active.
        battleCurrent = DB_Battle.GetBattle().GetBattleData(BattleStatus.Ing);

        if (battleCurrent == null) yield break;
        // The manager is chosen in a fixed order. An arena index above 0 comes first, then an
        // enemy player deck with at least one card gives the base manager, then a Boss monster
        // type gives the boss manager, and anything else gets the base manager. For example, a
        // boss monster battle with an empty Deck_EnemyPlayer gets BattleManager_Boss.
        if (battleCurrent.ArenaIdx > 0) battleManager = gameObject.AddComponent<BattleManager_Arena>();
        else if (battleCurrent.Deck_EnemyPlayer != null && battleCurrent.Deck_EnemyPlayer.Count > 0)
        {
            battleManager = gameObject.AddComponent<BattleManager>();
        }
        else if (battleCurrent.MonsterType == MonsterType.Boss)
        {
            battleManager = gameObject.AddComponent<BattleManager_Boss>();
        }
        else
        {
            battleManager = gameObject.AddComponent<BattleManager>();
        }
        // Init gives the manager this layout, which is how it can call the Show* methods.
        if (battleManager != null)
            battleManager.Init(this);

        // Loading must finish before BattleReady, because the ready step works on the 3D cards and
        // assets loaded here.
        yield return (StartCoroutine(BattleLoading()));
        yield return (StartCoroutine(BattleReady()));

        scriptBattleStart.gameObject.SetActive(false);
        scriptPlayerStatus.gameObject.SetActive(false);
        scriptEnemyStatus.gameObject.SetActive(false);
        scriptPlayerDeck.gameObject.SetActive(false);
        scriptSplash.gameObject.SetActive(false);
        scriptMomentum.gameObject.SetActive(false);
        scriptCalculate.gameObject.SetActive(false);
        _goIntegratedBuff.SetActive(false);
    }

    /// <summary>
    /// Releases the HUD panels before the base shutdown. battleManager is then dropped, so a later
    /// UpdateBattleManager call starts nothing.
    /// </summary>
    public override IEnumerator Shutdown()
    {
        yield return (StartCoroutine(BattleComplete()));
        battleManager = null;
        yield return (StartCoroutine(base.Shutdown()));
    }

    /// <summary>
    /// Starts background music that depends on the opponent: PVP_BGM_ID for a user enemy,
    /// BOSS_BGM_ID for a boss monster and PVE_BGM_ID otherwise. Only the user-enemy branch keeps
    /// the returned SOUNDDATA in soundBG, which PlayCardGet pauses and GetCardComplete resumes.
    /// </summary>
    public override void LayoutEnable()
    {
        if (battleManager != null && battleManager.Enemy != null)
        {
            if (battleManager.Enemy is BattleActor_Enemy_User)
                soundBG = sslProcess.I.Sound.Play_SoundBG((int)PVP_BGM_ID);
            else if (battleCurrent != null)
            {
                if (battleCurrent.MonsterType == MonsterType.Boss)
                {
                    sslProcess.I.Sound.Play_SoundBG((int)BOSS_BGM_ID);
                }
                else
                    sslProcess.I.Sound.Play_SoundBG((int)PVE_BGM_ID);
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

    /*
	 * 인게임
	 */

    protected override void Awake()
    {
        // isValid is set only when every checked reference is assigned, spawn3DPos is non-empty
        // and lights has exactly two entries. Otherwise the battle loads nothing and the buttons
        // ignore clicks.
        base.Awake();

        if (btnSkip != null && spawn2DPos != null && prefab3DCard != null && spawnPerson != null
            && spawnEnemy != null && ground != null && halfcolumn != null && spawn3DPos.Length > 0
            && scriptPlayerStatus != null && scriptPlayerDeck != null && scriptSplash != null
            && scriptMomentum != null && scriptBattleStart != null && scriptAnimCamera != null
            && scriptCalculate != null && scriptEnemyStatus != null && lights.Length == 2)
        {
            waitStack.Clear();
            isValid = true;
        }
    }

    /// <summary>
    /// Checks each frame for the tutorial hand-off. After ShowMomentum marks the state Occured, the
    /// first frame on which the tutorial is waiting sends WaitOK and marks the state Used, so later
    /// frames skip it.
    /// </summary>
    void Update()
    {
        if (sslProcess.I.enableTutorial)
        {
            if (sslProcess.I.Tutorial.IsPlaying && tutoBattleState == TutorialBattleState.Occured)
            {
                if (sslProcess.I.Tutorial.IsWaiting())
                {
                    tutoBattleState = TutorialBattleState.Used;
                    StartCoroutine(sslProcess.I.Tutorial.WaitSend(eTutWait.WaitOK));
                }
            }
        }
    }

    /// <summary>
    /// Tears down the battle visuals on shutdown. The RT card's Release coroutine is started
    /// without waiting, and its GameObject is destroyed 5 seconds later, which gives that release
    /// time to run.
    /// </summary>
    IEnumerator BattleComplete()
    {
        if (CardRT)
        {
            CardRT.gameObject.SetActive(true);
            StartCoroutine(CardRT.Release());
            Destroy(CardRT.gameObject, 5.0f);
            CardRT = null;
        }

        // The four panels are reactivated before their Release coroutines run, and each release is
        // awaited in turn.
        scriptSplash.gameObject.SetActive(true);
        scriptPlayerStatus.gameObject.SetActive(true);
        scriptPlayerDeck.gameObject.SetActive(true);
        scriptMomentum.gameObject.SetActive(true);

        yield return (StartCoroutine(scriptSplash.Release()));
        yield return (StartCoroutine(scriptPlayerStatus.Release()));
        yield return (StartCoroutine(scriptPlayerDeck.Release()));
        yield return (StartCoroutine(scriptMomentum.Release()));

        // Once these references are nulled, any method that touches these panels would fail, so
        // nothing may run after Shutdown.
        scriptSplash = null;
        scriptPlayerStatus = null;
        scriptPlayerDeck = null;
        scriptMomentum = null;
    }

    /// <summary>
    /// Loads in a fixed order: skill effect bundles first, then one 3D card per deck card, then the
    /// map materials and lights.
    /// </summary>
    public IEnumerator BattleLoading()
    {
        if (!isValid) yield break;

        yield return (StartCoroutine(SkillResourceLoading()));
        yield return (StartCoroutine(BattleLoading_Card(battleManager.Player, battleManager.Enemy)));
        yield return (StartCoroutine(BattleLoading_Map()));

        yield return null;
    }

    /// <summary>
    /// Preloads the effect bundles needed by the first skill of every card on both sides, so that
    /// later GetBundleAsset calls during turns find them already loaded.
    /// </summary>
    public IEnumerator SkillResourceLoading()
    {
        if (battleManager == null || battleManager.Player == null || battleManager.Enemy == null) yield break;

        // Gathers the main, support and assist cards of both sides. An assist getter that returns
        // null just adds a null entry, which the loop below skips.
        var cards = new List<BattleCard>(24);

        var player = battleManager.Player;
        cards.AddRange(player.GetMainDeck());
        cards.AddRange(player.GetSupportDeck());
        cards.Add(player.GetAssistCard());

        var enemy = battleManager.Enemy;
        cards.AddRange(enemy.GetMainDeck());
        cards.AddRange(enemy.GetSupportDeck());
        cards.Add(enemy.GetAssistCard());

        var listSkillID = new List<int>(36);
        // Skill IDs are de-duplicated, so if two cards both carry skill 1001 its bundles load
        // once. A skill ID of 0 or less is ignored.
        foreach (var card in cards)
        {
            if (card == null) continue;
            var skill = card.Skill_01;
            if (skill != null && skill.SkillID > 0 && !listSkillID.Contains(skill.SkillID))
                listSkillID.Add(skill.SkillID);
        }

        // Each unique skill resolves to its effect row and loads up to three bundles: spawn,
        // action and damage. Empty names are skipped, as are skills whose row is missing from
        // either table.
        foreach (var id in listSkillID)
        {
            var skillR = CT_SkillInfos.I[id];
            if (skillR == null) continue;

            var effectR = CT_SkillEffectInfos.I[skillR.SkillEffectID];
            if (effectR == null) continue;

            if (!String.IsNullOrEmpty(effectR.EffectSpawn))
            {
                yield return (StartCoroutine(LoadBundle(ePathT.Effect, effectR.EffectSpawn, true)));
            }

            if (!String.IsNullOrEmpty(effectR.EffectAction))
            {
                yield return (StartCoroutine(LoadBundle(ePathT.Effect, effectR.EffectAction, true)));
            }

            if (!String.IsNullOrEmpty(effectR.EffectDamage))
            {
                yield return (StartCoroutine(LoadBundle(ePathT.Effect, effectR.EffectDamage, true)));
            }
        }
    }

    /// <summary>
    /// Creates the 3D cards in this order: player elemental, main, support and assist, then the
    /// enemy elemental (user enemies only), main and support. Enemy assist cards get no 3D card
    /// here.
    /// </summary>
    protected IEnumerator BattleLoading_Card(BattleActor player, BattleActor enemy)
    {
        if (!isValid || player == null || enemy == null) yield break;

        // player elemental card
        {
            var card = player.GetElementalCard();

            if (card != null)
                yield return (StartCoroutine(Add3DCard(player, card, spawnPerson)));
        }

        // player main cards
        {
            var list = player.GetMainDeck();

            // An empty or null player main deck ends the whole coroutine here, so none of the
            // later player or enemy cards are created.
            if (list == null || list.Count == 0) yield break;

            yield return (StartCoroutine(Add3DCard(player, list, spawnPerson)));

            // player support cards
            list = player.GetSupportDeck();

            if (list != null && list.Count > 0)
                yield return (StartCoroutine(Add3DCard(player, list, spawnPerson)));

            // player assist card
            {
                var card = player.GetAssistCard();

                if (card != null)
                    yield return (StartCoroutine(Add3DCard(player, card, spawnPerson)));
            }
        }

        // enemy elemental card
        if (enemy is BattleActor_Enemy_User)
        {
            // Only a user enemy gets an elemental 3D card; a monster enemy goes straight to its
            // main deck.
            var card = enemy.GetElementalCard();

            if (card != null)
                yield return (StartCoroutine(Add3DCard(enemy, card, spawnEnemy)));
        }

        // enemy main cards
        {
            var list = enemy.GetMainDeck();

            // The same early exit applies to the enemy: without a main deck, no enemy support
            // cards are created.
            if (list == null || list.Count == 0) yield break;

            yield return (StartCoroutine(Add3DCard(enemy, list, spawnEnemy)));

            // enemy support cards
            list = enemy.GetSupportDeck();

            if (list != null && list.Count > 0)
                yield return (StartCoroutine(Add3DCard(enemy, list, spawnEnemy)));
        }
    }

    /// <summary>
    /// Instantiates prefab3DCard under spawnPos for each card, links it back through Card3D and
    /// readies it with its position in the list. For example, the third of five cards is readied
    /// with index 2 and total 5. An instance without ctrlBattle_3DCard is still created but never
    /// linked to its card.
    /// </summary>
    protected IEnumerator Add3DCard(BattleActor actor, List<BattleCard> list, GameObject spawnPos)
    {
        for (var i = 0; i < list.Count; ++i)
        {
            var cardObject = NGUITools.AddChild(spawnPos, prefab3DCard);
            var cardScript = cardObject.GetComponent<ctrlBattle_3DCard>();

            if (cardScript != null)
            {
                // Every card is tagged MainSlot1, whichever deck it came from.
                cardScript.DeckSlot = DeckSlotNum.MainSlot1;
                list[i].Card3D = cardScript;

                // Each card is readied before the next one is created, so loading time grows with
                // deck size.
                yield return StartCoroutine(cardScript.ReadyBattleCard(actor, list[i], i, list.Count));
            }
        }
    }

    /// <summary>
    /// Single-card form of the list overload; the card is readied as index 0 of a total of 1.
    /// </summary>
    protected IEnumerator Add3DCard(BattleActor actor, BattleCard card, GameObject spawnPos)
    {
        var cardObject = NGUITools.AddChild(spawnPos, prefab3DCard);
        var cardScript = cardObject.GetComponent<ctrlBattle_3DCard>();

        if (cardScript != null)
        {
            cardScript.DeckSlot = DeckSlotNum.MainSlot1;
            card.Card3D = cardScript;

            yield return StartCoroutine(cardScript.ReadyBattleCard(actor, card, 0, 1));
        }
    }

    /// <summary>
    /// Applies the current dungeon's panorama, ground and sky materials and its two light colours.
    /// Without a current dungeon, only the rotation scripts are switched off.
    /// </summary>
    protected IEnumerator BattleLoading_Map()
    {
        if (!isValid) yield break;

        // 패널라마 변경시 HalfColumn rotate 를 끄고 넣어야 한다.
        // 패널라마 변경시 HalfColumn rotate 를 끄고 넣어야 한다.
        // 패널라마 변경시 HalfColumn rotate 를 끄고 넣어야 한다.
        foreach (var rot in spawn3DPos)
        {
            // The panorama's rotation scripts are turned off while the materials change, and
            // BattleStart turns them back on.
            var rots = rot.GetComponentsInChildren<objectRotation>();

            foreach (var scriptrot in rots)
                scriptrot.enabled = false;
        }
        // 패널라마 변경시 HalfColumn rotate 를 끄고 넣어야 한다.
        // 패널라마 변경시 HalfColumn rotate 를 끄고 넣어야 한다.
        // 패널라마 변경시 HalfColumn rotate 를 끄고 넣어야 한다.

        var dungeonR = sslProcess.I.dataLocal.current_Dungeon;
        if (dungeonR != null)
        {
            // Only the Y scale follows the dungeon's PanoramaHeight; a height of 2 makes the
            // column twice as tall.
            halfcolumn.transform.localScale = new UnityEngine.Vector3(1, dungeonR.PanoramaHeight, 1);
        }

        // Set assets
        if (dungeonR != null)
        {
            /***
             * 패너라마 설정
             */
            yield return (StartCoroutine(LoadBundle(ePathT.Tex2DDungeon, dungeonR.PanoramaImage, true)));
            var PanoramaMat = GetBundleAsset<Material>(ePathT.Tex2DDungeon, dungeonR.PanoramaImage, true);
            var PanaramaRenderers = halfcolumn.GetComponentsInChildren<MeshRenderer>();
            foreach (var renderer in PanaramaRenderers)
            {
                if (renderer != null && PanoramaMat != null)
                {
                    // Renderer.materials returns a copy of the array. Slot 0 is replaced in that
                    // copy and the array is assigned back, because changing the copy alone would
                    // not reach the renderer.
                    var mats = renderer.materials;
                    if ((mats.Length) > 0)
                    {
                        mats[0] = PanoramaMat;
                    }
                    renderer.materials = mats;
                }
            }

            /***
             * 땅덩이 설정
             */
            yield return (StartCoroutine(LoadBundle(ePathT.Tex2DDungeon, dungeonR.GroundImage, true)));
            var GroundMat = GetBundleAsset<Material>(ePathT.Tex2DDungeon, dungeonR.GroundImage, true);
            var GroundRenderer = ground.GetComponent<MeshRenderer>();
            if (GroundRenderer != null && GroundMat != null)
            {
                var mats = GroundRenderer.materials;
                if ((mats.Length) > 0)
                {
                    mats[0] = GroundMat;
                }
                GroundRenderer.materials = mats;
            }

            /***
             * 하늘 설정
             */
            yield return (StartCoroutine(LoadBundle(ePathT.Tex2DDungeon, dungeonR.SkyImage, true)));
            var SkyMat = GetBundleAsset<Material>(ePathT.Tex2DDungeon, dungeonR.SkyImage, true);
            var SkyRenderer = sky.GetComponent<MeshRenderer>();
            if (SkyRenderer != null && SkyMat != null)
            {
                var mats = SkyRenderer.materials;
                if ((mats.Length) > 0)
                {
                    mats[0] = SkyMat;
                }
                SkyRenderer.materials = mats;
                // The sky texture is set to repeat, so UVs outside 0 to 1 tile instead of
                // clamping.
                SkyMat.mainTexture.wrapMode = TextureWrapMode.Repeat;
            }

            /***
             * 라이트 설정
             */
            var MainLightValue = dungeonR.MainLight.Split('.');
            var SubLightValue = dungeonR.SubLight.Split('.');
            // Light colours are stored as dot-separated components from 0 to 255. For example,
            // "255.128.0" splits into three parts and becomes (1, 0.502, 0). Fewer than three
            // parts, or text that is not numeric, throws at this point.
            lights[0].color = new UnityEngine.Color(float.Parse(MainLightValue[0]) / 255, float.Parse(MainLightValue[1]) / 255, float.Parse(MainLightValue[2]) / 255);
            lights[1].color = new UnityEngine.Color(float.Parse(SubLightValue[0]) / 255, float.Parse(SubLightValue[1]) / 255, float.Parse(SubLightValue[2]) / 255);
        }
    }

    /***********
	 * 전투 셋팅전 로딩
	 */

    public IEnumerator BattleReady()
    {
        // Readies the HUD for both actors after loading. The arena flag is passed only to the
        // player status panel, and a BattleActor_Enemy with a 3D card status readies that status
        // too. The method ends by handing control back to the manager.
        if (!isValid) yield break;

        if (scriptAnimCamera != null)
        {
            // The idle first-person camera starts with no callback, so waitStack does not track
            // it.
            scriptAnimCamera.AnimationStart(null, null, ctrlBattle_AnimCamera.eCameraAni.IdleFirst1, null);
        }

        var isArena = battleCurrent.ArenaIdx > 0;

        yield return (StartCoroutine(scriptPlayerStatus.ReadyStatus(battleManager.Player, isArena)));
        yield return (StartCoroutine(scriptPlayerDeck.ReadyDeck(battleManager.Player)));
        yield return (StartCoroutine(scriptMomentum.ReadyMomentum(battleManager.Player)));

        yield return (StartCoroutine(scriptEnemyStatus.ReadyStatus(battleManager.Enemy)));

        var enemy = battleManager.Enemy as BattleActor_Enemy;

        if (enemy != null && enemy.Enemy3DCardStatus != null)
            yield return StartCoroutine(enemy.Enemy3DCardStatus.ReadyStatus());

        yield return (StartCoroutine(scriptSplash.Restore()));

        // The camera is tied to the player before the manager advances to its first state.
        scriptAnimCamera.Ready(battleManager.Player);
        UpdateBattleManager();
    }

    /// <summary>
    /// Runs when the intro camera raises MsgCameraIntroSpawn, and brings the enemy's cards on stage
    /// using skill 1's effect row for the spawn effect, sound and animation. Cards appear 0.15
    /// seconds apart. After a 3-second hold, a user enemy's support cards are hidden again and the
    /// effects are removed from every spawned card.
    /// </summary>
    IEnumerator coroutineEnemyCameraReady()
    {
        var normalSkill = CT_SkillInfos.I[1];

        // If skill 1 is not in the table, no enemy card is spawned.
        if (normalSkill == null) yield break;

        var effectR = CT_SkillEffectInfos.I[normalSkill.SkillEffectID];
        var enemy = battleManager.Enemy;

        cardList.Clear();

        // spawn effect
        GameObject objEffectSpawn = null;
        if (!String.IsNullOrEmpty(effectR.EffectSpawn))
        {
            yield return (StartCoroutine(LoadBundle(ePathT.Effect, effectR.EffectSpawn, true)));
            objEffectSpawn = GetBundleAsset<GameObject>(ePathT.Effect, effectR.EffectSpawn, true);
        }

        // A user enemy shows its elemental card plus its main and support decks; a monster shows
        // its elemental card and support deck only.
        if (enemy is BattleActor_Enemy_User)
        {
            var leader = enemy.GetElementalCard();

            if (leader != null && leader.Card3D != null)
                leader.Card3D.CardFade(true, 0.1f);

            var main = enemy.GetMainDeck();
            if (main != null)
            {
                for (var i = 0; i < main.Count; ++i)
                {
                    yield return new WaitForSeconds(0.15f);
                    if (Set3DCardInDeck(main[i], normalSkill, objEffectSpawn) == false)
                    {
                        continue;
                    }
                }
            }

            var support = enemy.GetSupportDeck();
            if (support != null)
            {
                for (var i = 0; i < support.Count; ++i)
                {
                    yield return new WaitForSeconds(0.15f);
                    if (Set3DCardInDeck(support[i], normalSkill, objEffectSpawn) == false)
                    {
                        continue;
                    }
                }
            }
        }
        else if (enemy is BattleActor_Enemy)
        {
            var leader = enemy.GetElementalCard();

            if (leader != null && leader.Card3D != null)
                leader.Card3D.CardFade(true, 0.1f);

            var follows = enemy.GetSupportDeck();
            if (follows != null)
            {
                for (var i = 0; i < follows.Count; ++i)
                {
                    yield return new WaitForSeconds(0.15f);

                    if (Set3DCardInDeck(follows[i], normalSkill, objEffectSpawn) == false)
                    {
                        continue;
                    }
                }
            }
        }

        yield return new WaitForSeconds(3);
        if (enemy is BattleActor_Enemy_User)
        {
            var support = enemy.GetSupportDeck();

            if (support != null)
            {
                for (var i = 0; i < support.Count; ++i)
                {
                    if (support[i].Card3D != null)
                    {
                        var card3D = support[i].Card3D;

                        if (card3D != null)
                            card3D.gameObject.SetActive(false);
                    }
                }
            }
        }

        foreach (var card in cardList)
            card.RemoveEffect();

        yield return null;
    }

    /// <summary>
    /// Plays the spawn presentation on one card: the spawn sound, an optional effect, the row's
    /// SpawnAnimation and a 2-second fade-in. It returns false without playing anything when the
    /// card has no 3D object or the skill's effect row is missing. The card is added to cardList
    /// before the row check, so it still gets cleaned up later.
    /// </summary>
    bool Set3DCardInDeck(BattleCard card, CT_SkillInfos.Row normalSkill, GameObject effectSpawnObj, string key = "")
    {
        var Card3D = card.Card3D;

        if (Card3D == null) return false;
        cardList.Add(Card3D);

        var effectR = CT_SkillEffectInfos.I[normalSkill.SkillEffectID];
        if (effectR == null) return false;
        // effect sonud
        if (effectR.SoundSpawn != 0)
        {
            sslProcess.I.Sound.Play_Sound(effectR.SoundSpawn.Value);
        }
        // sound


        //effect
        if (effectSpawnObj != null)
        {
            Card3D.AddEffect(effectSpawnObj, true);
        }
        Card3D.AnimRoot.AnimationStart(effectR.SpawnAnimation);
        Card3D.CardFade(true, 2.0f);

        return true;
    }

    /// <summary>
    /// Callback for ready animations. It removes the sender, and once no waits remain it turns off
    /// the camera of priorityCam's first entry and advances the manager. A null sender is ignored.
    /// </summary>
    public void MsgBattleReadyComplete(GameObject sender)
    {
        if (sender != null)
        {
            waitStack.Remove(sender);

            if (waitStack.Count == 0)
            {
                ((Camera)priorityCam[0].GetComponent<Camera>()).enabled = false;

                UpdateBattleManager();
            }
        }
    }


    /// <summary>
    /// Starts the intro. It hides the skip and camera buttons, restarts the panorama rotation that
    /// was stopped during map loading, lifts the Battle loading lock and runs PlayBattleStart.
    /// </summary>
    void BattleStart()
    {
        btnSkip.gameObject.SetActive(false);
        btnCamera.gameObject.SetActive(false);

        // 패너라마 활성화
        foreach (var rot in spawn3DPos)
        {
            var rots = rot.GetComponentsInChildren<objectRotation>();

            foreach (var scriptrot in rots)
                scriptrot.enabled = true;
        }

        sslProcess.I.Layer.GetDialogAgent().UnLockDialog(eLoadingVis.Battle);

        StartCoroutine(PlayBattleStart());
    }

    /// <summary>
    /// Plays the intro camera, then the ready banner, then shows the HUD and releases the manager.
    /// Partway through, the MainIntro1 animation raises MsgCameraIntroSpawn to spawn the enemy
    /// cards, and at its end it calls MsgWaitEvent, which empties waitStack.
    /// </summary>
    IEnumerator PlayBattleStart()
    {
        yield return new WaitForSeconds(0.5f);

        waitStack.Add(scriptAnimCamera.gameObject);
        scriptAnimCamera.SetViewType(ctrlBattle_AnimCamera.eCameraView.First);

        var events = new List<string>();
        events.Add("MsgCameraIntroSpawn");

        scriptAnimCamera.AnimationStart(gameObject, "MsgWaitEvent", ctrlBattle_AnimCamera.eCameraAni.MainIntro1, events);

        while (waitStack.Count != 0)
            yield return new WaitForFixedUpdate();

        // A stored camera type of 1, which OnClick_CameraButton saves for the perspective view,
        // toggles away from the first-person view set above.
        if (LocalDataManager.I.GetBattleCameraType() == 1)
        {
            scriptAnimCamera.SetViewToggle(battleManager.Player);
        }

        sslProcess.I.Sound.Play_Sound(SOUND_INDEX_BANNER_ACTION);

        scriptBattleStart.gameObject.SetActive(true);
        waitStack.Add(scriptBattleStart.gameObject);
        scriptBattleStart.BattleNotice(gameObject, "MsgWaitEvent", BattleTurnStatus.Ready);

        while (waitStack.Count != 0)
            yield return new WaitForFixedUpdate();

        scriptBattleStart.gameObject.SetActive(false);
        scriptPlayerStatus.gameObject.SetActive(true);
        scriptEnemyStatus.gameObject.SetActive(true);
        scriptCalculate.gameObject.SetActive(true);
        scriptPlayerDeck.gameObject.SetActive(true);

        btnSkip.gameObject.SetActive(true);
        btnCamera.gameObject.SetActive(true);

        // If the enemy is not a BattleActor_Enemy, or has no 3D card status, the coroutine stops
        // here. That happens before battleManager.Flag is set and before UpdateBattleManager is
        // called.
        if (battleManager == null || battleManager.Enemy == null) yield break;
        if (!(battleManager.Enemy is BattleActor_Enemy)) yield break;

        var enemy = battleManager.Enemy as BattleActor_Enemy;

        if (enemy == null || enemy.Enemy3DCardStatus == null) yield break;

        enemy.Enemy3DCardStatus.BattleStart();

        if (sslProcess.I.enableTutorial)
        {
            if (sslProcess.I.Tutorial.IsPlaying)
            {
                // While a tutorial holds the pause, this loop polls every 0.1 seconds and answers
                // each wait with WaitOK, so the battle does not start until the tutorial lets go.
                while (sslProcess.I.Tutorial.TutorialPause)
                {
                    if (sslProcess.I.Tutorial.IsWaiting())
                    {
                        yield return StartCoroutine(sslProcess.I.Tutorial.WaitSend(eTutWait.WaitOK));
                    }
                    yield return new WaitForSeconds(0.1f);
                }
            }
        }

        //buff occupation
        if (prefBuffOccupation != null)
        {
            var buffObj = NGUITools.AddChild(posBuff, prefBuffOccupation);

            if (buffObj != null)
            {
                var buff = buffObj.GetComponent<ctrlBuffOccupation>();

                if (buff != null)
                {
                    buff.SetBuffOccupation();
                }
            }
        }

        // Flag is raised only after the intro, the tutorial and the buff pop-up are done, and then
        // the manager is advanced.
        battleManager.Flag = true;

        UpdateBattleManager();
    }

    /// <summary>
    /// Victory sequence. It snaps both HUD bars and plays the fade-out death on every enemy card,
    /// waiting for all of them. After 0.5 seconds it removes the effects, waits for any post-turn
    /// step, shows the completion banner and posts the result.
    /// </summary>
    IEnumerator BattleWin()
    {
        // Clearing first drops any waits left over from the turn that ended the battle, so the
        // loops below wait only on the death animations and the banner.
        waitStack.Clear();

        scriptPlayerStatus.SetPlayerHp(battleManager.Player, true);
        scriptPlayerStatus.SetPlayerMMT(battleManager.Player, true);
        scriptEnemyStatus.SetEnemyHp(battleManager.Enemy, true);
        scriptEnemyStatus.SetEnemyMMT(battleManager.Enemy, true);

        yield return StartCoroutine(LoadBundle(ePathT.Effect, "BE_FadeOut", true));
        var EffectDie = GetBundleAsset<GameObject>(ePathT.Effect, "BE_FadeOut", true);

        if ((battleManager.Enemy is BattleActor_Enemy_User))
        {
            var card = battleManager.Enemy.GetElementalCard();
            if (EffectDie != null)
            {
                card.Card3D.AddEffect(EffectDie, true);
            }
            waitStack.Add(card.Card3D.AnimRoot.gameObject);
            card.Card3D.AnimRoot.AnimationStart(ctrlBattle_AnimCard.eCardAni.Dead1, gameObject, "MsgWaitEvent");
            card.Card3D.CardFade(false, 1.0f);
        }
        foreach (var card in battleManager.Enemy.GetMainDeck())
        {
            if (EffectDie != null)
            {
                card.Card3D.AddEffect(EffectDie, true);
            }
            waitStack.Add(card.Card3D.AnimRoot.gameObject);
            card.Card3D.AnimRoot.AnimationStart(ctrlBattle_AnimCard.eCardAni.Dead1, gameObject, "MsgWaitEvent");
            card.Card3D.CardFade(false, 1.0f);
        }

        foreach (var card in battleManager.Enemy.GetSupportDeck())
        {
            if (EffectDie != null)
            {
                card.Card3D.AddEffect(EffectDie, true);
            }
            waitStack.Add(card.Card3D.AnimRoot.gameObject);
            card.Card3D.AnimRoot.AnimationStart(ctrlBattle_AnimCard.eCardAni.Dead1, gameObject, "MsgWaitEvent");
            card.Card3D.CardFade(false, 1.0f);
        }

        while (waitStack.Count != 0)
            yield return new WaitForFixedUpdate();

        yield return new WaitForSeconds(0.5f);

        if ((battleManager.Enemy is BattleActor_Enemy_User))
        {
            var card = battleManager.Enemy.GetElementalCard();
            card.Card3D.RemoveEffect();
        }
        foreach (var card in battleManager.Enemy.GetMainDeck())
        {
            card.Card3D.RemoveEffect();
        }

        foreach (var card in battleManager.Enemy.GetSupportDeck())
        {
            card.Card3D.RemoveEffect();
        }

        // cardBattlePostFlag is true while corutineCardBattlePost runs. Waiting here keeps the
        // banner from starting while the last condition effects are still being applied.
        while (cardBattlePostFlag)
        {
            yield return new WaitForFixedUpdate();
        }

        scriptPlayerDeck.gameObject.SetActive(false);
        sslProcess.I.Sound.Play_Sound(5002);
        scriptBattleStart.gameObject.SetActive(true);
        waitStack.Add(scriptBattleStart.gameObject);
        scriptBattleStart.BattleNotice(gameObject, "MsgWaitEvent", BattleTurnStatus.Complete);

        while (waitStack.Count != 0)
            yield return new WaitForFixedUpdate();

        scriptBattleStart.gameObject.SetActive(false);

        isBattleFlag = true;

        // An arena index above 0 sends the result through the arena request chain.
        if (battleCurrent.ArenaIdx > 0)
        {
            NetSend_ArenaBattleResult();
        }
        else
        {
            NetSend_BattleResult();
        }
    }

    /// <summary>
    /// Defeat sequence. The player's cards die first and are waited on. After 0.5 seconds the
    /// enemy's cards die at the same time as the completion banner plays, and the final wait covers
    /// both before the result is posted.
    /// </summary>
    IEnumerator BattleLose()
    {
        waitStack.Clear();

        scriptPlayerStatus.SetPlayerHp(battleManager.Player, true);
        scriptPlayerStatus.SetPlayerMMT(battleManager.Player, true);
        scriptEnemyStatus.SetEnemyHp(battleManager.Enemy, true);
        scriptEnemyStatus.SetEnemyMMT(battleManager.Enemy, true);

        yield return StartCoroutine(LoadBundle(ePathT.Effect, "BE_FadeOut", true));
        var EffectDie = GetBundleAsset<GameObject>(ePathT.Effect, "BE_FadeOut", true);

        {
            var card = battleManager.Player.GetElementalCard();
            RemoveCard3D(card, EffectDie);
        }

        var list = battleManager.Player.GetMainDeck();
        foreach (var card in list)
        {
            RemoveCard3D(card, EffectDie);
        }

        list = battleManager.Player.GetSupportDeck();
        foreach (var card in list)
        {
            RemoveCard3D(card, EffectDie);
        }

        while (waitStack.Count != 0)
            yield return new WaitForFixedUpdate();

        yield return new WaitForSeconds(0.5f);

        if ((battleManager.Enemy is BattleActor_Enemy_User))
        {
            var card = battleManager.Enemy.GetElementalCard();
            RemoveCard3D(card, EffectDie);
        }

        // Enemy death animations get no wait of their own. Their entries stay in waitStack, so the
        // wait after the banner also waits for them.
        list = battleManager.Enemy.GetMainDeck();
        foreach (var card in list)
        {
            RemoveCard3D(card, EffectDie);
        }

        list = battleManager.Enemy.GetSupportDeck();
        foreach (var card in list)
        {
            RemoveCard3D(card, EffectDie);
        }

        scriptPlayerDeck.gameObject.SetActive(false);
        sslProcess.I.Sound.Play_Sound(5002);
        scriptBattleStart.gameObject.SetActive(true);
        waitStack.Add(scriptBattleStart.gameObject);
        scriptBattleStart.BattleNotice(gameObject, "MsgWaitEvent", BattleTurnStatus.Complete);

        while (waitStack.Count != 0)
            yield return new WaitForFixedUpdate();

        scriptBattleStart.gameObject.SetActive(false);

        isBattleFlag = false;

        if (battleCurrent.ArenaIdx > 0)
        {
            NetSend_ArenaBattleResult();
        }
        else
        {
            NetSend_BattleResult();
        }
    }

    /// <summary>
    /// Death step for one card that tolerates a null card or a card without a 3D object. It adds
    /// the death effect if one was loaded, registers the card's animation root in waitStack before
    /// starting Dead1 with the MsgWaitEvent callback, and fades the card out over 1 second.
    /// </summary>
    void RemoveCard3D(BattleCard card, GameObject effectDie)
    {
        if (card != null && card.Card3D != null)
        {
            if (effectDie != null)
            {
                card.Card3D.AddEffect(effectDie, true);
            }
            waitStack.Add(card.Card3D.AnimRoot.gameObject);
            card.Card3D.AnimRoot.AnimationStart(ctrlBattle_AnimCard.eCardAni.Dead1, gameObject, "MsgWaitEvent");
            card.Card3D.CardFade(false, 1.0f);
        }
    }

    /// <summary>
    /// Set while a momentum choice is pending. A second BattleMomentum call made before
    /// SetSelectedMmtIdx clears it returns at once, without advancing the manager.
    /// </summary>
    bool flag_MMT = false;

    /// <summary>
    /// Gets the momentum choice for the actor. A skipping player or any enemy chooses index 0
    /// straight away. Otherwise the momentum panel is shown with the given wait time, and the
    /// coroutine polls until MsgMmtSelectEvent reports the pick and removes the panel from
    /// waitStack.
    /// </summary>
    IEnumerator BattleMomentum(BattleActor actor, float mmtWaitTime)
    {
        if (flag_MMT) yield break;

        flag_MMT = true;

        // Clearing first means only the panel added below can hold the loop.
        waitStack.Clear();

        if (actor is BattleActor_Player)
        {
            selectedMmtIdx = int.MinValue;

            if (IsSkip == true)
            {
                SetSelectedMmtIdx(0);
            }
            else
            {
                waitStack.Add(scriptMomentum.gameObject);
                scriptMomentum.MomentumWait = mmtWaitTime;
                btnSkip.gameObject.SetActive(false);
                btnCamera.gameObject.SetActive(false);
                scriptMomentum.gameObject.SetActive(true);
                scriptMomentum.BattleMomentum(gameObject, "MsgMmtSelectEvent");

                sslProcess.I.Sound.Play_Sound(5005);

                while (waitStack.Count != 0)
                    yield return new WaitForFixedUpdate();

                scriptMomentum.gameObject.SetActive(false);

                btnSkip.gameObject.SetActive(true);
                btnCamera.gameObject.SetActive(true);
            }
        }
        else
        {
            SetSelectedMmtIdx(0);
        }

        // Whichever branch ran, SetSelectedMmtIdx has already set Flag, so the manager can proceed
        // once no waits remain.
        UpdateBattleManager();
    }

    /// <summary>
    /// Panel callback that receives [sender, command]. The command is converted to int, so {panel,
    /// 2} selects index 2. The index must be set before MsgWaitEvent runs, because removing the
    /// panel from waitStack is what lets BattleMomentum continue.
    /// </summary>
    void MsgMmtSelectEvent(object[] objArray)
    {
        var sender = objArray[0] as GameObject;
        var command = Convert.ToInt32(objArray[1]);

        SetSelectedMmtIdx(command);
        MsgWaitEvent(sender);
    }

    /// <summary>
    /// Clears the re-entry guard and publishes the choice to the manager together with Flag.
    /// </summary>
    void SetSelectedMmtIdx(int idx)
    {
        flag_MMT = false;
        battleManager.SelectedSkillIndex = idx;
        battleManager.Flag = true;
    }

    /// <summary>
    /// Shows the calculation panel for the current actor with the two given values; while skipping,
    /// nothing is shown. Unlike most turn steps, this coroutine does not call UpdateBattleManager.
    /// </summary>
    IEnumerator BattleAdventage(int aaa, int lva)
    {
        if (IsSkip == false)
        {
            scriptCalculate.BattleToggle(battleManager.CurActor);
            // 상성 상승치와 레벨업 보너스 비율
            scriptCalculate.BattleCalc(aaa, lva);
        }

        yield return null;
    }

    /// <summary>
    /// In boss battles, shows a boss line before the actor's skill and waits through SetBossMsg. A
    /// pending Gossip string takes precedence and is cleared once shown, so it appears only once;
    /// otherwise the skill's CollectionNotice, if any, is shown on every use of that skill. In
    /// other battle types the method returns before touching waitStack.
    /// </summary>
    IEnumerator BattleBossGossip(BattleActor enemy, CT_SkillInfos.Row skillR)
    {
        if (battleCurrent.MonsterType != MonsterType.Boss) yield break;
        waitStack.Clear();

        if (enemy is BattleActor_Enemy_Monster_Boss)
        {
            var boss = enemy as BattleActor_Enemy_Monster_Boss;

            if (!String.IsNullOrEmpty(boss.Gossip))
            {
                waitStack.Add(scriptEnemyStatus.gameObject);
                yield return (StartCoroutine(scriptEnemyStatus.SetBossMsg(gameObject, "MsgWaitEvent", boss.Gossip)));
                boss.Gossip = string.Empty;
            }
            else if (skillR != null && !String.IsNullOrEmpty(skillR.CollectionNotice))
            {
                waitStack.Add(scriptEnemyStatus.gameObject);
                yield return (StartCoroutine(scriptEnemyStatus.SetBossMsg(gameObject, "MsgWaitEvent", skillR.CollectionNotice)));
            }
        }

        yield return null;
    }

    /// <summary>
    /// Shows the skill splash before a card acts. A season card that is not part of a link fades
    /// the season splash in, waits for it and leaves it up, and corutineCard_Action fades it out
    /// later. Every other case plays the skill splash in and out and then hides the splash panel.
    /// </summary>
    IEnumerator BattleCardSkill(BattleActor actor, BattleCard card, bool isLinkSkill)
    {
        if (actor != null && card != null)
        {
            waitStack.Clear();
            scriptSplash.gameObject.SetActive(true);

            if (!isLinkSkill && card.IsSeasonCard) // 시즌스킬일때
            {
                scriptSplash.rootSeason.gameObject.SetActive(true);

                waitStack.Add(scriptSplash.gameObject);
                sslProcess.I.Sound.Play_Sound(5200);
                StartCoroutine(scriptSplash.SeasonSplashFadeIn(gameObject, "MsgWaitEvent", actor, card));

                while (waitStack.Count != 0)
                    yield return new WaitForFixedUpdate();
            }
            else
            {
                scriptSplash.rootSkill.gameObject.SetActive(true);

                waitStack.Add(scriptSplash.gameObject);

                sslProcess.I.Sound.Play_Sound(5119);

                yield return (StartCoroutine(scriptSplash.SkillSplashFadeInOut(gameObject, "MsgWaitEvent", actor, card, isLinkSkill)));

                scriptSplash.gameObject.SetActive(false);
            }
        }

        yield return null;
    }

    // spawn
    IEnumerator corutineCard_Spawn(BattleActor actor, BattleCard card, CT_SkillInfos.Row skillR, List<BattleCard> linkCards)
    {
        // If any required argument is missing, control goes straight back to the manager and no
        // spawn is shown.
        if (actor == null || card == null || skillR == null)
        {
            UpdateBattleManager();
            yield break;
        }
        // The card lists and waitStack are reset so that only this step's cards and animations are
        // tracked.
        waitStack.Clear();
        cardList.Clear();
        cardListReverse.Clear();

        var card3D = card.Card3D;
        cardList.Add(card.Card3D);

        GameObject EffectSkillObj = null;

        var effectR = CT_SkillEffectInfos.I[skillR.SkillEffectID];
        if (effectR != null && !string.IsNullOrEmpty(effectR.EffectSpawn))
        {
            yield return (StartCoroutine(LoadBundle(ePathT.Effect, effectR.EffectSpawn, true)));
            EffectSkillObj = GetBundleAsset<GameObject>(ePathT.Effect, effectR.EffectSpawn, true);
        }

        // effect sonud
        if (effectR != null && effectR.SoundSpawn != 0)
        {
            sslProcess.I.Sound.Play_Sound(effectR.SoundSpawn.Value);
        }
        // sound

        if (EffectSkillObj != null)
        {
            // effect add
            card3D.AddEffect(EffectSkillObj, true);
        }

        // The main card spawns as index 0 of a total that also counts the link cards. With two
        // link cards the total is 3, and the links below spawn as indexes 1 and 2, 0.3 seconds
        // apart.
        Card3DSpawn(actor, card3D, effectR.SpawnAnimation, 0, linkCards != null && linkCards.Count > 0 ? linkCards.Count + 1 : 1, "MsgWaitEvent");

        if (linkCards != null && linkCards.Count > 0)
        {
            var spawnCount = 1;

            for (var i = 0; i < linkCards.Count; ++i)
            {
                yield return new WaitForSeconds(0.3f);

                var card3Dlink = linkCards[i].Card3D;
                cardList.Add(card3Dlink);

                // effect sonud
                if (effectR != null && effectR.SoundSpawn != 0)
                {
                    sslProcess.I.Sound.Play_Sound(effectR.SoundSpawn.Value);
                }
                // sound

                if (EffectSkillObj != null)
                {
                    // effect add
                    card3Dlink.AddEffect(EffectSkillObj, true);
                }

                Card3DSpawn(actor, card3Dlink, effectR.SpawnAnimation, spawnCount++, linkCards.Count + 1, "MsgWaitEvent");
            }
        }

        // Waits for every spawn animation registered by Card3DSpawn. Because MsgWaitEvent removes
        // effects from all of cardList, the first callback strips the effects from every card
        // added so far.
        while (waitStack.Count != 0)
            yield return new WaitForFixedUpdate();

    }

    /// <summary>
    /// The animation root is added to waitStack before the animation starts, so its MsgWaitEvent
    /// callback has an entry to remove. The card is then activated, placed by index and total,
    /// animated and faded in over 1 second.
    /// </summary>
    void Card3DSpawn(BattleActor actor, ctrlBattle_3DCard card3D, string spawnAnim, int idx, int tot, string func)
    {
        waitStack.Add(card3D.AnimRoot.gameObject);

        card3D.gameObject.SetActive(true);
        card3D.SpawnCard(actor, idx, tot);

        card3D.AnimRoot.AnimationStart(spawnAnim, gameObject, func);
        card3D.CardFade(true, 1.0f);
    }

    // 1st step
    IEnumerator corutineCard_Action(BattleActor actor, BattleCard card, CT_SkillInfos.Row skillR, List<BattleCard> linkCards)
    {
        // First step of a turn. It plays the action animation, sound and effect on the acting card
        // and its link cards, refreshes buff icons and buffs, and then tidies the cards. A chaos
        // actor using a non-support skill skips the action animations but still gets the sound and
        // effects.
        waitStack.Clear();
        cardList.Clear();
        cardHide.Clear();

        var card3D = card.Card3D;
        cardList.Add(card3D);

        // A user enemy's support cards are recorded here so that the clean-up below hides them
        // again after they were shown for this action.
        if (actor is BattleActor_Enemy_User)
        {
            var support = actor.GetSupportDeck();

            for (var i = 0; i < support.Count; ++i)
                cardHide.Add(support[i].Card3D);
        }

        GameObject EffectSkillObj = null;

        // effect load  1st action
        var effectR = CT_SkillEffectInfos.I[skillR.SkillEffectID];
        if (effectR != null && !string.IsNullOrEmpty(effectR.EffectAction))
        {
            yield return (StartCoroutine(LoadBundle(ePathT.Effect, effectR.EffectAction, true)));
            EffectSkillObj = GetBundleAsset<GameObject>(ePathT.Effect, effectR.EffectAction, true);
        }

        if (linkCards != null && linkCards.Count > 0)
        {
            if (actor.IsChaos == false || skillR.UseType == SkillType.Support)
            {
                if (effectR != null)
                {
                    waitStack.Add(card3D.AnimRoot.gameObject);
                    card3D.AnimRoot.AnimationStart(effectR.ActionAnimation, gameObject, "MsgWaitEvent");
                }
            }
            // Link cards act 0.1 seconds apart, and each link plays the action sound and effect on
            // its own.
            for (var i = 0; i < linkCards.Count; ++i)
            {
                yield return new WaitForSeconds(0.1f);

                var card3Dlink = linkCards[i].Card3D;
                cardList.Add(card3Dlink);

                // sound
                if (effectR != null && effectR.SoundAction != 0)
                {
                    sslProcess.I.Sound.Play_Sound(effectR.SoundAction.Value);
                }

                // effect add
                if (EffectSkillObj != null)
                {
                    card3Dlink.AddEffect(EffectSkillObj, true);
                }
                if (actor.IsChaos == false || skillR.UseType == SkillType.Support)
                {
                    if (effectR != null)
                    {
                        waitStack.Add(card3Dlink.AnimRoot.gameObject);
                        card3Dlink.AnimRoot.AnimationStart(effectR.ActionAnimation, gameObject, "MsgWaitEvent");
                    }
                }
            }
        }
        else
        {
            if (actor.IsChaos == false || skillR.UseType == SkillType.Support)
            {
                if (effectR != null)
                {
                    waitStack.Add(card3D.AnimRoot.gameObject);
                    card3D.AnimRoot.AnimationStart(effectR.ActionAnimation, gameObject, "MsgWaitEvent");
                }
            }
        }

        // sound
        if (effectR != null && effectR.SoundAction != 0)
        {
            sslProcess.I.Sound.Play_Sound(effectR.SoundAction.Value);
        }

        // effect add
        if (EffectSkillObj != null)
        {
            card3D.AddEffect(EffectSkillObj, true);
        }

        // state buff icon
        yield return (StartCoroutine(scriptPlayerStatus.SetBuffIcon(battleManager.Player, battleManager.Turn)));
        yield return (StartCoroutine(scriptEnemyStatus.SetBuffIcon(battleManager.Enemy, battleManager.Turn)));

        if (actor is BattleActor_Player)
        {
            yield return (StartCoroutine(scriptPlayerStatus.SetBuff(actor)));
        }
        else
        {
            var Enemy3DCardStatus = (actor as BattleActor_Enemy).Enemy3DCardStatus;

            if (Enemy3DCardStatus != null)
                yield return (StartCoroutine(Enemy3DCardStatus.SetBuff(actor)));
        }

        if (card.IsSeasonCard)
        {
            // Closes the season splash that BattleCardSkill left open.
            yield return (StartCoroutine(scriptSplash.SeasonSplashFadeOut(gameObject, "MsgWaitEvent", actor)));
        }

        while (waitStack.Count != 0)
            yield return new WaitForFixedUpdate();


        // After the waits, every card used loses its effects. Enemy cards return to Idle1 at their
        // reset position and stay visible unless they were recorded in cardHide; the player's 3D
        // cards are hidden.
        foreach (var card3d in cardList)
        {
            card3d.RemoveEffect();

            if (actor is BattleActor_Enemy)
            {
                var bHide = false;

                foreach (var hide in cardHide)
                    if (hide == card3d)
                    {
                        bHide = true;
                        break;
                    }

                if (bHide)
                {
                    card3d.AnimRoot.AnimationStart(ctrlBattle_AnimCard.eCardAni.Idle1);
                    card3d.ResetPosition();
                    card3d.gameObject.SetActive(false);
                }
                else
                {
                    card3d.AnimRoot.AnimationStart(ctrlBattle_AnimCard.eCardAni.Idle1);
                    card3d.ResetPosition();
                    card3d.gameObject.SetActive(true);
                }
            }
            else
            {
                card3d.gameObject.SetActive(false);
            }
        }

        // In the perspective view the player's elemental card is brought back, because the loop
        // above hid the player's cards.
        if ((actor is BattleActor_Player) && scriptAnimCamera.viewType == ctrlBattle_AnimCamera.eCameraView.Perspective)
        {
            var elemental = actor.GetElementalCard();
            elemental.Card3D.gameObject.SetActive(true);
            elemental.Card3D.AnimRoot.AnimationStart(ctrlBattle_AnimCard.eCardAni.Idle1);
        }
    }

    // 2nd step
    IEnumerator corutineCard_Damage(BattleActor target, CT_SkillInfos.Row skillR, int damage, bool isLinkSkill = false, bool isCritical = false)
    {
        // Second step: shows how a hit lands on the target. Outcomes are tested in a fixed order:
        // chaos, then avoid, then reflect, then absorb, then plain damage. That order decides the
        // sound, the effect, the camera move, the card animation, the thumbnail flash and which
        // panel shows the number.
        if (target == null) yield break;

        waitStack.Clear();
        cardList.Clear();

        // effect play
        var effectName = string.Empty;
        var soundIdx = 0;
        GameObject effect = null;


        bool isNeedBattleThumbnailEnd = false;
        CT_SkillEffectInfos.Row skillEffectInfo = null;
        if (skillR != null)
        {
            skillEffectInfo = CT_SkillEffectInfos.I[skillR.SkillEffectID];
        }

        CT_SkillEffectInfos.Row reflectionSkillEffectInfo = null;
        if (target.ReflectionSkill != null)
        {
            reflectionSkillEffectInfo = CT_SkillEffectInfos.I[target.ReflectionSkill.SkillEffectID];
        }

        CT_SkillEffectInfos.Row AbsorbSkillEffectInfo = null;
        if (target.AbsorbSkill != null)
        {
            AbsorbSkillEffectInfo = CT_SkillEffectInfos.I[target.AbsorbSkill.SkillEffectID];
        }

        // A pass overrides reflect and absorb. When the target is marked IsPass, or the skill is
        // CAPass or DAPass, the reflect and absorb branches below are skipped and the hit is
        // handled as plain damage.
        var isPass = false;
        if (skillR != null)
        {
            if (target.IsPass || skillR.SkillType == SkillAffectType.CAPass || skillR.SkillType == SkillAffectType.DAPass)
            {
                isPass = true;
            }
        }


        // get effect name
        if (target.IsChaos)
        {
            // A chaos hit uses the attacking skill's damage sound. An avoid uses
            // SOUND_INDEX_AVOID, and reflect and absorb use the damage sound of the target's own
            // reflection or absorb skill.
            if (skillEffectInfo != null) soundIdx = (int)skillEffectInfo.SoundDamage;
        }
        else if (target.IsAvoid)
        {
            soundIdx = SOUND_INDEX_AVOID;
        }
        else if (isPass == false
                 && target.IsReflect && target.ReflectionSkill != null)
        {
            soundIdx = (int)reflectionSkillEffectInfo.SoundDamage;
        }
        else if (isPass == false
                 && target.IsAbsorb && target.AbsorbSkill != null)
        {
            soundIdx = (int)AbsorbSkillEffectInfo.SoundDamage;
        }
        else
        {
            if (skillR != null) soundIdx = (int)skillEffectInfo.SoundDamage;
        }

        // The effect follows the same order. An avoid plays no effect, so nothing is loaded for
        // it.
        if (target.IsChaos)
        {
            if (skillR != null) effectName = skillEffectInfo.EffectDamage;
        }
        else if (target.IsAvoid)
        {
            effectName = string.Empty;
        }
        else if (isPass == false
                 && target.IsReflect && target.ReflectionSkill != null)
        {
            effectName = reflectionSkillEffectInfo.EffectDamage;
        }
        else if (isPass == false
                 && target.IsAbsorb && target.AbsorbSkill != null)
        {
            effectName = AbsorbSkillEffectInfo.EffectDamage;
        }
        else
        {
            if (skillR != null) effectName = skillEffectInfo.EffectDamage;
        }

        if (string.IsNullOrEmpty(effectName))
        {

        }
        else
        {
            yield return (StartCoroutine(LoadBundle(ePathT.Effect, effectName, true)));
            effect = GetBundleAsset<GameObject>(ePathT.Effect, effectName, true);
        }
        // effect play

        // play camera animation
        if (target.IsChaos)
        {
            if (target is BattleActor_Player)
            {
                if (scriptAnimCamera.viewType == ctrlBattle_AnimCamera.eCameraView.First)
                {
                    // For a player target in the first-person view, a critical hit or any skill
                    // gives PlaySkillDamage1, and only a hit with no skill row gives
                    // PlayNormalDamage1.
                    ctrlBattle_AnimCamera.eCameraAni aniCameraType = ctrlBattle_AnimCamera.eCameraAni.PlayNormalDamage1;

                    if (isCritical)
                    {
                        aniCameraType = ctrlBattle_AnimCamera.eCameraAni.PlaySkillDamage1;
                    }
                    else
                    {
                        if (skillR != null)
                            aniCameraType = ctrlBattle_AnimCamera.eCameraAni.PlaySkillDamage1;
                        else
                            aniCameraType = ctrlBattle_AnimCamera.eCameraAni.PlayNormalDamage1;
                    }

                    waitStack.Add(scriptAnimCamera.gameObject);
                    scriptAnimCamera.AnimationStart(gameObject, "MsgWaitEvent", aniCameraType, null);
                }
                else if (scriptAnimCamera.viewType == ctrlBattle_AnimCamera.eCameraView.Perspective)
                {
                }
            }
        }
        else if (target.IsAvoid)
        {
            if (target is BattleActor_Player)
            {
                if (scriptAnimCamera.viewType == ctrlBattle_AnimCamera.eCameraView.First)
                {
                    // An avoid in the first-person view always ends up with Defence1, whatever the
                    // hit type.
                    ctrlBattle_AnimCamera.eCameraAni aniCameraType = ctrlBattle_AnimCamera.eCameraAni.PlayNormalDamage1;

                    if (isCritical)
                    {
                        aniCameraType = ctrlBattle_AnimCamera.eCameraAni.Defence1;
                    }
                    else
                    {
                        if (skillR != null)
                            aniCameraType = ctrlBattle_AnimCamera.eCameraAni.Defence1;
                        else
                            aniCameraType = ctrlBattle_AnimCamera.eCameraAni.Defence1;
                    }

                    waitStack.Add(scriptAnimCamera.gameObject);
                    scriptAnimCamera.AnimationStart(gameObject, "MsgWaitEvent", aniCameraType, null);
                }
                else if (scriptAnimCamera.viewType == ctrlBattle_AnimCamera.eCameraView.Perspective)
                {
                }
            }

            // The avoid case pauses 0.5 seconds here, and pauses again after its card animation.
            yield return new WaitForSeconds(0.5f);
        }
        else if (isPass == false
                 && (target.IsReflect || target.IsAbsorb))
        {
        }
        else
        {
            if (target is BattleActor_Player)
            {
                if (scriptAnimCamera.viewType == ctrlBattle_AnimCamera.eCameraView.First)
                {
                    ctrlBattle_AnimCamera.eCameraAni aniCameraType = ctrlBattle_AnimCamera.eCameraAni.PlayNormalDamage1;

                    if (isCritical)
                    {
                        aniCameraType = ctrlBattle_AnimCamera.eCameraAni.PlaySkillDamage1;
                    }
                    else
                    {
                        if (skillR != null)
                            aniCameraType = ctrlBattle_AnimCamera.eCameraAni.PlaySkillDamage1;
                        else
                            aniCameraType = ctrlBattle_AnimCamera.eCameraAni.PlayNormalDamage1;
                    }

                    waitStack.Add(scriptAnimCamera.gameObject);
                    scriptAnimCamera.AnimationStart(gameObject, "MsgWaitEvent", aniCameraType, null);
                }
                else if (scriptAnimCamera.viewType == ctrlBattle_AnimCamera.eCameraView.Perspective)
                {
                }
            }
        }

        // sound play
        if (soundIdx > 0)
        {
            sslProcess.I.Sound.Play_Sound(soundIdx);
        }

        // chaos
        if (target.IsChaos)
        {
            // The card animation for a chaos hit comes from the attacking skill's DamageAnimation.
            // With no animation name, nothing is added to cardList.
            var aniName = skillEffectInfo.DamageAnimation;

            if (!String.IsNullOrEmpty(aniName))
            {
                if (target is BattleActor_Player)
                {
                    if (scriptAnimCamera.viewType == ctrlBattle_AnimCamera.eCameraView.First)
                    {
                        if (effect != null)
                        {
                            scriptAnimCamera.AddEffect(effect, scriptPlayerStatus.GetTopUI());
                        }
                    }
                    else if (scriptAnimCamera.viewType == ctrlBattle_AnimCamera.eCameraView.Perspective)
                    {
                        var elemental = target.GetElementalCard();
                        var target3DCard = elemental.Card3D;

                        cardList.Add(target3DCard);
                    }
                }
                else
                {
                    // An enemy target shakes its elemental card plus its main deck (for a user
                    // enemy) or its support deck (for a monster). Each card turns red for 0.2
                    // seconds and plays the animation with a MsgWaitEvent callback.
                    var elemental = target.GetElementalCard();
                    var target3DCard = elemental.Card3D;

                    cardList.Add(target3DCard);

                    if (target is BattleActor_Enemy_User)
                    {
                        var list = target.GetMainDeck();

                        for (var i = 0; i < list.Count; ++i)
                            cardList.Add(list[i].Card3D);
                    }
                    else
                    {
                        var list = target.GetSupportDeck();

                        for (var i = 0; i < list.Count; ++i)
                            cardList.Add(list[i].Card3D);
                    }
                }

                for (var i = 0; i < cardList.Count; ++i)
                {
                    waitStack.Add(cardList[i].AnimRoot.gameObject);
                    cardList[i].DamageColorStart(Color.red, 0.2f);
                    cardList[i].AnimRoot.AnimationStartEvent(aniName, gameObject, "MsgWaitEvent");
                }
            }
        }
        // avoid

        else if (target.IsAvoid)
        {
            if (target is BattleActor_Player)
            {
                if (scriptAnimCamera.viewType == ctrlBattle_AnimCamera.eCameraView.First)
                {
                }
                else if (scriptAnimCamera.viewType == ctrlBattle_AnimCamera.eCameraView.Perspective)
                {
                    var aniType = ctrlBattle_AnimCard.eCardAni.Avoid1;
                    var elemental = target.GetElementalCard();
                    var target3DCard = elemental.Card3D;

                    waitStack.Add(target3DCard.AnimRoot.gameObject);
                    target3DCard.AnimRoot.AnimationStart(aniType, gameObject, "MsgWaitEvent");
                }
            }
            else
            {
                var aniType = ctrlBattle_AnimCard.eCardAni.Avoid1;
                var elemental = target.GetElementalCard();
                var target3DCard = elemental.Card3D;

                waitStack.Add(target3DCard.AnimRoot.gameObject);
                target3DCard.AnimRoot.AnimationStart(aniType, gameObject, "MsgWaitEvent");
            }

            yield return new WaitForSeconds(0.5f);
        }
        // reflection
        else if (isPass == false
                 && (target.IsReflect))
        {
        }
        // absorb
        else if (isPass == false
                 && target.IsAbsorb)
        {
        }
        // damage
        else
        {
            var aniName = skillEffectInfo.DamageAnimation;

            if (!String.IsNullOrEmpty(aniName))
            {
                if (target is BattleActor_Player)
                {
                    if (scriptAnimCamera.viewType == ctrlBattle_AnimCamera.eCameraView.First)
                    {
                        if (effect != null)
                        {
                            scriptAnimCamera.AddEffect(effect, scriptPlayerStatus.GetTopUI());
                        }
                    }
                    else if (scriptAnimCamera.viewType == ctrlBattle_AnimCamera.eCameraView.Perspective)
                    {
                        var elemental = target.GetElementalCard();
                        var target3DCard = elemental.Card3D;
                        cardList.Add(target3DCard);
                    }
                }
                else
                {
                    var elemental = target.GetElementalCard();
                    var target3DCard = elemental.Card3D;
                    cardList.Add(target3DCard);

                    if (target is BattleActor_Enemy_User)
                    {
                        var list = target.GetMainDeck();

                        for (var i = 0; i < list.Count; ++i)
                            cardList.Add(list[i].Card3D);
                    }
                    else
                    {
                        var list = target.GetSupportDeck();

                        for (var i = 0; i < list.Count; ++i)
                            cardList.Add(list[i].Card3D);
                    }
                }

                for (var i = 0; i < cardList.Count; ++i)
                {
                    waitStack.Add(cardList[i].AnimRoot.gameObject);
                    cardList[i].DamageColorStart(Color.red, 0.2f);

                    cardList[i].AnimRoot.AnimationStartEvent(aniName, gameObject, "MsgWaitEvent");
                }
            }
        }


        // The loaded effect is added to each card that took the hit. In the first-person view, the
        // player's top UI also gets it through the camera.
        if (effect != null)
        {
            if (target is BattleActor_Player && scriptAnimCamera.viewType == ctrlBattle_AnimCamera.eCameraView.First && effect != null)
            {
                scriptAnimCamera.AddEffect(effect, scriptPlayerStatus.GetTopUI());
            }

            for (var i = 0; i < cardList.Count; ++i)
            {
                cardList[i].AddEffect(effect, true);
            }
        }

        // Thumbnail flashes follow the outcome. A player target flashes its own 2D cards on a
        // chaos hit or plain damage, while an enemy target flashes its own 2D cards only on a
        // reflect. isNeedBattleThumbnailEnd records that the flashes must be switched off after
        // the wait.
        if (target is BattleActor_Player)
        {
            if (target.IsChaos)
            {
                isNeedBattleThumbnailEnd = true;
                {
                    var mainDeck = target.GetMainDeck();

                    for (var i = 0; i < mainDeck.Count; ++i)
                    {
                        ActiveDamageOn2DCard(mainDeck[i].Card2D);
                    }
                }
                {
                    var supportDeck = target.GetSupportDeck();

                    for (var i = 0; i < supportDeck.Count; ++i)
                    {
                        ActiveDamageOn2DCard(supportDeck[i].Card2D);
                    }
                }
                var assist = target.GetAssistCard();

                if (assist != null)
                {
                    ActiveDamageOn2DCard(assist.Card2D);
                }
            }
            else if (target.IsAvoid)
            {
            }
            else if (isPass == false
                     && target.IsReflect)
            {
            }
            else if (isPass == false
                     && target.IsAbsorb)
            { }
            else
            {
                isNeedBattleThumbnailEnd = true;
                {
                    var mainDeck = target.GetMainDeck();

                    for (var i = 0; i < mainDeck.Count; ++i)
                    {
                        ActiveDamageOn2DCard(mainDeck[i].Card2D);
                    }
                }
                {
                    var supportDeck = target.GetSupportDeck();

                    for (var i = 0; i < supportDeck.Count; ++i)
                    {
                        ActiveDamageOn2DCard(supportDeck[i].Card2D);
                    }
                }

                var assist = target.GetAssistCard();

                if (assist != null)
                {
                    ActiveDamageOn2DCard(assist.Card2D);
                }
            }
        }
        else
        {
            if (true == target.IsChaos)
            {
            }
            else if (true == target.IsAvoid)
            {
            }
            else if (isPass == false
                     && true == target.IsReflect)
            {
                isNeedBattleThumbnailEnd = true;
                {
                    var mainDeck = target.GetMainDeck();

                    for (var i = 0; i < mainDeck.Count; ++i)
                    {
                        ActiveDamageOn2DCard(mainDeck[i].Card2D);
                    }
                }
                {
                    var supportDeck = target.GetSupportDeck();

                    for (var i = 0; i < supportDeck.Count; ++i)
                    {
                        ActiveDamageOn2DCard(supportDeck[i].Card2D);
                    }
                }

                var assist = target.GetAssistCard();

                if (assist != null)
                {
                    ActiveDamageOn2DCard(assist.Card2D);
                }
            }
            else if (isPass == false
                     && true == target.IsAbsorb)
            {
            }
        }

        // A damage of int.MinValue means there is no number to show. For an enemy target, a
        // reflect sends the number to the player panel and other hits go to the enemy's 3D card
        // status. For a player target, a reflect sends it to the enemy's status and other hits go
        // to the player panel. For example, a monster with reflect active shows the reflected
        // value on the player panel.
        if (target is BattleActor_Enemy)
        {
            // direct damage value
            var enemy = battleManager.Enemy as BattleActor_Enemy;
            if (target.IsChaos)
            {
                if (damage > int.MinValue)
                {
                    if (enemy != null && enemy.Enemy3DCardStatus != null)
                        enemy.Enemy3DCardStatus.SetDamage(damage, skillR, isLinkSkill, isCritical);
                }
            }
            else if (true == target.IsAvoid)
            {
            }
            else if (damage > int.MinValue)
            {
                if (isPass == false
                        && true == target.IsReflect)
                {
                    scriptPlayerStatus.SetDamage(damage, skillR, isLinkSkill, isCritical);
                }
                else if (isPass == false
                         && true == target.IsAbsorb)
                {
                    if (enemy != null && enemy.Enemy3DCardStatus != null)
                        enemy.Enemy3DCardStatus.SetDamage(damage, skillR, isLinkSkill, isCritical);
                }
                else
                {
                    if (enemy != null && enemy.Enemy3DCardStatus != null)
                        enemy.Enemy3DCardStatus.SetDamage(damage, skillR, isLinkSkill, isCritical);
                }
            }
        }
        else
        {
            // direct damage value
            if (target.IsChaos)
            {
                if (damage > int.MinValue)
                    scriptPlayerStatus.SetDamage(damage, skillR, isLinkSkill, isCritical);
            }
            else if (true == target.IsAvoid)
            {
            }
            else if (damage > int.MinValue)
            {
                if (isPass == false
                        && true == target.IsReflect)
                {
                    var enemy = battleManager.Enemy as BattleActor_Enemy;
                    if (enemy != null && enemy.Enemy3DCardStatus != null)
                        enemy.Enemy3DCardStatus.SetDamage(damage, skillR, isLinkSkill, isCritical);
                }
                else if (isPass == false
                         && true == target.IsAbsorb)
                {
                    scriptPlayerStatus.SetDamage(damage, skillR, isLinkSkill, isCritical);
                }
                else
                {
                    scriptPlayerStatus.SetDamage(damage, skillR, isLinkSkill, isCritical);
                }
            }
        }

        // A counter leaves buffs and bars untouched here; corutine_Counter clears the flag at the
        // end of the step.
        if (target.IsCounter)
        {
            // 반격은 UI? 에 로그만 바꿔준다.
        }
        else
        {
            yield return (StartCoroutine(scriptPlayerStatus.SetBuff(battleManager.Player)));
            var Enemy3DCardStatus = (battleManager.Enemy as BattleActor_Enemy).Enemy3DCardStatus;
            if (Enemy3DCardStatus != null)
                yield return (StartCoroutine(Enemy3DCardStatus.SetBuff(battleManager.Enemy)));
        }

        if (target.IsCounter)
        {
            // 반격은 UI? 에 로그만 바꿔준다.
        }
        else
        {
            scriptPlayerStatus.SetHP((int)battleManager.Player.CurHp, battleManager.Player.MaxHp, false);
            scriptPlayerStatus.SetMomentum((int)battleManager.Player.CurMMT, battleManager.Player.MaxMMT, false);
            scriptEnemyStatus.SetHP((int)battleManager.Enemy.CurHp, battleManager.Enemy.MaxHp, false);
            scriptEnemyStatus.SetMomentum((int)battleManager.Enemy.CurMMT, battleManager.Enemy.MaxMMT, false);
        }

        // This wait polls every 0.5 seconds rather than every physics step.
        while (waitStack.Count != 0)
            yield return new WaitForSeconds(0.5f);

        foreach (var card in cardList)
        {
            card.DamageColorEnd();
            card.RemoveEffect();
        }

        {
            cardList.Clear();
        }

        // Switches off the thumbnail flashes started above, using the same decks of the same
        // target.
        if (isNeedBattleThumbnailEnd)
        {
            {
                var mainDeck = target.GetMainDeck();
                for (var i = 0; i < mainDeck.Count; ++i)
                {
                    ActiveDamageOn2DCard(mainDeck[i].Card2D, false);
                }
            }

            {
                var supportDeck = target.GetSupportDeck();

                for (var i = 0; i < supportDeck.Count; ++i)
                {
                    ActiveDamageOn2DCard(supportDeck[i].Card2D, false);
                }
            }

            var assist = target.GetAssistCard();

            if (assist != null)
            {
                ActiveDamageOn2DCard(assist.Card2D, false);
            }
        }

        // effect
        if (target.IsResist)
        {
            // Resist plays after the hit. Each follow-up clears its own flag, so it shows once per
            // hit.
            yield return (StartCoroutine(coroutine_Resist(target, skillR)));
        }
        if (target.IsCounter)
        {
            yield return (StartCoroutine(corutine_Counter(target)));
        }

        // A one-second tail before the turn moves on.
        yield return new WaitForSeconds(1);
    }

    IEnumerator coroutine_Resist(BattleActor actor, CT_SkillInfos.Row skillR)
    {
        // The flag is cleared before any early return, so a resist with no skill row is consumed
        // without being shown.
        actor.IsResist = false;

        if (skillR == null) yield break;

        var effectR = CT_SkillEffectInfos.I[skillR.SkillEffectID];
        var soundId = 0;
        GameObject effect = null;

        if (effectR != null)
        {
            soundId = (int)effectR.ResistSound;
            yield return (StartCoroutine(LoadBundle(ePathT.Effect, effectR.EffectResist, true)));
            effect = GetBundleAsset<GameObject>(ePathT.Effect, effectR.EffectResist, true);
        }

        if (soundId > 0)
        {
            sslProcess.I.Sound.Play_Sound(soundId);
        }

        // add effect
        if (effect != null)
        {
            if (actor is BattleActor_Player)
            {
                if (scriptAnimCamera.viewType == ctrlBattle_AnimCamera.eCameraView.First)
                {
                    if (effect != null)
                    {
                        scriptAnimCamera.AddEffect(effect, scriptPlayerStatus.GetTopUI());
                    }
                }
                else if (scriptAnimCamera.viewType == ctrlBattle_AnimCamera.eCameraView.Perspective)
                {
                    if (effect != null)
                    {
                        var elemental = actor.GetElementalCard();
                        var target3DCard = elemental.Card3D;

                        target3DCard.AddEffect(effect, true);
                    }
                }
            }
            else
            {
                var elemental = actor.GetElementalCard();
                var target3DCard = elemental.Card3D;

                target3DCard.AddEffect(effect, true);
            }

            // The 1-second hold happens only when an effect was found.
            yield return (new WaitForSeconds(1));
        }
    }

    IEnumerator corutine_Counter(BattleActor actor)
    {
        // The counter presentation only resets IsCounter.
        actor.IsCounter = false;

        yield return null;
    }

    /// <summary>
    /// Starts or ends the damage flash on one thumbnail. A null thumbnail is skipped.
    /// </summary>
    void ActiveDamageOn2DCard(ctrlBattle_CardThumbnail card2D, bool isActive = true)
    {
        if (card2D != null)
        {
            if (isActive)
            {
                card2D.Active_DamageStart();
            }
            else
            {
                card2D.Active_DamageEnd();
            }
        }
    }

    // 3rd step 
    IEnumerator corutineCard_Condition(BattleActor target)
    {
        // ment
        StartCoroutine(ShowBadCondMent(target));
        // effect add
        yield return StartCoroutine(AddBadCondEffect(target));
    }
    IEnumerator ShowBadCondMent(BattleActor target)
    {
        // Returns at once for a null target, for the player, or for an actor with no CCSkill.
        if (target == null || target is BattleActor_Player || target.CCSkill == null)
            yield break;
        yield return null;
    }
    /// <summary>
    /// Last bad-condition type drawn for each side. AddBadCondEffect redraws only when the type
    /// changes, so a condition that lasts several turns keeps one effect instead of stacking
    /// copies.
    /// </summary>
    SkillAffectType enemyCondType = SkillAffectType.None;
    SkillAffectType playerCondType = SkillAffectType.None;
    /// <summary>
    /// Shows the target's current crowd-control condition. With no CCSkill, the side's type resets
    /// to None and its effects are cleared. A missing row, an empty BadCondition or a failed load
    /// leaves things as they are. The bundle is loaded before the type comparison, so an unchanged
    /// condition still waits for the load and then for the 0.3-second pause.
    /// </summary>
    IEnumerator AddBadCondEffect(BattleActor target)
    {
        if (target == null)
            yield break;

        if (target.CCSkill == null)
        {
            if (target is BattleActor_Player)
                playerCondType = SkillAffectType.None;
            else
                enemyCondType = SkillAffectType.None;
            ClearBadCondEffect(target);
            yield break;
        }

        var effectR = CT_SkillEffectInfos.I[target.CCSkill.SkillEffectID];
        if (effectR == null || string.IsNullOrEmpty(effectR.BadCondition))
        {
            yield break;
        }
        yield return (StartCoroutine(LoadBundle(ePathT.Effect, effectR.BadCondition, true)));
        var effBadCondition = GetBundleAsset<GameObject>(ePathT.Effect, effectR.BadCondition, true);

        if (effBadCondition == null) yield break;
        var elemental = target.GetElementalCard();

        /*****
		 * Player
		 */
        if (target is BattleActor_Player)
        {
            // For the player, the first-person view puts the effect on the camera over the top UI,
            // and any other view puts it on the elemental card.
            if (playerCondType != target.CCSkill.SkillType)
            {
                playerCondType = target.CCSkill.SkillType;
                ClearBadCondEffect(target);
                if (scriptAnimCamera.viewType == ctrlBattle_AnimCamera.eCameraView.First)
                {
                    scriptAnimCamera.AddEffect(effBadCondition, scriptPlayerStatus.GetTopUI(), true);
                }
                else if (elemental != null && elemental.Card3D != null)
                {
                    elemental.Card3D.AddEffect(effBadCondition, true);
                }
            }
        }
        /*****
		 * Enemy
		 */
        else if (enemyCondType != target.CCSkill.SkillType)
        {
            // For an enemy, the effect goes on the elemental card and on every other main-deck
            // card, and onto support cards only for monsters and bosses.
            enemyCondType = target.CCSkill.SkillType;
            ClearBadCondEffect(target);
            // 리더 카드에만 이펙트를 건다.
            if (elemental != null && elemental.Card3D != null)
            {
                elemental.Card3D.AddEffect(effBadCondition, true);
            }

            var main = target.GetMainDeck();

            if (main != null)
            {
                for (var i = 0; i < main.Count; ++i)
                {
                    // The elemental card may also sit in the main deck, and skipping it here keeps
                    // the effect from being added twice.
                    if (elemental == main[i]) continue;

                    if (main[i] == null || main[i].Card3D == null) continue;

                    main[i].Card3D.AddEffect(effBadCondition, true);
                }
            }

            var support = target.GetSupportDeck();
            if (target is BattleActor_Enemy_Monster || target is BattleActor_Enemy_Monster_Boss)
            {
                if (support != null)
                {
                    for (var i = 0; i < support.Count; ++i)
                    {
                        if (support[i] == null || support[i].Card3D == null) continue;

                        support[i].Card3D.AddEffect(effBadCondition, true);
                    }
                }
            }
        }
        yield return new WaitForSeconds(0.3f);
    }
    /// <summary>
    /// Clears by calling RemoveEffect, so every effect on the camera and on the listed cards is
    /// removed, not only bad-condition ones. The camera is cleared whichever side the target is on.
    /// </summary>
    void ClearBadCondEffect(BattleActor target)
    {
        // remove effect
        scriptAnimCamera.RemoveEffect();

        {
            var leader = target.GetElementalCard();

            leader.Card3D.RemoveEffect();

            var main = target.GetMainDeck();

            if (main != null)
            {
                for (var i = 0; i < main.Count; ++i)
                {
                    if (leader == main[i]) continue;

                    if (main[i] == null || main[i].Card3D == null) continue;

                    main[i].Card3D.RemoveEffect();
                }
            }

            var support = target.GetSupportDeck();

            // 보스와 몬스터는 리더가 변하지 않으므로 지워버린다.
            if (target is BattleActor_Enemy_Monster || target is BattleActor_Enemy_Monster_Boss)
            {
                if (support != null)
                {
                    for (var i = 0; i < support.Count; ++i)
                    {
                        if (support[i] == null || support[i].Card3D == null) continue;

                        support[i].Card3D.RemoveEffect();
                    }
                }
            }
        }

    }

    /***************
     * opt main battle
     */

    // card battle prev
    IEnumerator corutineCardBattlePrev(BattleActor actor, BattleCard card, CT_SkillInfos.Row skillR, List<BattleCard> linkCards)
    {
        // Plays the deck opening: the player deck panel for the player, and
        // coroutineEnemyDeckStart for any other actor.
        if (actor == null) yield break;

        if (actor is BattleActor_Player)
        {
            yield return StartCoroutine(scriptPlayerDeck.Active_DeckStart(actor, card, skillR, linkCards));
        }
        else
        {
            yield return StartCoroutine(coroutineEnemyDeckStart(actor, card, skillR, linkCards));
        }

        yield return null;
    }

    /// <summary>
    /// True while corutineCardBattlePost runs; BattleWin waits for it to drop.
    /// </summary>
    bool cardBattlePostFlag;

    // card battle post
    IEnumerator corutineCardBattlePost(BattleActor actor)
    {
        // The flag is set only after the null check, so a null actor leaves it false.
        if (actor == null) yield break;

        cardBattlePostFlag = true;

        BattleActor target = null;

        if (actor is BattleActor_Player)
        {
            yield return StartCoroutine(scriptPlayerDeck.Active_DeckEnd());

            target = battleManager.Enemy;
        }
        else
        {
            yield return (StartCoroutine(coroutineEnemyDeckEnd()));

            target = battleManager.Player;
        }

        // The condition step runs against the actor's opponent.
        yield return (StartCoroutine(corutineCard_Condition(target)));

        cardBattlePostFlag = false;

        yield return null;
    }

    /*****
	 * buff or debuff
	 */

    IEnumerator ApplyBuffOrDebuff(BattleActor actor)
    {
        // Redraws one side. For the player, the player panel takes buffs, icons, HP and momentum.
        // For an enemy, the buffs go to its 3D card status, and the icons and bars go to the enemy
        // panel.
        if (actor is BattleActor_Player)
        {
            yield return (StartCoroutine(scriptPlayerStatus.SetBuff(actor)));
            yield return (StartCoroutine(scriptPlayerStatus.SetBuffIcon(actor, battleManager.Turn)));
            scriptPlayerStatus.SetHP((int)actor.CurHp, actor.MaxHp, false);
            scriptPlayerStatus.SetMomentum((int)actor.CurMMT, actor.MaxMMT, false);
        }
        else
        {
            var Enemy3DCardStatus = (actor as BattleActor_Enemy).Enemy3DCardStatus;

            if (Enemy3DCardStatus != null)
                yield return (StartCoroutine(Enemy3DCardStatus.SetBuff(actor)));

            yield return (StartCoroutine(scriptEnemyStatus.SetBuffIcon(actor, battleManager.Turn)));
            scriptEnemyStatus.SetHP((int)actor.CurHp, actor.MaxHp, false);
            scriptEnemyStatus.SetMomentum((int)actor.CurMMT, actor.MaxMMT, false);
        }

        yield return null;
    }

    IEnumerator BattleBuffOrDebuff(BattleActor actor)
    {
        // After a 1-second pause, redraws the actor. When IsSucked is set, the other side is
        // redrawn as well. Condition effects are then refreshed for both sides. While skipping
        // nothing is shown, but the manager is advanced either way.
        if (IsSkip == false)
        {
            yield return new WaitForSeconds(1);
            yield return (StartCoroutine(ApplyBuffOrDebuff(actor)));

            // 탈취 처리
            if (actor.IsSucked)
            {
                BattleActor other = null;
                if (actor is BattleActor_Player)
                    other = battleManager.Enemy;
                else
                    other = battleManager.Player;
                yield return (StartCoroutine(ApplyBuffOrDebuff(other)));
            }

            // effect
            yield return (StartCoroutine(AddBadCondEffect(actor)));

            if (actor is BattleActor_Player)
            {
                yield return StartCoroutine(AddBadCondEffect(battleManager.Enemy));
            }
            else
            {
                yield return StartCoroutine(AddBadCondEffect(battleManager.Player));
            }
        }
        else
        {
            yield return null;
        }

        UpdateBattleManager();
    }

    // card turn action
    IEnumerator corutineCardBattle(BattleActor actor, BattleCard card, CT_SkillInfos.Row skillR, List<BattleCard> linkCards, int damage)
    {
        // Main turn body: the boss line, an optional skill splash, the spawn, the action, and then
        // either the support result or the damage step.
        if (actor == null) yield break;

        yield return (StartCoroutine(BattleBossGossip(actor, skillR)));

        if (actor.IsSkillAttack == true)
        {
            var isLinkSkill = false;

            // A MainLink skill shows the splash in link form, which also keeps a season card on
            // the plain skill splash.
            if (skillR != null && skillR.UseType == SkillType.MainLink) isLinkSkill = true;

            yield return (StartCoroutine(BattleCardSkill(actor, card, isLinkSkill)));
        }

        // The default target is the opponent. A chaos actor using a non-support skill is
        // retargeted onto itself below, so the damage step shows the hit on its own side.
        var target = actor is BattleActor_Player ? battleManager.Enemy : battleManager.Player;
        yield return (StartCoroutine(corutineCard_Spawn(actor, card, skillR, linkCards)));

        yield return (StartCoroutine(corutineCard_Action(actor, card, skillR, linkCards)));


        // support type
        if (true == (skillR.UseType == SkillType.Support))
        {
            // A support skill has no damage step. Only a resist on the opponent is shown before
            // both panels' bars refresh.
            if (target.IsResist)
            {
                yield return (StartCoroutine(coroutine_Resist(target, skillR)));
            }
            scriptPlayerStatus.SetHP((int)battleManager.Player.CurHp, battleManager.Player.MaxHp, false);
            scriptPlayerStatus.SetMomentum((int)battleManager.Player.CurMMT, battleManager.Player.MaxMMT, false);
            scriptEnemyStatus.SetHP((int)battleManager.Enemy.CurHp, battleManager.Enemy.MaxHp, false);
            scriptEnemyStatus.SetMomentum((int)battleManager.Enemy.CurMMT, battleManager.Enemy.MaxMMT, false);
        }
        else
        {
            if (actor.IsChaos == true)
            {
                target = actor;
            }
            yield return (StartCoroutine(corutineCard_Damage(target, skillR, damage, false, actor.IsCritical)));
        }
    }

    // card battle
    IEnumerator BattleTurnAction(BattleActor actor, BattleCard card, CT_SkillInfos.Row skillR, List<BattleCard> linkCards = null, int damage = 0)
    {
        // Runs the five turn stages in order and waits on each one. While skipping nothing is
        // shown, but the manager is still advanced.
        if (IsSkip == false)
        {
            // 1.
            yield return (StartCoroutine(SetTurnStartEffect(actor)));

            // 2.
            yield return (StartCoroutine(corutineCardBattlePrev(actor, card, skillR, linkCards)));

            // 3.
            yield return (StartCoroutine(corutineCardBattle(actor, card, skillR, linkCards, damage)));

            // 4.
            yield return (StartCoroutine(corutineCardBattlePost(actor)));

            // 5.
            yield return (StartCoroutine(SetTurnEndEffect(actor)));
        }
        else
        {
            yield return null;
        }

        UpdateBattleManager();
    }

    // deck start default anim
    IEnumerator coroutineEnemyDeckStart(BattleActor actor, BattleCard card, CT_SkillInfos.Row skillR, List<BattleCard> linkCards
        , int skillCode = 0)
    {
        // Enemy counterpart of the player deck opening. It plays sound 5007, and for a skill
        // attack by an actor with a holy ID it puts that holy row's CardEffect on the selected
        // card. After 1 second the card is shown idle and its effect removed. Without an effect,
        // cardList stays empty and the loop does nothing.
        if (actor == null) yield break;
        waitStack.Clear();
        cardList.Clear();

        sslProcess.I.Sound.Play_Sound(5007);
        {
            var selectEffectName = string.Empty;
            GameObject EffectObj = null;

            if (actor.IsSkillAttack == true)
            {
                if (actor.ActorHolyID != HolyID.None)
                {
                    selectEffectName = CT_HolyInfos.I[(int)actor.ActorHolyID].CardEffect;
                }
                if (!string.IsNullOrEmpty(selectEffectName))
                {
                    yield return (StartCoroutine(LoadBundle(ePathT.Effect, selectEffectName, true)));
                    EffectObj = GetBundleAsset<GameObject>(ePathT.Effect, selectEffectName, true);
                }

                if (EffectObj != null && card != null)
                {
                    cardList.Add(card.Card3D);
                    card.Card3D.AddEffect(EffectObj, true);
                }
            }

            yield return new WaitForSeconds(1.0f);

            for (var i = 0; i < cardList.Count; ++i)
            {
                cardList[i].gameObject.SetActive(true);
                cardList[i].AnimRoot.AnimationStart(ctrlBattle_AnimCard.eCardAni.Idle1);
                cardList[i].RemoveEffect();
            }
        }

        yield return null;
    }

    // deck end default anim
    IEnumerator coroutineEnemyDeckEnd()
    {
        yield return null;
    }

    /** TurnEffect */
    IEnumerator SetTurnStartEffect(BattleActor actor)
    {
        // Notifies the acting side's status panel. An actor that is neither the player nor a
        // BattleActor_Enemy gets no notification.
        if (actor is BattleActor_Player)
        {
            if (scriptPlayerStatus != null)
                scriptPlayerStatus.TurnStart();
        }
        else if (actor is BattleActor_Enemy)
        {
            if (scriptEnemyStatus != null)
                scriptEnemyStatus.TurnStart();
        }

        yield return null;
    }

    IEnumerator SetTurnEndEffect(BattleActor actor)
    {
        if (actor is BattleActor_Player)
        {
            if (scriptPlayerStatus != null)
                scriptPlayerStatus.TurnEnd();
        }
        else if (actor is BattleActor_Enemy)
        {
            if (scriptEnemyStatus != null)
                scriptEnemyStatus.TurnEnd();
        }

        yield return null;
    }

    /***
	 * level up call
	 */

    public void NetSend_BattleResult()
    {
        // Posts a non-arena result as a chain of requests: BattleWin or BattleLose, then
        // SetMomentum with the player's current momentum, then OnResult with the first response.
        // Each call waits for the success of the one before.
        var sendData = new BattleEndBase();

        sendData._IsWinLose = isBattleFlag;
        // Remaining monster HP is 0 on a win and the enemy's current HP on a loss; only BattleLose
        // sends it.
        sendData._TotalMonsterHP = isBattleFlag ? 0 : battleManager.Enemy.CurHp.Value;
        // _KeepMMT is capped at 1000, so 1350 becomes 1000 and 800 stays 800.
        sendData._KeepMMT = battleManager.Player.CurMMT.Value <= 1000 ? battleManager.Player.CurMMT.Value : 1000;

        // Battle power for each side is MaxHp plus CurAtk, so 5000 HP and 1200 attack give 6200.
        int totalPlayerBattlePower = battleManager.Player.MaxHp + battleManager.Player.CurAtk;
        int totalEnemyBattlePower = battleManager.Enemy.MaxHp + battleManager.Enemy.CurAtk;

        if (isBattleFlag)
        {
            RM.BattleWin(totalPlayerBattlePower, totalEnemyBattlePower).RequestSuccess(rm1 =>
                RM.SetMomentum(RM_SetData.MODE.SET, battleManager.Player.CurMMT).RequestSuccess(rm2 =>
                    OnResult((RM_EndBattle)rm1, true)));
        }
        else
        {
            RM.BattleLose(sendData._TotalMonsterHP, totalPlayerBattlePower, totalEnemyBattlePower).RequestSuccess(rm1 =>
                RM.SetMomentum(RM_SetData.MODE.SET, battleManager.Player.CurMMT).RequestSuccess(rm2 =>
                    OnResult((RM_EndBattle)rm1, false)));
        }
    }

    /// <summary>
    /// Finishes a non-arena result. It advances a waiting tutorial, clears the mercenary, sets the
    /// local win and out flags, and requests a level-up if one is due. It then either shows a
    /// rare-card popup or moves to the result layout.
    /// </summary>
    public void OnResult(RM_EndBattle rm, bool IsWinLose)
    {
        if (sslProcess.I.enableTutorial)
        {
            if (sslProcess.I.Tutorial.IsPlaying)
            {
                if (sslProcess.I.Tutorial.IsWaiting())
                {
                    RM.SetTutorial(RM_SetData.MODE.SET, sslProcess.I.Tutorial.CurrentProgress.Index + 1).RequestSuccess();
                }
            }
        }

        // mercenary clear
        RO_Mercenary.currMercenary = null;

        sslProcess.I.dataLocal.IsOut = false;
        sslProcess.I.dataLocal.IsWinLose = IsWinLose;
        // In a Day dungeon, the player is marked as out when the active week-daily event's
        // landmark differs from this dungeon's landmark.
        if (DB_Dungeon.I.InDungeon.Type == "Day")
        {
            var dayEvent = DB_WeekDailyDungeon.I.GetActiveEvent<DB_WeekDailyDungeon.Row>();
            CT_DungeonInfos.Row dungeonCT = CT_DungeonInfos.I[DB_Dungeon.I.InDungeon.DungeonID];

            if (dayEvent.LandMarkID != dungeonCT.LandMarkID) sslProcess.I.dataLocal.IsOut = true;
        }
        // A level-up is requested when NextExp is non-zero and Exp reaches NextExp plus TotalExp.
        // With TotalExp 1000 and NextExp 500, an Exp of 1600 qualifies and 1400 does not. The
        // request is sent without waiting for its reply.
        var charExp = CT_CharExpInfos.I[DB_Character.O.Level.Value];

        // Level Up API Call
        if (charExp.NextExp != 0 && DB_Character.O.Exp.Value >= charExp.NextExp + charExp.TotalExp)
        {
            RM.LevelUp().RequestSuccess();
        }

        // The first reward card with a rarity above 3 opens the popup and returns, and the layout
        // change then happens in GetCardComplete. Any other rare cards in the list get no popup.
        var rewardCards = rm.GetRewardCards();
        if (rewardCards.Count != 0)
        {
            for (var i = 0; i < rewardCards.Count; i++)
            {
                if (rewardCards[i].GetRare > 3)
                {
                    getRewardCard = rewardCards[i];
                    StartCoroutine(BattleGetCardPopup());
                    return;
                }
            }
        }

        sslProcess.I.Layer.Change(eLayOutInst.BattleResult);
    }

    private IEnumerator BattleGetCardPopup()
    {
        // Shows the get-card dialog and calls PlayCardGet once the dialog exists.
        yield return StartCoroutine(sslProcess.I.Layer.GetDialogAgent().Show(eDialogInst.BattleGetCard, PlayCardGet, true));
    }

    /// <summary>
    /// Card chosen by OnResult for the popup; PlayCardGet hands it to the dialog.
    /// </summary>
    private InventoryData getRewardCard;

    /// <summary>
    /// Pauses the music if soundBG is set, vibrates the device and fills the popup, with
    /// GetCardComplete as its finish callback. If the dialog found is not a unitDBattleGetCard,
    /// nothing further happens and the layout stays where it is.
    /// </summary>
    public void PlayCardGet(Guid id)
    {
        if (soundBG != null)
        {
            soundBG.Pause();
        }
        unitDBattleGetCard getCardPopup = sslProcess.I.Layer.GetDialogAgent().Find(id) as unitDBattleGetCard;

        if (getCardPopup != null)
        {
            Handheld.Vibrate();
            StartCoroutine(getCardPopup.SetBattleGetCardPopup(getRewardCard, GetCardComplete));
        }
    }

    /// <summary>
    /// Resumes the music paused by PlayCardGet and moves to the battle result layout.
    /// </summary>
    public void GetCardComplete()
    {
        if (soundBG != null)
        {
            soundBG.Play();
        }
        sslProcess.I.Layer.Change(eLayOutInst.BattleResult);
    }

    /// <summary>
    /// Arena form of the result post. It locks dialogs, runs the same win-or-lose and momentum
    /// requests, fetches the player's arena rank and then switches to the arena result layout. It
    /// bypasses OnResult, so there is no tutorial step, level-up request or reward popup here.
    /// </summary>
    public void NetSend_ArenaBattleResult()
    {
        StartCoroutine(sslProcess.I.Layer.GetDialogAgent().LockDialog());


        var sendData = new BattleEndBase();

        sendData._IsWinLose = isBattleFlag;
        sendData._TotalMonsterHP = isBattleFlag ? 0 : battleManager.Enemy.CurHp.Value;
        sendData._KeepMMT = battleManager.Player.CurMMT.Value <= 1000 ? battleManager.Player.CurMMT.Value : 1000;

        int totalPlayerBattlePower = battleManager.Player.MaxHp + battleManager.Player.CurAtk;
        int totalEnemyBattlePower = battleManager.Enemy.MaxHp + battleManager.Enemy.CurAtk;

        if (isBattleFlag)
        {
            RM.BattleWin(totalPlayerBattlePower, totalEnemyBattlePower).RequestSuccess(rm1 =>
                RM.SetMomentum(RM_SetData.MODE.SET, battleManager.Player.CurMMT).RequestSuccess(rm2 =>
                    RM.GetArenaMyRank().RequestSuccess(rm =>
                    {
                        sslProcess.I.Layer.Change(eLayOutInst.ArenaResult);
                    })));
        }
        else
        {
            RM.BattleLose(sendData._TotalMonsterHP, totalPlayerBattlePower, totalEnemyBattlePower).RequestSuccess(rm1 =>
                RM.SetMomentum(RM_SetData.MODE.SET, battleManager.Player.CurMMT).RequestSuccess(rm2 =>
                    RM.GetArenaMyRank().RequestSuccess(rm =>
                    {
                        sslProcess.I.Layer.Change(eLayOutInst.ArenaResult);
                    })));
        }
    }

    /// <summary>
    /// Locks dialogs and sets isBattleFlag from the player's HP: above 0 counts as a win, and 0 or
    /// below counts as a loss.
    /// </summary>
    public void MsgBattleResultOK()
    {
        if (battleManager.Player.CurHp > 0)
        {
            StartCoroutine(sslProcess.I.Layer.GetDialogAgent().LockDialog());

            isBattleFlag = true;
        }
        else
        {
            StartCoroutine(sslProcess.I.Layer.GetDialogAgent().LockDialog());

            isBattleFlag = false;
        }
    }

    public void MsgBattleResultCancel()
    {
        // Cancelling the result quits through the process singleton.
        sslProcess.I.MsgQuitOK();
    }

    /***
	 * game start, btn event 
	 */

    public void MsgWaitEvent(GameObject sender)
    {
        // Shared animation callback. It removes one occurrence of the sender from waitStack, so a
        // null or absent sender changes nothing. It then removes the effects from every card in
        // cardList, not just from the sender's card.
        if (sender != null)
            waitStack.Remove(sender);

        for (var i = 0; i < cardList.Count; i++)
        {
            cardList[i].RemoveEffect();
        }
    }

    public void MsgCameraIntroSpawn(GameObject sender)
    {
        // Raised by the intro camera through the event list set in PlayBattleStart. The spawn runs
        // alongside the camera animation and is not part of its wait.
        StartCoroutine(coroutineEnemyCameraReady());
    }

    /// <summary>
    /// Once the skip button sets this, it stays set for the rest of the battle. The momentum,
    /// advantage, buff and turn steps check it and drop their animations.
    /// </summary>
    bool IsSkip = false;

    public void OnClick_SkipButton()
    {
        // Ignored before a valid load and during a tutorial. The first press sets IsSkip and locks
        // the screen with the DataWait visual, which ShowBattleEnd lifts; later presses do
        // nothing.
        if (!isValid) return;
        if (sslProcess.I.enableTutorial)
        {
            if (sslProcess.I.Tutorial.IsPlaying)
            {
                return;
            }
        }

        if (IsSkip == false)
        {
            IsSkip = true;

            sslProcess.I.Sound.Play_Sound(100);
            StartCoroutine(sslProcess.I.Layer.GetDialogAgent().LockDialog(eLoadingVis.DataWait));
        }
    }

    public void OnClick_CameraButton()
    {
        // Toggles the camera view and saves it: 0 for first-person and 1 for perspective, which
        // PlayBattleStart reads in the next battle. Clearing waitStack releases any coroutine
        // waiting on animations when the button is pressed. Views other than these two are saved
        // as 0.
        if (!isValid) return;
        if (sslProcess.I.enableTutorial)
        {
            if (sslProcess.I.Tutorial.IsPlaying)
            {
                return;
            }
        }

        sslProcess.I.Sound.Play_Sound(100);
        waitStack.Clear();
        scriptAnimCamera.SetViewToggle(battleManager.Player);

        var typeInt = 0;
        switch (scriptAnimCamera.viewType)
        {
        case ctrlBattle_AnimCamera.eCameraView.First:
            typeInt = 0;
            break;
        case ctrlBattle_AnimCamera.eCameraView.Perspective:
            typeInt = 1;
            break;
        default: break;
        }
        LocalDataManager.I.SetBattleCameraType(typeInt);
    }

    /***********
	 * 전투 시작
	 */

    // optional func
    public void ShowBattleIntro(GameObject sender)
    {
        // Starts the intro sequence through BattleStart.
        BattleStart();
    }

    /***********
	 * 전투 진행
	 */

    public void UpdateBattleManager()
    {
        // Each call starts its own wait, so two calls made close together lead to two UpdateState
        // calls once waitStack empties. Once battleManager is null, the call does nothing.
        if (battleManager != null)
            StartCoroutine(UpdateBattleState());
    }

    IEnumerator UpdateBattleState()
    {
        // Polls every frame rather than every physics step until no animation is pending, then
        // asks the manager for its next state.
        while (waitStack.Count != 0)
            yield return null;

        battleManager.UpdateState();
    }

    /***********
	 * 전투 종료
	 */

    public void ShowBattleEnd(bool isPlayerWin, string msg)
    {
        // Lifts the DataWait lock set by skipping, records the outcome, starts the win or lose
        // sequence and counts the battle in local data.
        sslProcess.I.Layer.GetDialogAgent().UnLockDialog(eLoadingVis.DataWait);

        if (isPlayerWin)
        {
            isBattleFlag = true;
            StartCoroutine(BattleWin());
        }
        else
        {
            isBattleFlag = false;
            StartCoroutine(BattleLose());
        }

        sslProcess.I.dataLocal.BattleCount++;
    }

    /**********
	 * 선택
	 */

    BattleData battleCurrent;

    // optional func
    public void ShowMomentum(BattleActor actor, float mmtWaitTime)
    {
        // On the player's first momentum prompt during a tutorial, the wait time becomes 30000 and
        // the state moves to Occured, which Update watches in order to send WaitOK.
        if (actor is BattleActor_Player)
        {
            if (sslProcess.I.enableTutorial)
            {
                if (sslProcess.I.Tutorial.IsPlaying && tutoBattleState == TutorialBattleState.None)
                {
                    tutoBattleState = TutorialBattleState.Occured;
                    mmtWaitTime = 30000f;
                }
            }
        }

        StartCoroutine(BattleMomentum(actor, mmtWaitTime));
    }

    public void ShowBattleView(BattleActor actor, int damage = 0)
    {
        // Works out the skill for the turn: the selected skill's row, otherwise the leader's
        // GeneralAttack row, otherwise skill 1. Link cards are fetched only for MainLink skills
        // and are null for anything else.
        var card = actor.SelectedCard;
        var skill = actor.SelectedSkill;
        var skillR = skill == null ? null : skill.SkillInfo;

        if (skillR == null)
        {
            var leader = actor.GetElementalCard();
            skillR = CT_SkillInfos.I[leader.GeneralAttack];
            if (skillR == null) skillR = CT_SkillInfos.I[1];
        }

        var linkCards = skillR.UseType == SkillType.MainLink ? card.GetLinkCards() : null;

        StartCoroutine(BattleTurnAction(actor, card, skillR, linkCards, damage));
    }

    public void ShowAdventage(int aaa, int lva)
    {
        // Unlike most Show* calls, the coroutine started here does not call UpdateBattleManager.
        StartCoroutine(BattleAdventage(aaa, lva));
    }

    // buff

    // optional
    public void ShowBuff(BattleActor actor)
    {
        // Buffs and debuffs share one redraw coroutine; the side's current state decides what is
        // shown.
        StartCoroutine(BattleBuffOrDebuff(actor));
    }

    // debuff
    public void ShowDebuff(BattleActor actor)
    {
        StartCoroutine(BattleBuffOrDebuff(actor));
    }

    // core data get
    public BattleData GetBattleData()
    {
        // Returns the Ing battle read in Initialize. It is null before Initialize runs or when no
        // such battle was found.
        return battleCurrent;
    }

    public void ShowSupportAttack(SupportAttackInfo.supportAttackType type, int dmg)
    {
    }

    public void ShowGossip(string msg)
    {
    }

    public void ResetPlayerState(BattleActor actor)
    {
    }

    public void MsgClickIntegratedBuff()
    {
        // The dialog is shown through the agent's own coroutine. Once its GUID resolves to a
        // unitDIntegratedBuff, Init runs on that dialog. False is passed as Show's last argument,
        // where the reward popup passes true.
        sslDialogAgent agent = sslProcess.I.Layer.GetDialogAgent();
        agent.StartCoroutine(agent.Show(eDialogInst.IntegratedBuff, (guid) =>
        {
            var dialog = agent.Find(guid) as unitDIntegratedBuff;
            if (dialog != null)
            {
                dialog.StartCoroutine(dialog.Init());
            }
        }, false));
    }
}
