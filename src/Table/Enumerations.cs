/*
 * Named integer codes shared by the table loaders in this namespace, nested inside one class so
 * callers write Enumerations.X.Y. The explicit values matter because rows store plain integers.
 * RaidPlayerEventInfos.Build, for example, converts a column to int and casts it to RaidEventType
 * or SkillValueType, so a member's number must match the data, not its name or position. Most
 * enums open with None = 0, which is also the default of an unset field, and most close with a Max
 * member above the real entries. Several enums place a member after Max or skip numbers.
 */
namespace Table
{
	/// <summary>
	/// Has no fields or methods of its own. It only scopes the nested enums, so code names them as
	/// Enumerations.EnumName and never creates an instance.
	/// </summary>
	public class Enumerations
	{
		public enum AchievementAddType
		{
			None = 0,
			Level = 1,
			Achievement = 2,
			Max = 3
		}

		/// <summary>
		/// Ends with All = 4 rather than a Max member; All takes the number right after the three
		/// categories Ordinary, Season and Daily.
		/// </summary>
		public enum AchievementCategory
		{
			None = 0,
			Ordinary = 1,
			Season = 2,
			Daily = 3,
			All = 4
		}

		/// <summary>
		/// Every member carries an explicit value, so inserting a new name does not renumber the
		/// others. Changing an existing value, though, changes which member every stored integer
		/// maps to, and here All = 43 sits where other enums put Max.
		/// </summary>
		public enum AchievementFieldType
		{
			None = 0,
			DungeonClearCount = 1,
			ArenaClearCount = 2,
			DayClearCount = 3,
			EventClearCount = 4,
			GuillriaClearCount = 5,
			OutpostClearCount = 6,
			ArrvialClearCount = 7,
			SocialraidClearCount = 8,
			CollectionCount = 9,
			ArenaTotalWin = 10,
			ElixirCount = 11,
			EnchantCount = 12,
			EvolutionCount = 13,
			RandBoxCount = 14,
			QuestCount = 15,
			SellCardCount = 16,
			CardCount = 17,
			DailyAchievementCount = 18,
			SeasonAchievementCount = 19,
			ExchangeMoneyCount = 20,
			ShopCount = 21,
			OrdinaryAchievementCount = 22,
			DungeonID = 23,
			PlayerLevel = 24,
			FriendCount = 25,
			AccrueCardCount = 26,
			EnemyCount = 27,
			NormalClearCount = 28,
			ArenaTotalLose = 29,
			FriendHelper = 30,
			PVEBattleCount = 31,
			PVPBattleCount = 32,
			CollectionCoinCount = 33,
			AllCoin1 = 34,
			AllCoin2 = 35,
			AllCoin3 = 36,
			Arena1 = 37,
			FrinendMercenary = 38,
			CharacterTypeCount = 39,
			ItemTypeCount = 40,
			CraftCount = 41,
			CraftID = 42,
			All = 43
		}

		/// <summary>
		/// AddResultCraftType, LoseNeedCraftType and NeedCraftType have identical members with
		/// identical numbers, but as distinct types they still need an explicit cast to convert.
		/// ResultCraftType matches them for Card, Item and Karma, then adds Random = 4 and moves
		/// Max to 5.
		/// </summary>
		public enum AddResultCraftType
		{
			None = 0,
			Card = 1,
			Item = 2,
			Karma = 3,
			Max = 4
		}

		public enum ArtifactSkillType
		{
			None = 0,
			AttackIncrease = 1,
			DamageDecrease = 2,
			HPIncrease = 3,
			DEFIncrease = 4,
			CPIncrease = 5,
			RESIncrease = 6,
			EVAIncrease = 7,
			Max = 8
		}

		/// <summary>
		/// Values follow declaration order, not the name suffixes: LimitBuyItem3 is 5, coming after
		/// Coupon1 = 4, and BonusCheck1 is 6.
		/// </summary>
		public enum BMEventType
		{
			None = 0,
			LimitBuyItem1 = 1,
			LimitBuyItem2 = 2,
			MonthBuyItem1 = 3,
			Coupon1 = 4,
			LimitBuyItem3 = 5,
			BonusCheck1 = 6,
			Max = 7
		}

