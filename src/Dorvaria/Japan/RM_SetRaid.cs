/*
 * Sends a raid request to the host and port of the current raid data. On a successful reply, it
 * copies the current raid entry into RaidRow and then either ends raid play or chains a
 * member-state request. CreateInstance registers where response data lands, SetParams fills the
 * host and input parameters, and OnResponseProcess runs once the reply arrives. The caller's
 * callback runs only after the follow-up member-state request responds.
 */
using Mosframe;
using SSL.Battle;

namespace Dorvaria.Japan
{
	[xUnityObjectTableRow(typeof(Row))]
	public class RM_SetRaid : RM_Base
	{
		/// <summary>
		/// Codes passed as the RequestType argument of SetParams and sent as the "Type" parameter.
		/// </summary>
		public class REQUEST_TYPE
		{
			public const int ATTACK = 1;
			public const int MESSAGE = 2;
			public const int DEATH = 4;
			public const int BOSS_HEAL = 8;
			public const int SYNC = 9;
		}

		/// <summary>
		/// Codes compared against Row.ResponseType, which is read from the response's "Type" field.
		/// </summary>
		public class RESPONSE_TYPE
		{
			public const int ATTACK = 1;
			public const int MESSAGE = 2;
			public const int ENTER = 3;
			public const int DEATH = 4;
			public const int _TARGET_HEAL = 5;
			public const int _DEATH = 6;
			public const int _TARGET_DEATH = 7;
			public const int TARGET_HEAL = 8;
		}

		public static RM_SetRaid I;
		public SetRaidRow RaidRow = new SetRaidRow();

		#region Constructor

		public RM_SetRaid() : base()
		{
			
		}
		#endregion
		#region Unity Method

		protected override void Awake()
		{
			base.Awake();
			// Only the first instance to wake becomes I; later instances leave it unchanged.
			if (I == null)
				I = this;

		}
		#endregion

		public RM_SetRaid CreateInstance()
		{
			RM_SetRaid _RM = (RM_SetRaid)CreateBaseInstance(null);

			// Maps the response object onto this component's RaidRow field.
			_RM.Method.OutObjects.Add(new xRemoteMethod.OutObjectInfo()
			{
				Object = _RM.gameObject,
				Component = _RM.GetType().Name,
				Name = "RaidRow",
				KeyName = string.Empty,
				SubName = string.Empty,
				SubKeyName = string.Empty,
				ClearList = false
			});

			// Response list items are keyed by their "Idx" field, with AutoKey off.
			_RM.Method.OutObjectItems.Add(new xRemoteMethod.OutObjectInfo()
			{
				Object = _RM.gameObject,
				Component = _RM.GetType().Name,
				Name = string.Empty,
				KeyName = "Idx",
				AutoKey = false,
				SubName = string.Empty,
				ClearList = false
			});

			return _RM;
		}

		public RM_SetRaid SetParams(int RequestType, object Value = null)
		{
			var rd = RaidStaticData.CurRaidData;
			// Host and port are joined with a colon, e.g. Host "srv" and Port 7000 give
			// "srv:7000".
			Method.HostName			= string.Format("{0}:{1}", rd.Host, rd.Port);
			Method.SetInParam("EventIdx", (string)rd.EventIdx, true);
			Method.SetInParam("RoomIdx", rd.Idx, true);
			Method.SetInParam("Type", RequestType, true);
			Method.SetInParam("Value", Value, true);
			return this;
		}

		protected override bool OnResponseProcess(xRemoteMethod Method)
		{
			// A true from the base means the reply is already handled, so none of the raid
			// handling runs.
			if (base.OnResponseProcess(Method))
				return true;

			int _ResultCode = Method.ResultCode;
			// The listed codes end raid play and count as handled, 0 continues, and any other code
			// returns false.
			switch (_ResultCode) {
			case 10001:
			case 10010:
			case 10020:
			case 10201:
			case 10211:
			case 10212:
			case 10222:
			case 10601:
				DB_Raid.IsPlayRaid = false;
				return true;
			case 0:
				break;
			default:
				return false;
			}

			// With no raid list loaded there is nothing to map, so the reply counts as handled.
			if (DB_Raid.InRaid == null)
				return true;

			object _ValueData = DB_Raid.InRaid[DB_Raid.InRaidIdx];
			// A missing entry at InRaidIdx logs an error and fails the response.
			if (_ValueData == null) {
				Error("레이드 찾기 실패 : "+ DB_Raid.InRaidIdx);
				return false;
			}
			
			#region 입력

			xObject.Mapping(RaidRow, _ValueData);
			foreach(var _Pair in this) {
				Row _Row = (Row)_Pair.Value;
				switch(_Row.ResponseType) {
				case RESPONSE_TYPE.ATTACK:
					break;
				case RESPONSE_TYPE.MESSAGE:
					break;
				case RESPONSE_TYPE.ENTER:
					break;
				case RESPONSE_TYPE.DEATH: 
					break;
				case RESPONSE_TYPE._TARGET_HEAL: 
					break;
				case RESPONSE_TYPE._DEATH: 
					break;
				case RESPONSE_TYPE._TARGET_DEATH:
					break;
				case RESPONSE_TYPE.TARGET_HEAL: 
					break;
				}
			}
			#endregion

			// A state of 2 only clears IsPlayRaid and never invokes the callback; any other state
			// requests member state first.
			if (RaidRow.State == 2) {
				DB_Raid.IsPlayRaid = false;
			} else {
				// The callback is removed from the method and instead invoked with this instance
				// from the member-state response handler, which skips it when null.
				System.Action<RM_Base> OnAction = (System.Action<RM_Base>)Method.OnRecvActionParam;
				Method.OnRecvActionParam = null;
				RM_GetRaidMemberState.I.CreateInstance().SetParams().Request((RM_Base rm) =>	{ if (OnAction != null) OnAction(this); });
			}
			return true;
		}

		public class SetRaidRow : DB_Base.Row
		{
			/// <summary>
			/// xFieldName binds the response's "InfoIdx" to EventIdx and "MID" to RoomMID.
			/// </summary>
			[xFieldName("InfoIdx")]
			public xXorLong EventIdx = 0;

			[xFieldName("MID")]
			public xXorLong RoomMID = 0;
			public xXorInt Level = 0;
			public xXorInt State = 0;
			public Attributes Attribute = new Attributes(string.Empty);
			public xXorLong EndTime = 0;

			[System.Serializable]
			public class Attributes : DB_Raid.Row.Attributes
			{
                public Attributes(string JsonString) : base(JsonString) { }
                public Attributes(xJsonData JsonData) : base(JsonData) { }
			}
		}

		[System.Serializable]
		public class Row : RM_Base.Row
		{
			public long MID;
			[xFieldName("Type")]
			public int ResponseType;
			public string Value;
			[xFieldName("Sum")]
			public long TotalDamage;
		}
	}
}
