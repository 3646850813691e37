/*
 * An options popup that shows stored config prefs as toggle buttons and changes them when clicked.
 * Initialize reads each pref to pick the button sprites, shows the language button for admin
 * accounts, hides the support and FAQ buttons when they have no URL, and binds the back button.
 * Each toggle handler reads a pref, flips it, writes it back, applies it through the sound
 * manager, the option config or a device request, and redraws its sprite. Other handlers open
 * coupon, movie, history and web dialogs through the layer's dialog agent. Shutdown re-enables
 * event clicks and removes the back-button action.
 */
using System;
using System.Collections;
using static Table.Enumerations;
using UnityEngine;
using System.Text;
using LitJson;
using Dorvaria.Japan;

public class unitDOptionPopup : sslDialogUnit
{
    #region Private Fields
    /// <summary>
    /// Stored pref values: 0 means on and 1 means off. The screen option uses 0 for sleep and 1 for
    /// never sleep.
    /// </summary>
    private const int ON = 0;
    private const int OFF = 1;
    private const int SLEEP = 0;
    private const int NONSLEEP = 1;
    #endregion

    #region Public Fields
    public UIButton btn_BGSound;
    public UIButton btn_EFSound;
    public UIButton btn_VoiceSound;
    public UIButton btn_Noitce;
    public UIButton btn_DPLock;
    public UIButton btn_MsgAlarm;
    public UIButton btn_EventAlarm;

    public UIButton btn_Coupon;

    public UIButton btn_Inpuire;
    public UIButton btn_FAQ;
    public UIButton btn_Opening;
    public UIButton btn_Story;
    public UIButton btn_Purchase;
    public UIButton btn_TermsOfUse;

    public UISprite bg_BGSound;
    public UISprite bg_EFSound;
    public UISprite bg_VoiceSound;
    public UISprite bg_Notice;
    public UISprite bg_DPLock;
    public UISprite bg_MsgAlarm;
    public UISprite bg_EventAlarm;
    public UISprite bg_Coupon;
    public UISprite bg_Inpuire;
    public UISprite bg_FAQ;
    public UISprite bg_Opening;
    public UISprite bg_Maker;

    /// <summary>
    /// Movie data for the story button and the opening button, passed to the movie popup by
    /// PlayStroyMovie and PlayMovie respectively.
    /// </summary>
    public SSL.MOVIEDATA movieDataStory = new SSL.MOVIEDATA();
    public SSL.MOVIEDATA movieData = new SSL.MOVIEDATA();

    public UIButton LanguageButton;
    public UILabel LanguageLabel;

    /// <summary>
    /// dialogMovie is only held during a play call. soundBG keeps the paused background channel so
    /// the end callbacks can resume it.
    /// </summary>
    private unitDMovieAndroidPopup dialogMovie;
    private SOUNDDATA soundBG;

    #endregion


    #region Init
    public unitDOptionPopup()	{}

    public override void GotoTop() {
        base.GotoTop();
    }