		public enum BonusRewardType
		{
			None = 0,
			Summon = 1,
			ExchangeMoney = 2,
			Shop = 3,
			Max = 4
		}

		public enum BuffAddType
		{
			None = 0,
			Poisen = 1,
			Shield = 2,
			Decrease = 3,
			Max = 4
		}

		public enum BuffType
		{
			None = 0,
			PlayerBuff = 1,
			PlayerDebuff = 2,
			EnermyBuff = 3,
			EnermyDebuff = 4,
			Max = 5
		}

		public enum BuyType
		{
			None = 0,
			Cash = 1,
			Karma = 2,
			Fame = 3,
			Won = 4,
			Item = 5,
			Max = 6
		}

		public enum CardItemType
		{
			None = 0,
			Main = 1,
			Support = 2,
			Elemental = 3,
			Artifact = 4,
			Max = 5
		}

		/// <summary>
		/// Numbers its kinds differently from CardItemType and ItemType. Here Elemental = 1 and
		/// Main = 3, while there Main = 1 and Elemental = 3. A card kind therefore has to be
		/// converted by name or an explicit mapping, not by casting the number.
		/// </summary>
		public enum CardType
		{
			None = 0,
			Elemental = 1,
			Artifact = 2,
			Main = 3,
			Support = 4,
            Rune = 5,
			Material = 6,
			Item = 7,
			Max = 8
		}

		public enum CharacterType
		{
			None = 0,
			A = 1,
			B = 2,
			C = 3,
			D = 4,
			Player = 5,
			Narration = 6,
			Max = 7
		}

		/// <summary>
		/// Orders its currencies Karma = 1, Cash = 2, whereas BuyType and SellType use Cash = 1,
		/// Karma = 2. Casting a value by number between these types swaps those two, while Fame = 3
		/// agrees in all three.
		/// </summary>
		public enum CmpCraftType
		{
			None = 0,
			Karma = 1,
			Cash = 2,
			Fame = 3,
			Max = 4
		}

		public enum ConvertTarget
		{
			None = 0,
			Attack = 1,
			GeneralSkill = 2,
			LinkSkill = 3,
			HiddenSkill = 4,
			Max = 5
		}

		public enum CraftType
		{
			None = 0,
			Charm = 1,
			Rune = 2,
			Card = 3,
			UseItem = 4,
			Max = 5
		}

		public enum DailyBuffType
		{
			None = 0,
			AdventureExp = 1,
			AdventureKi = 2,
			TotalFame = 3,
			AdventureKarma = 4,
			EnchantBonus = 5,
			Max = 6
		}

		public enum DialogueType
		{
			None = 0,
			Dialogue = 1,
			Guide = 2,
			Max = 3
		}

		public enum DiceEndType
		{
			None = 0,
			Default = 1,
			ItemAdd = 2,
			FriendList = 3,
			Encounter = 4,
			Anotherhouse = 5,
			Trespass = 6,
			CollectCoin = 7,
			Max = 8
		}

		public enum Direction
		{
			None = 0,
			Right = 1,
			Left = 2,
			Top = 3,
			Bottom = 4,
			Max = 5
		}

		/// <summary>
		/// Has no None or Max member, so OUT = 0 is the default of an unset field of this type, and
		/// Clear = 4 is the highest value.
		/// </summary>
		public enum DungeonState
		{
			OUT = 0,
			EXPLORE = 1,
			BATTLE = 2,
			REWARD = 3,
			Clear = 4
		}

		/// <summary>
		/// None and Normal share the value 0, so they compare equal. A 0 read into this type
		/// matches both names, and turning it back into text yields one of the two.
		/// </summary>
		public enum DungeonSubType
		{
			None = 0,
			Normal = 0,
			Boss = 1,
			Soul = 2,
			Max = 3
		}

		/// <summary>
		/// Starts at None = -1 so that 0 can name Dungeon; an unset field of this type therefore
		/// reads as Dungeon, not None. No member has the value 2, so a 2 casts to an unnamed value.
		/// </summary>
		public enum DungeonType
		{
			None = -1,
			Dungeon = 0,
			DayDungeon = 1,
			Event = 3,
			Guerrilla = 4,
			Arena = 5,
			Raid = 6,
			Arival = 7,
			OutpostDungeon = 8,
			Max = 9
		}

