using System.Collections.Generic;
using System.Reflection;
using Dorvaria.Japan;
using Mosframe;
using SSL;
using UnityEngine;
using Xunit;

public class BattleTests
{
    /// <summary>
    /// The player's deck (tables: cards 3101/1101) fights the general of enemy group 1 on the
    /// battle screen (layoutNewBattle, started as the developer start does), frame by frame.
    /// </summary>
    [Fact]
    public void DeckBeatsTheEnemyGroupAndTheScreenSendsTheWin()
    {
        UnityPlayer.Reset();
        System.Environment.SetEnvironmentVariable("GAME_SERVER", "127.0.0.1:" + GameSession.Server.Port);   // the end request is answered
        GameBoot.LoadScene();
        sslMode.modeDev = eDevMode.Dev;   // the developer start: straight on the battle screen
        typeof(sslLayoutManager).GetField("startLayer", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public)
            .SetValue(sslProcess.I.mgrLayer, eLayOutInst.NewBattle);

        // what login left in the DB: account 1, its battle deck, the balance rows (CT_PlayerInfos 100/200)
        DB_Account.I.MID = 1;
        var me = new DB_Character.Row(1);
        me.Level.Value = 1;
        DB_Character.I.SetValue(1, me);
        me.Cards[11] = new RO_Card { Idx = 11, CardID = 3101, Level = 1 };
        me.Cards[12] = new RO_Card { Idx = 12, CardID = 1101, Level = 10 };
        var deck = new RO_Deck { Idx = 21, ID = 1, Type = RO_Deck.TYPE.BATTLE };
        deck.Attribute.Elemental = 11; deck.Attribute.Main1 = 12; deck.Attribute.Leader = 12;
        me.Decks[21] = deck;
        foreach (var id in new[] { DB_Balance.BALANCE_ID.PLAYER, DB_Balance.BALANCE_ID.MONSTER })
        {
            var p = CT_PlayerInfos.I[id];
            var b = new DB_Balance.Row { Idx = id, BalanceID = id };
            b.Attribute.HP = p.HP; b.Attribute.Attack = p.ATK; b.Attribute.Defence = p.DEF; b.Attribute.Critical = p.CP; b.Attribute.CriticalDamage = p.CIA;
            b.Attribute.Resistance = p.RES; b.Attribute.SkillRate = p.SR; b.Attribute.Momentum = p.MMT; b.Attribute.MaxLevelLimit = p.MLL;
            DB_Balance.I.SetValue(id, b);
        }
        // the dungeon the player is in, and its battle: the general of enemy group 1 at level 5
        DB_Dungeon.I.InDungeon = new DB_Dungeon.Row { Idx = 51, Type = DB_Dungeon.TYPE.GENERAL, DungeonID = 300101 };
        var group = CT_EnemyGroupInfos.I[1];
        var enemyId = CT_EnemyListInfos.I.Find<CT_EnemyListInfos.Row>(new[] { "EnemyListID", "Num" }, new object[] { group.GeneralListID, 1 }).EnemyID;
        var battle = new DB_Battle.Row { Idx = 31, DungeonIdx = 51, Type = DB_Battle.TYPE.PVE, ID = enemyId, Level = 5 };
        battle.Members[41] = new RO_Enemy { Idx = 41, Type = RO_Enemy.TYPE.BOSS, ID = enemyId, Level = 5 };
        battle.CreateMembers();
        DB_Battle.I.SetValue(31, battle);

        // the screen opens and its intro plays (camera and card clips report back through their events)
        BattleManager manager = null;
        for (int i = 0; i < 30 * 60 && (manager == null || manager.State != BattleManager.BattleState.PLAY); i++)
        {
            UnityPlayer.Step();
            manager = Object.FindObjectOfType<BattleManager>();
        }
        Assert.Equal(BattleManager.BattleState.PLAY, manager.State);

        // the turns play out, animated, until one side falls; the screen then plays the end and reports the result
        Dictionary<string, object> sent = null;
        for (int i = 0; i < 30 * 600 && sent == null; i++)
        {
            UnityPlayer.Step();
            foreach (var rm in RM_EndBattle.I.GetComponentsInChildren<xRemoteMethod>(true))
                if (rm.gameObject != RM_EndBattle.I.gameObject && rm.InParams.ContainsKey("Category")) sent = rm.InParams;
        }
        Assert.Equal(BattleManager.BattleState.FINISH, manager.State);
        Assert.False(manager.Enemy.isAlive);
        Assert.True(manager.Turn > 2);
        Assert.True(manager.Player.CurHp > 0);
        Assert.True(sslProcess.I.dataLocal.IsWinLose);
        Assert.NotNull(sent);
        Assert.Equal(RM_EndBattle.CATEGORY.WIN, System.Convert.ToInt32(sent["Category"]));
        Assert.Equal(51L, System.Convert.ToInt64(sent["Idx"]));
    }

    /// <summary> The holy matchup of CT_HolyInfos scales a hit as BattleCalculator computes it. </summary>
    [Fact]
    public void HolyMatchupFromTheTableScalesTheDamage()
    {
        UnityPlayer.Reset();
        new GameObject("CT_HolyInfos").AddComponent<CT_HolyInfos>();
        var odius = CT_HolyInfos.I[(int)Table.Enumerations.HolyID.Odius];

        Assert.Equal(100 * odius.AAValue, BattleCalculator.GetDamage(100, odius.HolyID, odius.AddAtkAtom), 3);
        Assert.Equal(100 * odius.SAValue, BattleCalculator.GetDamage(100, odius.HolyID, odius.SubAtkAtom), 3);
        Assert.Equal(100f, BattleCalculator.GetDamage(100, odius.HolyID, Table.Enumerations.HolyID.Toninure), 3);
        Assert.True(odius.AAValue > 1f && odius.SAValue < 1f);
    }
}
