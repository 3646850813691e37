/*
 * Provides a menu dialog that sends the player to the game's other screens, opens popups such as
 * inventory, options, login reward and user reward, and shows a countdown while any gacha fever
 * time is pending. Initialize hides the FAQ button when no FAQ address is set, creates the fever
 * effect, fills the user reward button, starts the fever countdown and registers OnClick_Close for
 * the back button. Most screen buttons play a sound, clear the shared return-stage state in
 * sslProcess.I.dataLocal, change the layout and then call Hide, which re-enables event input
 * before closing. The fever countdown keeps a sorted list of end times and swaps the gacha icons
 * until the list is empty.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Dorvaria.Japan;

/// <summary>
/// 메인화면 외 다른 페이지로 이동하기 위한 메뉴 통합 페이지
/// 파일명 : unitDTotalMenu.cs
/// </summary>

public class unitDTotalMenu : sslDialogUnit
{
	public GameObject IconPmang;
    public UIWidget rootMatineeEffect;
	public UILabel FeverTime;
	public GameObject MatineeFever;
	public GameObject goGacha;
	/// <summary>
	/// End times of every gacha fever, already converted to local time by InitFeverTime;
	/// CheckFeverTime sorts it and removes each entry as its time passes.
	/// </summary>
	List<DateTime> FeverList = new List<DateTime>();
	/// <summary>
	/// Keeps the CheckFeverTime loop running; the coroutine sets it true on start and false when
	/// the list runs out.
	/// </summary>
	public bool OnFever;
    public UIButton btn_FAQ;
    public GameObject btn_UserReward;
    public UILabel lbl_UserReward;
    /// <summary>
    /// Instance of the MatineeFever prefab created under rootMatineeEffect in Initialize; it is
    /// shown only while a fever countdown runs.
    /// </summary>
    GameObject FeverEffect;

	// 硫붿꽭吏 媛깆떊
    public override void GotoTop() 
    {
        base.GotoTop();
    }

    public override IEnumerator Initialize()
    {
        yield return StartCoroutine(base.Initialize());

        // The literal text "null" is treated the same as a missing FAQ address, matching the check
        // in OnClickFAQ.
        if (string.IsNullOrEmpty(DB_App.I.FAQURL) || DB_App.I.FAQURL.Equals("null"))
            btn_FAQ.gameObject.SetActive(false);

        FeverEffect = AddChild(rootMatineeEffect.gameObject, MatineeFever, true);
        if (FeverEffect != null)
        {
            ctrlRenderQueuePack packRQ = FeverEffect.GetComponent<ctrlRenderQueuePack>();
            // Hands the parent widget to the effect's render-queue pack so the effect is drawn in
            // line with that widget.
            packRQ.SetWidget(rootMatineeEffect);
        }
        FeverEffect.SetActive(false);

        // Started without waiting, so the user reward button is set up alongside the rest of
        // initialization.
        StartCoroutine(InitializeAsync());
        InitFeverTime();
        // Sends the back button to OnClick_Close, which also removes this action again.
        AndroidManager.I.SetBackButtonAction(OnClick_Close);

        _btnOccupation.SetActive(false);
        _btnCraft.SetActive(false);
        yield return null;
    }

    public override IEnumerator Shutdown()
    {
        yield return StartCoroutine(base.Shutdown());
    }

    IEnumerator InitializeAsync()
    {
        // A non-null row means a reward is pending; the label text depends on its Type, and any
        // other Type leaves the label as it was.
        DB_UserReward.Row userRewardInfo = DB_UserReward.GetUserReward();

        if (userRewardInfo != null)
        {
            btn_UserReward.SetActive(true);

            switch (userRewardInfo.Type)
            {
                case "newmember":
                    lbl_UserReward.text = Localization.Get("PE0926");
                    break;
                case "backmember":
                    lbl_UserReward.text = Localization.Get("PE0927");
                    break;
            }
        }
        else
        {
            btn_UserReward.SetActive(false);
        }

        yield return null;
    }

    //---------------------------------------------------------------------------
    // + 메세지 갱신
    //---------------------------------------------------------------------------
    public void NetSend_RefreshMessage()
    {
        // Switches to the messenger layout and then closes this menu; OnClick_Messenger reaches
        // the messenger only through this call.
        sslProcess.I.Layer.Change(SSL.eLayOutInst.Messenger, false);
        Hide();
    }

    //---------------------------------------------------------------------------
    // + 아레나 나의 등수
    //---------------------------------------------------------------------------
    void RequestMyArenaRank()
    {
        ArenaData tArenaData = DB_ArenaDungeon.I.GetArenaData();

        // The rank is requested only while the arena status is Ing; with no arena data or any
        // other status a notice is shown and the menu stays open.
        if (tArenaData == null || (tArenaData.Status != SSL.ArenaStatus.Ing))
        {
            StartCoroutine(sslProcess.I.Layer.GetDialogAgent().NoticeDialog(Localization.Get("unitDTotalMenu0"), Localization.Get("common0"), null, Localization.Get("common8"), SSL.eNpcPopupT.NpcPopup_Khali));
            // Input is opened again here because no layout change follows in this branch.
            sslProcess.I.GetInput.SetClickAllowAll();
        }
        else
        {
            NetSend_ArenaMyRank();
        }
    }

    //---------------------------------------------------------------------------
    // + 아레나 나의 등수
    //---------------------------------------------------------------------------
    public void NetSend_ArenaMyRank()
    {
        // The layout change and Hide run only inside the response callback, so the menu stays open
        // until the server answers.
        RM.GetArenaMyRank().Request((RM_Base rm) =>
        {
            // 변경
            sslProcess.I.Layer.Change(SSL.eLayOutInst.Arena, false);
            // Clears the return stage so the arena screen does not send the player back to an
            // earlier stage.
            sslProcess.I.dataLocal.IsReturnStage = false;
            sslProcess.I.dataLocal.ReturnStage = SSL.eLayOutInst.None;
            Hide();
        }, true, 0f);
    }

    // 裕щ떖蹂몄쓣 諛섑솚
    public override void Hide()
    {
        // 하단 버튼, 이벤트 다이얼로그 입력 허용
        sslProcess.I.GetInput.SetClickAllow(true, sslInputManager.KEY_EVENTDIALOG);
        // Both the event dialog and event input keys are re-enabled before base.Hide closes the
        // dialog.
        sslProcess.I.GetInput.SetClickAllow(true, sslInputManager.KEY_EVENT);

        base.Hide();
    }

    public void OnClick_Close()
    {
        sslProcess.I.Sound.Play_Sound(101, null, null);
        // Drops the back button action set in Initialize so the back button no longer calls into a
        // closed menu.
        AndroidManager.I.RemoveBackButtonAction();
        Hide();
    }

    //---------------------------------------------------------------------------
    // 硫붿씤踰꾪듉 
    //---------------------------------------------------------------------------
    public void OnClick_Main()
    {
        sslProcess.I.Sound.Play_Sound(100, null, null);
        // Every screen button resets IsReturnStage and ReturnStage before changing layout; the
        // friends button is the exception.
        sslProcess.I.dataLocal.IsReturnStage = false;
        sslProcess.I.dataLocal.ReturnStage = SSL.eLayOutInst.None;
        sslProcess.I.Layer.Change(SSL.eLayOutInst.Main, false);
        Hide();
    }

    //---------------------------------------------------------------------------
    // 硫붿씤踰꾪듉 
    //---------------------------------------------------------------------------
    public void OnClick_Information()
    {
        sslProcess.I.Sound.Play_Sound(100, null, null);
        sslProcess.I.dataLocal.IsReturnStage = false;
        sslProcess.I.dataLocal.ReturnStage = SSL.eLayOutInst.None;
        sslProcess.I.Layer.Change(SSL.eLayOutInst.Information, false);
        Hide();
    }

    //---------------------------------------------------------------------------
    // 移쒓뎄紐⑸줉踰꾪듉 
    //---------------------------------------------------------------------------
    public void OnClick_Friends()
    {
        sslProcess.I.Sound.Play_Sound(100, null, null);
        // Unlike the other screen buttons, this marks a return to the main layout when the friends
        // screen is left.
        sslProcess.I.dataLocal.IsReturnStage = true;
        sslProcess.I.dataLocal.ReturnStage = SSL.eLayOutInst.Main;
        sslProcess.I.Layer.Change(SSL.eLayOutInst.Friends, false);
        Hide();
    }

    //---------------------------------------------------------------------------
    // 紐⑤갚踰꾪듉 
    //---------------------------------------------------------------------------
    public void OnClick_Adventure()
    {
        sslProcess.I.Sound.Play_Sound(100, null, null);
        sslProcess.I.dataLocal.IsReturnStage = false;
        sslProcess.I.dataLocal.ReturnStage = SSL.eLayOutInst.None;
        sslProcess.I.Layer.Change(SSL.eLayOutInst.Adventure, false);
        Hide();
    }

    //---------------------------------------------------------------------------
    // 諛깃낵踰꾪듉 
    //---------------------------------------------------------------------------
    public void OnClick_BattleList()
    {
        sslProcess.I.Sound.Play_Sound(100, null, null);
        sslProcess.I.dataLocal.IsReturnStage = false;
        sslProcess.I.dataLocal.ReturnStage = SSL.eLayOutInst.None;
        sslProcess.I.Layer.Change(SSL.eLayOutInst.BattleList, false);
        Hide();
    }

    //---------------------------------------------------------------------------
    // 議곗썙踰꾪듉 
    //---------------------------------------------------------------------------
    public void OnClick_Deck()
    {
        sslProcess.I.Sound.Play_Sound(100, null, null);
        sslProcess.I.dataLocal.IsReturnStage = false;
        sslProcess.I.dataLocal.ReturnStage = SSL.eLayOutInst.None;
        sslProcess.I.Layer.Change(SSL.eLayOutInst.Deck, false);
        Hide();
    }

    //---------------------------------------------------------------------------
    // 硫붿떊湲щ쾭踰꾪듉
    //---------------------------------------------------------------------------
    public void OnClick_Messenger()
    {
        sslProcess.I.Sound.Play_Sound(100, null, null);
        sslProcess.I.dataLocal.IsReturnStage = false;
        sslProcess.I.dataLocal.ReturnStage = SSL.eLayOutInst.None;
        // NetSend_RefreshMessage changes the layout and hides the menu, so no Hide call is needed
        // here.
        NetSend_RefreshMessage();
    }

    //---------------------------------------------------------------------------
    // 而щ젆??踰꾪듉 
    //---------------------------------------------------------------------------
    public void OnClick_Collection()
    {
        sslProcess.I.Sound.Play_Sound(100, null, null);
        sslProcess.I.dataLocal.IsReturnStage = false;
        sslProcess.I.dataLocal.ReturnStage = SSL.eLayOutInst.None;
        sslProcess.I.Layer.Change(SSL.eLayOutInst.Collection, false);
        Hide();
    }

    //---------------------------------------------------------------------------
    // 罹먯떆踰꾪듉 
    //---------------------------------------------------------------------------
    public void OnClick_Gacha()
    {
        sslProcess.I.Sound.Play_Sound(100, null, null);
        sslProcess.I.dataLocal.IsReturnStage = false;
        sslProcess.I.dataLocal.ReturnStage = SSL.eLayOutInst.None;
        sslProcess.I.Layer.Change(SSL.eLayOutInst.Gacha, false);
        Hide();
    }

    //---------------------------------------------------------------------------
    // ?낆쟻踰꾪듉 
    //---------------------------------------------------------------------------
    public void OnClick_Achievement()
    {
        sslProcess.I.Sound.Play_Sound(100, null, null);
        sslProcess.I.dataLocal.IsReturnStage = false;
        sslProcess.I.dataLocal.ReturnStage = SSL.eLayOutInst.None;
        sslProcess.I.Layer.Change(SSL.eLayOutInst.Achievement, false);
        Hide();
    }

    //---------------------------------------------------------------------------
    // ?곸젏踰꾪듉 
    //---------------------------------------------------------------------------
    public void OnClick_Shop()
    {
        sslProcess.I.Sound.Play_Sound(100, null, null);
        sslProcess.I.dataLocal.IsReturnStage = false;
        sslProcess.I.dataLocal.ReturnStage = SSL.eLayOutInst.None;
        sslProcess.I.Layer.Change(SSL.eLayOutInst.Shop, false);
        Hide();
    }

    //---------------------------------------------------------------------------
    // ?섏쟾踰꾪듉 
    //---------------------------------------------------------------------------
    public void OnClick_Dungeon()
    {
        sslProcess.I.Sound.Play_Sound(100, null, null);
        sslProcess.I.dataLocal.IsReturnStage = false;
        sslProcess.I.dataLocal.ReturnStage = SSL.eLayOutInst.None;
        sslProcess.I.Layer.Change(SSL.eLayOutInst.Dungeon, false);
        Hide();
    }

    //---------------------------------------------------------------------------
    // ?꾨젅踰꾪듉 
    //---------------------------------------------------------------------------
    public void OnClick_Arena()
    {
        sslProcess.I.Sound.Play_Sound(100, null, null);
        sslProcess.I.dataLocal.IsReturnStage = false;
        sslProcess.I.dataLocal.ReturnStage = SSL.eLayOutInst.None;
        // Does not hide the menu itself; NetSend_ArenaMyRank hides it only after a successful rank
        // response.
        RequestMyArenaRank();
    }

    //---------------------------------------------------------------------------
    // 移대뱶 媛뺥솕 踰꾪듉 
    //---------------------------------------------------------------------------
    public void OnClick_CardEnchant()
    {
        sslProcess.I.Sound.Play_Sound(100, null, null);
        sslProcess.I.dataLocal.IsReturnStage = false;
        sslProcess.I.dataLocal.ReturnStage = SSL.eLayOutInst.None;
        sslProcess.I.Layer.Change(SSL.eLayOutInst.Enchant, false);
        Hide();
    }

    //---------------------------------------------------------------------------
    // 移대뱶 ?꾪솕 踰꾪듉 
    //---------------------------------------------------------------------------
    public void OnClick_CardEvolution()
    {
        sslProcess.I.Sound.Play_Sound(100, null, null);
        sslProcess.I.dataLocal.IsReturnStage = false;
        sslProcess.I.dataLocal.ReturnStage = SSL.eLayOutInst.None;
        sslProcess.I.Layer.Change(SSL.eLayOutInst.Evolution, false);
        Hide();
    }

    //---------------------------------------------------------------------------
    // ?먮ℓ踰꾪듉
    //---------------------------------------------------------------------------
    public void OnClick_CardSale()
    {
        sslProcess.I.Sound.Play_Sound(100, null, null);
        sslProcess.I.dataLocal.IsReturnStage = false;
        sslProcess.I.dataLocal.ReturnStage = SSL.eLayOutInst.None;
        sslProcess.I.Layer.Change(SSL.eLayOutInst.Sale, false);
        Hide();
    }
    public GameObject _btnOccupation;

    
    //---------------------------------------------------------------------------
    // + enam 버튼
    //---------------------------------------------------------------------------
    public void OnClick_Occupation()
    {
        sslProcess.I.Sound.Play_Sound(100, null, null);

        // The occupation screen opens only when outpost buff info has at least one entry;
        // otherwise a notice is shown.
        if (DB_OutpostBuffInfo.I.Count > 0)
        {
            sslProcess.I.dataLocal.IsReturnStage = false;
            sslProcess.I.dataLocal.ReturnStage = SSL.eLayOutInst.None;
            sslProcess.I.Layer.Change(SSL.eLayOutInst.Occupation, false);
        }
        else
        {
            StartCoroutine(sslProcess.I.Layer.GetDialogAgent().NoticeDialog(Localization.Get("PE0953"), Localization.Get("common0"), null, Localization.Get("common8"), SSL.eNpcPopupT.NpcPopup_Khali));
        }

        // Runs in both branches, so the menu closes even when only the notice is shown.
        Hide();
    }

    //---------------------------------------------------------------------------
    // + 인벤토리 열기
    //---------------------------------------------------------------------------
    public void OnClick_Inventroy()
    {
        // The back button action is removed before the popup opens, since the menu is hidden once
        // the popup exists.
        AndroidManager.I.RemoveBackButtonAction();
        sslProcess.I.Sound.Play_Sound(100, null, null);
        StartCoroutine(sslProcess.I.Layer.GetDialogAgent().Show(SSL.eDialogInst.InventoryPopup, delegate(Guid createGuid)
        {
            var sDialog = sslProcess.I.Layer.GetDialogAgent().Find(createGuid) as unitDInventoryPopup;

            if (sDialog != null)
            {
                // Opens the inventory on the Consumptions tab at index 0; skipped if the found
                // dialog is not an unitDInventoryPopup.
                sDialog.SelectTabTo(unitDInventoryPopup.InvenItemType.Consumptions, 0);
            }

            // 떠있는 메세지 숨기기
            sslProcess.I.Layer.GetDialogAgent().FindType(SSL.eDialogInst.TotalMenu).Hide();
        }, true));
    }
    //配????닲린
    public void OnClick_Options()
    {
        sslProcess.I.Sound.Play_Sound(100, null, null);
        AndroidManager.I.RemoveBackButtonAction();
        StartCoroutine(sslProcess.I.Layer.GetDialogAgent().Show(SSL.eDialogInst.OptionPopup, delegate(Guid createGuid)
        {
            // 떠있는 메세지 숨기기
            sslProcess.I.Layer.GetDialogAgent().FindType(SSL.eDialogInst.TotalMenu).Hide();
        }, true));
    }

    //---------------------------------------------------------------------------
    // + 移댄럹紐⑤뱶? ?◈굣??踰꾪듉
    //---------------------------------------------------------------------------
    public void OnClick_Cafe()
    {
        Application.OpenURL("http://www.game.example");
        // The menu stays open; only input is opened again after the external page is requested.
        sslProcess.I.GetInput.SetClickAllowAll();
    }



    //---------------------------------------------------------------------------
    // + ?섏쟾??踰꾪듉
    //---------------------------------------------------------------------------
    public void OnClick_Ranking()
    {
        sslProcess.I.Sound.Play_Sound(100, null, null);
        // Plays the button sound and closes the menu without changing the layout.
        Hide();
    }

    public UISprite spr_Gacha;
    public UISprite spr_Basic;
    //---------------------------------------------------------------------------
    //  任? 현황
    //---------------------------------------------------------------------------
    public void InitFeverTime()
    {
        StopCoroutine("CheckFeverTime");

        FeverList.Clear();

        DateTime st_1_1 = new DateTime(1970, 1, 1, 0, 0, 0);
        // FeverTime holds milliseconds since 1970-01-01, and zero or negative values mean the row
        // has no fever. For example, FeverTime 60000 gives 00:01:00 on that day, and a UtcOffset
        // of 3600000 then moves it to 01:01:00.
        foreach (DB_Gacha.Row tRow in DB_Gacha.I.Values)
        {
            if (tRow.FeverTime <= 0)
                continue;
            
            DateTime mt = st_1_1.AddMilliseconds(tRow.FeverTime);
            DateTime tp = mt.AddMilliseconds(DB_Result.I.UtcOffset);
                
            FeverList.Add(tp);
        }

        // With no fever rows the countdown is never started and the gacha icons keep their normal
        // look.
        if (FeverList.Count <= 0)
            return;
        
        StartCoroutine(CheckFeverTime());
    }

    IEnumerator CheckFeverTime()
    {
        // Fever mode swaps both sprites to the fever icon, hides goGacha and shows the effect and
        // timer label; the same items are restored after the loop.
        goGacha.SetActive(false);
        spr_Gacha.spriteName = "Icon_FeverGacha_Main";
        spr_Basic.spriteName = "Icon_FeverGacha_Main";
        FeverEffect.SetActive(true);
        FeverTime.gameObject.SetActive(true);

        // Sorted in ascending order so index 0 is always the nearest end time.
        FeverList.Sort((DateTime f1, DateTime f2) => f1.CompareTo(f2));
        OnFever = true;

        while (OnFever)
        {
            if (FeverList.Count <= 0)
                break;

            // Remaining time is measured against server time, which is why InitFeverTime moved
            // each end time by the same UTC offset.
            TimeSpan remain = FeverList[0] - DB_Result.I.ServerTime;
            // An entry within one second of its end is removed, but this tick still shows its
            // remaining time; the next entry is shown from the following tick on.
            if (remain.TotalSeconds <= 1d)
                FeverList.RemoveAt(0);

            // Only the minute and second parts are shown, so hours are dropped; 1 hour 5 minutes 3
            // seconds shows as "05:03".
            FeverTime.text = string.Format("{0:00}:{1:00}", remain.Minutes, remain.Seconds);
            yield return new WaitForSeconds(1f);
        }

        // Reached when the list is empty or OnFever was set false from outside, and puts the
        // normal gacha icons back.
        OnFever = false;
        goGacha.SetActive(true);
        spr_Gacha.spriteName = "Icon_Gacha";
        spr_Basic.spriteName = "Icon_Gacha";
        FeverEffect.SetActive(false);
        FeverTime.gameObject.SetActive(false);
        yield return null;
    }

    public void OnClick_Notification()
    {
        // 타이틀 공지사항이 있을때만
        if (DB_WebNotification.O != null && string.IsNullOrEmpty(DB_WebNotification.O.Content) == false)
        {
            unitDWebView noticeWeb = sslProcess.I.Layer.GetDialogAgent().GetWeb();
            if (noticeWeb != null)
                noticeWeb.Appear(DB_WebNotification.O.Content, true, null, SSL.eWebviewType.Notice);
        }

        sslProcess.I.GetInput.SetClickAllowAll();
    }

    //---------------------------------------------------------------------------
    // + 로그인 리워드
    //---------------------------------------------------------------------------
    public void OnClick_LoginReward()
    {
        // A pending login reward opens the popup; otherwise a notice is shown whose callback opens
        // input again.
        if (DB_LoginReward.GetLoginReward() != null)
            StartCoroutine(LoginReward());
        else
            StartCoroutine(sslProcess.I.Layer.GetDialogAgent().NoticeDialog(Localization.Get("PE0922"), Localization.Get("common0"), sslProcess.I.GetInput.SetClickAllowAll, null, SSL.eNpcPopupT.NpcPopup_Tina));
        
    }

    //---------------------------------------------------------------------------
    // + 로그인 리워드 팝업
    //---------------------------------------------------------------------------
    public IEnumerator LoginReward()
    {
        var agent = sslProcess.I.Layer.GetDialogAgent();
        // The data lock stays on until the popup's creation callback releases it, so input is
        // blocked while the popup loads.
        yield return StartCoroutine(agent.LockDialog(SSL.eLoadingVis.Data, true));
        yield return StartCoroutine(agent.Show(SSL.eDialogInst.LoginRewardPopup, delegate(Guid id)
        {
            var dialog = agent.Find(id) as unitDLoginRewardPopup;
            // The popup is marked as top and brought to the front before the lock is released.
            dialog.IsTop = true;
            dialog.GotoTop();
            agent.UnLockDialog(SSL.eLoadingVis.Data);
        }, true));
    }

    public void Onclick_UserReward()
    {
        sslProcess.I.Sound.Play_Sound(100, null, null);
        // Nothing but the sound happens when no user reward is pending.
        if (DB_UserReward.GetUserReward() != null)
            StartCoroutine(UserReward());
    }

    public IEnumerator UserReward()
    {
        var agent = sslProcess.I.Layer.GetDialogAgent();
        // Follows the same lock, show, bring-to-top and unlock order as LoginReward, using the
        // user reward dialog.
        yield return StartCoroutine(agent.LockDialog(SSL.eLoadingVis.Data, true));
        yield return StartCoroutine(agent.Show(SSL.eDialogInst.UserReward, delegate(Guid id)
        {
            var dialog = agent.Find(id) as unitDUserReward;
            dialog.IsTop = true;
            dialog.GotoTop();
            agent.UnLockDialog(SSL.eLoadingVis.Data);
        }, true));
    }

    public void OnClickFAQ()
    {
        // Uses the same empty-or-"null" test as Initialize, so the web view opens only when the
        // FAQ button was left visible.
        if (string.IsNullOrEmpty(DB_App.I.FAQURL) == false && !DB_App.I.FAQURL.Equals("null"))
        {
            unitDWebView web = sslProcess.I.Layer.GetDialogAgent().GetWeb();
            if (web != null)
                web.Appear(DB_App.I.FAQURL, true, null, SSL.eWebviewType.CS);
        }
    }

    public GameObject _btnCraft;
    public void OnClickCraft()
    {
        sslProcess.I.Sound.Play_Sound(100, null, null);
        // Here the layout changes before the return-stage state is cleared, the reverse of the
        // other screen buttons; both steps finish before Hide.
        sslProcess.I.Layer.Change(SSL.eLayOutInst.Craft, false);
        sslProcess.I.dataLocal.IsReturnStage = false;
        sslProcess.I.dataLocal.ReturnStage = SSL.eLayOutInst.None;

        Hide();
    }
}
