/*
 * Bridges the Unity game to native iOS code for Game Center sign-in, in-app purchase, push
 * registration, local notifications and Xcode logging. Each feature calls an extern function from
 * the "__Internal" library. The native side answers through public methods that take a single
 * string, such as ReceiveGameCenterID, ReceivePrice and ResultBuyItem. Those methods rely on state
 * stored by the matching request: InitGC stores the guid, receive type and callback, SendProduct
 * leads to _dicPrice, and BuyItem stores the purchase callback. Results then pass to the account,
 * login and dialog singletons and to server requests made through RM.
 */
namespace Dorvaria.Japan
{
    using UnityEngine;
    using UnityEngine.UI;
    using LitJson;
    using Mosframe;
    using System;
    using System.Collections.Generic;
    using System.Runtime.InteropServices;
    using System.Text;

    public class iOSManager : xMonoBehaviour
	{
		public static iOSManager I;

		/// <summary>
		/// "__Internal" binds to native code linked into the iOS player, so these calls only
		/// resolve in an iOS build.
		/// </summary>
		[DllImport ("__Internal")]
		private static extern void SendLogToXcode(string log);

		public string GameCenterID { get { return _gameCenterID; } }

		private string _gameCenterID;

		private Guid _guid;

		/// <summary>
		/// Set by InitGC and read when the ID arrives, so InitGC must run before the native answer
		/// for the right branch to run.
		/// </summary>
		private SSL.eGCReceive _receiveType;

		private Action _callback;

		private Dictionary<string, string> _dicPrice;

		private Action _callbackPurchase;

		private string _transactionID;

		private string _receiptData;

		public string TransactionID { get { return _transactionID; } }

		public string ReceiptData { get { return _receiptData; } }

		/// <summary>
		/// Set by InAppInit and cleared by ReceivePrice; callers can poll PriceWait to know whether
		/// price data is still pending.
		/// </summary>
		private bool _priceWait;

		public bool PriceWait { get { return _priceWait; } }

		protected override void Awake()
		{
			base.Awake();
			if (I == null)
				I = this;
		}

		public static void XcodeLog(object log)
		{
			SendLogToXcode(log.ToString());
		}

		[DllImport ("__Internal")]
		private static extern void InitGameCenter();

		public void InitGC(Guid guid, SSL.eGCReceive receiveType, Action callBack = null)
		{
			xDebug.Log("InitGameCenter()");

			_guid = guid;
			_receiveType = receiveType;
			// A null callBack keeps any callback stored by an earlier call, so that callback can
			// still run in the None case.
			if (callBack != null) _callback = callBack;
			// The native side answers through ReceiveGameCenterID, which runs the switch for the
			// chosen receive type with the received ID.
			InitGameCenter();
		}

		public void ReceiveGameCenterID(string strID)
		{
			// A repeat of the ID already stored is ignored, so answering twice with the same ID
			// does not log in or merge again.
			if (string.IsNullOrEmpty(_gameCenterID) || _gameCenterID.Equals(strID) == false)
			{
				xDebug.Log("ReceiveGameCenterID : " + strID);

				DB_Account.I.AccountType = DB_Account.ACCOUNT_TYPE.Apple;

				_gameCenterID = strID;
				switch (_receiveType)
				{
					case SSL.eGCReceive.None:
						if (_callback != null)
						{
							_callback();
						}
						else
						{
							sslProcess.I.Login();
						}
						break;
					case SSL.eGCReceive.Login:
						// Hides the dialog identified by the guid passed to InitGC before starting
						// login.
						sslProcess.I.Layer.GetDialogAgent().Find(_guid).Hide();
						sslProcess.I.Login();

						LocalDataManager.I.SetLoginType(SSL.eLoginType.GameCenter);
						LocalDataManager.I.SetAccountType(DB_Account.ACCOUNT_TYPE.Apple);
                        LocalDataManager.I.SetAccountID(strID);
                        break;
					case SSL.eGCReceive.Connect:
						// Merges the Game Center ID into the account currently held by DB_Account.
						// Local login data is stored only after the request succeeds.
						RM.AccountLoginMerge((int)DB_Account.I.AccountType, strID).
							RequestSuccess((RM_Base merge) =>
							{
								LocalDataManager.I.SetLoginType(SSL.eLoginType.GameCenter);
								LocalDataManager.I.SetAccountType(DB_Account.ACCOUNT_TYPE.Apple);
                                LocalDataManager.I.SetAccountID(strID);

                                sslProcess.I.GetInput.SetClickAllow(true, sslInputManager.KEY_EVENTDIALOG);
							});
						break;
					case SSL.eGCReceive.Succession:
						sslProcess.I.GetInput.SetClickAllow(true, sslInputManager.KEY_EVENTDIALOG);

						sslDialogAgent agent = sslProcess.I.Layer.GetDialogAgent();
						agent.UnLockDialog(SSL.eLoadingVis.DataWait);
						agent.StartCoroutine(agent.Show(SSL.eDialogInst.DataSuccession,
							(guid) =>
							{
								unitDDataSuccession succession = agent.Find(guid) as unitDDataSuccession;
								// Points the new succession dialog back to the dialog that started
								// the Game Center request.
								succession.SetPrevDialog(_guid);
							},
							true));
						break;
				}
			}
		}