    public override IEnumerator Initialize() {
        yield return StartCoroutine(base.Initialize());

        // One out variable is reused for every pref read below.
        int isMuteFlag = 0;
        // BGM Sound Option
        sslConfigPref.Get(SSL.eConfigOption.Opt_Sound_BGM.ToString(), out isMuteFlag);
        // Any value other than ON selects the OFF sprite; for example, a stored 1 gives
        // Icon_BGM_OFF. The background sprite copies the button's normal sprite.
        btn_BGSound.normalSprite  = string.Format("Icon_BGM_{0}", isMuteFlag != ON ? "OFF" : "ON");
        bg_BGSound.spriteName = btn_BGSound.normalSprite;

        // Effect Sound Option
        sslConfigPref.Get(SSL.eConfigOption.Opt_Sound_Effect.ToString(), out isMuteFlag);
        btn_EFSound.normalSprite  = string.Format("Icon_Sound_{0}", isMuteFlag != ON ? "OFF" : "ON");
        bg_EFSound.spriteName = btn_EFSound.normalSprite;

        // Voice Sound Option
        sslConfigPref.Get(SSL.eConfigOption.Opt_Sound_Voice.ToString(), out isMuteFlag);
        btn_VoiceSound.normalSprite  = string.Format("Icon_Sound_{0}", isMuteFlag != ON ? "OFF" : "ON");
        bg_VoiceSound.spriteName = btn_VoiceSound.normalSprite;

        // Notice Option
        sslConfigPref.Get(SSL.eConfigOption.Opt_Notice.ToString(), out isMuteFlag);
        // Notice and alarm sprites use the mixed-case suffixes On and Off, unlike the sound
        // sprites.
        btn_Noitce.normalSprite   = string.Format("Icon_Alarm_Message_{0}", isMuteFlag != ON ? "Off" : "On");
        bg_Notice.spriteName = btn_Noitce.normalSprite;

        // Neverlock Option
        sslConfigPref.Get(SSL.eConfigOption.Opt_NeverSleep.ToString(), out isMuteFlag);
        // Here a stored 1 selects the Nonsleep sprite and 0 selects the Sleep sprite.
        btn_DPLock.normalSprite   = string.Format("Icon_Screen_{0}", isMuteFlag != SLEEP ? "Nonsleep" : "Sleep");
        bg_DPLock.spriteName = btn_DPLock.normalSprite;

        // PUSH_MESSAGE Option
        sslConfigPref.Get(SSL.eConfigOption.Opt_Push_Message.ToString(), out isMuteFlag);
        btn_MsgAlarm.normalSprite   = string.Format("Icon_Alarm_Message_{0}", isMuteFlag != ON ? "Off" : "On");
        bg_MsgAlarm.spriteName = btn_MsgAlarm.normalSprite;

        // PUSH_EVENT Option
        sslConfigPref.Get(SSL.eConfigOption.Opt_Push_Event.ToString(), out isMuteFlag);
        btn_EventAlarm.normalSprite   = string.Format("Icon_Alarm_Event_{0}", isMuteFlag != ON ? "Off" : "On");
        bg_EventAlarm.spriteName = btn_EventAlarm.normalSprite;


        #region [언어 변경 설정]
        // The button is only switched on here, never off, so non-admin accounts see it only if the
        // prefab leaves it active.
        if (LanguageButton != null && DB_Account.I.AdminType == Dorvaria.Japan.DB_Account.ADMIN_TYPE.Admin)
        {
            LanguageButton.gameObject.SetActive(true);
            LanguageLabel.text = ProjectManager.I.Language.ToString();
        }
        #endregion [언어 변경 설정]


        // 문의하기 설정 - URL이 있을때만 활성화
        if (string.IsNullOrEmpty(Dorvaria.Japan.DB_App.I.CSURL) || Dorvaria.Japan.DB_App.I.CSURL.Equals("null"))
        {
            // A CSURL holding the literal text null counts as missing. OnClickContactus applies
            // the same test before opening the URL.
            btn_Inpuire.gameObject.SetActive(false);
        }

        // FAQ 설정 - URL이 있을때만 활성화
        if (string.IsNullOrEmpty(Dorvaria.Japan.DB_App.I.FAQURL) || Dorvaria.Japan.DB_App.I.FAQURL.Equals("null"))
        {
            // Same rule as the contact button, and OnClickFAQ checks it the same way.
            btn_FAQ.gameObject.SetActive(false);
        }

        Dorvaria.Japan.AndroidManager.I.SetBackButtonAction(delegate { MsgClickClose(); });
    
        yield return null;
    }

