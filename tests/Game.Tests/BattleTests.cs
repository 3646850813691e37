using System.Reflection;
using Dorvaria.Japan;
using SSL;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

public class BattleTests
{
    readonly ITestOutputHelper log;
    public BattleTests(ITestOutputHelper log) { this.log = log; }

    static void Set(object target, string field, object value) =>
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);

    [Fact]
    public void DeckAgainstEnemyGroupRunsToAnEnd()
    {
        UnityPlayer.Reset();
        GameBoot.LoadScene();
        // the developer start: straight on the battle screen (sslLayoutManager.Init, dev mode)
        sslMode.modeDev = eDevMode.Dev;
        Set(sslProcess.I.mgrLayer, "startLayer", eLayOutInst.NewBattle);

        // the player (account 1): two cards in the battle deck
        DB_Account.I.MID = 1;
        var me = new DB_Character.Row(1);
        me.Level.Value = 1; me.Holy.Value = 1;
        DB_Character.I.SetValue(1, me);
        me.Cards[11] = new RO_Card { Idx = 11, CardID = 3101, Level = 1 };
        me.Cards[12] = new RO_Card { Idx = 12, CardID = 1101, Level = 10 };
        var deck = new RO_Deck { Idx = 21, ID = 1, Type = RO_Deck.TYPE.BATTLE };
        deck.Attribute.Elemental = 11; deck.Attribute.Main1 = 12; deck.Attribute.Leader = 12;
        me.Decks[21] = deck;

        // the balance rows the server sends at login (from CT_PlayerInfos 100/200)
        foreach (var id in new[] { DB_Balance.BALANCE_ID.PLAYER, DB_Balance.BALANCE_ID.MONSTER })
        {
            var p = CT_PlayerInfos.I[id];
            var b = new DB_Balance.Row { Idx = id, BalanceID = id };
            b.Attribute.HP = p.HP; b.Attribute.Attack = p.ATK; b.Attribute.Defence = p.DEF; b.Attribute.Critical = p.CP;
            b.Attribute.CriticalDamage = p.CIA; b.Attribute.Resistance = p.RES; b.Attribute.SkillRate = p.SR; b.Attribute.Momentum = p.MMT; b.Attribute.MaxLevelLimit = p.MLL;
            DB_Balance.I.SetValue(id, b);
        }

        // the battle: the general of enemy group 1 (as layoutHighDungeon reads it) at level 5
        var group = CT_EnemyGroupInfos.I[1];
        var enemyId = CT_EnemyListInfos.I.Find<CT_EnemyListInfos.Row>(new[] { "EnemyListID", "Num" }, new object[] { group.GeneralListID, 1 }).EnemyID;
        var battle = new DB_Battle.Row { Idx = 31, Type = DB_Battle.TYPE.PVE, ID = enemyId, Level = 5 };
        battle.Members[41] = new RO_Enemy { Idx = 41, Type = RO_Enemy.TYPE.BOSS, ID = enemyId, Level = 5 };
        battle.CreateMembers();
        DB_Battle.I.SetValue(31, battle);

        // the battle opens; as its intro ends and the fight begins, the player taps "skip"
        BattleManager manager = null;
        for (int i = 0; i < 30 * 60 && (manager == null || manager.State != BattleManager.BattleState.PLAY); i++)
        {
            UnityPlayer.Step();
            manager = Object.FindObjectOfType<BattleManager>();
        }
        Assert.Equal(BattleManager.BattleState.PLAY, manager.State);
        UnityPlayer.Execute("click btnSkip");
        for (int i = 0; i < 30 * 600 && manager.State != BattleManager.BattleState.FINISH; i++) UnityPlayer.Step();
        var lay = Object.FindObjectOfType<layoutNewBattle>();
        var bm = manager;
        log.WriteLine("layout " + (lay != null) + " bm " + (bm != null) + " state " + (bm == null ? "" : bm.State + " turn " + bm.Turn + " P " + bm.Player.CurHp + "/" + bm.Player.MaxHp + " E " + bm.Enemy.CurHp + "/" + bm.Enemy.MaxHp));
        var lc = bm.Enemy.GetElementalCard(); log.WriteLine("leader " + (lc != null) + " 3d " + (lc?.Card3D != null) + " active " + lc?.Card3D?.gameObject.activeInHierarchy);
        if (lay != null) { var ws = (System.Collections.IList)typeof(layoutNewBattle).GetField("waitStack", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(lay); foreach (GameObject g in ws) log.WriteLine("wait " + g.name); }
        Assert.Equal(1, sslProcess.I.dataLocal.BattleCount);
    }
}