        public void SetAccount(DB_Account.ACCOUNT_TYPE type, string strID, Action callback)
        {
            xDebug.Log("GuestLogin : " + strID);

            DB_Account.I.AccountType = type;

            // Storing the ID here makes a later ReceiveGameCenterID with the same ID a no-op.
            _gameCenterID = strID;

            if (callback != null)
            {
                callback();
                // This clears only the local parameter; no stored callback changes.
                callback = null;
            }
        }

		[DllImport ("__Internal")]
		private static extern void iOSInAppInit();

		[DllImport ("__Internal")]
		private static extern void iOSSendProduct(string productList);

		public void XCodeLog(string str)
		{
			xDebug.Log("XCodeLog : " + str);
		}

		public void FailedGameCenterLogin(string str)
		{
			xDebug.Log("FailedGameCenterLogin : " + str);
		}

		public void InAppInit()
		{
			if (Application.platform == RuntimePlatform.IPhonePlayer)
			{
				iOSInAppInit();
				_priceWait = true;
			}
		}

		/// <summary>
		/// Once prices have arrived, _dicPrice is non-null and the product list is not sent again.
		/// </summary>
		public void SendProduct()
		{
			if (_dicPrice != null)
				return;

			StringBuilder strProductList = new StringBuilder();
			using (var e = ((xUnityObjectTable) DB_CashShop.I).GetEnumerator())
			{
				while (e.MoveNext())
				{
					var row = e.Current.Value as DB_Shop.Row;
					strProductList.Append(row.Code.Value);
					strProductList.Append(';');
				}
			}

			// Drops the trailing separator; codes "A" and "B" give "A;B;" and then "A;B".
			strProductList.Remove(strProductList.Length - 1, 1);
			iOSSendProduct(strProductList.ToString());
		}

		public void ReceivePrice(string strPrice)
		{
			// An empty answer leaves _dicPrice null, so SendProduct can ask again later; PriceWait
			// is cleared either way.
			if (strPrice.Length > 0)
			{
				_dicPrice = new Dictionary<string, string>();
				string[] products = strPrice.Split(';');
				foreach (var product in products)
				{
					// Each entry must have the form "id^price", because pair[1] needs the '^'. A
					// repeated id makes Dictionary.Add throw.
					string[] pair = product.Split('^');
					_dicPrice.Add(pair[0], pair[1]);
				}
			}

			_priceWait = false;
		}

		public string GetPrice(string productID)
		{
			if (_dicPrice != null)
			{
				int iPrice;
				// Whole numbers are tried first: "1200" becomes "1,200". "1234.5" fails as an int,
				// parses as a float and becomes "1,234.50". An id missing from _dicPrice makes the
				// indexer throw.
				if (int.TryParse(_dicPrice[productID], out iPrice))
				{
					return string.Format("{0:#,##0}", iPrice);
				}

				float fPrice;
				if (float.TryParse(_dicPrice[productID], out fPrice))
				{
					return string.Format("{0:#,##0.00}", fPrice);
				}
			}

			return string.Empty;
		}

		public float GetPriceFloat(string productID)
		{
			float fPrice;
			// Returns 0 both when no prices have arrived and when the stored text is not a number.
			if (_dicPrice != null && float.TryParse(_dicPrice[productID], out fPrice))
			{
				return fPrice;
			}

			return 0f;
		}

