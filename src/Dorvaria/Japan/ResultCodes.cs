/*
 * Maps server reply codes to names, grouped by area as enums and as classes of int constants. The
 * same number often appears in several groups under different names. For example, 10212 is
 * NOT_CURRENT_DUNGEON_ID in TResult, DB_NOT_EXISTS in ErrorCode, NoPossessionLog in LogResult and
 * NoInPreQuest in QuestResult. A code's meaning therefore depends on which group the caller checks
 * it against. Nothing here holds state or runs code.
 */
namespace Dorvaria.Japan
{
	// Result codes that the request classes compare Method.ResultCode (or a row's SubError) with.
	// 0 is success. The other numbers are the server's codes listed in eResultCode, each name given
	// the code of the same meaning; names used together in one switch have different codes.
	// The classes hold constants because their callers switch on the int without a cast.

	public enum TResult
	{
		/// <summary>
		/// An enum member cast to int compares directly with a reply code. Every group here that
		/// has a success member gives it 0.
		/// </summary>
		OK = 0,
		DATA_UPDATED = 10001,
		ACCOUNT_NOT_EXIST = 10010,
		CHARACTER_NOT_EXIST = 10020,
		BATTLE_CARD_COUNT_NOT_EXIST = 10201,
		DUNGEON_NOT_EXIST = 10211,
		/// <summary>
		/// This and the next name share 10212, so a TResult made from 10212 equals both, and
		/// ToString may give either name. They cannot both be case labels in one switch.
		/// </summary>
		NOT_CURRENT_DUNGEON_ID = 10212,
		NOT_STAGE_INFO = 10212,
		NOT_MONSTER_CATEGORY = 10213,
		NOT_BALANCE = 10216,
		NOT_TABLE_DUNGEONINDEX = 10221,
		NOT_TABLE_DUNGEONINDEX_DAILY = 10222,
		NOT_DUNGEON_STEP_INFO = 10601,
		EXCEPTION = 20001,
		SERVER_ERROR = 20002
	}

	public enum ErrorCode
	{
		SUCCESS = 0,
		CONNECTION_INVALID = 10001,
		AUTH_FAIL = 10010,
		INVALID_USER = 10040,
		VERIFY_ERROR = 10080,
		INVALID_CODE = 10201,
		INVALID_INCREASE_VALUE = 10211,
		DB_NOT_EXISTS = 10212,
		ALREADY_EXIST = 10215,
		CASH = 10216,
		CTABLE_MISMATCH = 10221,
		DB_QUERY_FAIL = 20021
	}

	public enum ResultCodeT
	{
		Success = 0
	}

	public enum GameResult
	{
		Success = 0
	}

	public enum CommonResult
	{
		ParameterisIncorrect = 10201,
		HolyMasterNotExist = 10211,
		NoOpenTheHoly = 10213,
		NoMaster = 10221,
		NoSuchFeature = 10222,
		InternalServerError = 20001,
		WritingToDBFail = 20021
	}

	public enum MemberResult
	{
		IsNotSession = 10010
	}

	public enum SystemResult
	{
		InvalideTokenValue = 10001
	}

	public enum LogResult
	{
		NoPossessionLog = 10212
	}

	public enum ItemResult
	{
		NoPossessionItem = 10216
	}

	public enum QuestResult
	{
		NoInPreQuest = 10212,
		NoClearQuest = 10301
	}

	public enum CollectionCoinResult
	{
		NoCollectionCoin = 10302,
		NoOpenCollectionCoin = 10401,
		AlreadyComplete = 10402
	}

	public static class GRCode
	{
		public const int SUCCESS = 0;
	}

	public static class RESULT
	{
		public const int SUCCESS = 0;
		public const int A_IS_NOT_CONNECTED = 10001;
		public const int NEED_LOGIN = 10010;
		public const int NOT_LOGIN = 10020;
	}

	public static class RM_Result
	{
		public static class CODE
		{
			/// <summary>
			/// Apart from success values, this is the only code here below 10001.
			/// </summary>
			public const int ERROR_PARAM = 200;	// eResultCode.ERROR_LOCAL_DATA_INVALID
		}
	}

	public static class RES_RESULT_CODE
	{
		/// <summary>
		/// Every constant in this class has its own number, so all of them can be case labels of
		/// one switch.
		/// </summary>
		public const int SUCCESS = 0;
		public const int INVALID_AUTH_KEY = 10010;
		public const int NOT_FOUND_USER = 10020;
		public const int INVALID_APP_ID = 10030;
		public const int INVALID_APP_KEY = 10031;
		public const int INVALID_ACCOUNT_TYPE = 10040;
		public const int BANNED_ACCOUNT = 10060;
		public const int BUSY_SERVER = 10070;
		public const int INVALID_ACCOUNT_PW = 10080;
		public const int DUPLICATE_NAME = 10090;
		public const int EXIST_ACCOUNT = 10100;
		public const int INVALID_PARAM = 10201;
		public const int NOT_FOUND_RAID = 10211;
		public const int NOT_ENOUGH_MY_CARD = 10213;
		public const int NOT_ENOUGH_FRIEND_CARD = 10214;
		public const int EXIST_ACCOUNT_2 = 10215;
		public const int NOT_ENOUGH_STAMINA = 10216;
		public const int NOT_FOUND_WORK = 10222;
		public const int NOT_FOUND_REWARD = 10301;
		public const int NOT_ENOUGH_SOUL = 10302;
		public const int ALREADY_COMPLETED = 10402;
		public const int NOT_ENOUGH_CONTENTS_TIME = 10403;
		public const int INVALID_NAME_STRING = 10501;
		public const int INVALID_SERVER = 10601;
		public const int DB_ERROR = 20001;
	}
}