		public enum DurationType
		{
			None = 0,
			Normal = 1,
			Duration = 2,
            EquipDuration = 3,
			Season = 4,
			StackDuration = 5,
			Max = 6
		}

		/// <summary>
		/// Values skip 6, 7, 9, 11 and 12. Any of those numbers still casts without error but
		/// matches no member, so a switch over this type falls to its default branch for them.
		/// </summary>
		public enum ElementalSkillType
		{
			None = 0,
			KiAddAll = 1,
			ExpAddAdventure = 2,
			ExpAddCombat = 3,
			KarmaAddAdventure = 4,
			KarmaAddCombat = 5,
			MedalAddCombat = 8,
			ColAddCombat = 10,
			KiSubCombat = 13,
			Max = 14
		}

		/// <summary>
		/// Ends with END = 5 rather than Max; the two answers take 3 and 4, directly after Question
		/// = 2.
		/// </summary>
		public enum EroIntroType
		{
			None = 0,
			Talk = 1,
			Question = 2,
			Answer1 = 3,
			Answer2 = 4,
			END = 5
		}

		public enum EventType
		{
			None = 0,
			KarmaBonus = 1,
			KiRecover = 2,
			ExpBonus = 3,
			Fame = 4,
			Max = 5
		}

		/// <summary>
		/// Same members and numbers as ConvertTarget, so a value casts between the two types
		/// without changing meaning by name.
		/// </summary>
		public enum ExceptionTarget
		{
			None = 0,
			Attack = 1,
			GeneralSkill = 2,
			LinkSkill = 3,
			HiddenSkill = 4,
			Max = 5
		}

		public enum ExceptionType
		{
			None = 0,
			Skip = 1,
			Convert = 2,
			Max = 3
        }

        public enum HolyID
		{
			None = 0,
			Odius = 1,
			Tirsha = 2,
			Toninure = 3,
			Feisis = 4,
			Setinel = 5,
			Max = 6
		}

        public enum IconType
        {
            None = 0,
            Skill_Sword = 1,
            Skill_Gun = 2,
            Skill_Bow = 3,
            Skill_Claw = 4,
            Skill_Flask = 5,
            Skill_Jewel = 6,
            Skill_Magic = 7,
            Skill_Wind = 8,
            Skill_Clefs = 9,
            Skill_Watch = 10,
            Skill_Record = 11,
            Skill_Flower = 12,
            Skill_Bottle = 13,
            Skill_Axe = 14,
            Skill_Wheel = 15,
            Skill_Spear = 16,
            Skill_Cross = 17,
            Skill_Light = 18,
            Skill_AtkDown = 19,
            Skill_AtkUp = 20,
            Skill_Shield = 21,
            Skill_DD = 22,
            Skill_Dark = 23,
            Skill_Blood = 24,
            Skill_Poison = 25,
            Skill_Chaos = 26,
            Skill_Burn = 27,
            Max = 28
        }

        public enum ItemBuffType
        {
            None = 0,
            BuffAddHP = 1,
            BuffAddATK = 2,
            BuffAddDEF = 3,
            BuffAddCP = 4,
            BuffAddRES = 5,
            BuffAddSP = 6,
            EtcAddCOL = 7,
            EtcInfinityKI = 8,
            EtcAddDiceNum = 9,
            BuffAddEVA = 10,
            Max = 10
        }

        public enum ItemBuffValueType
        {
            None = 0,
            Ab = 1,
            Per = 2,
            Max = 3
        }

        public enum ItemType
		{
			None = 0,
			Main = 1,
			Support = 2,
			Elemental = 3,
			Artifact = 4,
			Material = 5,
			Craft = 6,
			ItemCard = 7,
			Max = 8
		}
        // This is the Location enumeration
		public enum Location
		{
			None = 0,
			Gacha = 1,
			Lobby = 2,
			Ref = 3,
			Friends = 4,
			Max = 5
		}

		public enum LoseNeedCraftType
		{
			None = 0,
			Card = 1,
			Item = 2,
			Karma = 3,
			Max = 4
		}

