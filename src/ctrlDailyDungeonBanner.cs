/*
 * At Restore, works out whether today's daily dungeon entry is open and sets the control up to
 * match. It maps the server weekday to WorldOpen and requires an active weekday dungeon event. It
 * then finds the "Daily" lobby banner that targets that event's landmark and looks for a world 41
 * landmark open today, on all days, or to admins. In the adventure layout it shows the landmark
 * sprite; in the main layout it downloads the banner image and adds an effect. Any failed step
 * logs the failure and closes the control, and MsgClick enters the dungeon only when open.
 */
using SSL;
using UnityEngine;
using Table;
using System.Collections;
using Mosframe;
using Dorvaria.Japan;
using System.Collections.Generic;
using WorldOpen = Table.Enumerations.WorldOpen;

public class ctrlDailyDungeonBanner : sslControlUnit
{
    public UITexture                 texBanner  = null;
    public UISprite                  sprLandMark      = null;
    public UISprite                  Icon = null;
    public UIWidget displayTop = null;

    public GameObject layerBanner = null;
    public GameObject layerLandMark = null;

    public GameObject           matineeOutPostBannerRoot;
    public string  matineeOutPostBannerName = string.Empty;

    /// <summary>
    /// Set only by SetOpen and SetClosed; it decides what MsgClick does.
    /// </summary>
    private bool isOpen = false;

    /// <summary>
    /// Effect instances created by SetEffect, destroyed in Release.
    /// </summary>
    private List<GameObject> InstObjs    = new List<GameObject>();

    public override IEnumerator Restore(System.Action SetFunction = null)
    {
        WorldOpen worldTarget = WorldOpen.None;
        switch (DB_Result.I.ServerTime.DayOfWeek)
        {
            case System.DayOfWeek.Sunday:
                worldTarget = WorldOpen.Sunday;
                break;
            case System.DayOfWeek.Monday:
                worldTarget = WorldOpen.Monday;
                break;
            case System.DayOfWeek.Tuesday:
                worldTarget = WorldOpen.Tuesday;
                break;
            case System.DayOfWeek.Wednesday:
                worldTarget = WorldOpen.Wednesday;
                break;
            case System.DayOfWeek.Thursday:
                worldTarget = WorldOpen.Thursday;
                break;
            case System.DayOfWeek.Friday:
                worldTarget = WorldOpen.Friday;
                break;
            case System.DayOfWeek.Saturday:
                worldTarget = WorldOpen.Saturday;
                break;
        }

        // None stays only for a weekday outside the seven cases, and that closes the control.
        if (worldTarget == WorldOpen.None)
        {
            xDebug.Log(xUnityTag.FontColor("[요일 변환 실패:" + DB_Result.I.ServerTime.DayOfWeek + "]", "#ff0000ff"));
            SetClosed();
            yield break;
        }

        DB_WeekDailyDungeon.Row Event = null;
        // Reads the active weekday dungeon event; with none, the banner is closed.
        while (Event == null)
        {
            Event = DB_WeekDailyDungeon.I.GetActiveEvent<DB_WeekDailyDungeon.Row>();
            if (Event == null) {
                xDebug.Log(xUnityTag.FontColor("[요일던전 이벤트가 없음:" + worldTarget + "]", "#ff0000ff"));
                SetClosed();
                yield break;
            }
        }

        List<DB_LobbyBanner.Row> Banners = DB_LobbyBanner.I.GetActiveEvents<DB_LobbyBanner.Row>();
        if (Banners ==  null)
        {
            xDebug.Log(xUnityTag.FontColor("[요일던전 베너가 없음", "#ff0000ff"));
            SetClosed();
            yield break;
        }

        DB_LobbyBanner.Row WeekDailyBanner = null;
        foreach (DB_LobbyBanner.Row item in Banners)
        {
            // The first banner meeting all three conditions is used; TargetValue is converted to
            // an integer and compared with the event's LandMarkID.
            if (item.ViewType == "Daily" && item.Attribute.TargetType == "DailyDungeon" && xConvert.ToInt32(item.Attribute.TargetValue) == Event.LandMarkID)
            {
                WeekDailyBanner = item;
                break;
            }
        }

        if (WeekDailyBanner == null)
        {
            xDebug.Log(xUnityTag.FontColor("[요일던전 베너를 찾을 수 없음:" + worldTarget + "]", "#ff0000ff"));
            SetClosed();
            yield break;
        }

        List<CT_LandmarkInfos.Row> LandMarkInfos = CT_LandmarkInfos.I.Finds<CT_LandmarkInfos.Row>("WorldID", 41);
        if (LandMarkInfos == null)
        {
            xDebug.Log(xUnityTag.FontColor("[요일던전 랜드마크 정보 읽기 실패:" + 41 + "]", "#ff0000ff"));
            SetClosed();
            yield break;
        }

        foreach (CT_LandmarkInfos.Row landMark in LandMarkInfos)
        {
            // The first landmark matching today, Allday or Admin decides the outcome.
            if (worldTarget == landMark.WorldOpen || landMark.WorldOpen == WorldOpen.Allday || landMark.WorldOpen == WorldOpen.Admin)
            {
                // In layouts other than Adventure and Main nothing is loaded, but the control
                // still opens.
                if (sslProcess.I.Layer.GetLayoutType() == eLayOutInst.Adventure) {
                    layerBanner.SetActive(false);
                    layerLandMark.gameObject.SetActive(true);

                    yield return StartCoroutine(LoadBundle(ePathT.Atlas, landMark.Atlas));

                    UIAtlas atlas = GetBundleAsset<UIAtlas>(ePathT.Atlas, landMark.Atlas);
                    if (atlas != null) {
                        sprLandMark.atlas = atlas;
                        sprLandMark.spriteName = landMark.LandmarkImage01;
                        sprLandMark.MakePixelPerfect();
                    }
                }
                else if (sslProcess.I.Layer.GetLayoutType() == eLayOutInst.Main) {
                    layerLandMark.gameObject.SetActive(false);
                    layerBanner.SetActive(true);
                    
                    // A new material receives the downloaded texture; mainTexture is copied only
                    // after the download coroutine has finished.
                    texBanner.material = new Material(Shader.Find("Unlit/Transparent Colored"));
                    yield return StartCoroutine(NetworkManager.I.SetMaterial(texBanner.gameObject, texBanner.material, WeekDailyBanner.URL));
                    texBanner.mainTexture = texBanner.material.mainTexture;
                    
                    yield return StartCoroutine(SetEffect());
                }

                SetOpen();
                yield break;
            }
        }

        // Reached only when no landmark in the list matched.
        SetClosed();

        yield return StartCoroutine(base.Restore(SetFunction));
    }