    void SetWebGLPosition()
    {
        // Offsets used to move buttons into the slots of hidden ones: GapUp minus GapDown is (0,
        // 175, 0), and GapDown minus GapDown2 is (0, 180, 0).
        Vector3 GapUp = new Vector3(91, 2, 0);
        Vector3 GapDown = new Vector3(91, -173, 0);
        Vector3 GapDown2 = new Vector3(91, -353, 0);

        // Hides the screen, alarm and opening buttons. Their positions are still read below as
        // anchors.
        btn_DPLock.gameObject.SetActive(false);
        btn_MsgAlarm.gameObject.SetActive(false);
        btn_EventAlarm.gameObject.SetActive(false);
        btn_Opening.gameObject.SetActive(false);
            
        // For example, the coupon button lands 175 units above the display-lock button's local
        // position. The next three buttons land 180 units above the hidden alarm and opening
        // buttons.
        btn_Coupon.transform.localPosition = (btn_DPLock.transform.localPosition + GapUp) - GapDown;
        btn_Noitce.transform.localPosition = (btn_MsgAlarm.transform.localPosition + GapDown) - GapDown2;
        btn_Purchase.transform.localPosition = (btn_EventAlarm.transform.localPosition + GapDown) - GapDown2;
        btn_TermsOfUse.transform.localPosition = (btn_Opening.transform.localPosition + GapDown) - GapDown2;
    }

    public void setEventSprite()
    {
    }

    /// <summary>
    /// Re-enables event clicks on close, the same call SendPushInfo makes when its request
    /// succeeds.
    /// </summary>
    public override IEnumerator Shutdown() {
        // 조작 활성화
        sslProcess.I.GetInput.SetClickAllow(true, sslInputManager.KEY_EVENT);

        Dorvaria.Japan.AndroidManager.I.RemoveBackButtonAction();
        yield return StartCoroutine(base.Shutdown());
    }
    #endregion

    #region Events
    public void MsgClickClose()
    {
        sslProcess.I.Sound.Play_Sound(101);
        Hide();
    }

    public void MsgClickBgSound()
    {
        sslProcess.I.Sound.Play_Sound(100);

        // Sound Toggle
        int Value = 0;
        // Reads the stored flag, which the next line flips: 0 becomes 1, and any non-zero value
        // becomes 0.
        sslConfigPref.Get(SSL.eConfigOption.Opt_Sound_BGM.ToString(), out Value);

        // 토글
        Value = (Value != ON) ? ON : OFF;
        // Unlike the display-lock, notice and alarm toggles, the sound toggles write the pref
        // without a BatchSave call.
        sslConfigPref.Set(SSL.eConfigOption.Opt_Sound_BGM.ToString(), Value);

        // 적용
        sslProcess.I.Sound.SetMute(SoundType.BG, (Value == 1));

        // A stored 1 mutes the channel above and shows the OFF sprite; 0 unmutes it and shows ON.
        btn_BGSound.normalSprite   = string.Format("Icon_BGM_{0}", Value != ON ? "OFF" : "ON");
        bg_BGSound.spriteName = btn_BGSound.normalSprite;
    }

    /// <summary>
    /// Same flow as MsgClickBgSound, applied to the effect channel.
    /// </summary>
    public void MsgClickEffectSound()
    {
        sslProcess.I.Sound.Play_Sound(100);

        // Sound Toggle
        int Value = 0;
        sslConfigPref.Get(SSL.eConfigOption.Opt_Sound_Effect.ToString(), out Value);

        // 토글
        Value = (Value != ON) ? ON : OFF;
        sslConfigPref.Set(SSL.eConfigOption.Opt_Sound_Effect.ToString(), Value);

        // 적용
        sslProcess.I.Sound.SetMute(SoundType.Effect, (Value == 1));

        btn_EFSound.normalSprite   = string.Format("Icon_Sound_{0}", Value != ON ? "OFF" : "ON");
        bg_EFSound.spriteName = btn_EFSound.normalSprite;
    }

    /// <summary>
    /// Same flow, applied to the voice channel.
    /// </summary>
    public void MsgClickVoiceSound()
    {
        sslProcess.I.Sound.Play_Sound(100);

        // Sound Toggle
        int Value = 0;
        sslConfigPref.Get(SSL.eConfigOption.Opt_Sound_Voice.ToString(), out Value);

        // 토글
        Value = (Value != ON) ? ON : OFF;
        sslConfigPref.Set(SSL.eConfigOption.Opt_Sound_Voice.ToString(), Value);

        // 적용
        sslProcess.I.Sound.SetMute(SoundType.Voice, (Value == 1));

        btn_VoiceSound.normalSprite   = string.Format("Icon_Sound_{0}", Value != ON ? "OFF" : "ON");
        bg_VoiceSound.spriteName = btn_VoiceSound.normalSprite;
    }