		public enum LuckyEventRewardType
		{
			None = 1,
			Luck = 2,
			Big = 3,
			Huge = 4,
			Max = 5
		}

		public enum LuckyEventRule
		{
			None = 0,
			Allday = 1,
			Monday = 2,
			Tuesday = 3,
			Wednesday = 4,
			Thursday = 5,
			Friday = 6,
			Saturday = 7,
			Sunday = 8,
			Duration = 9,
			Max = 10
		}

		public enum LuckyEventTargetType
		{
			None = 0,
			Holy = 1,
			House = 2,
			PlayerLevel = 3,
			Dungeon = 4,
			World = 5,
			LandMark = 6,
			Max = 7
		}

		/// <summary>
		/// Shares names with EventType and StepType but not their numbers. ExpBonus is 1 here and 3
		/// in EventType, and KarmaBonus is 3 here but 1 in both of the others. Only KiRecover = 2
		/// agrees across all three.
		/// </summary>
		public enum LuckyEventType
		{
			None = 0,
			ExpBonus = 1,
			KiRecover = 2,
			KarmaBonus = 3,
			Encounter = 4,
			ItemAdd = 5,
			CollectCoin = 6,
            Max = 7
		}

        /// <summary>
        /// key = 6 is the only lowercase member name. Enum name parsing is case-sensitive by
        /// default, so text must spell it exactly that way unless a case-insensitive parse is
        /// requested.
        /// </summary>
        public enum MaterialType
        {
            None = 0,
            Rune = 1,
            Gacha = 2,
            Potion = 3,
            Expansion = 4,
            Lucky = 5,
            key = 6,
            Supplies = 7,
            Number = 8,
            SocialRaidEnter = 9,
            SocialRaidKey = 10,
            Package = 11,
            EvolutionKey = 12,
            SoulEnterKey = 13,
            Charm = 14,
            Dina = 15,
            Karma = 16,
            Ki = 17,
            Fame = 18,
            Exp = 19,
            CollectionCoin = 20,
            Title = 21,
            Max = 22
        }
        public enum MonsterType
		{
			None = 0,
			RaidBoss = 1,
			Boss = 2,
			Trespass = 3,
			General = 4,
			Follower = 5,
			AnotherPlayer = 6,
			Max = 7
		}

		/// <summary>
		/// All = 24 comes after Max = 23, so a check of value &lt; Max excludes All, even though
		/// All is a named member with its own number.
		/// </summary>
		public enum MoveAreaType
		{
			None = 0,
			Dungeon = 1,
			DungeonList = 2,
			Worldmap = 3,
			Arena = 4,
			Outpost = 5,
			Persona = 6,
			FriendList = 7,
			BattleList = 8,
			DeckInfo = 9,
			Enchant = 10,
			Evolution = 11,
			Quest = 12,
			CardSell = 13,
			Summon = 14,
			Achievement = 15,
			Collection = 16,
			Post = 17,
			Shop = 18,
			Option = 19,
			AllMenu = 20,
			Inventory = 21,
			DailyDungeon = 22,
			Max = 23,
			All = 24
		}
        //팝업 넘어 갈때
        public enum MoveToLayout
        {
            None = 0,
            Achievement = 1,
            Messenger = 2,
            BattleList = 3,
            Gacha = 4,
            Enchant = 5,
            Evolution = 6,
            Shop = 7,
            Arena = 8,
            Friends = 9,
            Collection = 10,
            Noting = 11,
            Update = 12,
            lobby = 13,
            SocialRaid = 14,
            Max = 15
        }
		public enum NeedCraftType
		{
			None = 0,
			Card = 1,
			Item = 2,
			Karma = 3,
			Max = 4
		}

		/// <summary>
		/// SSL_NPC_NIRD_00 = 22 lies past Max = 21, outside any range bounded by Max. These numbers
		/// also differ from eTutNpc, where NpcTina is 2 and NpcKami is 3 instead of 9 and 1.
		/// </summary>
		public enum Npc
		{
			None = 0,
			NpcKami = 1,
			NpcMei = 2,
			NpcKhali = 3,
			NpcMiyu = 4,
			NpcJena = 5,
			NpcMadamLrye = 6,
			NpcMarie = 7,
			NpcSeulgi = 8,
			NpcTina = 9,
			NPCDenebola = 10,
			NPCSpica = 11,
			NPCArius = 12,
			NPCAquarius = 13,
			NPCPisces = 14,
			NPCEste = 15,
			NPCEriel = 16,
			NPCVahasya = 17,
			NPCSeth = 18,
			NPCTethys = 19,
			NPCHina = 20,
			Max = 21,
			SSL_NPC_NIRD_00 = 22
		}