        [DllImport("__Internal")]
        private static extern void iOSBuyItem(string strProductId);

		/// <summary>
		/// The parameter named _callback hides the Game Center field of the same name, so only the
		/// purchase callback is replaced.
		/// </summary>
		public void BuyItem(string strProductId, Action _callback)
		{
			_callbackPurchase = _callback;
			iOSBuyItem(strProductId);
		}

		public void ResultBuyItem(string strResult)
		{
			if (strResult.CompareTo("Failed") == 0)
			{
				xDebug.Log("ResultBuyItem : " + strResult);
			}
			else if (strResult.CompareTo("Cancel") == 0)
			{
				xDebug.Log("ResultBuyItem : " + strResult);
			}
			else if (strResult.CompareTo("Invalid") == 0)
			{
				xDebug.Log("ResultBuyItem : " + strResult);
			}
			else
			{
				// A success result has the form "transactionId^receipt". The purchase callback is
				// not cleared, so it stays set until the next BuyItem.
				var split = strResult.Split('^');
				_transactionID = split[0];
				_receiptData = split[1];
				xDebug.Log("TransactionID : " + _transactionID);
				xDebug.Log("ReceiptData received");
				if (_callbackPurchase != null)
				{
					_callbackPurchase();
				}
			}

			// Runs for every outcome, including failure and cancel, so input is unlocked again
			// whatever the purchase result.
			sslProcess.I.GetInput.SetClickAllow(true, sslInputManager.KEY_EVENTDIALOG);
		}

		[DllImport("__Internal")]
		private static extern void iOSRestoreCompletedTransactions();

		public void RestoreCompletedTransactions()
		{
			iOSRestoreCompletedTransactions();
		}

		public void ResultRestoreItem(string strRestoreItemId)
		{
			xDebug.Log("ResultRestoreItem " + strRestoreItemId);
		}

		[DllImport("__Internal")]
		private static extern void iOSRegisterPush();

		public void RegistPush()
		{
			iOSRegisterPush();
		}

		[DllImport("__Internal")]
		private static extern void iOSUnregisterPush();

		public void UnregistPush()
		{
			iOSUnregisterPush();

			RM.GetPush((long) DB_Account.I.MID).
				RequestSuccess((get) =>
				{
					// The server is cleared only when it holds a non-empty push ID, which avoids a
					// needless request.
					if(string.IsNullOrEmpty((string) ((RM_GetPush) get).PushID) == false)
						RM.SetPush(string.Empty).
							RequestSuccess();
				});
		}

		public void ReceiveDeviceToken(string deviceToken)
		{
            xDebug.Log("ReceiveDeviceToken : " + deviceToken);

            RM.GetPush((long) DB_Account.I.MID).
                  RequestSuccess((get) =>
                  {
                      // Uses an ordinal comparison, so the server is updated only when the token
                      // differs in exact characters.
                      if (((RM_GetPush)get).PushID.Equals(deviceToken, StringComparison.Ordinal) == false)
                          RM.SetPush(deviceToken).
                              RequestSuccess();
                  });
        }

		[DllImport("__Internal")]
		private static extern void iOSScheduleLocal(string noticeData);

		public void ScheduleLocal(int sec, string noticeData)
		{
			StringBuilder str = new StringBuilder();
			// Sends "seconds/text" to native code; for example, 3600 and "Hi" become "3600/Hi".
			str.Append(sec);
			str.Append("/");
			str.Append(noticeData);
			xDebug.Log("ScheduleLocal : " + str.ToString());

			iOSScheduleLocal(str.ToString());
		}

		public void OnAudioListenerOn()
		{
			AudioListener.pause = false;
			AudioListener.volume = 1f;
			Log(xUnityTag.FontColor("AudioListener.volume = " + AudioListener.volume, "#ffff00ff"));
		}

		public void OnAudioListenerOff()
		{
			// Both pauses and mutes the listener, and OnAudioListenerOn reverses both settings.
			AudioListener.pause = true;
			AudioListener.volume = 0f;
			Log(xUnityTag.FontColor("AudioListener.volume = " + AudioListener.volume, "#ffff00ff"));
		}
	}
}
