/*
 * Shared constants for the Dorvaria.Japan namespace. KEY lists string key names, several of which
 * match the field names used by the archive lookups. TUTORIAL_STEP numbers the tutorial stages in
 * order, LANGUAGE enumerates languages, and EDITOR holds an editor-only delay. Nothing here has
 * behavior. Because these are const values, code in another assembly keeps the old value until it
 * is recompiled.
 */
namespace Dorvaria.Japan
{
    using System;
    using Mosframe;

    /// <summary>
    /// Def only contains nested constant classes and an enum; it has no members of its own.
    /// </summary>
    public class Def
    {
		/// <summary>
		/// Each value is the literal key text, and a constant's name and text can differ in
		/// spelling or case. For example, ID is "Id" while MID is "MID", so copy the value rather
		/// than the name when matching data.
		/// </summary>
		public class KEY
		{
			/// <summary>
			/// These are stored as strings like every KEY entry, so "1" does not equal the int 1 in
			/// comparisons.
			/// </summary>
			public const string NUM1				= "1";
			public const string NUM2				= "2";
			public const string NUM3				= "3";
			public const string NUM4				= "4";
			public const string NUM5				= "5";
			public const string NUM6				= "6";
			public const string NUM7				= "7";
			public const string NUM8				= "8";
			public const string ACCOUNTID			= "AccountID";
			public const string ACCOUNTPW			= "AccountPW";
			public const string ACCOUNTTYPE			= "AccountType";
			public const string ACHIEVEMENTID		= "AchievementID";
			public const string AFTERTIME			= "AfterTime";
			public const string APPID				= "AppID";
			public const string APPKEY				= "AppKey";
			public const string APPVER				= "AppVer";
			public const string APPIDX				= "AppIdx";
			public const string ARTIFACTID			= "ArtifactID";
			public const string ARTIFACTLEVEL		= "ArtifactLevel";
			public const string ATTRIBUTE			= "Attribute";
			public const string BOXID				= "BoxID";
			public const string CARDID				= "CardID";
			public const string CARDIDX				= "CardIdx";
			public const string CARDLEVEL			= "CardLevel";
			public const string CARDRANK			= "CardRank";
			public const string CATEGORY			= "Category";
			public const string CODE				= "Code";
			/// <summary>
			/// COLLECTIONCOINID and COLLECTIONID resolve to the same "CollectionID" text, so both
			/// address one field.
			/// </summary>
			public const string COLLECTIONCOINID	= "CollectionID";
			public const string COLLECTIONID		= "CollectionID";
			public const string CONTENT				= "Content";
			public const string CONTENT_TYPE		= "ContentType";
			public const string COST				= "Cost";
			public const string COSTGAP				= "CostCap";
			public const string COUNT				= "Count";
			public const string CRAFT				= "Craft";
			public const string CREATED				= "Created";
			public const string DATAIDX				= "DataIdx";
			/// <summary>
			/// Same text as the DungeonID field name that DB_ClearDungeonArchive searches with
			/// Find.
			/// </summary>
			public const string DUNGEONID			= "DungeonID";
			public const string ELEMENTALID			= "ElementalID";
			public const string ELEMENTALLEVEL		= "ElementalLevel";
			public const string EMAIL				= "Email";
			public const string ENEMYCOUNT			= "EnemyCount";
			public const string ENEMYATKHPSUM		= "EnemyATKHPSUM";
			public const string ENEMYMAXHP			= "EnemyMaxHP";
			public const string ENEMYMID			= "EnemyMID";
			public const string ERROR				= "Error";
			public const string EVENT				= "Event";
			public const string EVENTIDX			= "EventIdx";
			public const string FRENDMID			= "FrendMID";
			public const string GREETING			= "Greeting";
			public const string HEIGHT				= "Height";
			public const string HELPERMID			= "HelperMID";
			public const string HOLYID				= "HolyID";
			public const string HOUSEID				= "HouseID";
			public const string HP					= "HP";
			public const string ID					= "Id";
			public const string IDX					= "Idx";
			public const string INFOIDX				= "InfoIdx";
			public const string ISREWARD			= "IsReward";
			public const string ITEM				= "Item";
			public const string ITEMCOUNT			= "ItemCount";
			public const string ITEMID				= "ItemID";
			public const string ITEMIDX				= "ItemIdx";
			public const string LEVEL				= "Level";
			public const string LIMIT				= "Limit";
			public const string LPARAM				= "LParam";
			public const string LATESTTIME			= "Latesttime";
			public const string MAINCARDIDX			= "MainCardIdx";
			public const string MATERIAL			= "Material";
			public const string MESSAGE				= "Message";
			public const string MID					= "MID";
			public const string MIXCARDID			= "MixCardID";
			public const string MODIFIED			= "Modified";
			public const string MSG					= "Msg";
			public const string MSGIDX				= "MsgIdx";
			public const string MYATKHPSUM			= "MyATKHPSUM";
			/// <summary>
			/// Same text as the xFieldName tag on each archive Row's identifying field.
			/// </summary>
			public const string NAME				= "Name";
			public const string NOREWARD			= "NoReward";
			public const string NUMBER				= "Number";
			public const string NICKNAME			= "Nickname";
			public const string OLDCOUNT			= "OldCount";
			public const string OPERATION			= "Operration";
			public const string ORDERNUM			= "OrderNum";
			public const string PASSWORD			= "Password";
			public const string POSITION			= "Position";
			public const string PORTRAITID			= "PortraitID";
			public const string POS					= "Pos";
			public const string POLICY				= "Policy";
			public const string PUBLIC_EXPONENT		= "PublicExponent";
			public const string PUBLIC_MODULES		= "PublicModulus";
			public const string PURCHASE			= "Purchase";
			public const string PUSHID				= "PushID";
			public const string QUESTID				= "QuestID";
			public const string RAIDNAME			= "RaidName";
            /// <summary>
            /// Same text as the LandMarkID column queried on CT_DungeonInfos in
            /// DB_ClearDungeonArchive.
            /// </summary>
            public const string LANDMARKID          = "LandMarkID";
			public const string READ				= "Read";
			public const string REQUESTTIME			= "RequestTime";
			public const string RESULTTYPE			= "ResultType";
			public const string ROOMIDX				= "RoomIdx";
			public const string ROOMMID				= "RoomMID";
			public const string SEASONID			= "SeasonID";
			public const string SIGNATURE			= "Signature";
			public const string SLOT				= "Slot";
			public const string SLOTINDEX			= "SlotIndex";
			public const string SPARAM				= "SParam";
			public const string SSKEY				= "SSKey";
			public const string STATE				= "State";
			public const string STEP				= "Step";
			public const string SUBERROR			= "SubError";
			public const string SUBITEMIDX			= "SubItemIdx";
			public const string SUM					= "Sum";
			public const string TOMID				= "ToMID";
			public const string TROPHYID			= "TrophyID";
			public const string TYPE				= "Type";
			public const string USE					= "Use";
			public const string USEKI				= "UseKi";
			public const string USERCOUNT			= "UserCount";
			public const string VALUE				= "Value";
			public const string WIDTH				= "Width";
		}