        public enum OutlineType
        {
            None = 0,
            Skill_Direct_S = 1,
            Skill_Direct_M = 2,
            Skill_Direct_L = 3,
            Skill_Dot_S = 4,
            Skill_Dot_M = 5,
            Skill_Dot_L = 6,
            Skill_Buff_S = 7,
            Skill_Buff_M = 8,
            Skill_Buff_L = 9,
            Skill_Heal_S = 10,
            Skill_Heal_M = 11,
            Skill_Heal_L = 12,
            Skill_Link_S = 13,
            Skill_Link_M = 14,
            Skill_Link_L = 15,
            Max = 16
        }

        public enum QuestAddType
        {
            None = 0,
            Level = 1,
            Quest = 2,
            Max = 4
        }

        public enum QuestCategory
        {
            None = 0,
            Tina = 1,
            Marie = 2,
            All = 3
        }

    public enum QuestFieldType
        {
            None = 0,
            QuestStoryID = 1,
            DungeonID = 2,
            MonsterID = 3,
            AchievementID = 4,
            WorldID = 5,
            All = 6
        }

        /// <summary>
        /// RaidPlayerEventInfos.Build fills this from the fourth column of each row with a plain
        /// cast. A number outside 0 to 4 is therefore kept as an unnamed value rather than
        /// rejected.
        /// </summary>
        public enum RaidEventType
        {
            None = 0,
            Destroy = 1,
            Heal = 2,
            Strike = 3,
            Max = 4
        }

        public enum RaidBossHoly
		{
			None = 0,
			NoneAtom = 1,
			Tree = 2,
			Fire = 3,
			Light = 4,
			Water = 5,
			Dark = 6,
			Max = 7
		}

		public enum RaidBossMMT
		{
			None = 0,
			Random = 1,
			Skill1 = 2,
			Skill2 = 3,
			Skill3 = 4,
			Skill12 = 5,
			Skill13 = 6,
			Skill23 = 7,
			Max = 8
		}



        public enum RaidType
		{
			None = 0,
			Social = 1,
			Outpost = 2,
			Max = 3
		}

		public enum ResultCraftType
		{
			None = 0,
			Card = 1,
			Item = 2,
			Karma = 3,
			Random = 4,
			Max = 5
		}

		public enum RewardType
		{
			None = 0,
			Card = 1,
			Cash = 2,
			Karma = 3,
			Fame = 4,
			Exp = 5,
			Item = 6,
			LuckyBox = 7,
			SelectBox = 8,
            CollectCoin = 9,
            Dina = 10,
            Title = 11,
            Max = 12
        }

		public enum SearchType
		{
			None = 0,
			Facebook = 1,
			Game = 2,
			Kakao = 3,
			Max = 4
		}

		public enum SellType
		{
			None = 0,
			Cash = 1,
			Karma = 2,
			Fame = 3,
			Max = 4
		}

		public enum SellView
		{
			None = 0,
			Default = 1,
			BattleLose = 2,
			RaidLose = 3,
			Enchant = 4,
			Max = 5
		}

		public enum ShopType
		{
			None = 0,
			Potion = 1,
			Box = 2,
			Expansion = 3,
			Etc = 4,
            SocialRaid = 5,
            Enchant = 6,
            DeckExpansion = 7,
            Max = 8
        }

