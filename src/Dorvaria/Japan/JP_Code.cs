namespace Dorvaria.Japan
{
	using System.Xml.Serialization;

	using UnityEngine;
	using UnityEngine.UI;

	using Mosframe;


	/// <summary>
	/// 리모트 메소드 : 새로운 계정을 생성합니다
	/// </summary>
	[xUnityObjectTableRow(typeof(RM_Base.Row))]
	public class RM_Register : RM_Base
	{
		public static RM_Register I;

		/// <summary>
		/// 계정형태
		/// </summary>
		public int AccountType;
		/// <summary>
		/// 계정아이디
		/// </summary>
		public string AccountID = string.Empty;

		protected override void Awake()
		{
			base.Awake();

			// Only the first instance to wake becomes I; later instances keep working but are not
			// reachable through I.
			if(I == null)
				I = this;
		}

		/// <summary>
		/// 이 송수신 인스턴스의 인스턴스를 생성합니다
		/// </summary>
		public new RM_Register CreateInstance()
		{
			var Result = (RM_Register)base.CreateBaseInstance(null);

			Result.Method.OutObjects.Add(new xRemoteMethod.OutObjectInfo() { Object = Result.gameObject, Component = Result.GetType().Name, Name = string.Empty, KeyName = string.Empty, SubName = string.Empty, ClearList = false });
			Result.Method.OutObjectItems.Add(new xRemoteMethod.OutObjectInfo() { Object = Result.gameObject, Component = Result.GetType().Name, Name = string.Empty, AutoKey = true, SubName = string.Empty, ClearList = true });

			return Result;
		}

		/// <summary>
		/// 이 송수신 인스턴스의 전송 파라매터 값을 설정합니다
		/// </summary>
		public RM_Register SetParams(object AccountID, object NickName)
		{
			this.Method.SetInParam("AppID", DB_App.I.AppID);
			this.Method.SetInParam("AppKey", DB_App.I.AppKey);
			// The account type comes from DB_Account, not from this instance's AccountType field,
			// so that field has no effect on the request.
			this.Method.SetInParam("AccountType", (int)DB_Account.I.AccountType);
			this.Method.SetInParam("AccountID", AccountID);
			// The account ID is sent as both AccountID and AccountPW, so the password the server
			// stores equals the ID passed in.
			this.Method.SetInParam("AccountPW", AccountID);
			this.Method.SetInParam("Name", NickName);

			// Advances the item cursor once, even though no per-item values are added here.
			InItemIndex++;

			return this;
		}

		/// <summary>
		/// 이 송수신 인스턴스의 서버수신처리 이벤트입니다
		/// </summary>
		protected override bool OnResponseProcess(xRemoteMethod Method)
		{
			if(base.OnResponseProcess(Method))
				return true;

			switch(Method.ResultCode)
			{
				case RES_RESULT_CODE.SUCCESS:
					break;
				case RES_RESULT_CODE.INVALID_APP_ID:
				case RES_RESULT_CODE.INVALID_APP_KEY:
				case RES_RESULT_CODE.INVALID_ACCOUNT_TYPE:
				case RES_RESULT_CODE.INVALID_ACCOUNT_PW:
				case RES_RESULT_CODE.EXIST_ACCOUNT:
				case RES_RESULT_CODE.EXIST_ACCOUNT_2:
				case RES_RESULT_CODE.DUPLICATE_NAME:
				case RES_RESULT_CODE.INVALID_NAME_STRING:
				case RES_RESULT_CODE.BANNED_ACCOUNT:
				case RES_RESULT_CODE.BUSY_SERVER:
					return true;
				default:
					return false;
			}

			// The switch only reaches this loop on SUCCESS; every listed failure code and every
			// unknown code has already returned.
			foreach(var Row in this)
				;

			return true;
		}
	}

	/// <summary>
	/// 리모트 메소드 : 이메일 정보를 설정합니다.
	/// </summary>
	[xUnityObjectTableRow(typeof(RM_Base.Row))]
	public class RM_SetAccount : RM_Base
	{
		public static RM_SetAccount I;

		protected override void Awake()
		{
			base.Awake();

			if(I == null)
				I = this;
		}

		/// <summary>
		/// 이 송수신 인스턴스의 인스턴스를 생성합니다
		/// </summary>
		public new RM_SetAccount CreateInstance()
		{
			var Result = (RM_SetAccount)base.CreateBaseInstance(null);

			return Result;
		}

		/// <summary>
		/// 이 송수신 인스턴스의 전송 파라매터 값을 설정합니다
		/// </summary>
		public RM_SetAccount SetParams(object Email, object Passward)
		{
			this.Method.SetInParam("Email", Email);
			this.Method.SetInParam("Password", Passward);
			
			return this;
		}

		/// <summary>
		/// 이 송수신 인스턴스의 서버수신처리 이벤트입니다
		/// </summary>
		protected override bool OnResponseProcess(xRemoteMethod Method)
		{
			// When the base handler reports the response as handled, no result code is inspected
			// here.
			if(base.OnResponseProcess(Method))
				return true;

			switch(Method.ResultCode)
			{
				case RES_RESULT_CODE.SUCCESS:
					break;
				case RES_RESULT_CODE.INVALID_APP_ID:
				case RES_RESULT_CODE.INVALID_APP_KEY:
				case RES_RESULT_CODE.NOT_FOUND_USER:
				case RES_RESULT_CODE.DB_ERROR:
				case RES_RESULT_CODE.EXIST_ACCOUNT:
				case RES_RESULT_CODE.BUSY_SERVER:
					return true;
				default:
					return false;
			}

			return true;
		}
	}

	/// <summary>
	/// 리모트 메소드 : 계정을 삭제합니다.
	/// </summary>
	[xUnityObjectTableRow(typeof(RM_Base.Row))]
	public class RM_Unregister : RM_Base
	{
		public static RM_Unregister I;

		protected override void Awake()
		{
			base.Awake();

			if(I == null)
				I = this;
		}

		/// <summary>
		/// 이 송수신 인스턴스의 인스턴스를 생성합니다
		/// </summary>
		public new RM_Unregister CreateInstance()
		{
			var Result = (RM_Unregister)base.CreateBaseInstance(null);
			
			return Result;
		}

		/// <summary>
		/// 이 송수신 인스턴스의 전송 파라매터 값을 설정합니다
		/// </summary>
		public RM_Unregister SetParams()
		{
			InItemIndex++;
			return this;
		}

		/// <summary>
		/// 이 송수신 인스턴스의 서버수신처리 이벤트입니다
		/// </summary>
		protected override bool OnResponseProcess(xRemoteMethod Method)
		{
			if(base.OnResponseProcess(Method))
				return true;

			switch(Method.ResultCode)
			{
				case RES_RESULT_CODE.SUCCESS:
					break;
				case RES_RESULT_CODE.INVALID_APP_ID:
				case RES_RESULT_CODE.INVALID_APP_KEY:
				case RES_RESULT_CODE.NOT_FOUND_USER:
				case RES_RESULT_CODE.DB_ERROR:
					return true;
				default:
					return false;
			}

			// The local config file is deleted only after the server reports SUCCESS; any failure
			// code returns before this, leaving local data intact.
			sslProcess.I.Config.ConfigeFileDelete();

			return true;
		}
	}
}