    public override IEnumerator Release()
    {
        if (InstObjs.Count > 0)
        {
            for (int i = 0; i < InstObjs.Count; i++)
            {
                // Passing true also permits destroying assets, not only scene objects.
                DestroyImmediate(InstObjs[i], true);
            }

            InstObjs.Clear();
            InstObjs = null;
        }

        sprLandMark = null;

        yield return StartCoroutine(base.Release());
    }

    private void SetClosed()
    {
        // Both states clear the icon; they differ only in isOpen and whether the control is
        // enabled.
        Icon.spriteName = string.Empty;
        isOpen = false;

        ControlDisable();
    }

    private void SetOpen()
    {
        Icon.spriteName = string.Empty;
        isOpen = true;

        ControlEnable();
    }

    private IEnumerator SetEffect()
    {
        // Both a root and a bundle name are required; otherwise no effect is added.
        if (matineeOutPostBannerRoot != null && !string.IsNullOrEmpty(matineeOutPostBannerName))
        {
            yield return StartCoroutine(LoadBundle(ePathT.Matinee, matineeOutPostBannerName));

            GameObject matineeOB = GetBundleAsset<GameObject>(ePathT.Matinee, matineeOutPostBannerName);
            if (matineeOB != null)
            {
                GameObject InstOPBanner = NGUITools.AddChild(matineeOutPostBannerRoot, matineeOB);
                if (InstOPBanner != null)
                {
                    InstObjs.Add(InstOPBanner);

                    ctrlRenderQueuePack packRQ = InstOPBanner.GetComponent<ctrlRenderQueuePack>();
                    if (packRQ != null)
                    {
                        // The effect's render queue pack is given displayTop through SetWidget.
                        packRQ.SetWidget(displayTop);
                    }
                }
            }
        }
    }

    public void MsgClick()
    {
		sslProcess.I.Sound.Play_Sound(111);
        if (isOpen)
        {
            // The return-stage data is cleared before switching to the DailyDungeon layout.
            sslProcess.I.dataLocal.IsReturnStage = false;
            sslProcess.I.dataLocal.ReturnStage = eLayOutInst.None;
            sslProcess.I.Layer.Change(eLayOutInst.DailyDungeon, false);
        }
        else
        {
            // When closed, a notice is shown instead, and ClickAllow is passed as its callback to
            // re-enable click input for KEY_EVENT.
            StartCoroutine(sslProcess.I.Layer.GetDialogAgent().NoticeDialog(Localization.Get("unitDQuestPopup3"), Localization.Get("common0"), ClickAllow, Localization.Get("common8"), eNpcPopupT.NpcPopup_Khali));
        }
    }

    public void ClickAllow()
    {
        sslProcess.I.GetInput.SetClickAllow(true, sslInputManager.KEY_EVENT);
    }
}