    public void MsgClickDisplayLock()
    {
        sslProcess.I.Sound.Play_Sound(100);

        // Never Sleep Toggle
        int Value = 0;
        // Flips between SLEEP and NONSLEEP instead of ON and OFF, though the numbers are the same.
        sslConfigPref.Get(SSL.eConfigOption.Opt_NeverSleep.ToString(), out Value);

        // 토글
        Value = (Value != SLEEP) ? SLEEP : NONSLEEP;
        sslConfigPref.Set(SSL.eConfigOption.Opt_NeverSleep.ToString(), Value);
        // Saved right after the set and before the option config's LoadedApplyParam(4) call.
        // MsgClickNotice follows the same order with 3.
        sslConfigPref.BatchSave();

        (sslProcess.I.Config.GetConfig(sslConfigManager.ConfigT.Option) as sslConfigOption).LoadedApplyParam(4);

        btn_DPLock.normalSprite   = string.Format("Icon_Screen_{0}", Value != SLEEP ? "Nonsleep" : "Sleep");
        bg_DPLock.spriteName = btn_DPLock.normalSprite;
    }

    public void MsgClickNotice()
    {
        sslProcess.I.Sound.Play_Sound(100);

        // Message Toggle
        int Value = 0;
        sslConfigPref.Get(SSL.eConfigOption.Opt_Notice.ToString(), out Value);

        // 토글
        Value = (Value != ON) ? ON : OFF;
        sslConfigPref.Set(SSL.eConfigOption.Opt_Notice.ToString(), Value);
        sslConfigPref.BatchSave();

        (sslProcess.I.Config.GetConfig(sslConfigManager.ConfigT.Option) as sslConfigOption).LoadedApplyParam(3);

        btn_Noitce.normalSprite   = string.Format("Icon_Alarm_Message_{0}", Value != ON ? "Off" : "On");
        bg_Notice.spriteName = btn_Noitce.normalSprite;
    }

    public void MsgClickMessageAlarm()
    {
        sslProcess.I.Sound.Play_Sound(100);

        // Message Toggle
        int Value = 0;
        sslConfigPref.Get(SSL.eConfigOption.Opt_Push_Message.ToString(), out Value);

        // 토글
        Value = (Value != ON) ? ON : OFF;
        sslConfigPref.Set(SSL.eConfigOption.Opt_Push_Message.ToString(), Value);
        sslConfigPref.BatchSave();

        btn_MsgAlarm.normalSprite   = string.Format("Icon_Alarm_Message_{0}", Value != ON ? "Off" : "On");
        bg_MsgAlarm.spriteName = btn_MsgAlarm.normalSprite;

        // The flag is saved before SendPushInfo is called, and SendPushInfo rereads both push
        // prefs from config instead of taking the new value as an argument.
        SendPushInfo();
    }

    public void MsgClickEventAlarm()
    {
        sslProcess.I.Sound.Play_Sound(100);

        // Notice Toggle
        int Value = 0;
        sslConfigPref.Get(SSL.eConfigOption.Opt_Push_Event.ToString(), out Value);

        // 토글
        Value = (Value != ON) ? ON : OFF;
        sslConfigPref.Set(SSL.eConfigOption.Opt_Push_Event.ToString(), Value);
        sslConfigPref.BatchSave();

        btn_EventAlarm.normalSprite   = string.Format("Icon_Alarm_Event_{0}", Value != ON ? "Off" : "On");
        bg_EventAlarm.spriteName = btn_EventAlarm.normalSprite;

        SendPushInfo();
    }

