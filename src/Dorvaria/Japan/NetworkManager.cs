/*
 * Handles server responses for the client: network lock overlays, error popups chosen from each
 * result code, request retry, scene and app exits, texture loading into materials, and the device
 * MAC address. OnResult is the centre: it turns a failed RM_Base into a title, message, NPC
 * portrait and OK action, either from the result row attached to the response or from a local
 * result table keyed by code. When the chosen action is a retry, OnResult stores the failed method
 * and its callback in RetryMethod and RetryOnAction, and RetryRequest later puts the callback back
 * before calling the base Retry. The Test_Network flag turns off locking, unlocking and result
 * handling.
 */
using Mosframe;
using SSL;
using System.Net.NetworkInformation;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Dorvaria.Japan
{
    public class NetworkManager : xNetworkManager
    {
        /// <summary>
        /// Set by the first instance to run Awake; later instances leave it unchanged.
        /// </summary>
        public static NetworkManager I;
        /// <summary>
        /// The failed method kept for RetryRequest; set only when OnResult picks the retry event
        /// (2).
        /// </summary>
        protected xRemoteMethod RetryMethod;
        /// <summary>
        /// The receive callback taken off RetryMethod in OnResult, held here until RetryRequest
        /// attaches it again.
        /// </summary>
        protected System.Action<RM_Base> RetryOnAction;

        public NetworkManager()
        {
        }

        protected override void Awake()
        {
            base.Awake();
            if (I == null)
                I = this;
        }

        protected override void PreRequest(xRemoteMethod Method)
        {
            base.PreRequest(Method);
        }

        /// <summary>
        /// [Action]
        /// 네트워크 락
        /// </summary>
        public void NetLock(bool IsShow)
        {
            // With the network test flag on, no lock overlay is shown.
            if (ProjectManager.I.Test_Network)
            {
                return;
            }

            // Only a true argument does anything; passing false leaves the current state alone,
            // and NetUnlock removes the overlay.
            if (IsShow)
            {
                var DialogAgent = sslProcess.I.Layer.GetDialogAgent();
                if (DialogAgent != null)
                    DialogAgent.StartCoroutine(DialogAgent.LockDialog(eLoadingVis.Network, IsShow));
            }
        }

        /// <summary>
        /// [Action]
        /// 네트워크 락 해제
        /// </summary>
        public void NetUnlock()
        {
            if (ProjectManager.I.Test_Network)
            {
                return;
            }

            var DialogAgent = sslProcess.I.Layer.GetDialogAgent();
            if (DialogAgent != null)
                DialogAgent.UnLockDialog(eLoadingVis.Network);
        }

        /// <summary>
        /// [Event]
        /// 리퀘스트 결과 처리
        /// </summary>
        public void OnResult(RM_Base rm, bool ActiveInput = true, float DelayTime = 0)
        {
            // Under the network test flag, failed results get no popup and no handling here.
            if (ProjectManager.I.Test_Network)
            {
                return;
            }

            // A result code of 0 means success, so there is nothing to show.
            if (rm.Method.ResultCode == 0)
                return;

            var DialogAgent = sslProcess.I.Layer.GetDialogAgent();

            // Without a dialog agent the method returns before input is re-enabled and before any
            // popup.
            if (DialogAgent == null)
                return;

            string ResultTitle = Localization.Get("PE0451"); //'오 고런!'
            // Default message is the localized text plus the code, e.g. code 14 gives the text, a
            // line break and "(14)".
            string ResultDesc = Localization.Get("sslNetworkManager1") + "\n(" + rm.Method.ResultCode + ")";
            string ResultOk = Localization.Get("common0"); //'확인'
            string ResultCancel = Localization.Get("common1");

            // ResultNpc 0 falls to the default portrait below; ResultEvent 1 means a plain popup
            // that only closes.
            var ResultNpc = 0;
            var ResultEvent = 1;

            if (Mosframe.xVersion.ToVersion(ProjectManager.I.ClientVersion) <= Mosframe.xVersion.ToVersion("1.0.0"))
            {
            }

            var ResultInfo = rm.ResultInfo;

            // When the response carries no result row, a row is looked up in the local table by
            // code, and fixed texts and events are used if that lookup also fails.
            if (ResultInfo == null)
            {
                switch (rm.Method.ResultCode)
                {
                    case 5:
                    case 12:
                    case 13:
                    {
                        // Codes 5, 12 and 13 all use the system row for 200, not their own code.
                        ResultInfo = DB_Result.I.GetResultInfo("Local", "system", 200);
                        if (ResultInfo == null)
                        {
                            ResultTitle = Localization.Get("System");
                            ResultDesc = Localization.Get(rm.ResultMessage);
                            ResultEvent = 6;
                        }
                    }
                        break;

                    case 11:
                    case 14:
                    {
                        // Network codes 11 and 14 fall back to event 2, so a missing row still
                        // gives a retry popup.
                        ResultInfo = DB_Result.I.GetResultInfo("Local", "network", rm.Method.ResultCode);
                        if (ResultInfo == null)
                        {
                            ResultTitle = Localization.Get("System");
                            ResultDesc = Localization.Get(rm.ResultMessage);
                            ResultEvent = 2;
                        }
                    }
                        break;

                    case 100:
                    case 200:
                    {
                        // Codes 100 and 200 fall back to event 6, which the event switch below
                        // handles as Quit.
                        ResultInfo = DB_Result.I.GetResultInfo("Local", "system", rm.Method.ResultCode);
                        if (ResultInfo == null)
                        {
                            ResultTitle = Localization.Get("System");
                            ResultDesc = Localization.Get(rm.ResultMessage);
                            ResultEvent = 6;
                        }
                    }
                        break;
                }

                // Checked after the switch, so it overrides nothing found there; 10032 matches no
                // case above, so ResultInfo is still null here.
                if (rm.Method.Name == "getapp" && rm.Method.ResultCode == 10032)
                {
                    ResultTitle = Localization.Get("Notice");
                    ResultDesc = Localization.Get("Dorvaria Updated!");
                    ResultEvent = 5;
                }

                // Example: login failing with 10212 and no row gives event 8, which calls
                // OnResister and returns without a popup.
                if (rm.Method.Name == "login" && rm.Method.ResultCode == 10212)
                {
                    ResultEvent = 8;
                }
            }

            // A row, from the response or the local table, replaces every text and event chosen
            // above, including the NPC and the OK action.
            if (ResultInfo != null)
            {
                var DB = (eResultCode) xResultCode.I;

                ResultTitle = Localization.Get((string) ResultInfo[DB.TitleName]);
                ResultDesc = Localization.Get((string) ResultInfo[DB.MessageName]);
                ResultNpc = xConvert.ToInt32(ResultInfo[DB.NpcName], 0); // 클라이언트에서 결정
                ResultEvent = xConvert.ToInt32(ResultInfo[DB.OkActionName], 0); // 클라이언트에서 결정
            }

            // Input is re-enabled before any branch, so the early returns below also leave the
            // screen clickable when ActiveInput is true.
            if (ActiveInput)
                sslProcess.I.GetInput.SetClickAllowAll();

            // 리퀘스트를 재수행하는 상황에서는 팝업 파괴 없이 일단 네트워크 락 영역만 없앤다.
            if (ResultEvent == 2)
            {
                // Only the network overlay is removed; the failed method loses its callback, which
                // is stored for RetryRequest to restore.
                DialogAgent.UnLockDialog(eLoadingVis.Network);
                RetryMethod = rm.Method;
                RetryOnAction = (System.Action<RM_Base>) rm.Method.OnRecvActionParam;
                rm.Method.OnRecvActionParam = null;
            }
            else if (ResultEvent == 6)
            {
                // Event 6 drops the callback without storing it, so it is not run again for this
                // request.
                DialogAgent.UnLockDialog(eLoadingVis.Network);
                rm.Method.OnRecvActionParam = null;
            }
            else
            {
                // These method and code pairs return without a popup and with ResultCode left as
                // it is, so the calling code can act on the failure itself.
                if (rm.Method.Name == "setraidroomjoin" && rm.Method.ResultCode != 0)
                {
                    if (ActiveInput)
                        sslProcess.I.GetInput.SetClickAllowAll();
                    return;
                }

                if (rm.Method.Name == "setraidroom" && rm.Method.ResultCode != 0)
                {
                    if (ActiveInput)
                        sslProcess.I.GetInput.SetClickAllowAll();
                    return;
                }

                if (rm.Method.Name == "getraidroommember" && rm.Method.ResultCode != 0)
                {
                    if (ActiveInput)
                        sslProcess.I.GetInput.SetClickAllowAll();
                    return; // 명시적 개별 처리
                }

                if (rm.Method.Name == "joinbattle" && rm.Method.ResultCode == 10213)
                {
                    if (ActiveInput)
                        sslProcess.I.GetInput.SetClickAllowAll();
                    return; // 명시적 개별 처리
                }

                if (rm.Method.Name == "getrank" && rm.Method.ResultCode == 10212)
                {
                    if (ActiveInput)
                        sslProcess.I.GetInput.SetClickAllowAll();
                    return; // 명시적 개별 처리
                }

                if (ProjectManager.I.Test_Outpost)
                {
                    if (rm.Method.Name == "getoccupystate")
                    {
                        if (rm.Method.ResultCode != 10212 ||
                            rm.Method.ResultCode != 10222)
                        {
                            rm.Method.ResultCode = 0;

                            if (ActiveInput)
                                sslProcess.I.GetInput.SetClickAllowAll();
                            return;
                        }
                    }

                    if (rm.Method.Name == "getoccupyresult")
                    {
                        if (rm.Method.ResultCode != 10212 ||
                            rm.Method.ResultCode != 10222)
                        {
                            rm.Method.ResultCode = 0;

                            if (ActiveInput)
                                sslProcess.I.GetInput.SetClickAllowAll();
                            return;
                        }
                    }
                }
            }

            // Maps the event number to what the OK button does; 6 and any number not listed fall
            // to the default, Quit.
            System.Action ResultOkAction = null;
            switch (ResultEvent)
            {
                case 0:
                    // Event 0 clears the code so later checks see success, and shows nothing.
                    rm.Method.ResultCode = 0; // 에러 초기화
                    return; // 팝업을 띄우지 않고 바로 리턴

                case 1: // 일반 팝업
                    ResultOkAction = null;
                    break;

                case 2: // 리트라이
                    ResultOkAction = RetryRequest;
                    break;

                case 3: // 로비로 이동
                    ResultOkAction = GotoLobby;
                    break;

                case 4: // 로그인화면으로 리로드
                    ResultOkAction = GotoLogin;
                    break;

                case 5: // 마켓으로 이동
                    ResultOkAction = GotoMarket;
                    break;

                case 7: // 상점으로 이동
                    ResultOkAction = GotoShop;
                    break;
                case 8:
                    // Event 8 hands control to OnResister and shows no popup.
                    sslProcess.I.OnResister();
                    return;

                default:
                    ResultOkAction = Quit;
                    break;
            }

            eNpcPopupT NpcPopupType = eNpcPopupT.None;
            // Values 1 to 8 pick their own portrait; any other value, including the default 0,
            // uses NpcPopup_Tina.
            switch (ResultNpc)
            {
                case 1:
                    NpcPopupType = eNpcPopupT.NpcPopup_Kami;
                    break;
                case 2:
                    NpcPopupType = eNpcPopupT.NpcPopup_Mei;
                    break;
                case 3:
                    NpcPopupType = eNpcPopupT.NpcPopup_Khali;
                    break;
                case 4:
                    NpcPopupType = eNpcPopupT.NpcPopup_Miyu;
                    break;
                case 5:
                    NpcPopupType = eNpcPopupT.NpcPopup_Jena;
                    break;
                case 6:
                    NpcPopupType = eNpcPopupT.NpcPopup_Madam;
                    break;
                case 7:
                    NpcPopupType = eNpcPopupT.NpcPopup_Marie;
                    break;
                case 8:
                    NpcPopupType = eNpcPopupT.NpcPopup_Seulgi;
                    break;
                case 9:
                    NpcPopupType = eNpcPopupT.NpcPopup_Tina;
                    break;
                case 10:
                    NpcPopupType = eNpcPopupT.NpcPopup_Tina;
                    break;
                case 11:
                    NpcPopupType = eNpcPopupT.NpcPopup_Tina;
                    break;
                case 12:
                    NpcPopupType = eNpcPopupT.NpcPopup_Tina;
                    break;
                case 13:
                    NpcPopupType = eNpcPopupT.NpcPopup_Tina;
                    break;
                case 14:
                    NpcPopupType = eNpcPopupT.NpcPopup_Tina;
                    break;
                case 15:
                    NpcPopupType = eNpcPopupT.NpcPopup_Tina;
                    break;
                default:
                    NpcPopupType = eNpcPopupT.NpcPopup_Tina;
                    break;
            }

            // The popup gets the chosen title, message, OK label, OK action and portrait;
            // ActiveInput and DelayTime are passed on to the dialog.
            DialogAgent.StartCoroutine(DialogAgent.ResultDialog(new sslDialogAgent.MsgInfo()
            {
                msg_Title = ResultTitle,
                msg_Desc = ResultDesc,
                msg_OK = ResultOk,
                method_OK = ResultOkAction,
                mNpcType = NpcPopupType,
            }, ActiveInput, DelayTime));
        }

        /// <summary>
        /// [Action]
        /// 리트라이
        /// </summary>
        public void RetryRequest()
        {
            // The callback is reattached and the lock shown only when OnResult stored both for a
            // retry; base.Retry and the input re-enable run in every case.
            if (RetryMethod != null && RetryOnAction != null)
            {
                RetryMethod.OnRecvActionParam = RetryOnAction;
                var DialogAgent = sslProcess.I.Layer.GetDialogAgent();
                if (DialogAgent != null)
                    DialogAgent.StartCoroutine(DialogAgent.LockDialog(eLoadingVis.Network, true));
            }

            base.Retry();
            sslProcess.I.GetInput.SetClickAllowAll();
        }

        public void GotoLobby()
        {
            sslProcess.I.Layer.Change(eLayOutInst.Main, false);
        }

        public void GotoShop()
        {
            sslProcess.I.Layer.Change(eLayOutInst.Shop, false);
        }

        public void GotoLogin()
        {
            Disconnect();
            // The scene load waits for a coroutine frame after Disconnect instead of running at
            // once.
            StartCoroutine(ReloadScene());
        }

        System.Collections.IEnumerator ReloadScene()
        {
            yield return new WaitForEndOfFrame();
            // Loads the scene named "ReloadScene" by name, so it must be in the build settings.
            SceneManager.LoadScene("ReloadScene");
        }

        public void GotoMarket()
        {
            Disconnect();
            // Disconnects first, then lets sslProcess send the user to the app update and close
            // the app.
            sslProcess.I.AppBuildUpdateAndQuit();
        }

        /// <summary>
        /// 앱 종료
        /// </summary>
        public void Quit()
        {
            Disconnect();
            sslProcess.I.MsgQuitOK();
        }

        public System.Collections.IEnumerator SetMaterial(GameObject Target, Material Mtrl, string Repository,
            string FilePath)
        {
            // Each call adds a new loader component to Target, so repeated calls on the same
            // object stack loaders.
            xTextureLoader Loader = Target.AddComponent<xTextureLoader>();
            Loader.Repository = Repository;
            Loader.FilePath = FilePath;
            Loader.UseAssetBundle = false;
            Loader.UseExternal = true;
            Loader.UseFileCache = true;
            Loader.AutoLoad = true;

            // Polls once per frame end until the loader reports it has finished.
            while (Loader.IsLoading)
            {
                yield return new WaitForEndOfFrame();
            }

            // The texture is assigned only after loading ends; a null material still lets the load
            // run to completion.
            if (Mtrl != null)
                Mtrl.mainTexture = (Texture2D) (object) Loader.Asset;
        }

        /// <summary>
        /// Same flow as the overload above, but the loader is given a direct URL instead of a
        /// repository and file path.
        /// </summary>
        public System.Collections.IEnumerator SetMaterial(GameObject Target, Material Mtrl, string URL)
        {
            xTextureLoader Loader = Target.AddComponent<xTextureLoader>();
            Loader.URL = URL;
            Loader.UseAssetBundle = false;
            Loader.UseExternal = true;
            Loader.UseFileCache = true;
            Loader.AutoLoad = true;

            if (Application.isEditor)
                Log("Image Load Start: " + URL);
            while (Loader.IsLoading)
            {
                yield return new WaitForEndOfFrame();
            }

            if (Application.isEditor)
                Log("Image Load End: " + URL);
            if (Mtrl != null)
                Mtrl.mainTexture = (Texture2D) (object) Loader.Asset;
        }
        
        public System.Collections.IEnumerator CheckChangedData(RM_Data rm, UpdateCheckData ChangedData)
        {
            // Waits for the card check to finish before this coroutine ends.
            yield return StartCoroutine(CheckGetCards(rm, ChangedData));
        }

        public System.Collections.IEnumerator CheckGetCards(RM_Data rm, UpdateCheckData ChangedData)
        {
            // A null change record ends the coroutine at once.
            if (ChangedData == null)
            {
                yield break;
            }

            var dbLocal = sslProcess.I.dataLocal;
            var dataList = new System.Collections.Generic.List<UpdateCheckData>();
            // The single change record is put in a list because UpdateCollectionAlbum takes a
            // list.
            dataList.Add(ChangedData);
            yield return StartCoroutine(dbLocal.UpdateCollectionAlbum(dataList));
        }
        
        void OnApplicationQuit()
        {
        }

        /// <summary>
        /// 장치의 맥주소 반환
        /// </summary>
        public string GetMacAddress()
        {
            // Interfaces are checked in the order the system returns them.
            NetworkInterface[] nifs = NetworkInterface.GetAllNetworkInterfaces();
            foreach (NetworkInterface nif in nifs)
            {
                PhysicalAddress paddr = nif.GetPhysicalAddress();
                if (paddr != null)
                {
                    // PhysicalAddress.ToString gives the bytes as hex digits with no separators.
                    string macAddr = paddr.ToString();
                    if (!string.IsNullOrEmpty(macAddr))
                    {
                        return macAddr;
                    }
                }
            }

            // Returned when no interface has a non-empty physical address.
            return string.Empty;
        }
    }
}
