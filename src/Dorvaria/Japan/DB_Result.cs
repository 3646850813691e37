/*
 * Holds the result of the latest server call: its error code and message, the counts of new
 * messages and events, and the server clock. Setting Time records the first server and local
 * times. Each later set runs CheckTime, whose result replaces ResultCode, and refreshes DiffTime
 * so ServerTime can follow the local clock. GetMessage and GetResultInfo prefer a message from the
 * server over the text looked up by code.
 */
using Mosframe;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Dorvaria.Japan {

    public class DB_Result : xMonoBehaviour {

        public static DB_Result I;

        [xConstIntEnum(typeof(eResultCode), true)]
        [xFieldName("Error")]
        public int          ResultCode          = (int)eResultCode.SUCCESS;

        [xFieldName("Message")]
        public string       ServerMessage;

        public int          NewMessageCount     = 0;
        public int          NewEventCount       = 0;

        [Tooltip("사용하지 않는다.")]
        [xReadOnly]
        public string       Name;

        [xReadOnly]
        public DateTime     _ServerTime         = DateTime.MinValue;

        public DateTime     ConnectServerTime   = DateTime.MinValue;
        public DateTime     ConnectLocalTime    = DateTime.MinValue;
        public TimeSpan     DiffTime            = new TimeSpan(0);

        /// <summary>
        /// Starts at nine hours, and is read and set in milliseconds through UtcOffset.
        /// </summary>
        TimeSpan ServerUTC = new TimeSpan(9, 0, 0);
        /// <summary>
        /// Captured once when the object is created. CheckTime compares the current offset against
        /// it.
        /// </summary>
        TimeSpan LocalUTC = TimeZone.CurrentTimeZone.GetUtcOffset(DateTime.Now);



        protected override void Awake() {
            base.Awake();

            if(I == null) I = this;
        }


        /// <summary>
        /// A positive message count requests the message list only when no new events are pending
        /// and DB_Message.IsLoad is set. A positive event count requests the new event list only
        /// when no messages are pending.
        /// </summary>
        public int Msg   { get { return NewMessageCount;   } set { NewMessageCount = value;   if((value > 0) && (NewEventCount == 0) && DB_Message.IsLoad) RM.GetMessageList().Request(null, true); }}
        public int Event { get { return NewEventCount;     } set { NewEventCount = value;     if((value > 0) && (NewMessageCount == 0)                ) RM.GetNewEventList().Request(null, true); }}

        public DateTime Time { 
            get { return _ServerTime; }
            set { 
                _ServerTime = value; 
                // MinValue means no time has been received yet, so the first value sets the
                // connect pair and skips the check.
                if(ConnectServerTime == DateTime.MinValue) {
                    ConnectServerTime = value;
                    ConnectLocalTime = DateTime.Now;
                } else {
                    // Each later time overwrites ResultCode with the result of CheckTime.
                    ResultCode = CheckTime();
                }

                DiffTime = _ServerTime - DateTime.Now;
            }
        }

        public int CheckTime() {
            // Compares how far server time has moved since connect with how far local time has
            // moved. For example, server 60 s and local 200 s give d = 140, which returns 100.
            TimeSpan s = _ServerTime - ConnectServerTime;
            TimeSpan l = DateTime.Now - ConnectLocalTime;

            double d = Math.Abs((s - l).TotalSeconds);
            
            // 시간 변경 검사
            if((d >= UnityEngine.Random.Range(120f, 122f))) {
                return 100;
            }
            // TimeZone 변경 검사
            if(TimeZone.CurrentTimeZone.GetUtcOffset(DateTime.Now) != LocalUTC) {
                return 100;
            }
            
            return 0;
        }

        public int UtcOffset {
            get { return (int)ServerUTC.TotalMilliseconds; }
            set { ServerUTC = TimeSpan.FromMilliseconds(value); if(_ServerTime != DateTime.MinValue) DiffTime = _ServerTime - DateTime.Now; }
        }

        public DateTime ServerTime { 
            // Local now plus the offset taken from the last server time.
            get { return DateTime.Now + DiffTime; } 
        }
        
        public string GetMessage(string ControllerName, string MethodName) { return GetMessage(ControllerName, MethodName, ResultCode); }

        public string GetMessage(string ControllerName, string MethodName, int ResultCode) {
            // SUCCESS returns fixed text without looking at ServerMessage.
            if(ResultCode == (int)eResultCode.SUCCESS) return "SUCCESS(0)";
            
            return string.IsNullOrEmpty(ServerMessage) ? xResultCode.I.GetMessage(ControllerName, MethodName, ResultCode) : ServerMessage;
        }

        public Dictionary<string, xXorString> GetResultInfo(string ControllerName, string MethodName) { return GetResultInfo(ControllerName, MethodName, ResultCode); }
        
        public Dictionary<string, xXorString> GetResultInfo(string ControllerName, string MethodName, int ResultCode) {
            var dic = xResultCode.I.GetResultInfo(ControllerName, MethodName, ResultCode);

            // A non-empty server message replaces the entry under MessageName in the returned
            // dictionary.
            if(!string.IsNullOrEmpty(ServerMessage)) {
                dic[xResultCode.I.MessageName] = ServerMessage;
            }

            return dic;
        }
    }
}