		/// <summary>
		/// Stages run from START 0 to COMPLETE 10 with no gaps, so steps can be compared
		/// numerically. For example, a saved step of 5 (GACHA) is past DUNGEON 4 but before DECK 6.
		/// </summary>
		public class TUTORIAL_STEP
		{
			/// <summary>
			/// START 0 is also an int field's default value, so an unset step reads as the tutorial
			/// start.
			/// </summary>
			public const int START = 0;
			public const int NICNAME = 1;
			public const int HOLY = 2;
			public const int HOUSE = 3;
			public const int DUNGEON = 4;
			public const int GACHA = 5;
			public const int DECK = 6;
			public const int BATTLE = 7;
			public const int REWARD = 8;
			public const int END = 9;
			public const int COMPLETE = 10;
		}

		public enum LANGUAGE
        {
			/// <summary>
			/// Unknown 0 is the default of an uninitialized LANGUAGE field, so an unset language
			/// reads as Unknown rather than Korean.
			/// </summary>
			Unknown		= 0,
			Korean		= 1,	//!< ko	
			Japanese	= 2,	//!< ja
			Chinese		= 3,	//!< zh
			English		= 4,	//!< en
			Taiwanese	= 5,	//!< tw
		}

		public class EDITOR
		{
			public const int DESTROY_DELAY = 30;	//!< 에디터에서 가비지 컬렉션 딜레이 프레임
		}
    }
}
