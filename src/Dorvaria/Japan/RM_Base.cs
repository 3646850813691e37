/*
 * RM_Base runs one remote call. A parent instance uses CreateBaseInstance to spawn a child
 * GameObject carrying the same component type, and the caller fills numbered input items on it
 * with SetInItems. The caller then sends it with Request, RequestSuccess or RequestFailed, which
 * lock the network UI and hand a response handler to the xRemoteMethod. Each handler runs
 * OnResponseProcess, calls the caller's action under its own condition, schedules the child's
 * destruction by result code, then unlocks the network and clears Requesing. TableMapping and
 * Delete let subclasses copy received rows into tables or remove them.
 */
namespace Dorvaria.Japan
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using Mosframe;
    using UnityEngine;
    using LitJson;

    public partial class RM_Base : DB_Base
    {
        /// <summary>
        /// Set true by each Request variant and set back to false at the end of every response
        /// handler.
        /// </summary>
        [Tooltip("현재 서버에 요청중인지 확인하는 플래그"), xReadOnly] public bool            Requesing;
        /// <summary>
        /// When not assigned, Awake takes it from an xRemoteMethod on the same GameObject and logs
        /// an error if none is found.
        /// </summary>
        [Tooltip("원격 함수 객체"            ), xReadOnly] public xRemoteMethod Method; //remote것은 일반 객체 포인터로 할당되지 않는다

        /// <summary>
        /// Dictionaries added here are emptied only when a response has ResultCode 0, and the list
        /// itself is then emptied, so a table must be added again before each request.
        /// </summary>
        [xReadOnly] public List<IDictionary> ClearTables;

        /// <summary>
        /// Slot for the next input item: SetInItems advances it by one per call, and every Request
        /// variant resets it to 0.
        /// </summary>
        protected int            InItemIndex;
        /// <summary>
        /// Stored by the Request variants and passed to NetworkManager.OnResult when the response
        /// is processed.
        /// </summary>
        private   float          DelayTime;
        public    RM_Base        LastRM; //마지막 요청
        public    DB_Base        MappingTarget;
        /// <summary>
        /// Copied from DB_Result.I.ServerTime when a request is sent, and stays DateTime.MinValue
        /// until then.
        /// </summary>
        [Tooltip("서버에 요청한 시간(서버시간 기준)"), xReadOnly] public DateTime RequestTime = DateTime.MinValue;

        //===========================================================================
        //함수 정의부
        //===========================================================================
        #region 클래스 정의부
        public RM_Base()
        {
        }
        #endregion 클래스 정의부
        #region 상속 정의부
        /// <summary>
        /// Runs for the parent and for each child added by CreateBaseInstance, so every child
        /// starts with no input items, no delay and its own empty ClearTables.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();

            Requesing   = false;
            DelayTime   = 0;
            ClearTables = new List<IDictionary>();
            InItemIndex = 0;

            if (Method == null)
                Method = GetComponent<xRemoteMethod>();

            if (Method == null)
                Error("Method==null");
        }
        #endregion 상속 정의부
        //===========================================================================
        #region 내부 정의부
        public RM_Base CreateBaseInstance(string MethodName=null)
        {
            // The default name has the form ClassName.MethodName, taken from three stack frames
            // up, and becomes the child GameObject's name.
            if (MethodName == null)
                MethodName = xDebug.ThisClassName(3) + '.' + xDebug.ThisMethodName(3);

            GameObject Object = new GameObject(MethodName);
            Object.transform.parent = transform;
            // The new object is handed to Method first, because the component added next looks up
            // an xRemoteMethod on its own GameObject in Awake.
            Method.CreateInstance(Object);
            // GetType() adds the same concrete subclass, so the child keeps the subclass's
            // OnResponseProcess override.
            RM_Base Result = (RM_Base)Object.AddComponent(GetType());

            // Registers the DB_Result singleton's GameObject and component type name as an output
            // target of the child's call, with empty names and ClearList false.
            xRemoteMethod.OutObjectInfo OutValue = new xRemoteMethod.OutObjectInfo();
            OutValue.Object    = DB_Result.I.gameObject;
            OutValue.Component = DB_Result.I.GetType().Name;
            OutValue.Name      = string.Empty;
            OutValue.KeyName   = string.Empty;
            OutValue.SubName   = string.Empty;
            OutValue.ClearList = false;

            Result.Method.OutObjects.Add(OutValue);

            // The parent keeps a reference to the newest child, and the child is returned so
            // callers can chain SetInItems and Request on it.
            LastRM = Result;
            return Result;
        }
        //===========================================================================
        /// <summary> 입력할 항목을 다음 인덱스에 할당 </summary>
        public RM_Base SetInItems(object Type, object Name, object Idx, string ValueKey = null, object Value = null, DB_Base.Row.Attributes Attrib = null)
        {
            // Idx is sent only when it converts to a number above 0; for example, 5 is sent, while
            // 0, negatives and null (which falls back to 0) are left out.
            if (0<xConvert.ToInt64(Idx, 0L))
                Method.SetInItem(InItemIndex, "Idx"   , Idx);

            if (Type != null)
                Method.SetInItem(InItemIndex, "Type"  , Type);

            if (Name != null)
                Method.SetInItem(InItemIndex, "Name"  , Name);

            // The value is stored under the caller-chosen key ValueKey instead of a fixed name.
            if (Value != null)
                Method.SetInItem(InItemIndex, ValueKey, Value);

            if (Attrib != null)
                Method.SetInItem(InItemIndex, "Attribute", (string)(xRemoteAttributes)Attrib);

            // Every call uses up one slot, even when every argument was left out, and returns this
            // for chaining.
            InItemIndex++;
            return this;
        }
        //===========================================================================
        /// <summary> 데이터를 서버에 요청한다.(Resonse 주체가 DM_Base이다)(통신 결과에 따라 알림창을 띄울 수 있다 : NetworkMnaager)</summary>
        public void Request(Action<RM_Base> Param = null, bool IsShowWaiting=true, float DelayTime=0)
        {
            // Paired with the NetUnlock at the end of whichever response handler runs.
            NetworkManager.I.NetLock(IsShowWaiting);

            this.DelayTime = DelayTime;
            xDebug.Log(xDebug.eLogLevel.Info, 3, "[" + xUnityTag.FontColor(Method.Desc, "#ffff00ff") + "] [" + xDebug.ThisClassName(2) + '.' + xDebug.ThisMethodName(2) + "]");
            Requesing   = true;
            RequestTime = DB_Result.I.ServerTime;
            // Resetting here makes the next batch of SetInItems calls start again at slot 0.
            InItemIndex = 0;
            Method.Request(OnResponse, Param);
        }
        /// <summary>
        /// Same as Request, but the caller's action runs only when the result code is 0.
        /// </summary>
        public void RequestSuccess(Action<RM_Base> Param = null, bool IsShowWaiting = true, float DelayTime = 0)
        {
            NetworkManager.I.NetLock(IsShowWaiting);

            this.DelayTime = DelayTime;
            xDebug.Log(xDebug.eLogLevel.Info, 3, "[" + xUnityTag.FontColor(Method.Desc, "#ffff00ff") + "] [" + xDebug.ThisClassName(2) + '.' + xDebug.ThisMethodName(2) + "]");
            Requesing   = true;
            RequestTime = DB_Result.I.ServerTime;
            InItemIndex = 0;
            Method.Request(OnSuccessResponse, Param);
        }
        /// <summary>
        /// Same as Request, but the caller's action runs for any nonzero result code.
        /// </summary>
        public void RequestFailed(Action<RM_Base> Param = null, bool IsShowWaiting=true, float DelayTime=0)
        {
            NetworkManager.I.NetLock(IsShowWaiting);

            this.DelayTime = DelayTime;
            xDebug.Log(xDebug.eLogLevel.Info, 3, "[" + xUnityTag.FontColor(Method.Desc, "#ffff00ff") + "] [" + xDebug.ThisClassName(2) + '.' + xDebug.ThisMethodName(2) + "]");
            Requesing   = true;
            RequestTime = DB_Result.I.ServerTime;
            InItemIndex = 0;
            Method.Request(OnFailedResponse, Param);
        }
        //===========================================================================
        public void OnResponse(xRemoteMethod Method)
        {
            // The action runs whatever the result. Destruction: code 0 after 30 s, codes 11 and 14
            // never, any other code after 300 s. The code checked may already be 100, overwritten
            // in OnResponseProcess.
            OnResponseProcess(Method);

            if (Method.OnRecvActionParam != null)
                ((Action<RM_Base>)Method.OnRecvActionParam)(this);

            //성공시에는 30초는 있어야 버퍼가 보임...(서버가 준 주소에 해당 파일을 불러낼시간을준다)
            //실패시에는 30초는 있어야 팝업으로 보임
            if (Method.ResultCode == 0)
                Destroy(gameObject, Application.isEditor?30:30);
            else if (Method.ResultCode == 11 || Method.ResultCode == 14)
            { }
            else
                Destroy(gameObject, 300);

            // The network is unlocked only after the caller's action has run.
            NetworkManager.I.NetUnlock();
            Requesing = false;
        }
        //===========================================================================
        /// <summary>  통신결과에 따른 결과값이 성공인 경우에 실행된 원격함수에 매핑된 코드를 실행하도록 해준다.</summary>
        public void OnSuccessResponse(xRemoteMethod Method)
        {
            OnResponseProcess(Method);

            // On code 0 the action runs and the object is destroyed after 30 s; on 11 or 14 it is
            // kept with no action; other codes are destroyed after 300 s without the action.
            if (Method.ResultCode == 0)
            {
                if (Method.OnRecvActionParam != null)
                    ((Action<RM_Base>)Method.OnRecvActionParam)(this);

                //성공시에는 30초는 있어야 버퍼가 보임...(서버가 준 주소에 해당 파일을 불러낼시간을준다)
                Destroy(gameObject, Application.isEditor?30:30);
            }
            else if (Method.ResultCode == 11 || Method.ResultCode == 14)
            { }
            else
                Destroy(gameObject, 300);

            NetworkManager.I.NetUnlock();
            Requesing = false;
        }
        //===========================================================================
        /// <summary>  통신결과에 따른 결과값이 실패인 경우에 실행된 원격함수에 매핑된 코드를 실행하도록 해준다.</summary>
        public void OnFailedResponse(xRemoteMethod Method)
        {
            OnResponseProcess(Method);

            // Any nonzero code, 11 and 14 included, runs the action and is destroyed after 30 s; a
            // 0 result skips the action and is destroyed after 300 s.
            if (Method.ResultCode != 0)
            {
                if (Method.OnRecvActionParam != null)
                    ((Action<RM_Base>)Method.OnRecvActionParam)(this);

                //실패시에는 30초는 있어야 팝업으로 보임
                Destroy(gameObject, Application.isEditor?30:30);
            }
            else if (Method.ResultCode == 11 || Method.ResultCode == 14)
            { }
            else
                Destroy(gameObject, 300);

            NetworkManager.I.NetUnlock();
            Requesing = false;
        }
        //===========================================================================
        protected virtual bool OnResponseProcess(xRemoteMethod Method)
        {
            //===========================================================================
            //커스텀 처리
            //===========================================================================
            #region 커스텀 처리
            if (DB_Result.I.ResultCode == 100)
                Method.ResultCode = DB_Result.I.ResultCode;
            #endregion 커스텀 처리

            //===========================================================================
            //기본 처리
            //===========================================================================
            #region 기본 처리
            #region 통신에 결과값에 대한 오픈화면 요청
            NetworkManager.I.OnResult(this, true, DelayTime);
            #endregion 통신에 결과값에 대한 오픈화면 요청
            #region 서버결과값이 성공인 경우
            // Before this point, a DB_Result code of 100 is copied onto Method.ResultCode, so it
            // counts as a failure here and in the handlers. NetworkManager.OnResult is also called
            // first, with the stored DelayTime.
            if(Method.ResultCode == 0)
            {
                Log("[RESULT : " + xUnityTag.FontColor(ResultMessage, "#ffff00ff") + "]");

                // Tables are cleared only on success, so a failed call leaves their contents and
                // their place in ClearTables untouched.
                foreach (IDictionary Table in ClearTables)
                    Table.Clear();

                ClearTables.Clear();
            }
            #endregion 서버결과값이 성공인 경우
            #region 서버결과값이 실패인 경우
            else
            {
                Log("[RESULT : " + xUnityTag.FontColor(ResultMessage, "#ff0000ff") + "]");
            }
            #endregion 서버결과값이 실패인 경우
            #endregion 기본 처리

            // The base version always returns false; subclasses override it to map received data.
            return false;
        }
        //===========================================================================
        /// 해당 통신정보에 대한 결과 코드 얻기
        public Dictionary<string, xXorString> ResultInfo
        {
            // Looked up by this call's controller name, method name and current result code.
            get { return GetResultInfo(Method.ResultCode); }
        }
        /// 해당 통신정보에 대한 결과 메세지 얻기
        public string ResultMessage
        {
            get { return GetResultMessage(Method.ResultCode); }
        }
        /// 해당통신의 특정 결과 코드에 대한 정보 얻기
        public Dictionary<string, xXorString> GetResultInfo(int ResultCode)
        {
            return DB_Result.I.GetResultInfo(Method.ControllerName, Method.Name, ResultCode);
        }
        /// 해당통신의 특정 결과의 메세지 항목 얻기
        public string GetResultMessage(int ResultCode)
        {
            return DB_Result.I.GetMessage(Method.ControllerName, Method.Name, ResultCode);
        }
        /// 해당통신의 특정 결과 코드에 대한 윈도우가 열리도록 요청한다
        public void OpenErrorMessage(int ResultCode)
        {
            // Overwriting ResultCode makes ResultMessage and ResultInfo report this code, and then
            // the result window is shown with no delay.
            Method.ResultCode = ResultCode;
            NetworkManager.I.OnResult(this, true, 0);
        }
        #endregion 내부 정의부
        //===========================================================================
        #region 테이블 프로세서
        protected void TableMapping(DB_Base Table, DB_Base.Row RecvRow, DB_Base.Row NewRow = null, long Key=0)
        {
            // A missing NewRow is allocated from the table, and Key 0 means use RecvRow.Idx; for
            // example, Key 0 with Idx 7 stores the row at 7. The received fields are mapped into
            // the new row before it is stored and validated.
            if (NewRow == null) NewRow = (DB_Base.Row)Table.Allocate();
            if (Key    == 0   ) Key    = RecvRow.Idx;
            xObject.Mapping(RecvRow, NewRow);
            Table.SetValue(Key, NewRow);
            NewRow.Validate(this);
        }
        protected void TableMapping(IDictionary Table, DB_Base.Row RecvRow, DB_Base.Row NewRow, long Key=0)
        {
            // Unlike the DB_Base overload, NewRow must be supplied here, since a plain IDictionary
            // cannot allocate rows.
            if (Key == 0) Key = RecvRow.Idx;
            xObject.Mapping(RecvRow, NewRow);
            Table[Key] = NewRow;
            NewRow.Validate(this);
        }
        //===========================================================================
        protected void Delete(xRemoteObjectTable Target, long Idx)
        {
            Target.Remove(Idx);
        }
        protected void Delete(IDictionary Table, long Idx)
        {
            Table.Remove(Idx);
        }
        #endregion 테이블 프로세서
    }
}
