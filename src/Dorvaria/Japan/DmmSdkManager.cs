/*
 * Connects the game to the Dmmgp SDK. Awake initializes the plugin, and DMMInit spawns the
 * navigation drawer and requests the player's profile. DmmInAppBuyItem posts a Payment built from
 * a DB_Shop row, opens the SDK payment view with the response, and on success sends the stored
 * item index, account id and payment id through RM.BuyCashItem before calling the stored callback.
 * dmmAccountID stays empty until the profile reply arrives, so a purchase started earlier sends an
 * empty account id. Failure, cancel and error paths re-allow clicks for the event dialog key and
 * do not call the callback.
 */
using System;
using Dmmgp.Unity;
using Mosframe;
using SSL;
using UniRx;
using UnityEngine;

namespace Dorvaria.Japan
{
    public class DmmSdkManager : xMonoBehaviour
    {
        //싱글톤
        public static DmmSdkManager I;

        //dmm 회원 id
        private string dmmAccountID = string.Empty;
        //dmm 내비 바
        public GameObject NavigationDrawer;
        //dmm 내비 바
        private GameObject navi;
        //아이템 index
        private long itemIDX;
        // 구입후 처리를 해야하는 DB_Shop
        private Action _callbackPurchase;
        protected override void Awake()
        {
            base.Awake();
            // Only the first instance becomes I, but SdkPlugin.Initialize runs on every Awake.
            if (I == null) { I = this; }

            Dmmgp.Unity.SdkPlugin.Initialize();
        }

        /// <summary>
        /// dmm 계정 초기화
        /// </summary>
        public void DMMInit()
        {
            // 인스턴스화
            navi = UnityEngine.Object.Instantiate(NavigationDrawer) as GameObject; 
            //유저 데이타
            GetMyProfile();
            //내비바
            ShowDmmNavi(false);
        }

        /// <summary>
        /// dmm navi 보여주기 설정
        /// </summary>
        /// <param name="isShow"></param>
        public void ShowDmmNavi(bool isShow)
        {
            navi.SetActive(isShow);
        }

        /// <summary>
        /// dmm 유저 아이디
        /// </summary>
        public string DMMAccountID
        {
            // Returns an empty string until GetMyProfile's success callback stores the id.
            get { return dmmAccountID; }
        }

        /// <summary>
        /// dmm 계정 정보 얻어오기
        /// </summary>
        public void GetMyProfile()
        {
            // クエリパラメータを組み立てる　クエリパラメータを生成
            PeopleQueryParameterBuilder builder = new PeopleQueryParameterBuilder();

            // 受け取りたいフィールドをfieldに登録
            builder.fields.Add(Person.Fields.Id);           //idを取得したい場合
            builder.fields.Add(Person.Fields.Nickname);     //ニックネーム情報のみを取得したい場合
            builder.fields.Add(Person.Fields.AboutMe);     //自己紹介を取得したい場合    

            // APIを呼びだす　UnirXのObservable登録APIを経由してレスポンスを受け取る
            RestApiHelper.Request.GetMyProfile(builder)
                .Subscribe(result =>
                {
                    // Only the first entry of the reply is read; its id, nickname and aboutMe are
                    // the three fields requested above. An error is only logged and leaves
                    // dmmAccountID as it was.
                    Person person = result.GetFirstEntry();
                    // のメソッドたちが取得したいもの
                    xDebug.Log("Dmm User ID : " + person.id);
                    xDebug.Log("Dmm User NickName : " + person.nickname);
                    xDebug.Log("Dmm User Introduce : " + person.aboutMe);

                    dmmAccountID = person.id;
                }, ex =>
                {
                    Debug.LogException(ex);
                });
        }

        /// <summary>
        /// dmm 로그인
        /// </summary>
        /// <param name="guid"></param>
        /// <param name="receiveType"></param>
        /// <param name="callBack"></param>
        public void DMMAccountLogin(System.Guid guid, eGCReceive receiveType, Action callBack = null)
        {
            // Login goes entirely to AndroidManager.I with the same arguments, including a null
            // callback.
            AndroidManager.I.SetDmmLogin(guid, receiveType, callBack);
        }

