/*
 * Holds the game's numeric result codes and the UI action and NPC id tables, and turns a result
 * code into display text. The codes are grouped by range: values below 10000 are local checks,
 * 10000–10799 are server protocol results by area (auth, registration, common, data, event, user,
 * server, shop), and 20000 and up are database failures. Awake registers the first instance as the
 * shared xResultCode.I. GetMessage then uses that range split to choose between the code's name
 * and a message built from column values.
 */
using System.Security.Cryptography;

using UnityEngine;
using Mosframe;

namespace Dorvaria.Japan
{
	public class eResultCode : xResultCode
	{
		/// <summary>
		/// The two local codes, 100 and 200, fall below the 10000 threshold in GetMessage, so they
		/// are reported by their code name.
		/// </summary>
		public const int ERROR_LOCAL_TIME_INVALID		= 100;
		public const int ERROR_LOCAL_DATA_INVALID		= 200;
		public const int ERROR_AUTH_SECRET_INVALID		= 10001;
		public const int ERROR_AUTH_KEY_INVALID			= 10010;
		public const int ERROR_AUTH_PKID_INVALID		= 10020;

		public const int ERROR_AUTH_APP_INVALID			= 10030;
		public const int ERROR_AUTH_APP_KEY				= 10031;
		public const int ERROR_AUTH_APP_VER				= 10032;
		public const int ERROR_AUTH_APP_STOP			= 10033;

		public const int ERROR_AUTH_USER_INVALID		= 10040;
		public const int ERROR_AUTH_USER_REGISTER		= 10050;
		public const int ERROR_AUTH_USER_BLACKLIST		= 10060;
		public const int ERROR_AUTH_USER_MAX			= 10070;
		public const int ERROR_AUTH_USER_VERIFY			= 10080;
		public const int ERROR_AUTH_USER_NAME			= 10090;

		public const int ERROR_REG_MEMBER_DUPLICATION	= 10100;
		public const int ERROR_REG_DB_ADDEMPTY			= 10110;//DB ADD FAILED
		public const int ERROR_REG_MEMBER_WITHDRAWAL	= 10120;
		public const int ERROR_REG_NAME_BLOCK			= 10130;

		public const int ERROR_COMMON_ARGUMENT_INVALID	= 10201;
		public const int ERROR_COMMON_ARGUMENT_EMPTY	= 10202;
		public const int ERROR_COMMON_DATA_INVALID		= 10211;
		public const int ERROR_COMMON_DATA_EMPTY		= 10212;
		public const int ERROR_COMMON_DATA_LIMIT		= 10213;
		public const int ERROR_COMMON_DATA_RETRY		= 10214;
		public const int ERROR_COMMON_DATA_DUPLICATION	= 10215;
		public const int ERROR_COMMON_DATA_LOW			= 10216;
		public const int ERROR_COMMON_INFO_INVALID		= 10221;
		public const int ERROR_COMMON_INFO_EMPTY		= 10222;

		public const int ERROR_DATA_TARGET_EMPTY		= 10301;
		public const int ERROR_DATA_TARGET_LOW			= 10302;

		public const int ERROR_EVENT_INVALID			= 10401;
		public const int ERROR_EVENT_DUPLICATION		= 10402;
		public const int ERROR_EVENT_LIMIT				= 10403;

		public const int ERROR_USER_LIMITWORD			= 10501;

		public const int ERROR_SERVER_CACHE				= 10601;

		public const int ERROR_SHOP_VERIFY				= 10701;
		public const int ERROR_SHOP_POINT				= 10702;

		//DB RESULT
		public const int ERROR_DB_USER_INSERT			= 20001;
		public const int ERROR_DB_USER_CONNECT			= 20002;
		public const int ERROR_DB_MEMBER_INSERT			= 20011;
		public const int ERROR_DB_GAME_INSERT			= 20021;

		/// <summary>
		/// Plain int constants, not an enum, so callers compare them directly against ints read
		/// from data.
		/// </summary>
		public class ACTION_TYPE 
		{
			public const int IGNORE	= 0;//무시행동
			public const int NOTHING = 1;//아무일도 하지 않는 것
			public const int RETRY	= 2;//다시 시도
			public const int LOBBY	= 3;//로비화면 갔다 오기
			public const int LOGIN	= 4;//로그인 하기
			public const int MARKET	= 5;//마켓 가기
			public const int QUIT	= 6;//종료
			public const int SHOP	= 7;//상점 가기
			public const int REGISTER = 8;
		}

		/// <summary>
		/// Ids run from 0 to 15 with no gaps, and None = 0 means no NPC.
		/// </summary>
		public class NPC_TYPE 
		{
			public const int None = 0;
			public const int Kami = 1;
			public const int Mei = 2;
			public const int Khali = 3;
			public const int Miyu = 4;
			public const int Jena = 5;
			public const int MadamLrye = 6;
			public const int Marie = 7;
			public const int Seulgi = 8;
			public const int Tina = 9;
			public const int Denebola = 10;
			public const int Spica = 11;
			public const int Arius = 12;
			public const int Aquarius = 13;
			public const int Pisces = 14;
			public const int Este = 15;
		}
		public string TitleName = "pname";
		public string NpcName = "npc";
		public string OkActionName = "actiontype";

		protected override void Awake()
		{
			// Only the first instance is registered, so any later instance leaves the shared
			// reference pointing at the existing one.
			if (xResultCode.I == null)
				xResultCode.I = this;
			
			base.Awake();
		}

		/// <summary>
		/// Worked example: ResultCode 100 is below 10000 and returns GetCodeName(100); ResultCode
		/// 10040 is 10000 or more and returns the message built from ColumnValues. The code only
		/// chooses the source, and ColumnValues is ignored on the first path.
		/// </summary>
		public string GetMessage(xXorString[] ColumnValues, int ResultCode)
		{
			//WRONG PROTOCOL RESULT
			if (ResultCode < 10000)
				return GetCodeName(ResultCode);

			//RIGHT PROTOCOL RESULT
			return GetMessage(ColumnValues);
		}
	}
}