		/// <summary>
		/// Every number from 0 to 98 is taken, with related effects spread apart (DotBlood = 3,
		/// DABlood = 8, CABlood = 13). A new effect must take a number at or above 99, where Max
		/// now sits.
		/// </summary>
		public enum SkillAffectType
		{
			None = 0,
			DA = 1,
			CA = 2,
			DotBlood = 3,
			DotBurns = 4,
			DotSucking = 5,
			DotFrozen = 6,
			DotPoison = 7,
			DABlood = 8,
			DABurns = 9,
			DASucking = 10,
			DAFrozen = 11,
			DAPoison = 12,
			CABlood = 13,
			CABurns = 14,
			CASucking = 15,
			CAFrozen = 16,
			CAPoison = 17,
			DeckHeal = 18,
			CardHeal = 19,
			DotDeckHeal = 20,
			DotCardHeal = 21,
			AffectClear = 22,
			BuffATK = 23,
			BuffDEF = 24,
			BuffCP = 25,
			BuffAbsorb = 26,
			BuffDeckShield = 27,
			BuffCardShield = 28,
			DeBuffATK = 29,
			DeBuffDEF = 30,
			DeBuffCP = 31,
			DeBuffSP = 32,
			NormalAttack = 33,
			DeBuffSpell = 34,
			DADot = 35,
			CADot = 36,
			BuffReflect = 37,
			DABlind = 38,
			CABlind = 39,
			Cleansing = 40,
			PSFrozenRes = 41,
			PSBlindRes = 42,
			PSSilenceRes = 43,
			PSChaosRes = 44,
			PSCharmRes = 45,
			DAPass = 46,
			CAPass = 47,
			DACharm = 48,
			CACharm = 49,
			DASilence = 50,
			CASilence = 51,
			DAChaos = 52,
			CAChaos = 53,
			AbsorbShield = 54,
			BuffBlindRes = 55,
			BuffChaosRes = 56,
			BuffCharmRes = 57,
			BuffSilenceRes = 58,
			BuffFrozenRes = 59,
			BuffEVA = 60,
			PSDefResAb = 61,
			PSDefResPer = 62,
			RanCondition = 63,
			RaidDestroy = 64,
			RaidHeal = 65,
			BuffRES = 66,
			BuffCardATK = 67,
			BuffAllRes = 68,
			CAHPATK = 69,
			CAMMT = 70,
			CARandom = 71,
			DAHPATK = 72,
			DAMMT = 73,
			DARandom = 74,
			PSAllRes = 75,
			PSATK = 76,
			PSMaxHP = 77,
			CACriBlood = 78,
			CACriBurn = 79,
			CACriPoison = 80,
			DACriBlood = 81,
			DACriBurn = 82,
			DACriPoison = 83,
			PSCP = 84,
			PSEVA = 85,
			CACriDot = 86,
			DACriDot = 87,
			CAUpBlood = 88,
			CAUpPoison = 89,
			CAUpBurns = 90,
			CAPHHA = 91,
			DAPHHA = 92,
			CAEHHA = 93,
			DAEHHA = 94,
			CAEHLA = 95,
			DAEHLA = 96,
			CAPHLA = 97,
			DAPHLA = 98,
			Max = 99
		}

		public enum SkillType
		{
			None = 0,
			Main = 1,
			Support = 2,
			MainLink = 3,
			RaidBoss = 4,
			Monster = 5,
			Max = 6
		}

		/// <summary>
		/// Same numbering as ItemBuffValueType. RaidPlayerEventInfos.Build casts the fifth column
		/// of each row straight into this type and stores it beside TypeValue.
		/// </summary>
		public enum SkillValueType
		{
			None = 0,
			Ab = 1,
			Per = 2,
			Max = 3
		}

		public enum SocialEffect
		{
			None = 0,
			Exception = 1,
			MixCard = 2,
			Holy1 = 3,
			Holy2 = 4,
			Holy3 = 5,
			Holy4 = 6,
			Holy5 = 7,
			Bonus = 8,
			Max = 9
		}

		public enum SocialRaidRewardType
		{
			None = 0,
			R1st = 1,
			R2nd = 2,
			R3rd = 3,
			Open = 4,
			Finish = 5,
			Clear = 6,
			Max = 7
		}

		public enum SocialRaidRuleType
		{
			None = 0,
			FirstContect = 1,
			HpHalf = 2,
			UserFive = 3,
			UserTwenty = 4,
			HpSome = 5,
			Tenminute = 6,
			Win = 7,
			Lose = 8,
			Escape = 9,
			Exception = 10,
			FirstStrike = 11,
			Max = 12
		}