        /// <summary>
        /// DMM 인앱 결재
        /// </summary>
        /// <param name="data">인앱 데이타</param>
        /// <param name="callback">콜백</param>
        /// <param name="itemIdx">상점 인덱스</param>
        public void DmmInAppBuyItem(DB_Shop.Row data, Action callback, long itemIdx)
        {
            // These are single fields read later inside the async callbacks, so a second purchase
            // started before the first finishes overwrites them, and the first purchase's success
            // uses the newer values.
            itemIDX = itemIdx;
            _callbackPurchase = callback;

            string url = UnityHttpConnection.I.ConnectURL.Replace(":38300", "/"); //url 진짜 주소

            Payment requestPayment = new Payment();
            // 결재 성공 후 호출되는 콜백 URL 의미없다.
            requestPayment.callbackUrl = "http://" + url + DB_CashShop.I.CallbackUrl;
            // 결재 성공 후 보여주는 페이지 URL 의미없다.
            requestPayment.finishPageUrl = "http://" + url + DB_CashShop.I.FinishPageUrl;
            // 이니셜 벡터로 의미 없다.
            requestPayment.message = UnityHttpConnection.I.AuthKey;

            xDebug.Log("requestPayment.callbackUrl : " + requestPayment.callbackUrl);
            xDebug.Log("requestPayment.finishPageUrl : " + requestPayment.finishPageUrl);

            PaymentItem item = new PaymentItem();               //PaymentItemを使用して商品情報を定義

            //상품code
            item.itemId = (string) data.Code;

            //상품 이름
            string name = NGUIText.StripSymbols(data.Attribute.Product[DB_Shop.GetProductIndex(data)].Name);
            item.itemName = name;

            //상품 금액
            item.unitPrice = (int)data.Attribute.Pays[DB_Shop.GetPayIndex(data)].Price;
            //Dmm의 경우 1개튜로 한정한다.
            item.quantity = 1;
            //상품 이미지
            item.imageUrl = data.Attribute.Product[DB_Shop.GetProductIndex(data)].ImageUrl;
            //상품 텍스트
            item.description = data.Attribute.Product[DB_Shop.GetProductIndex(data)].Description;
            //결재  PaymentItem 데이타 추가, 한번에 여러개의 상품을 DMMゲーム支払いビューに表示させることが可能
            requestPayment.paymentItems.Add(item);      

            xDebug.Log("item.itemId : " + item.itemId);
            xDebug.Log("item.itemName : " + item.itemName);
            xDebug.Log("item.unitPrice : " + item.unitPrice);
            xDebug.Log("item.quantity : " + item.quantity);
            xDebug.Log("item.imageUrl : " + item.imageUrl);
            xDebug.Log("item.description : " + item.description);

            //WebPaymentAPI利用準備　指定した支払方法条件で、WebPaymentAPIを使用可能な状態にする
            //支払方法の制限を行わない場合はsettingはnullを渡す
            RestApiHelper.Request.PostPayment(requestPayment, null )
                         .Subscribe(result =>
                         {
                             // The first entry of the post response is what the payment view
                             // opens, and its paymentId is what the server request sends later.
                             Payment responsePayment = result.GetFirstEntry();
                             xDebug.Log("Payment ID : " + responsePayment.paymentId);
                             xDebug.Log("Status : " + responsePayment.status);
                             xDebug.Log("Ordered Time : " + responsePayment.orderedTime);

                //dmm 결재 시작
                             SdkPlugin.OpenPaymentViewAsObservable(responsePayment).Subscribe(resultPayment =>
                             {
                                 xDebug.Log("resultPayment.kind : " + resultPayment.kind);

                                 switch (resultPayment.kind)
                                 {
                                     case WebViewEventKind.Succeeded:
                                         xDebug.Log("구입에 성공 하였습니다.");
                                         xDebug.Log("Payment ID : " + resultPayment.value);
                                         
                                         //통신이 비동기이므로 입력차단
                                         StartCoroutine(sslProcess.I.Layer.GetDialogAgent().LockDialog(eLoadingVis.DataWait, true));

                                         // The id sent comes from the earlier post response, not
                                         // from resultPayment.value. The purchase callback runs
                                         // only on RequestSuccess.
                                         RM.BuyCashItem(itemIDX,dmmAccountID,responsePayment.paymentId)
                                         .RequestSuccess(rm =>
                                         {
                                             xDebug.Log("itemIDX : " + itemIDX);
                                             xDebug.Log("DmmAccountID : " + dmmAccountID);
                                             xDebug.Log("DmmPaymentID : " + responsePayment.paymentId);

                                             if(_callbackPurchase!=null){_callbackPurchase();}
                                         });
                                         break;
                                     case WebViewEventKind.Failed:
                                         xDebug.Log("구입에 실패 하였습니다.");
                                         // Failed, Cancelled and any other result re-allow clicks
                                         // for the event dialog key instead of calling back.
                                         sslProcess.I.GetInput.SetClickAllow(true, sslInputManager.KEY_EVENTDIALOG);
                                         break;
                                     case WebViewEventKind.Cancelled:
                                         xDebug.Log("구입이 취소 되었습니다.");
                                         sslProcess.I.GetInput.SetClickAllow(true, sslInputManager.KEY_EVENTDIALOG);
                                         break;
                                     default:
                                         xDebug.Log("뒤로가기버튼으로 취소하였을 경우.");
                                         sslProcess.I.GetInput.SetClickAllow(true, sslInputManager.KEY_EVENTDIALOG);
                                         break;
                                 }
                             }, ex =>
                             {
                                 // An error from the payment view is handled the same way as a
                                 // cancel, and the exception is then logged.
                                 xDebug.Log("에러시의 처리 1");
                                 sslProcess.I.GetInput.SetClickAllow(true, sslInputManager.KEY_EVENTDIALOG);
                                 Debug.LogException(ex);
                             });
                         }, ex =>
                         {
                             // An error while posting the payment also re-allows clicks, so the
                             // view never opens.
                             xDebug.Log("에러시의 처리 2");
                             sslProcess.I.GetInput.SetClickAllow(true, sslInputManager.KEY_EVENTDIALOG);
                             Debug.LogException(ex);
                         });
        }
    }
}
