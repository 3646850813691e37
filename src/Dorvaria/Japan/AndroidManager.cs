/*
 * Bridges Unity to an Android Java object fetched once in Init, through which screen size, hash
 * key, billing, push and alarm calls go; every such call is skipped when that object is missing.
 * It also handles Google Play Games sign-in. After sign-in, LoginCallBackGPGS branches on the
 * _receiveType, _guid and _callback stored by InitializeGPGS or SetDmmLogin, so those must be set
 * first. Purchases go in order: InAppBuyItem stores a callback and item index,
 * InAppBuyItemResult_S sends the receipt to the server and asks Java to consume it, and
 * InAppConsumeResult_J finishes. A separate stack holds back-button actions and always keeps its
 * bottom entry when popping.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using GooglePlayGames;
using UnityEngine.SocialPlatforms;
using Mosframe;

namespace Dorvaria.Japan

{
    public class AndroidManager : xMonoBehaviour
	{
		public static AndroidManager I;
		/// <summary>
		/// Java context object; every Java call checks it for null.
		/// </summary>
		private AndroidJavaObject Jobj_;
		/// <summary>
		/// Public flag that no code here reads or writes.
		/// </summary>
		public bool IsBackLockException = false;
		
		private string _googlePlayID;
		public string GooglePlayID { get { return _googlePlayID; } }
		
		private Guid _guid;
		private SSL.eGCReceive _receiveType;
		private Action _callback;
		private string m_regid = string.Empty;
		
		private Action _callbackPurchase;
		
		private string _strPurchaseData;
		
		private string _strSignature;
		
		private long itemIDX = 0;

        private bool isSetPush = false;

		/// <summary>
		/// Back-button handlers; the bottom entry survives RemoveBackButtonAction and
		/// RemainClosePop.
		/// </summary>
		private Stack<Action> backButtonStack = new Stack<Action>();
		public bool IsBackClickAllow = true;
		
		//===================
		#region - MonoBehaviour Life Cycle -
		//===================
		protected override void Awake( )
		{
			base.Awake( );
			if( I == null )
			{
				I = this;
			}				
			
			// The current thread is attached to JNI before Init makes its Java calls.
			AndroidJNI.AttachCurrentThread();
			Init();
		}	
		#endregion
				
		#region - Functionality For Usage -
		/// <summary>
		/// 자바 함수를 호출하기위한 기초작업
 		/// </summary>
		public int Init( )
		{
			// Returns 0 when the context object was obtained and -1 otherwise. The class wrapper
			// is disposed right after the static field is read, because only the object is kept.
			int res = -1;

            AndroidJavaClass MainActivity = new AndroidJavaClass("com.dmmgp.game.dorvaria.RootActivity");

			if(MainActivity != null)
			{
                Jobj_ = MainActivity.GetStatic<AndroidJavaObject>("Context_");
                MainActivity.Dispose();
				if(Jobj_ == null)
				{
                    res = -1;
				}
                else
                {
                    res = 0;
                }

			}
			
			return res;
		} 
		
		
		/// <summary>
		/// Androidの画面サイズ取得
		/// </summary>
		public int getDeviceScreenWidth()
		{
			if(Jobj_ != null)
			{
				return Jobj_.Call<int>("getDeviceScreenWidth");
			}
			
			// Returns -1 as a size when there is no Java object, so callers must check for it.
			return -1;
		}

		public int getDeviceScreenHeight()
		{
			if(Jobj_ != null)
			{
				return Jobj_.Call<int>("getDeviceScreenHeight");
			}
					
			return -1;
		}		
		
		/// <summary>
		/// 소멸자.
        // static 을 참조하는 객체는 소멸시 삭제하도록 합니다.
		/// </summary>
		public void Destroy( )
		{
			if(Jobj_ != null)
			{
				Jobj_.Dispose( );
			}			
		}

        /// <summary>
        /// Schedules local alarms when paused; onResume cancels them and re-allows all input if the
        /// process and input manager exist.
        /// </summary>
        public void onPause()
        {
           reserveNotificationAlarm();
        }
        
        public void onResume()
        {
        	cancelNotificationAlarm();
			
			if(sslProcess.I != null && sslProcess.I.GetInput != null) 
            {
				sslProcess.I.GetInput.SetClickAllowAll();
			}            
        }

        private void javaPause()
        {
            if (Jobj_ != null)
            {
                Jobj_.Call("pause");
            }
        }

        private void javaResume()
        {
            if (Jobj_ != null)
            {
                Jobj_.Call("resume");
            }
        }
			
		#endregion
		
		public string GetHashKey()
		{
			string hashKey = string.Empty;

			if(Jobj_ != null)
			{
				hashKey = Jobj_.Call<string>("GetHashKey");
				// Trailing whitespace is trimmed; the result is empty when there is no Java
				// object.
				hashKey = hashKey.TrimEnd( );
			}
			
			return hashKey;
		}

		#region Back Button Implemention.	
		
		public void SetBackButtonAction(Action callFun) 
		{
			backButtonStack.Push(callFun);
		}
		
		public Action GetBackButtonAction( )
		{
			if ( backButtonStack.Count > 0 ) 
			{
               return backButtonStack.Peek();
			}

			return null;
		}

        /// <summary>
        /// Pops only while more than one entry remains, so with one entry nothing happens and the
        /// base handler stays.
        /// </summary>
        public void RemoveBackButtonAction()
		{
			if( backButtonStack.Count > 1 )
			{
				backButtonStack.Pop( );
			}            
        }
		
		/// <summary>
		/// 함수 포인터 스택을 초기화합니다.
		/// </summary>
		public void ClearBackButtonAction( )
		{
			backButtonStack.Clear();
		}
		
		/// <summary>
		/// 액션이 스택안에 존재하는지 검사합니다.
		/// </summary>
		public bool Contains( Action action )
		{
			if( !backButtonStack.Contains( action ) )
			{
				return false;
			}
			
			return true;
		}

		/// <summary>
		/// 함수 포인터 스택의 남은갯수만큼 팝포합니다.
		/// </summary>
		public void RemainClosePop( )
		{
			// The count is read once, and the loop stops when one entry is left. For example, 3
			// entries become 1 after two pops, and an empty stack is left as it is.
			int cnt = backButtonStack.Count;
			
			for( int i = 0 ; i < cnt ; ++i )
			{
				if( backButtonStack.Count == 1 )
				{
					break;
				}					
				
				backButtonStack.Pop( );
			}
		}
		#endregion

		#region GooglePlay Game Service
        /// <summary>
        /// Initializeg our PlayGamesSdK
        /// </summary>
        public bool bLogin { get; set; }
        /// <summary>
        /// Stores the branch target for LoginCallBackGPGS. A null callBack keeps the previously
        /// stored callback rather than clearing it.
        /// </summary>
        public void InitializeGPGS(Guid guid, SSL.eGCReceive receiveType, Action callBack = null)
        {
			bLogin = false;
			
			_guid = guid;
			_receiveType = receiveType;
			if( callBack != null )
			{
				_callback = callBack;	
			}
            //now we are initializing our account for use with games
			PlayGamesPlatform.Activate();
            LoginGPGS();
        }

		// 인증로그인
		public void LoginGPGS()
		{
			xDebug.Log("Social.localUser.authenticated : " + Social.localUser.authenticated);
			xDebug.Log("ID : " + Social.localUser.id);
			xDebug.Log("name : " + Social.localUser.userName);	
			
            if (!Social.localUser.authenticated)
            {
				// Sign-in is asynchronous. On success, the id is kept and the callback branch
				// runs; on failure, input is re-enabled and the DataWait lock is released so the
				// UI is not stuck.
				Social.localUser.Authenticate((bool success) => {
					if(success)
					{
						xDebug.Log("Success " + success.ToString());
						_googlePlayID = Social.localUser.id;
						
						bLogin = true;
						LoginCallBackGPGS();
					}
					else
                    {
                        bLogin = false;
						xDebug.Log("Success " + success.ToString());
						
			            sslProcess.I.GetInput.SetClickAllowAll();
						
						sslProcess.I.Layer.GetDialogAgent( ).UnLockDialog( SSL.eLoadingVis.DataWait );
						}
	            });
            }
            else
            {
				xDebug.Log("We're already signed in");
				// This branch continues without changing bLogin.
				_googlePlayID = Social.localUser.id;
				
				LoginCallBackGPGS();
            }
		}
		
		// 클라우드 연동
		public void LoginCallBackGPGS()
		{
			string loginAccountID = string.Empty;
			
			// The account type is set before branching, so the last case saves this type locally.
			DB_Account.I.AccountType = DB_Account.ACCOUNT_TYPE.Samurai;
			
			loginAccountID = DmmSdkManager.I.DMMAccountID;

			xDebug.Log("Account Type : " + DB_Account.I.AccountType.ToString());
			xDebug.Log("loginAccountID : " + loginAccountID);
			
			xDebug.Log("_receive Type : " + _receiveType);
			
			switch( _receiveType )
			{
				case SSL.eGCReceive.None:

					if(_callback != null)
					{
						_callback();
					}
					else
					{
						sslProcess.I.Login( );
					}
		
					break;
				case SSL.eGCReceive.Login:

					// Hides the dialog stored in _guid and logs in, then saves GameCenter as the
					// login type and the Google Play id as the account locally.
					sslProcess.I.Layer.GetDialogAgent( ).Find( _guid ).Hide( );
					sslProcess.I.Login( );
		
					LocalDataManager.I.SetLoginType( SSL.eLoginType.GameCenter );
		
					LocalDataManager.I.SetAccountType( DB_Account.ACCOUNT_TYPE.Google );
					LocalDataManager.I.SetAccountID( _googlePlayID );
					break;
				case SSL.eGCReceive.Connect:
					// Merges the Google Play id into the current account on the server, and saves
					// local login data only after that request succeeds.
					RM.AccountLoginMerge( ( int )DB_Account.I.AccountType, _googlePlayID ).RequestSuccess( (RM_Base merge ) => 
					{
						LocalDataManager.I.SetLoginType( SSL.eLoginType.GameCenter );
			
						LocalDataManager.I.SetAccountType( DB_Account.ACCOUNT_TYPE.Google );
						LocalDataManager.I.SetAccountID( _googlePlayID );
						sslProcess.I.GetInput.SetClickAllow( true, sslInputManager.KEY_EVENTDIALOG );		
			
			        }, true );
					break;		
					
				case SSL.eGCReceive.Succession: // 이어받기 -> Dmm 로그인발생 callback이 있음
					
					sslProcess.I.GetInput.SetClickAllow( true, sslInputManager.KEY_EVENTDIALOG );
					sslProcess.I.Layer.GetDialogAgent( ).UnLockDialog( SSL.eLoadingVis.DataWait );
						
					sslDialogAgent agent = sslProcess.I.Layer.GetDialogAgent( );
		
					// Opens the data succession dialog and gives it _guid as the dialog to return
					// to.
					agent.StartCoroutine( agent.Show( SSL.eDialogInst.DataSuccession, (guid) =>
					{
						unitDDataSuccession dialog = agent.Find(guid) as unitDDataSuccession;
						dialog.SetPrevDialog( _guid );
						
			        }, true ) );
					break;
				
				case SSL.eGCReceive.DMMLogin:
					LocalDataManager.I.SetLoginType( SSL.eLoginType.GameCenter );
		
					LocalDataManager.I.SetAccountType( DB_Account.I.AccountType );
					LocalDataManager.I.SetAccountID( loginAccountID );
					
					if(_callback != null)
					{
						_callback();
					}
					
					break;
			}
		}
		
		// 구글 로그아웃
        public void LogoutGPGS()
        {
            if (Social.localUser.authenticated)
            {
                //we logout here
                ((PlayGamesPlatform)Social.Active).SignOut();
                bLogin = false;
            }
        }
		
		public Texture2D GetImageGPGS()
		{
            if (Social.localUser.authenticated)
            {
				return Social.localUser.image;
			}
			return null;
			
		}

		public string GetNameGPGS()
		{
            if (Social.localUser.authenticated)
            {
				return Social.localUser.userName;
			}
			return null;
		}

    	#endregion
		
		#region GoogleGame guestLogin

		/// <summary>
		/// Sets the account type and then runs the callback if one is given; strID is only logged.
		/// </summary>
		public void SetAccount( DB_Account.ACCOUNT_TYPE type, string strID, Action callback )
		{
			xDebug.Log("GuestLogin : " + strID );
			
			DB_Account.I.AccountType = type;

			if(callback != null)
			{
				callback();
				callback = null;
			}
		}

		#endregion
		
		#region InApp Billing

		

		/// <summary>
		/// Trimmed receipt values from the latest successful purchase or consume result.
		/// </summary>
		public string PurchaseData { get { return _strPurchaseData; } }
		public string Signature { get { return _strSignature; } }

    	public void InAppInit( bool bDebug = false )
        {
            xDebug.Log( "InAppInit" );
			
			if( Jobj_ != null )
			{
				Jobj_.Call( "InAppInit_U", bDebug);
			}                      
        }
		public void InAppInitResult_J( string strResult )
		{
			xDebug.Log( "InApp Init " + strResult);
		}	

        /// <summary>
        /// The callback and item index are kept until a later purchase replaces them; the index is
        /// what the server receives with the receipt.
        /// </summary>
        public void InAppBuyItem(string strItemId, Action _callback, long itemIdx)
        {
			_callbackPurchase = _callback;
			itemIDX = itemIdx;
			
            xDebug.Log( "InAppBuyItem" + strItemId);
            
            if( Jobj_ != null)
            {
                Jobj_.Call("InAppBuyItem_U", strItemId);
            }
        }
        	
		/// <summary>
		/// Parses a JSON result in which Result 0 means success. Convert.ToInt32 throws if Result
		/// is not numeric. On success, the trimmed purchase data and signature are stored and sent
		/// on to the server; any other result is only logged.
		/// </summary>
		public void InAppBuyItemResult_S( string strResult )
		{
		    xJsonData jsonData = xJson.Decode( strResult );
		    int iResult = Convert.ToInt32( jsonData[ "Result" ].ToString() );
		            
		    switch( iResult )
		    {
		        case 0:
						string itemtype 	= jsonData[ "itemtype" ].ToString();
						_strPurchaseData 	= jsonData[ "purchaseData" ].ToString().Trim();
						_strSignature 		= jsonData[ "signature" ].ToString().Trim();
						
						string purchaseData = jsonData["purchaseData"].ToString().Trim();
						string signature 	= jsonData["signature"].ToString().Trim();

						SendCashBuyItemToGeServer(itemtype, purchaseData, signature);
						
		                xDebug.Log( "Purchase Success" );
		                break;
		        default:
						xDebug.Log( "Purchase Failed");
		                break;
		    }
		}
		
		private void SendCashBuyItemToGeServer(string itemtype, string purchaseData, string signature)
		{
			// Consumption is requested only after the server accepts the receipt, and it runs on
			// the Android UI thread through runOnUiThread.
			RM.BuyCashItem( itemIDX, purchaseData, signature).RequestSuccess((RM_Base buy )=>{
	            
				xDebug.Log( "RM.BuyCashItem Call");			    
				
				if( Jobj_ != null )
				{
					Jobj_.Call( "runOnUiThread", new AndroidJavaRunnable(() => { 
						Jobj_.Call( "InAppConsumeAsync", itemtype, purchaseData, signature);}));
				}
						    
			}, true );
        
		}
		
		/// <summary>
		/// Every result only logs, and input is re-enabled afterwards, so the UI unlocks whether
		/// the purchase was cancelled or failed.
		/// </summary>
		public void InAppBuyItemResult_J(  string strResult )
		{
		    int iResult = Convert.ToInt32( strResult );

           	xDebug.Log( "InAppBuyItemResult_J : " + iResult);
		    
		    switch( iResult )
		    {
		        case -1005:
		                xDebug.Log( "InAppBuyItem Cancel");                      
		                break;
		        default:
						xDebug.Log( "InAppBuyItem Failed");               
		                break;
		    }
		    
		    sslProcess.I.GetInput.SetClickAllowAll();
    	}
		
		public void InAppConsumeResult_J( string strResult )
		{
		    xJsonData jsonData = xJson.Decode( strResult );

            string sku = string.Empty;
		    
		    int iResult = Convert.ToInt32( jsonData[ "Result" ].ToString() );
		    
		    switch( iResult )
		    {
		        case 0:
		                sku = jsonData[ "Sku" ].ToString( );
		            
						_strPurchaseData 	= jsonData[ "purchaseData" ].ToString().Trim();
						_strSignature 		= jsonData[ "signature" ].ToString().Trim();
		            	
				
						xDebug.Log( "InAppConsume Success." );
		                break;
		        default:
						xDebug.Log( "InAppConsume Failed");
		                break;
		    }
			
			// The stored purchase callback runs whatever the result was, and it stays set
			// afterwards. Without it, the consumption is reported to the server with the sku,
			// which stays empty when the result is not 0.
			if( _callbackPurchase != null )
			{
				_callbackPurchase();
			}
			else
			{
				RM.ConsumeCashItem(sku, _strPurchaseData, _strSignature).RequestSuccess((RM_Base buy )=>{
		            
				}, true );
			}
		}
		#endregion
		
        #region GCM
        public void GCMInit( )
        {

            // An empty push id, or the literal text "null", marks the push token as not yet
            // registered. The Java side is then initialised with the push key from the server.
            RM.GetPush((long)DB_Account.I.MID).RequestSuccess((RM_Base get )=>{
            
		        if(string.IsNullOrEmpty(((RM_GetPush)get).PushID.Value) || ((RM_GetPush)get).PushID.Value.Equals("null"))
		        {
					isSetPush = true;
		        }
		        else
		        {
					isSetPush = false;
		        }
				
				xDebug.Log( string.Format("PushKey : {0} >>> PushID : {1}", ((RM_GetPush)get).PushKey.Value ,((RM_GetPush)get).PushID.Value ) );
		        
		        if( Jobj_ != null )
                {
                    Jobj_.Call( "InitGCM", ((RM_GetPush)get).PushKey.Value);
                }
			    
			    

            }, true );


        }

        public void InitGCMResult_J(string token)
        {
	        // The token is sent to the server only when GCMInit found no stored push id.
	        if( isSetPush )
	        	RM.SetPush( token).RequestSuccess( null, true );
	        xDebug.Log( "Token >>>>" + token );

        }
		
		/// <summary>
		/// The option value 0 means alarms are on; any other stored value turns them off.
		/// </summary>
		private bool isNotifiationAlarmOn()
		{
			int Notiflag = 0;
			
			//플레그값 확인. 값이 없으면 true.
			sslConfigPref.Get( SSL.eConfigOption.Opt_Push_Message.ToString(), out Notiflag );
			
			xDebug.Log("isAlarm" + Notiflag);
			return Notiflag == 0 ;
		}
		/// <summary>
		/// Schedules the one-day alarm. It adds the Ki full alarm only when the seconds to full Ki
		/// are above 0, and the craft alarm only when remaining craft times exist.
		/// </summary>
		private void reserveNotificationAlarm()
		{
			if(isNotifiationAlarmOn() && Jobj_ != null)
			{
				Jobj_.Call("setAlarmOneDayLater");
				xDebug.Log("setAlarmOneDayLater Call !");
				
				//기 => none 상태일때만
				int KiSeconds = ctrlPlayerStatusKi.GetTimeToKiMax();
				if(KiSeconds  > 0)
				{
					Jobj_.Call("setAlarmKiMaxFull",KiSeconds);
					xDebug.Log("setAlarmKiMaxFull Call !" + KiSeconds );
				}
				xDebug.Log("setAlarmKiMaxFull Call NOT !" + KiSeconds );
					
				
				//크래프트 완료 예약(가장 빠른시간)
				if(DB_Character.O != null && DB_Character.O.GetCraftRemainingTime() != null)
				{
					Jobj_.Call("setAlarmCraftComplete",DB_Character.O.GetCraftRemainingTime().ToArray());
					xDebug.Log("setAlarmCraftComplete Call !");
				}
				else
				{
					xDebug.Log("setAlarmCraftComplete Call NOT!");
				}
			}
		}
		private void cancelNotificationAlarm()
		{
			//소거
			if(Jobj_ != null)
			{
				Jobj_.Call("cancelAllAlarm");
			}
			
		}

        #endregion
		/// <summary>
		/// Like InitializeGPGS but without Google Play sign-in: it jumps straight to the callback
		/// branch and keeps the _guid from an earlier call.
		/// </summary>
		public void SetDmmLogin(Guid guid, SSL.eGCReceive receiveType, Action callBack = null)
		{
			_receiveType = receiveType;
			if( callBack != null )
			{
				_callback = callBack;	
			}
			LoginCallBackGPGS();
		}
    }
}