    /// <summary>
    /// Builds a JSON object from both push prefs and sends it with the android device type through
    /// RM.SetDevice. On success it re-enables event clicks.
    /// </summary>
    public void SendPushInfo()
    {
        int MessageValue = 0;
        sslConfigPref.Get(SSL.eConfigOption.Opt_Push_Message.ToString(), out MessageValue);
        // Converts the stored form to the sent one: a stored 0 (on) is sent as "1", and a stored 1
        // (off) is sent as "0".
        MessageValue = 1 - MessageValue;

        int EventValue = 0;
        sslConfigPref.Get(SSL.eConfigOption.Opt_Push_Event.ToString(), out EventValue);
        EventValue = 1 - EventValue;

        string device = "android";
        var writer = new StringBuilder();
        JsonWriter Jon = new JsonWriter(writer);

        Jon.WriteObjectStart();

        // The event alarm flag goes under pushfriend and the message alarm flag under pushadmin,
        // each written as a string.
        Jon.WritePropertyName("pushfriend");
        Jon.Write(EventValue.ToString());

        Jon.WritePropertyName("pushadmin");
        Jon.Write(MessageValue.ToString());

        Jon.WriteObjectEnd();

        var json = writer.ToString();

        RM.SetDevice(device, json).RequestSuccess( (set) =>
        {
                sslProcess.I.GetInput.SetClickAllow(true, sslInputManager.KEY_EVENT);
        }, true, 0f);
    }
    

    public void OnClickBattleAlarm()
    {
    }

    #region [쿠폰 등록]
    public void MsgClickCoupon()
    {
        sslProcess.I.Sound.Play_Sound(100);

        // The coupon and friend-recommendation buttons open the same popup and differ only in the
        // registration type passed on.
        StartCoroutine(OpenCouponPopup(unitDCouponUsePopup.eRegisterationType.UseCoupon));
    }

    public void MsgClickRecommendFriend()
    {
        sslProcess.I.Sound.Play_Sound(100);

        StartCoroutine(OpenCouponPopup(unitDCouponUsePopup.eRegisterationType.RecommendFriend));
    }

    /// <summary>
    /// Locks the dialog layer with the data loading visual and shows the coupon popup. It then
    /// finds the popup by the agent's last shown id, sets its mode and unlocks.
    /// </summary>
    IEnumerator OpenCouponPopup(unitDCouponUsePopup.eRegisterationType targetType)
    {
        yield return StartCoroutine(sslProcess.I.Layer.GetDialogAgent().LockDialog(SSL.eLoadingVis.Data, true));

        yield return StartCoroutine(sslProcess.I.Layer.GetDialogAgent().Show(SSL.eDialogInst.CouponUsePopup, null, true));
        Guid dialogId = sslProcess.I.Layer.GetDialogAgent().GetLastID();
        unitDCouponUsePopup couponUsePopup = sslProcess.I.Layer.GetDialogAgent().Find(dialogId) as unitDCouponUsePopup;
        
        // If the found dialog is not a coupon popup, the type is skipped, but the unlock below
        // still runs.
        if (couponUsePopup != null)
        {
            couponUsePopup.SetPopupType(targetType);
        }

        sslProcess.I.Layer.GetDialogAgent().UnLockDialog(SSL.eLoadingVis.Data);
    }
    #endregion [쿠폰 등록]

    // 회사소개(미사용)
    public void MsgClickQA()
    {
        sslProcess.I.Sound.Play_Sound(100);

        // Shows a localized notice dialog through the dialog agent, with no callbacks.
        StartCoroutine(sslProcess.I.Layer.GetDialogAgent().NoticeDialog(Localization.Get("unitDItemBuyPopup7"),
        Localization.Get("common0"),
        null, null, SSL.eNpcPopupT.NpcPopup_Tina));
    }
                
    // 스토리 보기
    public void MsgClickOpening()
    {   
        sslProcess.I.Sound.Play_Sound(100);

        // The button stays disabled until MovieDeley re-enables it 0.5 seconds later through
        // Invoke, which blocks repeated taps in that window.
        btn_Opening.isEnabled = false;
        this.Invoke("MovieDeley",0.5f);

        StartCoroutine(MoviePopupStart());
    }
    
    // 스토리팝업띄워주고
    private IEnumerator MoviePopupStart()
    {
        // PlayMovie is passed as the callback that receives the new popup's id.
        yield return StartCoroutine(sslProcess.I.Layer.GetDialogAgent().Show(SSL.eDialogInst.MovieAndroidPopup, PlayMovie, true));        
    }

