/*
 * Shows a web page through the shared web plugin for Notice, FAQ or CS pages. Appear sets up the
 * today toggle for the page type, optionally builds a form-encoded post body, loads the URL and
 * registers DisAppear for the Android back key. DisAppear closes the page, runs the stored return
 * callback, re-enables input and disables the dialog. Commands sent from the page arrive at
 * WebDialogCommand, and the checkbox handlers store the notice's today choice.
 */
using System;
using System.Collections;
using System.Text;
using UnityEngine;
using Dorvaria.Japan;
using Mosframe;
using SSL;

public class unitDWebView : sslDialogUnit
{
    public GameObject EditorRoot;
    public UILabel EditorMessage;

    UIToggle _activeToday;
    WebPlugin _webPlugin;
    System.Action _returnCallback;
    string _strPost;

    SSL.eWebviewType _webviewType;

    #region INIT_META

    public override void GotoTop()
	{
		base.GotoTop();
	}

	public override IEnumerator Initialize()
	{
		yield return StartCoroutine(base.Initialize());
		yield return null;
	}

	public override IEnumerator Shutdown()
	{
		yield return StartCoroutine(base.Shutdown());
	}

	protected override void Awake()
	{
		base.Awake();
        // The toggle is found by a fixed child path, so Appear, CheckToday and MsgCheckBox depend
        // on that hierarchy.
        _activeToday = transform.FindChild("dlg_Root/mobileWebView/Bottom/btn_Today").GetComponent<UIToggle>();
    }
    #endregion

    public void Appear(string url, bool post = false, Action returnCallback = null, SSL.eWebviewType type = SSL.eWebviewType.Notice)
    {
        AndroidManager.I.SetBackButtonAction(DisAppear);
        _webviewType = type;
        switch (_webviewType)
        {
            case SSL.eWebviewType.Notice:
                _activeToday.gameObject.SetActive(true);
                // For notices, the toggle starts from the stored today-notice state.
                _activeToday.value = LocalDataManager.I.IsOpenedTodayNoticeBanner();
                break;
            case SSL.eWebviewType.FAQ:
            case SSL.eWebviewType.CS:
                _activeToday.gameObject.SetActive(false);
                break;
        }

        if (post)
        {
            _strPost = GetPost();
        }
        else
        {
            _strPost = null;
        }

        // The plugin is fetched once and reused by later Appear, LoadURL and navigation calls.
        if (_webPlugin == null)
        {
            _webPlugin = sslProcess.I.GetWebPlugin();
        }

        EditorRoot.gameObject.SetActive(false);
        _webPlugin.webTo(url, null, _strPost);

        _returnCallback = returnCallback;

        DialogEnable();
        GotoTop();
        // Only key-event input is allowed while the page is up; DisAppear re-enables all clicks.
        sslProcess.I.GetInput.SetClickAllow(true, sslInputManager.KEY_EVENT);
    }
    #region INTERFACE_NATIVE
    /// <summary>
    /// 외부 url 에서 커맨드를 보낼 시에 작동하는 callback
    /// 이 메서드는 외부 웹페이지에서 command 형식으로 들어온다.
    /// command는 웹뷰에서 보내는 문자열이다.
    /// </summary>
    public void WebDialogCommand(string command)
    {
        xDebug.Log("WebDialogCommand CaLL!!!!" + command);
        if (string.IsNullOrEmpty(command))
        {
            return;
        }
        if (command == "noticeClose")
        {
            DisAppear();
        }
        else if (command == "today" )
        {
            int todayTime = 0;
            sslConfigPref.Get(eConfigPlayer.Opt_Main_Notice_Today.ToString(), out todayTime);

            int nowTime = 0;
            // Server time as a yyyyMMdd integer, so later days compare greater.
            nowTime = int.Parse(DB_Result.I.ServerTime.ToString("yyyyMMdd"));

            int storeTime = 0;

            // Toggles the stored day: an unset or earlier stored value becomes today's number,
            // today's value clears to 0, and a later value also ends as 0 because storeTime starts
            // there.
            if (todayTime == 0)
            {
                storeTime = nowTime;
            }
            else if (todayTime < nowTime )
            {
                storeTime = nowTime;
            }
            else if (todayTime == nowTime)
            {
                storeTime = 0;
            }


            sslConfigPref.Set(eConfigPlayer.Opt_Main_Notice_Today.ToString(), storeTime);
            sslConfigPref.BatchSave();

            // The URL ends with True when a day is stored and False when it is cleared, since the
            // bool is appended as text.
            sslProcess.I.GetWebPlugin().webTo(UnityHttpConnection.I.ConnectURL + DB_App.I.TodayNoticeURL + ((storeTime > 0) ? true : false), WebDialogCommand);
        }
        else if (command == "close")
        {
            DisAppear();
        }
        else if (command == "coupon")
        {
            StartCoroutine(sslProcess.I.Layer.GetDialogAgent().Show(eDialogInst.CouponUsePopup));
            DisAppear();
        }
        else if (command == "customerCenter" )
        {
            DisAppear();
        }
    }
    #endregion

