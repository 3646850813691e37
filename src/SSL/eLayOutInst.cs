namespace SSL
{
	/// <summary>
	/// Each value names one full-screen layout; the layout prefab is "prefLayout" plus the name.
	/// None means no layout is shown. The layouts before Main are the ones shown before the game
	/// proper (start, title, account creation), so "Main or later" means in game. Max ends the list.
	/// </summary>
	public enum eLayOutInst
	{
		None = 0,
		Empty = 1,
		Splash = 2,
		Version = 3,
		Title = 4,
		Start = 5,
		CreateAvata = 6,
		CreateHoly = 7,
		CreateFamily = 8,
		Main = 9,
		Home = 10,
		Information = 11,
		Deck = 12,
		Enchant = 13,
		Evolution = 14,
		Sale = 15,
		Gacha = 16,
		Shop = 17,
		Craft = 18,
		Messenger = 19,
		Friends = 20,
		Collection = 21,
		CollectionCoinRank = 22,
		Achievement = 23,
		CardInfoMainMenu = 24,
		Adventure = 25,
		Dungeon = 26,
		HighDungeon = 27,
		DailyDungeon = 28,
		DailyDungeonEncounter = 29,
		EventDungeonList = 30,
		GuerillaLobby = 31,
		OutPost = 32,
		OutpostDungeonLobby = 33,
		Occupation = 34,
		BattleList = 35,
		BattleEncounter = 36,
		Battle = 37,
		NewBattle = 38,
		BattleResult = 39,
		Arena = 40,
		ArenaEncounter = 41,
		ArenaResult = 42,
		ArenaRewardInfo = 43,
		SocialRaid = 44,
		SocialRaidEncounter = 45,
		NewSocialRaid = 46,
		SocialRaidResult = 47,
		Max = 48
	}
}
