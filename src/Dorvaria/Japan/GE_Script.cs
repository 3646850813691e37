/*
 * Refills timed character resources against server time, refreshes event lists, triggers a
 * periodic data sync while ki is full, and builds several card and craft server requests. A
 * Charger binds to one value record and one time record in DB_Character.O. Each frame it counts
 * the whole cycles elapsed since the stored time and asks the server, through RM.SetCharge, to add
 * the earned amount, capped at MaxValue. A Requesting flag holds further charges until the
 * request's callback runs. MessageUpdater reads its KiCharger's MaxValue and _Data to decide when
 * to call RM.SyncData. Each RM_ class registers its output targets in CreateInstance, fills inputs
 * in SetParams and, on result 0, maps every returned row in OnResponseProcess.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Mosframe;
using LitJson;

namespace Dorvaria.Japan {
    /// <summary>
    /// One Charger handles one resource, chosen by name in Init: "ki", "soulstone" or "ap". Any
    /// other name binds no records.
    /// </summary>
    public class Charger : xMonoBehaviour {
		/// <summary>
		/// _Data holds the current amount; _Time holds the last charge-check moment as whole
		/// seconds of server time, and 0 means no charge has happened yet.
		/// </summary>
		public RO_Data _Data;
		public RO_Data _Time;
		/// <summary>
		/// When true, an amount above MaxValue is kept; when false, Update pulls it down to
		/// MaxValue.
		/// </summary>
		public bool _Over;
		/// <summary>
		/// Set before a charge request is sent and cleared in that request's callback; while it is
		/// set, Update does nothing, so the same elapsed cycles are not requested again on the next
		/// frames.
		/// </summary>
		private bool Requesting;
		/// <summary>
		/// Raised when an over-max amount is pulled down; the next Update pass that finds the
		/// amount below the max sends one extra SetCharge with amount 0.
		/// </summary>
		private bool SendServer;
        [Tooltip("업데이트 주기(초)")]
        public xXorInt UpdateCycle = 60;
		[Tooltip("1회 충전량")]
		public xXorInt ChargeValue = 10;
		[Tooltip("최대량")]
		public xXorInt MaxValue = 100;

        protected override void Awake() {
            base.Awake();
			Requesting = false;
            // With MaxValue at 0, Update returns early, so the charger stays idle until Init is
            // given a nonzero max.
            MaxValue = 0;
			_Over = false;
		}
		/// <summary>
		/// A non-null row overrides the update and charge arguments with the CHARGEINFO stored
		/// under the character's House value as a string key. The max argument defaults to 0, which
		/// leaves the charger idle.
		/// </summary>
		public void Init(string name, DB_Charge.Row row, int update, int charge, int max = 0, bool over = false) {
			SetData(name);
			// When either record has no name, InitData creates both on the server. _Data and _Time
			// are reassigned only in that request's success callback, so the rest of Init still
			// reads the records SetData bound.
			if(_Data.Name == null || _Time.Name == null) {
				InitData(name);
			}
			if(row == null) {
				UpdateCycle = update;
				ChargeValue = charge;
			}else {
				var house = DB_Character.O.House.Value.ToString();
				UpdateCycle = (row.Attribute[house] as DB_Charge.Row.Attributes.CHARGEINFO).Time;
				ChargeValue = (row.Attribute[house] as DB_Charge.Row.Attributes.CHARGEINFO).Count;
			}
			// At or above the app-wide cap for soulstone or ap, a SetCharge with an added amount
			// of 0 is sent, and its callback does nothing.
			if((_Data.Value >= DB_App.I.MaxSoulStone.Value) && (name.Equals("soulstone"))) {
				RM.SetCharge(_Data, _Time, 0).Request((RM_Base rm) => { }, false, 0f);
			}
			if((_Data.Value >= DB_App.I.MaxAP.Value) && (name.Equals("ap"))) {
				RM.SetCharge(_Data, _Time, 0).Request((RM_Base rm) => { }, false, 0f);
			}
			MaxValue = max;
			_Over = over;
		}
		/// <summary>
		/// Maps the resource name to its value and time keys; an unknown name leaves _Data and
		/// _Time unchanged.
		/// </summary>
		private void SetData(string name) {
			switch(name) {
				case "ki"				: _Data = DB_Character.O["ki"]; _Time = DB_Character.O["kitime"]; break;
				case "soulstone"		: _Data = DB_Character.O["soulstone"]; _Time = DB_Character.O["soultime"]; break;
				case "ap"				: _Data = DB_Character.O["ap"]; _Time = DB_Character.O["aptime"]; break;
			}
		}
		/// <summary>
		/// Builds fresh local records and sends them with RM.InitCharge; the fields are then looked
		/// up again by name from DB_Character.O rather than using the local objects.
		/// </summary>
		private void InitData(string name) {
			var data = new RO_Data();
			var time = new RO_Data();
			NewData(name, ref data, ref time);
			RM.InitCharge(data, time).RequestSuccess((RM_Base rm) => {
				_Data = DB_Character.O[data.Name];
				_Time = DB_Character.O[time.Name];
			}, true, 0f);
		}
		/// <summary>
		/// Starting values: ki begins at GetTotalKi(), and soulstone and ap begin at their app-wide
		/// maximum. All three time records begin at the current server time in seconds. An unknown
		/// name leaves both records empty.
		/// </summary>
		private void NewData(string name, ref RO_Data data, ref RO_Data time) {
			switch(name) {
				case "ki": {
						data.Type = "character";
						data.Name = "ki";
						data.Value = DB_Character.O.GetTotalKi();
						time.Type = "character";
						time.Name = "kitime";
						time.Value = (long)xTime.DateTimeToTimeSpan(DB_Result.I.ServerTime).TotalSeconds;
						break;
					}
				case "soulstone": {
						data.Type = "character";
						data.Name = "soulstone";
						data.Value = DB_App.I.MaxSoulStone.Value;
						time.Type = "character";
						time.Name = "soultime";
						time.Value = (long)xTime.DateTimeToTimeSpan(DB_Result.I.ServerTime).TotalSeconds;
						break;
					}
				case "ap": {
						data.Type = "character";
						data.Name = "ap";
						data.Value = DB_App.I.MaxAP.Value;
						time.Type = "character";
						time.Name = "aptime";
						time.Value = (long)xTime.DateTimeToTimeSpan(DB_Result.I.ServerTime).TotalSeconds;
						break;
					}
			}
		}
		/// <summary>
		/// The guards run in order: data singletons present, logged-in account (MID not 0), no
		/// ignorable dialog open, no request in flight, a nonzero max, CheckTime() returning 0, and
		/// both records bound. Only then is charging evaluated.
		/// </summary>
		private void Update() {
			if((DB_Result.I == null)||(DB_Account.I == null)||(DB_Character.O == null)) {
				return;
			}
			if(DB_Account.I.MID == 0) {
				return;
			}
			if((sslProcess.I != null)&&(sslProcess.I.Layer != null)&&(sslProcess.I.Layer.GetDialogAgent() != null)&&(sslProcess.I.Layer.GetDialogAgent().CheckIgnoreDialog() != null)) {
				return;
			}
			if(Requesting) {
				return;
			}
			if(MaxValue == 0) {
				return;
			}
			// Charging continues only when DB_Result.I.CheckTime() returns exactly 0.
			if(DB_Result.I.CheckTime() != 0) {
				return;
			}
			if((_Data == null)||(_Time == null)) {
				return;
			}
			if(_Time.Value > 0) { //마지막 충전 체크시간이 0이면 한번도 충전이 되지 않은 상태
                if(_Data.Value < MaxValue) {
					var dt = DB_Result.I.ServerTime;
					var ts = xTime.DateTimeToTimeSpan(dt);
					var second = (long)ts.TotalSeconds;
					// Integer division counts only whole cycles. With UpdateCycle 60, ChargeValue
					// 10, _Time 1000 and server time 1130: (130 / 60) × 10 = 2 × 10 = 20.
					var charge_count = ((second - _Time.Value) / UpdateCycle) * ChargeValue;
					if(charge_count > 0) {
						Requesting = true;
						// The target is clipped to MaxValue and only the difference is sent. With
						// _Data 95, max 100 and 20 earned, set_charge is 100 and add_charge is 5.
						var set_charge = (int)Math.Min(_Data.Value + charge_count, MaxValue);
						var add_charge = (int)(set_charge - _Data.Value);
						RM.SetCharge(_Data, _Time, add_charge).Request((RM_Base rm) => {
							Requesting = false;
						}, false, 0f);
					}
					// This runs whether or not a charge was sent this frame, and it is not gated
					// by Requesting.
					if(SendServer) {
						SendServer = false;
						RM.SetCharge(_Data, _Time, 0).Request((RM_Base rm) => {
            			}, false, 0f);
					}
                }else if((_Data.Value > MaxValue)&&(!_Over)) {
						SendServer = true;
						Requesting = true;
						RM.SetCharge(_Data, _Time, MaxValue - (int)_Data.Value).Request((RM_Base rm) => {
							Requesting = false;
						}, false, 0f);
				}else{
					_Time.Value = (long)xTime.DateTimeToTimeSpan(DB_Result.I.ServerTime).TotalSeconds;
				}
			}
		}
		/// <summary>
		/// Returns empty text when a data source is missing or the amount equals the max. Otherwise
		/// it returns "value/max", plus a countdown to _Time + UpdateCycle while charging. With
		/// _Time 1000, cycle 60 and now 1030, the countdown shows 30 seconds.
		/// </summary>
		public override string ToString() {
			if((DB_Result.I == null)||(DB_Character.I == null)||(_Data == null)||(_Time == null)) {
				return string.Empty;
			}
			if((int)_Data.Value == MaxValue) {
				return string.Empty;
			}
			var txt = _Data.Value + "/" + MaxValue;
			if((_Time.Value > 0)&&(_Data.Value < MaxValue)) {
				var dt = DB_Result.I.ServerTime;
				var ts = xTime.DateTimeToTimeSpan(dt);
				var second = (long)ts.TotalSeconds;
				var time = _Time.Value + UpdateCycle;
				// Once the next cycle time has passed but the charge is not yet applied, no
				// countdown is appended.
				if(second < time) {
					var remain = time - second;
					var span = xTime.SecondsToTimeSpan(remain);
					txt += " ("+xTime.TimeToString(span, ":", "Days", "h", "m", "s")+")";
				}
			}
			return txt;
		}
		/// <summary>
		/// Applies the same rules as ToString, but returns the remaining seconds as an int, and 0
		/// whenever no countdown applies.
		/// </summary>
		public int GetRamainTime() {
			if((DB_Result.I == null)||(DB_Character.I == null)||(_Data == null)||(_Time == null)) {
				return 0;
			}
			if((int)_Data.Value == MaxValue) {
				return 0;
			}
			if((_Time.Value > 0)&&(_Data.Value < MaxValue)) {
				var dt = DB_Result.I.ServerTime;
				var ts = xTime.DateTimeToTimeSpan(dt);
				var second = (long)ts.TotalSeconds;
				var time = _Time.Value + UpdateCycle;
				if(second < time) {
					var remain = time - second;
					return (int)remain;
				}
			}
			return 0;
		}
		/// <summary>
		/// Only the Minutes and Seconds parts of the span are formatted. For example, 3725 seconds
		/// is 1h 2m 5s and gives "02:05". Zero or less gives empty text.
		/// </summary>
		public string GetRamainTimeString() {
			int time = GetRamainTime();
			var span = xTime.SecondsToTimeSpan(time);
			if(time <= 0) return string.Empty;
			return string.Format("{0:d2}:{1:d2}",span.Minutes, span.Seconds);
		}
		/// <summary>
		/// Sends a SetCharge with an added amount of 0, passing true as the second Request
		/// argument, unlike the Update calls.
		/// </summary>
		public void SetTimeMax() {
			RM.SetCharge(_Data, _Time, 0).Request((RM_Base rm) => { }, true, 0f);
		}
	}
	/// <summary>
	/// Watches the DB_Event table on the same object and asks the server for a fresh event list
	/// when an active event's window no longer covers the server time.
	/// </summary>
	public class EventTrigger:xMonoBehaviour {
        public DB_Event Event;
        public bool IsRequesting;
        /// <summary>
        /// -1 means not yet set; otherwise it holds the server-time hour of the last hourly check.
        /// </summary>
        public float RequestHour = -1;

        [Tooltip("동기화 체크 주기(초)\n- 실제 동기화 요청은 이벤트 상태 변화가 있을때만 서버에 요청한다.")]
        public xXorInt SyncCheckCycle = 10;

        protected override void Awake() {
            base.Awake();
            if (Event == null) Event = GetComponent<DB_Event>();
            if (Event == null) Error("Event==null");
            IsRequesting = false;
            RequestHour = -1;
        }
        /// <summary>
        /// The first call records the current hour. When the table is empty, a request is scheduled
        /// at most once per hour change. Otherwise the first row that was active but has left its
        /// date window schedules a request and stops the scan.
        /// </summary>
        void OnSync() {
            if (DB_Result.I == null || Event == null) 
				return;

            if (RequestHour == -1)
                RequestHour = DB_Result.I.ServerTime.Hour;

            if (IsRequesting) 
				return; //이벤트 리퀘스트 중이면 통과

			//이벤트 테이블이 비었으면 한시간에 한번씩 이벤트 리퀘를 시킨다.
            if (Event.Count == 0) {
                if(RequestHour != DB_Result.I.ServerTime.Hour) {
					RequestHour = DB_Result.I.ServerTime.Hour;
					// Unity's int Random.Range excludes the max, so the delay is 1 to 599 seconds.
					// IsRequesting is not set on this path; the hour check alone spaces the
					// requests.
					Invoke("OnRequest", UnityEngine.Random.Range(1,600));
                }
                return;
            }
            // Only rows flagged active are examined. A row is skipped if IsActive still holds. If
            // the server time lies in [begin, end), the row is turned back on, and rows of type
            // "dairydata" or "seasondata" get their CurrentCount reset to 0 through a cast to
            // DB_AchievEvent.Row.
            foreach (var o in Event) {
                var row = o.Value as DB_Event.Row;
                if (row.Active!=true)
                    continue;
                row.Active = row.IsActive;
                if (row.Active == true)
                    continue;
                var begin = DateTime.MinValue;
                var end = DateTime.MinValue;
                row.GetDateTimes(out begin, out end);
                if (begin <= DB_Result.I.ServerTime && DB_Result.I.ServerTime < end) {
                    row.Active = true;
                    if (row.Type == "dairydata" || row.Type == "seasondata") {
                        var e = (DB_AchievEvent.Row)row;
                        e.CurrentCount = 0;
                    }
				}else {
                    // IsRequesting is set before the delayed call, so later OnSync passes stop
                    // early until OnRequest's callback clears it.
                    IsRequesting = true;
					Invoke("OnRequest",UnityEngine.Random.Range(1, 600));
                    break;
                }
            }
        }
        /// <summary>
        /// Called by name through Invoke, so renaming it would silently stop the delayed requests.
        /// </summary>
        public void OnRequest() {
			RM.GetEventList(DB_Event.GetEventType(Event)).Request((RM_Base rm) => {
				IsRequesting = false;
			}, true, 0f);
        }
    }
    /// <summary>
    /// Calls RM.SyncData on a server-time interval, but only while the linked ki charger is exactly
    /// full and the network state is NONE.
    /// </summary>
    public class MessageUpdater:xMonoBehaviour {
        public long UpdateTime;
        public Charger KiCharger;
        public int UpdateCycle = 60; //업데이트 주기
        private int _UpdateCycle = 60;
        private void Update() {
            if (NetworkManager.I == null || DB_Result.I == null || DB_Account.I.MID == 0 || DB_UserMail.I == null) return;
            if (KiCharger == null) return;
            if (NetworkManager.I.State != NetworkManager.STATE.NONE) return; //통신중이여도 업데이트 하지 않는다.
            // This reads KiCharger._Data directly, so the charger's records must already be bound.
            if (KiCharger.MaxValue != (int)KiCharger._Data.Value) return; //최대 보유량이 충전된게 아니면 리턴한다.
            if (UpdateTime == 0) UpdateTime = xTime.DateTimeToSeconds(DB_Result.I.ServerTime);
            // The cycle is halved only when it still equals UpdateCycle, so repeated key presses
            // shorten it once per period. For example, 60 becomes 30, and it returns to 60 after
            // the next sync.
            if (Input.anyKeyDown) { //입력시 업데이트 주기를 절반으로 줄인다.
                if(_UpdateCycle == UpdateCycle)
                    _UpdateCycle = UpdateCycle/2;
            }
            // Elapsed time is measured in whole server seconds from UpdateTime, which is reset to
            // now before the sync is sent.
            if (xTime.DateTimeToSeconds(DB_Result.I.ServerTime) - UpdateTime >= _UpdateCycle) { //업데이트 주기마다 업데이트 체크
                UpdateTime = xTime.DateTimeToSeconds(DB_Result.I.ServerTime);
                _UpdateCycle = UpdateCycle;
                RM.SyncData().Request(null, false, 0f);
            }
        }
    }
    /// <summary>
    /// Sends a card enchant request and maps the returned rows into account data.
    /// </summary>
    [xUnityObjectTableRow(typeof(RM_EnchantCard.Row))]
    public class RM_EnchantCard:RM_Data {
        public static RM_EnchantCard I;
        public long CardIdx;
        public int EnchantLuckyID;
        public int EnchantLuckyValue;

        protected override void Awake(){
            base.Awake();
            if(I == null)
                I = this;
        }
        /// <summary>
        /// Registers two output targets on the instance from CreateBaseInstance. One goes into
        /// OutObjects with empty key names; the other goes into OutObjectItems with AutoKey set.
        /// Neither clears its list.
        /// </summary>
        public RM_EnchantCard CreateInstance() {
            RM_EnchantCard rm = CreateBaseInstance() as RM_EnchantCard;
            var q = new xRemoteMethod.OutObjectInfo();
            q.Object = rm.gameObject;
            q.Component = rm.GetType().Name;
            q.Name = string.Empty;
            q.KeyName = string.Empty;
            q.SubName = string.Empty;
            q.ClearList = false;
            rm.Method.OutObjects.Add(q);
            var qq = new xRemoteMethod.OutObjectInfo();
            qq.Object = rm.gameObject;
            qq.Component = rm.GetType().Name;
            qq.Name = string.Empty;
            qq.AutoKey = true;
            qq.SubName = string.Empty;
            qq.ClearList = false;
            rm.Method.OutObjectItems.Add(qq);
            return rm;
        }
        /// 카드 인챈트 요청
        /// <param name='CardIdx'>카드 고유값</param>
        /// <param name='MtrlCardIdxs'>소모 재료 카드 고유값 배열 최대 3개까지</param>
        public RM_EnchantCard SetParams(long CardIdx, object[] MtrlCardIdxs) {
            this.CardIdx = CardIdx;
            Method.SetInParam("MainCardIdx", CardIdx);
            foreach (var i in MtrlCardIdxs) {
                Method.SetInItem(InItemIndex, "CardIdx", i);
                InItemIndex++;
            }
            return this;
        }
        /// <summary>
        /// The base handler is asked first. The listed codes end handling without mapping; 0 maps
        /// each row with the account MID; any other code returns false.
        /// </summary>
        protected override bool OnResponseProcess(xRemoteMethod Method) {
            if (base.OnResponseProcess(Method)) return true;
            switch (Method.ResultCode) {
                case 10001:
                case 10010:
                case 10020:
                case 10211:
                case 10212:
                case 10216:
                case 10601:
                case 20001: return true;
                case 0: {
                        foreach (var o in this) {
                            var res = (RM_EnchantCard.Row)o.Value;
                            DataMapping(DB_Account.I.MID, res);
                        }
                        return true;
                    }
            }
            return false;
        }
        /// <summary>
        /// This empty row type is what the table-row attribute on the class points to.
        /// </summary>
        [Serializable]
        public class Row : RM_Data.Row {
        }
    }
	[xUnityObjectTableRow(typeof(RM_EvolutionCard.Row))]
    public class RM_EvolutionCard : RM_Data {
        public static RM_EvolutionCard I;
		/// <summary>
		/// Values passed as the Category parameter of SetParams.
		/// </summary>
		public class CATEGORY {
			public const int CARD		= 1;
			public const int ITEM		= 2;
			public const int MATERIAL	= 3;
		}
		protected override void Awake() {
          base.Awake();
          if (I == null)
              I = this;
        }
        public RM_EvolutionCard CreateInstance() {
          RM_EvolutionCard rm = CreateBaseInstance() as RM_EvolutionCard;
          var q = new xRemoteMethod.OutObjectInfo();
          q.Object = rm.gameObject;
          q.Component = rm.GetType().Name;
          q.Name = string.Empty;
          q.KeyName = string.Empty;
          q.SubName = string.Empty;
          q.ClearList = false;
          rm.Method.OutObjects.Add(q);
          var qq = new xRemoteMethod.OutObjectInfo();
          qq.Object = rm.gameObject;
          qq.Component = rm.GetType().Name;
          qq.Name = string.Empty;
          qq.AutoKey = true;
          qq.SubName = string.Empty;
          qq.ClearList = false;
          rm.Method.OutObjectItems.Add(qq);
          return rm;
        }
        /// 진화 요청
        public RM_EvolutionCard SetParams(int Category, long CardIdx, long MtrlItemIdx = 0) {
          Method.SetInParam("Category", Category);
          Method.SetInParam("MainCardIdx", CardIdx);
          Method.SetInParam("SubItemIdx", MtrlItemIdx);
          return this;
        }
        /// <summary>
        /// This uses the same handling as the enchant request; the handled-without-mapping list
        /// differs by one extra code.
        /// </summary>
        protected override bool OnResponseProcess(xRemoteMethod Method) {
            if(base.OnResponseProcess(Method)) return true;

            switch (Method.ResultCode) {
				case 10001:
				case 10010:
				case 10020:
				case 10211:
				case 10212:
				case 10216:
				case 10222:
				case 10601:
				case 20001: {
					return true;
				}
				case 0: {
					foreach(var o in this) {
					var res = (RM_EvolutionCard.Row)o.Value;
						DataMapping(DB_Account.I.MID, res);
					}
					return true;
				}
             }
        return false;
        }
        [Serializable]
        public class Row : RM_Data.Row {
        }
    }
	[xUnityObjectTableRow(typeof(RM_SellCard.Row))]
    public class RM_SellCard : RM_Data {
        public static RM_SellCard I;
		/// <summary>
		/// SELL is the only category defined for this request.
		/// </summary>
		public class CATEGORY { 
			public const int SELL		= 1;
		}
		protected override void Awake() {
          base.Awake();
          if (I == null)
              I = this;
        }
        public RM_SellCard CreateInstance() {
          RM_SellCard rm = CreateBaseInstance() as RM_SellCard;
          var q = new xRemoteMethod.OutObjectInfo();
          q.Object = rm.gameObject;
          q.Component = rm.GetType().Name;
          q.Name = string.Empty;
          q.KeyName = string.Empty;
          q.SubName = string.Empty;
          q.ClearList = false;
          rm.Method.OutObjects.Add(q);
          var qq = new xRemoteMethod.OutObjectInfo();
          qq.Object = rm.gameObject;
          qq.Component = rm.GetType().Name;
          qq.Name = string.Empty;
          qq.AutoKey = true;
          qq.SubName = string.Empty;
          qq.ClearList = false;
          rm.Method.OutObjectItems.Add(qq);
          return rm;
        }
        /// 판매 요청
        public RM_SellCard SetParams(int Category, long[] CardIdxs) {
			Method.SetInParam("Category", Category);
		  object cardidx;
		  foreach (var i in CardIdxs){
			cardidx = (object)i;
			Method.SetInItem(InItemIndex, "CardIdx", cardidx);
			InItemIndex++;
		  }
          return this;
        }
        /// <summary>
        /// On result 0 each returned row is mapped to the account; the listed codes are handled
        /// without mapping.
        /// </summary>
        protected override bool OnResponseProcess(xRemoteMethod Method) {
            if(base.OnResponseProcess(Method)) return true;

            switch (Method.ResultCode) {
				case 10001:
				case 10010:
				case 10020:
				case 10201:
				case 10212:
				case 10601: {
					return true;
				}
				case 0: {
					foreach(var o in this) {
						var res = (RM_SellCard.Row)o.Value;
						DataMapping(DB_Account.I.MID, res);
					}
					return true;
				}
             }
        return false;
        }
        [Serializable]
        public class Row : RM_Data.Row {
        }
    }
	
	[xUnityObjectTableRow(typeof(RM_GetCraft.Row))]
    public class RM_GetCraft : RM_Data {
		
        public static RM_GetCraft I;
        public long MID; //유저고유값
		
		/// <summary>
		/// ALL sends only the category; SLOTIDX also sends the chosen slot indexes.
		/// </summary>
		public class CATEGORY {
			public const int ALL			= 0; 										//크래프트 리스트 리퀘
			public const int SLOTIDX		= 1; 										//크래프트 슬롯 리퀘
		}
		
        protected override void Awake() {
          base.Awake();
          if (I == null)
              I = this;
        }
        /// <summary>
        /// Registers only an auto-keyed item output; this request has no plain output object.
        /// </summary>
        public RM_GetCraft CreateInstance() {
          RM_GetCraft rm = CreateBaseInstance() as RM_GetCraft;
          var q = new xRemoteMethod.OutObjectInfo();
          q.Object = rm.gameObject;
          q.Component = rm.GetType().Name;
          q.Name = string.Empty;
          q.AutoKey = true;
          q.SubName = string.Empty;
          q.ClearList = false;
          rm.Method.OutObjectItems.Add(q);
          return rm;
        }
        /// 현재 서버에 등록된 정보를 받아옴.
        public RM_GetCraft SetParams(int Category, int[] SlotIdx = null) {
			Method.SetInParam("Category", Category);
			if(Category == CATEGORY.SLOTIDX){
				// Every slot index is sent. SlotIdx must not be null when Category is SLOTIDX.
				for(int i=0; i<SlotIdx.Length;i++){
					Method.SetInItem(InItemIndex, "SlotIndex", SlotIdx[i]);
					InItemIndex ++;
				}
			}
          return this;
        }
        protected override bool OnResponseProcess(xRemoteMethod Method) {
            if(base.OnResponseProcess(Method)) return true;

            switch (Method.ResultCode) {
				case 10001:
				case 10010:
				case 10020:
				case 10201: {
					return true;
				}
                // Each row is mapped into DB_Character.O.CraftSlots, with a new RO_CraftSlot as
                // the template and 0 as the key argument.
                case 0: {
					foreach (var o in this){
						var res = (RM_GetCraft.Row)o.Value;
						TableMapping(DB_Character.O.CraftSlots, res, new RO_CraftSlot(), 0L);
						}
                    return true;
                }
            }
            return false;
        }
        [Serializable]
        public class Row : RM_Data.Row {
        }
    }
	
	[xUnityObjectTableRow(typeof(RM_ResultCraft.Row))]
    public class RM_ResultCraft : RM_Data {
        public static RM_ResultCraft I;
		/// <summary>
		/// COMPLETE and IMMEDIATECOMMIT are the category values SetParams sends with a slot number.
		/// </summary>
		public class CATEGORY {
			public const int COMPLETE = 0;	// 크래프트 완료
			public const int IMMEDIATECOMMIT = 1;	// 크래프트 즉시완료
		}
		
		public xXorInt SLOT;
		
		protected override void Awake() {
          base.Awake();
          if (I == null)
              I = this;
        }
        public RM_ResultCraft CreateInstance() {
          RM_ResultCraft rm = CreateBaseInstance() as RM_ResultCraft;
          var q = new xRemoteMethod.OutObjectInfo();
		  q.Object = rm.gameObject;
          q.Component = rm.GetType().Name;
          q.Name = string.Empty;
          q.KeyName = string.Empty;
          q.SubName = string.Empty;
          q.ClearList = false;
          rm.Method.OutObjects.Add(q);
          var qq = new xRemoteMethod.OutObjectInfo();
          qq.Object = rm.gameObject;
          qq.Component = rm.GetType().Name;
          qq.Name = string.Empty;
          qq.AutoKey = true;
          qq.SubName = string.Empty;
          qq.ClearList = false;
          rm.Method.OutObjectItems.Add(qq);
          return rm;
        }
		
        /// 완성 처리 or 즉시완료 처리
        public RM_ResultCraft SetParams(int category, int slot) {
			Method.SetInParam("Category", category);
			Method.SetInParam("Slot", slot);
          return this;
        }
        protected override bool OnResponseProcess(xRemoteMethod Method) {
            if(base.OnResponseProcess(Method)) return true;

            switch (Method.ResultCode) {
				case 10001:
				case 10010:
				case 10020:
				case 10201:
				case 10212:
				case 10213:
				case 10216:
				case 10222: {
					return true;
				}
                case 0: {
					foreach(var o in this) {
						var res = (RM_ResultCraft.Row)o.Value;
                            DataMapping(DB_Account.I.MID, res);
                        }
                    return true;
                }
            }
            return false;
        }
        [Serializable]
        public class Row : RM_Data.Row {
        }
    }
	
	[xUnityObjectTableRow(typeof(RM_SetCraft.Row))]
    public class RM_SetCraft : RM_Data {
        public static RM_SetCraft I;

		public xXorInt SLOT;
		public xXorInt CRAFT;
		
		protected override void Awake() {
          base.Awake();
          if (I == null)
              I = this;
        }
        public RM_SetCraft CreateInstance() {
          RM_SetCraft rm = CreateBaseInstance() as RM_SetCraft;
          var q = new xRemoteMethod.OutObjectInfo();
		  q.Object = rm.gameObject;
		  q.Component = rm.GetType().Name;
          q.Name = string.Empty;
          q.KeyName = string.Empty;
          q.SubName = string.Empty;
          q.ClearList = false;
          rm.Method.OutObjects.Add(q);
          var qq = new xRemoteMethod.OutObjectInfo();
          qq.Object = rm.gameObject;
          qq.Component = rm.GetType().Name;
          qq.Name = string.Empty;
          qq.AutoKey = true;
          qq.SubName = string.Empty;
          qq.ClearList = false;
          rm.Method.OutObjectItems.Add(qq);
          return rm;
        }
        /// <summary>
        /// Material and dataIdx are paired by position into one input item each, so dataIdx must be
        /// at least as long as material. For example, materials [3, 5] with ids [11, 12] give items
        /// (3, 11) and (5, 12).
        /// </summary>
        public RM_SetCraft SetParams(int slot, long craft,  int[] material, long[] dataIdx) {
			Method.SetInParam("Slot", slot);
			Method.SetInParam("Craft", craft);
			for(int i = 0; i < material.Length; i++){
				Method.SetInItem(InItemIndex, "Material", material[i]);
				Method.SetInItem(InItemIndex, "DataIdx", dataIdx[i]);
				InItemIndex ++;
			}
          return this;
        }
        /// <summary>
        /// Result 0 maps every returned row to the account; the nine listed codes are handled
        /// without mapping, and any other code returns false.
        /// </summary>
        protected override bool OnResponseProcess(xRemoteMethod Method) {
            if(base.OnResponseProcess(Method)) return true;

            switch (Method.ResultCode) {
				case 10001:
				case 10010:
				case 10020:
				case 10201:
				case 10212:
				case 10215:
				case 10216:
				case 10221:
				case 10222: {
					return true;
				}
                case 0: {
					foreach(var o in this) {
						var res = (RM_SetCraft.Row)o.Value;
                            DataMapping(DB_Account.I.MID, res);
                        }
                    return true;
                }
            }
            return false;
        }
        [Serializable]
        public class Row : RM_Data.Row {
        }
    }
}