    public string GetPost()
    {
        WWWForm webForm = new WWWForm();
        webForm.AddField("text3", DB_User.O.NickName);
        webForm.AddField("text6",SystemInfo.deviceModel);
        webForm.AddField("text7",SystemInfo.operatingSystem);
        webForm.AddField("text12", DB_App.I.AppVer.ToString());
        // WWWForm.data holds the URL-encoded fields, so the post body is that text decoded as
        // UTF-8.
        return Encoding.UTF8.GetString(webForm.data);
    }
    #region MESSAGE

    public void LoadURL(string url)
    {
        xDebug.Log(string.Format("LoadURL ---------> url = {0}", url));
        if (_webPlugin != null)
        {
            _webPlugin.LoadURL(url, null);
        }
    }

    public void GoHome()
    {
        xDebug.Log("GoHome Call !!!!");
        if (_webPlugin != null)
            _webPlugin.GoHome();
    }

    public void GoForward()
    {
        xDebug.Log("GoForward Call !!!!");
        if (_webPlugin != null)
            _webPlugin.GoForward();
    }

    public void GoBack()
    {
        xDebug.Log("GoBack Call !!!");
        if (_webPlugin != null)
            _webPlugin.GoBack();
    }

    public void CheckToday()
    {
        // A hidden toggle, as on FAQ and CS pages, means nothing is saved.
        if (!_activeToday.gameObject.activeSelf)
        {
            return;
        }

        // Only notice pages store the choice; the FAQ and CS cases do nothing either way.
        if (_activeToday.value)
        {
            switch (_webviewType)
            {
                case SSL.eWebviewType.Notice:
                    LocalDataManager.I.SetNoticTodayCheckOn();
                    break;
                case SSL.eWebviewType.FAQ:
                    break;
                case SSL.eWebviewType.CS:
                    break;
            }
        }
        else
        {   
            switch (_webviewType)
            {
                case SSL.eWebviewType.Notice:
                    LocalDataManager.I.SetNoticTodayCheckOff();
                    break;
                case SSL.eWebviewType.FAQ:
                    break;
                case SSL.eWebviewType.CS:
                    break;
            }
        }
    }

    public void DisAppear()
    {
        AndroidManager.I.RemoveBackButtonAction();
        xDebug.Log("unitDWebView ------------> DisAppear() Call!!!");
        sslProcess.I.GetWebPlugin().webClose();
        // The callback runs after the page is closed but before input is re-enabled and the dialog
        // is disabled.
        if (_returnCallback != null)
        {
            xDebug.Log(string.Format("unitDWebView : DisAppear() - [ {0} ] will call..!!", _returnCallback.Method));
            _returnCallback();
        }
        sslProcess.I.GetInput.SetClickAllowAll();

        DialogDisable();
    }
    public void MsgBlockClick()
    {
        xDebug.Log("MsgBlockClick !!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!");
    }
    public void MsgCheckBox()
    {
        // Saves the toggle state first, then closes the page only when the toggle is checked.
        if (_isVisible)
        {
            CheckToday();
            if (_activeToday != null)
            {
                if (_activeToday.value == true)
                {   // true 일때 닫아버림.
                    DisAppear();
                }
            }
        }
    }
    #endregion
}