		public enum SocialRaidTurnType
		{
			None = 0,
			Empty = 1,
			Skip = 2,
			Attack = 3,
			Skill1 = 4,
			Skill2 = 5,
			Skill3 = 6,
			Non = 7,
			Max = 8
		}

		public enum SoundType
		{
			None = 0,
			BG = 1,
			Effect = 2,
			Voice = 3,
			Max = 4
		}

		/// <summary>
		/// Sound table entries named by their index (SSL_SE100 is effect 100).
		/// </summary>
		public enum SoundIDEnum
		{
			SSL_SE100 = 100,
			SSL_SE101 = 101,
			SSL_SE105 = 105
		}

		/// <summary>
		/// Background music entries of the sound table: 1 title, 8 battle.
		/// </summary>
		public enum Sound_Kind
		{
			Title_BG = 1,
			Battle_BG = 8
		}

		public enum StepType
		{
			None = 0,
			KarmaBonus = 1,
			KiRecover = 2,
			Encounter = 3,
			Max = 4
		}

		public enum StoryPosition
		{
			None = 0,
			Left = 1,
			Right = 2,
			Center = 3,
			Max = 4
		}

		public enum StoryVibration
		{
			None = 0,
			Char = 1,
			BothChar = 2,
			All = 3,
			Max = 4
		}

		public enum SummonType
		{
			None = 0,
			Karma = 1,
			Premium = 2,
			Premium10 = 3,
			Max = 4
		}

		/// <summary>
		/// Sound indexes (CT_SoundInfos) of the outpost screens: the encounter screen's battle
		/// button and the common click.
		/// </summary>
		public enum Sound_Grp_EncounterScene
		{
			Battle_readybutton = 111
		}

		public enum Sound_Grp_KindOfTable
		{
			Commons = 100
		}

		public enum TBattleAction
		{
			None = 0,
			Player = 1,
			Enemy = 2,
			TBEnd = 3,
			Max = 4
		}

		public enum TickerPosition
		{
			None = 0,
			Bottom = 1,
			Left = 2,
			Max = 3
		}

		public enum TickerType
		{
			None = 0,
			Notice = 1,
			Post = 2,
			Battle = 3,
			Friend = 4,
			DailyBuff = 5,
			Tip = 6,
			Max = 7
		}

		public enum TouchLayer
		{
			None = 0,
			Head = 1,
			Chest = 2,
			Body = 3,
			Leg = 4,
			Max = 5
		}

		public enum TrophyCategory
		{
			None = 0,
			Helmet = 1,
			Sword = 2,
			Armor = 3,
			Crown = 4,
			Amulet = 5,
			Max = 6
		}

		public enum TurnAction
		{
			None = 0,
			Attack = 1,
			Dialogue = 2,
			Skill = 3,
			PlayerDead = 4,
			EnemyDead = 5,
			Max = 6
		}

		/// <summary>
		/// Same members and numbers as SocialRaidTurnType. Non = 7 is a separate member from None =
		/// 0, so the two must not be treated as the same value.
		/// </summary>
		public enum TurnType
		{
			None = 0,
			Empty = 1,
			Skip = 2,
			Attack = 3,
			Skill1 = 4,
			Skill2 = 5,
			Skill3 = 6,
			Non = 7,
			Max = 8
		}

		public enum TutorialAction
		{
			None = 0,
			Scene = 1,
			BGM = 2,
			Effect = 3,
			Guide = 4,
			Move = 5,
			AdventureStep = 6,
			Encounter = 7,
			BattleStep = 8,
			TutorialSummon = 9,
			EnchantBase = 10,
			EnchantMaterial = 11,
			DeckEquip = 12,
			DeckClear = 13,
			BackGround = 14,
			Max = 15
		}

		public enum ViewType
		{
			None = 0,
			Win = 1,
			Lose = 2,
			All = 3,
			Max = 4
		}

