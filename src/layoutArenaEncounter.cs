/*
 * Runs the arena encounter screen, showing the player and the opponent side by side before a PvP
 * battle. Once the base setup is done, InitializeSync loads the background and both leader card
 * images from asset bundles. Setting then fills the two info panels and arms a timer through
 * isActivated and startTime. Update (automatically) or MsgClickBG (on a click) moves on by asking
 * the parent matineeArena to play its outro. That outro calls back into NetSend_ArenaBattleEnter,
 * which switches to the battle layout when the server accepts.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Dorvaria.Japan;

public class layoutArenaEncounter : sslLayoutUnit
{
    [SerializeField] GameObject encounterL;
    [SerializeField] UILabel lblPlayerRank;
    [SerializeField] UILabel lblPlayerLv;
    [SerializeField] UILabel lblPlayerVictories;
    [SerializeField] UILabel lblPlayerName;
    [SerializeField] UISprite spritePlayerFamily;
    [SerializeField] UISprite spritePlayerInfoFrame;

    [SerializeField] GameObject encounterR;
    [SerializeField] UILabel lblTheOtherRank;
    [SerializeField] UILabel lblTheOtherLv;
    [SerializeField] UILabel lblTheOtherVictories;
    [SerializeField] UILabel lblTheOtherName;
    [SerializeField] UISprite spriteTheOtherFamily;
    [SerializeField] UISprite spriteTheOtherInfoFrame;
    [SerializeField]
    string texBackgroundName = string.Empty;
    [SerializeField] public UITexture texBackground;
    /// <summary>
    /// Gate shared by Update and MsgClickBG: Setting sets it, and whichever of the two fires first
    /// clears it, so ArenaBattleIn runs once per arming.
    /// </summary>
    bool isActivated = false;
    float startTime = 0;
    /// <summary>
    /// Both delays are measured from startTime. For example, if Setting runs at 10.0s, clicks count
    /// only after 11.5s, and with no click Update advances on the first frame after 13.0s.
    /// </summary>
    float constDelay = 1.5f;
    float lastDelay = 3.0f;
    public override IEnumerator Initialize()
    {
        yield return StartCoroutine(base.Initialize());
        // Loading runs only after the base initialization has finished, and the whole Initialize
        // coroutine lasts until the encounter is set up.
        yield return StartCoroutine(InitializeSync());
    }
    public override IEnumerator Shutdown()
    {
        yield return StartCoroutine(base.Shutdown());
    }

    public override void LayoutEnable()
    {
        sslProcess.I.Sound.Play_SoundBG((int)eSoundMaster.SoundBGName.Encount);
        base.LayoutEnable();
    }
    public override void LayoutDisable()
    {
        base.LayoutDisable();
    }

    protected override void Awake()
    {
        base.Awake();
    }
    protected override void OnDestroy()
    {
        base.OnDestroy();
        // Clears the main texture on every material of the renderers listed in
        // ctrlRenderQueuePack, and on the background, so the destroyed screen no longer references
        // textures loaded from bundles.
        ctrlRenderQueuePack rqp = this.gameObject.GetComponent<ctrlRenderQueuePack>();
        if (null != rqp && null != rqp.RenderQueue)
        {
            foreach (var rq in rqp.RenderQueue)
            {
                if (null == rq || null == rq.gameObject) { continue; }
                Renderer rend = rq.GetComponent<Renderer>();
                if (rend == null || rend.materials == null) { continue; }
                foreach (var mat in rend.materials)
                {
                    mat.mainTexture = null;
                }
            }
        }
        if (null != texBackground) {
            texBackground.mainTexture = null;
            texBackground.material = null;
            texBackground = null;
        }
    }
    IEnumerator InitializeSync()
    {
        // An empty texBackgroundName or an unassigned texBackground skips the background load
        // entirely.
        if (texBackground != null && !string.IsNullOrEmpty(texBackgroundName)) {
            yield return StartCoroutine(LoadBundle(SSL.ePathT.Tex2DBack,texBackgroundName));
            Material matBackground = GetBundleAsset<Material>(SSL.ePathT.Tex2DBack, texBackgroundName);
            if (matBackground != null && texBackground != null) {
                texBackground.material = matBackground;
                texBackground.mainTexture = matBackground.mainTexture;
            }
        }
        //自分のリーダーカード画像
        CT_CardInfos.Row myLeaderCardR = CT_CardInfos.I[(long)RO_Deck.GetArena(0).GetLeaderCard(0).CardID];
        if (myLeaderCardR != null)
        {
            yield return StartCoroutine(LoadBundle(SSL.ePathT.CardPng, myLeaderCardR.EncounterImage));
            Material matEncounter = GetBundleAsset<Material>(SSL.ePathT.CardPng, myLeaderCardR.EncounterImage);
            if (matEncounter != null)
            {
                // Renderer.material gives this renderer its own material instance, so only
                // encounterL's texture changes.
                Material matPlayer = encounterL.GetComponent<Renderer>().material;
                matPlayer.mainTexture = matEncounter.mainTexture;
            }
        }

        BattleData battledata = DB_Battle.GetBattle().GetBattleData(SSL.BattleStatus.Ing);
        //敵の画像
        if (battledata != null && battledata.Deck_EnemyPlayer.Count != 0)
        {
            int theOtherLeaderCardID = battledata.Deck_EnemyPlayer[battledata.PVP_LeaderDeckSlotNum].CardID;
            CT_CardInfos.Row theOtherLeaderCardR = CT_CardInfos.I[theOtherLeaderCardID];
            if (theOtherLeaderCardR != null)
            {
                yield return StartCoroutine(LoadBundle(SSL.ePathT.CardPng, theOtherLeaderCardR.EncounterImage));
                Material matOther = GetBundleAsset<Material>(SSL.ePathT.CardPng, theOtherLeaderCardR.EncounterImage);
                if (theOtherLeaderCardR != null && matOther != null)
                {
                    Material matEnemy = encounterR.GetComponent<Renderer>().material;
                    matEnemy.mainTexture = matOther.mainTexture;
                }
            }
        }
        // Setting runs after the images have loaded, so the click and auto-advance delays start
        // once everything is shown.
        Setting();

        matineeArena scriptMatinee = GetComponentInParent<matineeArena>();

        // Random.Range with integer bounds excludes 10, giving 0 to 9. The remainder is 0 for five
        // values and 1 for five, so each side starts first half the time; the flag is true when
        // the result is 0.
        int randomResult = Random.Range(0, 10);
        scriptMatinee.attackOeder = randomResult % 2;
        sslProcess.I.dataLocal.arenaFirstAttackFlag = scriptMatinee.attackOeder == 0;
        // The matinee intro starts without being awaited, and InitializeSync finishes right away.
        StartCoroutine(scriptMatinee.ArenaActive());

        // Produces text such as "type,name,1" from the current arena rank info.
        string log = string.Format("{0},{1},{2}", DB_ArenaRankInfo.O.Type, DB_ArenaRankInfo.O.Name, 1);
        LocalDataManager.I.SetArenaLog(log);
    }


    void Update()
    {
        if (!isActivated) { return; }
        // Auto-advance once lastDelay has passed without a click.
        if ((Time.time - startTime) > lastDelay) {
            ArenaBattleIn();
            isActivated = false;
        }
    }

    void Setting()
    {
        BattleData battledata = DB_Battle.GetBattle().GetBattleData(SSL.BattleStatus.Ing);

        // Without in-progress battle data the labels stay as they are and isActivated is never
        // set, so neither Update nor a click can advance.
        if (battledata == null) { return; }

        //自分の情報をセット
        lblPlayerLv.text = DB_Character.O.Level.Value.ToString();
        lblPlayerName.text = DB_User.O.NickName;
        ArenaRankData rankdata = DB_ArenaMyRank.I.GetMyArenaRankData();
        // A missing rank, or a rank of zero or below, shows "-" instead of the formatted rank.
        if(rankdata == null || 0 >= rankdata.Rank) {
            lblPlayerRank.text = "-";
        } else {
            lblPlayerRank.text = string.Format(Localization.Get("layoutArenaEncounter0"), rankdata.Rank);
        }
        // A win count of zero shows "-".
        lblPlayerVictories.text = string.Format(Localization.Get("layoutArenaEncounter1"), (battledata.My_ArenaAfterWin != 0) ? battledata.My_ArenaAfterWin.ToString() : "-");
        // 自家表示用
        CT_HouseInfos.Row house = CT_HouseInfos.I[(long)DB_Character.O.House.Value];
        if (house != null)
        {
            spritePlayerFamily.spriteName = house.HouseIcon;
        }
        // 情報表示枠
        if (house != null)
        {
            spritePlayerInfoFrame.spriteName = house.Encounter;
        }

        //相手の情報をセット
        lblTheOtherLv.text = battledata.PVP_Lv.ToString();
        lblTheOtherName.text = battledata.PVP_NickName;

        // 対戦相手のランキングは、データが存在する場合のみ表示する
        ArenaRankData theOtherRankData = null;
        // Takes the first entry whose GID matches the opponent. With no match or no list, the rank
        // shows "-". A matched rank of 0 is still printed as a number.
        List<ArenaRankData> matchingList = DB_ArenaMatchingRank.I.GetArenaMatchingList();
        if (matchingList != null)
        {
            foreach (ArenaRankData data in matchingList)
            {
                if (data.GID == battledata.PVP_GID)
                {
                    theOtherRankData = data;
                    break;
                }
            }
        }

        lblTheOtherRank.text = string.Format(Localization.Get("layoutArenaEncounter0"), (theOtherRankData != null) ? theOtherRankData.Rank.ToString() : "-");
        lblTheOtherVictories.text = string.Format(Localization.Get("layoutArenaEncounter1"), (battledata.PVP_ArenaAfterWin != 0) ? battledata.PVP_ArenaAfterWin.ToString() : "-");
        // 家表示用
        house = CT_HouseInfos.I[battledata.PVP_HouseID];
        if (house != null)
        {
            spriteTheOtherFamily.spriteName = house.HouseIcon;
        }
        // 情報表示枠
        if (house != null)
        {
            spriteTheOtherInfoFrame.spriteName = house.Encounter;
        }

        // Arms the timer only after both panels are filled.
        isActivated = true;
        startTime = Time.time;
    }

    public void MsgClickBG()
    {
        if (!isActivated) { return; }
        // Clicks before constDelay are ignored, and the confirm sound plays only for an accepted
        // click.
        if ((Time.time - startTime) > constDelay) {
            sslProcess.I.Sound.Play_Sound((int)eSoundMaster.SoundSEName.OetChatOK);
            ArenaBattleIn();
            isActivated = false;
        }
    }
    IEnumerator ProcMsgClickBG()
    {
        // Unlike MsgClickBG, this advances without checking the gate and sets isActivated back to
        // true after two seconds.
        ArenaBattleIn();
        yield return new WaitForSeconds(2.0f);
        isActivated = true;
    }

    void ArenaBattleIn()
    {
        matineeArena scriptMatinee = GetComponentInParent<matineeArena>();
        // RequestArenaBattleEnter is handed to ArenaPasive as a callback, so the network request
        // is sent only when that coroutine invokes it.
        StartCoroutine(scriptMatinee.ArenaPasive(RequestArenaBattleEnter));
    }

    private void RequestArenaBattleEnter() {
        NetSend_ArenaBattleEnter();
    }

    // バトルスタート
    public void NetSend_ArenaBattleEnter()
    {
        BattleData data = DB_Battle.GetBattle().GetBattleData(SSL.BattleStatus.Ing);
        // Request parameters: the enemy's total max HP comes from the battle data; the leader's
        // cost and the card looked up by the deck's Elemental attribute (its card ID and level)
        // come from arena deck 0.
        int enemyGroupTotalHp = data.PVP_TotalMonsterMaxHP;
        int leaderCost = (int)RO_Deck.GetArena(0).Attribute.Cost;
        int leaderElement = (int)DB_Character.O.Cards[(long)RO_Deck.GetArena(0).Attribute.Elemental].CardID;
        int leaderLevel = (int)DB_Character.O.Cards[(long)RO_Deck.GetArena(0).Attribute.Elemental].Level;
        // On success, shows the battle loading lock and switches to the NewBattle layout.
        RM.BattleStart(leaderCost, enemyGroupTotalHp, leaderElement, leaderLevel).RequestSuccess(
            (rm) => {
                StartCoroutine(sslProcess.I.Layer.GetDialogAgent().LockDialog(SSL.eLoadingVis.Battle, true));
                sslProcess.I.Layer.Change(SSL.eLayOutInst.NewBattle);
                return;
            }, true);
    }

    /// <summary>
    /// Switches straight back to the Arena layout without sending anything.
    /// </summary>
    public void returnToLobby() {
        sslProcess.I.Layer.Change(SSL.eLayOutInst.Arena);
    }

}
