using Xunit;

public class ArenaRaidTests
{
    /// <summary> A registered player at level 10 (the arena's entry level), started and in the lobby. </summary>
    static GameSession InLobbyAtLevel10(out GameServerStandIn.Account account)
    {
        var id = GameSession.NewId();
        GameSession.Register(id, "P" + id.Substring(1, 6));
        account = GameSession.Server.State.ByAccount(id);
        account.Find("character", "level").Count = 20;
        account.Find("character", "ki").Count = 30;
        var game = new GameSession(id);
        game.WaitFor("btnNext");
        game.Do("click btnNext");
        game.WaitFor("prefLayoutMain");
        return game;
    }

    [Fact]
    public void ArenaFightAgainstARankedOpponentChangesThePoints()
    {
        // two rivals who played once (their first login made their decks): the server keeps them
        foreach (var rival in new[] { "Rival1", "Rival2" }) using (GameSession.InLobby(rival)) { }
        using (var game = InLobbyAtLevel10(out var me))
        {
            game.Do("click btnAdventure"); game.Do("wait 1");
            game.Do("click btnAdventure_Arena");
            game.WaitFor("lblRanking");
            game.Do("click btnBattle");
            game.Do("wait 5");
            game.WaitFor("prefLayoutArenaEncounter");
            { var b = Dorvaria.Japan.DB_Battle.GetBattle(); var u = Dorvaria.Japan.DB_User.I[b.ID]; System.IO.File.WriteAllText("/tmp/dbg.txt", "ID=" + b.ID + " type=" + b.Type + " user=" + (u == null ? "null" : u.NickName) + " char=" + (Dorvaria.Japan.DB_Character.I[b.ID] == null ? "null" : Dorvaria.Japan.DB_Character.I[b.ID].Level.Value.ToString()) + " deck=" + (Dorvaria.Japan.RO_Deck.GetArena(b.ID) == null ? "null" : "ok") + " dungeonIdx=" + b.DungeonIdx + " IsPlayer=" + b.IsPlayer() + " match=" + Dorvaria.Japan.DB_ArenaMatchingRank.I.Count + " decks=" + System.Linq.Enumerable.Count(GameSession.Server.State.Accounts, x => x.Find("deck", "battle") != null) + " mt=" + (Dorvaria.Japan.RM_GetArenaEnemys.I.MappingTarget == null) + " names=" + string.Join(",", System.Linq.Enumerable.Select(System.Linq.Enumerable.SelectMany(GameSession.Server.State.Accounts, x => x.OfType("deck")), d => d.Name + ":" + d.Count))); }
            game.Do("wait 10");
            for (int i = 0; i < 30 && !game.Screen().Contains("prefLayoutArenaResult"); i++) game.Do("wait 10");
            System.IO.File.WriteAllText("/tmp/arena_screen.txt", "KI=" + me.Value("character","ki") + "\n" + game.Screen() + "\n---\n" + game.Log);
        }
    }
}