        /// <summary>
        /// Weekday numbers differ from LuckyEventRule, because Admin takes 7 here and pushes
        /// Saturday to 8 and Sunday to 9. Neither enum lines up with System.DayOfWeek, which counts
        /// Sunday = 0 and Monday = 1, so converting from a date needs an explicit mapping.
        /// </summary>
        public enum WorldOpen
        {
            None = 0,
            Allday = 1,
            Monday = 2,
            Tuesday = 3,
            Wednesday = 4,
            Thursday = 5,
            Friday = 6,
            Admin = 7,
            Saturday = 8,
            Sunday = 9,
            Max = 10
        }

        /// <summary>
        /// All = 7 comes before Max = 8, so a check of value &lt; Max admits All alongside the
        /// individual markets. Code that needs one specific market has to exclude All separately.
        /// </summary>
        public enum eCouponMarketType
		{
			None = 0,
			GooglePlay = 1,
			TStore = 2,
			OllehMarket = 3,
			UPlusStore = 4,
			Nstore = 5,
			AppleAppStore = 6,
			All = 7,
			Max = 8
		}

		public enum eTutClick
		{
			None = 0,
			Nothing = 1,
			Normal = 2,
			Pass = 3,
			Max = 4
		}

		public enum eTutCmd
		{
			None = 0,
			Nothing = 1,
			Narration = 2,
			Guid = 3,
			Layer = 4,
			Show = 5,
			Wait = 6,
			WaitResult = 7,
			WaitResultGoto = 8,
			WaitFunction = 9,
			Goto = 10,
			cmd2 = 11,
			cmd3 = 12,
			Max = 13
		}

		public enum eTutFade
		{
			None = 0,
			Nothing = 1,
			NpcFadeIn = 2,
			NpcFadeOut = 3,
			NpcFadeBoth = 4,
			BlockFadeIn = 5,
			BlockFadeOut = 6,
			BlockFadeBoth = 7,
			ImageFadeIn = 8,
			ImageFadeOut = 9,
			ImageFadeBoth = 10,
			ImageFadeScroll = 11,
			Max = 12
		}

		public enum eTutFunction
		{
			None = 0,
			FunctionTest = 1,
			Max = 2
		}

		public enum eTutInvolve
		{
			None = 0,
			Nothing = 1,
			Version = 2,
			CreateAvata = 3,
			CreateHoly = 4,
			CreateFamily = 5,
			Main = 6,
			Information = 7,
			Friends = 8,
			Adventure = 9,
			BattleList = 10,
			Deck = 11,
			Messenger = 12,
			Collection = 13,
			Gacha = 14,
			Achievement = 15,
			Shop = 16,
			Dungeon = 17,
			BattleEncounter = 18,
			BattleResult = 19,
			Battle = 20,
			Arena = 21,
			OutPost = 22,
			Enchant = 23,
			Evolution = 24,
			Sale = 25,
			DailyDungeon = 26,
			OutpostEncounter = 27,
			ArenaEncounter = 28,
			ArenaResult = 29,
			Occupation = 30,
			Max = 31
		}

		public enum eTutNpc
		{
			None = 0,
			Nothing = 1,
			NpcTina = 2,
			NpcKami = 3,
			NpcMei = 4,
			NpcKhali = 5,
			NpcMiyu = 6,
			NpcJena = 7,
			NpcMadam = 8,
			NpcMarie = 9,
			NpcSeulgi = 10,
			NpcMephisto = 11,
			Max = 12
		}

		/// <summary>
		/// Shifted by one against StoryPosition because Nothing takes 1: Left, Right and Center are
		/// 2, 3 and 4 here but 1, 2 and 3 there.
		/// </summary>
		public enum eTutPosition
		{
			None = 0,
			Nothing = 1,
			Left = 2,
			Right = 3,
			Center = 4,
			Max = 5
		}

		/// <summary>
		/// False = 1 is a member name, not a bool. The default of this type is None = 0, which is
		/// distinct from False.
		/// </summary>
		public enum eTutSavePoint
		{
			None = 0,
			False = 1,
			Server = 2,
			Local = 3,
			Both = 4,
			Max = 5
		}

		public enum eTutType
		{
			None = 0,
			Scenario = 1,
			Layout = 2,
			Dialog = 3,
			Max = 4
		}

		public enum eTutWait
		{
			None = 0,
			WaitSkip = 1,
			WaitCancel = 2,
			WaitOK = 3,
			WaitParam = 4,
			Max = 5
		}
    }
}