    // 스토리재생
    public void PlayMovie(Guid id)
    {
        // The background channel is paused and kept in soundBG, so MovieEnd can resume the same
        // channel when playback finishes.
        soundBG = sslProcess.I.Sound.GetSoundBGChannel();

        if (soundBG != null)
        {
            soundBG.Pause();
        }

        dialogMovie = sslProcess.I.Layer.GetDialogAgent().Find(id) as unitDMovieAndroidPopup;

        if (dialogMovie != null)
        {
            dialogMovie.PlayMovie(movieData, MovieEnd, true);
        }

        // The field is cleared right after playback starts; only soundBG outlives this call.
        dialogMovie = null;
    }

    // 재생완료 시 사운드
    public void MovieEnd()
    {
        // Does nothing if there was no background channel when playback started.
        if (soundBG != null)
            soundBG.Play();
    }

    public void MovieDeley()
    {
        btn_Opening.isEnabled = true;
    }
                
    // 스토리 보기
    public void MsgClickStroyOpening()
    {
        sslProcess.I.Sound.Play_Sound(100);

        StartCoroutine(MoviePopupStoryStart());
    }

    // 스토리팝업띄워주고
    private IEnumerator MoviePopupStoryStart()
    {
        yield return StartCoroutine(sslProcess.I.Layer.GetDialogAgent().Show(SSL.eDialogInst.MovieAndroidPopup, PlayStroyMovie, true));
    }

    // 스토리재생
    public void PlayStroyMovie(Guid id)
    {
        // Same steps as PlayMovie, but plays movieDataStory and resumes sound through
        // MovieEndStory.
        soundBG = sslProcess.I.Sound.GetSoundBGChannel();

        if (soundBG != null)
        {
            soundBG.Pause();
        }

        dialogMovie = sslProcess.I.Layer.GetDialogAgent().Find(id) as unitDMovieAndroidPopup;

        if (dialogMovie != null)
        {
            dialogMovie.PlayMovie(movieDataStory, MovieEndStory, true);
        }

        dialogMovie = null;
    }

    // 재생완료 시 사운드
    public void MovieEndStory()
    {
        if (soundBG != null)
            soundBG.Play();
    }

    public void MsgClickMaker()
    {
        sslProcess.I.Sound.Play_Sound(100);
    }

    // 등급판정방식(미사용)
    public void OnClickGradeInfo()
    {
    }

    // 이용약관
    public void OnClickTermsofuse()
    {
        Application.OpenURL("http://www.terms-portal.example/convention/");
    }

    // 쿠폰 이력
    public void OnClickCodeissued()
    {
        StartCoroutine(sslProcess.I.Layer.GetDialogAgent().Show(SSL.eDialogInst.GCConnect, null, true));
    }

    // 구매 이력
    public void OnClickPurchasehistory()
    {
        StartCoroutine(sslProcess.I.Layer.GetDialogAgent().Show(SSL.eDialogInst.Purchasehistory, null, true));
    }

    // 문의하기
    public void OnClickContactus()
    {
        if (!string.IsNullOrEmpty(Dorvaria.Japan.DB_App.I.CSURL) &&
            !Dorvaria.Japan.DB_App.I.CSURL.Equals("null"))
        {
            // Opens CSURL in the agent's web view with the CS webview type, but only when the URL
            // is set and is not the text null. Nothing happens if no web view is returned.
            unitDWebView web = sslProcess.I.Layer.GetDialogAgent().GetWeb();
            if (web != null)
            {
                web.Appear(Dorvaria.Japan.DB_App.I.CSURL, true, null, SSL.eWebviewType.CS);
            }
        }
    }

    // FAQ
    public void OnClickFAQ()
    {
        if (!string.IsNullOrEmpty(Dorvaria.Japan.DB_App.I.FAQURL) &&
            !Dorvaria.Japan.DB_App.I.FAQURL.Equals("null"))
        {
            unitDWebView web = sslProcess.I.Layer.GetDialogAgent().GetWeb();
            if (web != null)
            {
                // The FAQ uses the same CS webview type as the contact page.
                web.Appear(Dorvaria.Japan.DB_App.I.FAQURL, true, null, SSL.eWebviewType.CS);
            }
        }
    }
    #endregion
}
