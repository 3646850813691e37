/*
 * Shows one banner from a BannerInfos record and turns a click on it into an action. SetBannerItem
 * stores the caller object, a message name and the record, then loads the image from a URL or from
 * an asset bundle and sizes the texture and its collider. MsgClickBanner later reads the stored
 * record's CommandType to do one of several things: give input back, send the message to the
 * caller, open a raid list, or open the guerrilla dungeon lobby. FixedUpdate hides the
 * render-queue effects while the linked scroll list is dragging or moving.
 */
using System.Collections;
using UnityEngine;

using Dorvaria;
using Dorvaria.Japan;

using SSL;
using Table;
using static Table.Enumerations;

public class ctrlBannerItem : sslControlUnit
{
    [SerializeField]
    public UITexture banner;
    [SerializeField]
    public UIDragScrollView dragScrollView;

    /// <summary>
    /// Target of SendMessage together with _func; every use checks both, so a banner without a
    /// caller just skips the callback branches.
    /// </summary>
    [HideInInspector]
    private GameObject _caller;
    /// <summary>
    /// Kept from SetBannerItem and read by MsgClickBanner, so a click relies on SetBannerItem
    /// having run with a non-null record.
    /// </summary>
    [HideInInspector]
    private Table.BannerInfos.Record _data;
    [HideInInspector]
    private string _func = string.Empty;

    // fxRendderQueue를 사용하는 컨트롤 리스트
    public ctrlRenderQueuePack fxRenderQueue;
    // Drag 상태를 알기 위한 스크롤 리스트
    public UIScrollList scrollList;

    public ctrlBannerItem()
    {
    }

    public override IEnumerator Restore(System.Action SetFunction = null)
    {
        yield return StartCoroutine(base.Restore(SetFunction));
    }

    public override IEnumerator Release()
    {
        yield return StartCoroutine(base.Release());
    }

    public IEnumerator SetBannerItem(GameObject caller, string func, BannerInfos.Record data)
    {
        // A null record loads nothing and leaves the previous caller, message and record in place.
        if (data == null)
            yield break;

        _caller = caller;
        _func = func;
        _data = data;

        Material mat = null;

        // Banner URL Img 다운로드 또는 uniBill Banner[uniBanner_#_# 리소스 호출]
        if (data.Image.StartsWith("http") || data.Image.StartsWith("ftp"))
        {
            // Remote images get a new material with this shader, which NetworkManager.SetMaterial
            // fills from the URL; since the material is created here, the sizing step below always
            // runs on this path.
            mat = new Material(Shader.Find("Unlit/Transparent Colored"));
            yield return StartCoroutine(NetworkManager.I.SetMaterial(banner.gameObject, mat, data.Image));
        }
        else
        {
            // Any other value names a material in the Tex2DBanner bundle, which must be loaded
            // before GetBundleAsset can return it.
            yield return StartCoroutine(LoadBundle(ePathT.Tex2DBanner, data.Image));
            mat = GetBundleAsset<Material>(ePathT.Tex2DBanner, data.Image);
        }

        if (mat != null)
        {
            banner.material = mat;
            banner.mainTexture = mat.mainTexture;
            banner.height = data.ImgHeight;
            banner.width = data.ImgWidth;

            // The collider takes the banner's new local size so the clickable area matches the
            // image size from the record.
            BoxCollider collider = banner.gameObject.GetComponent<BoxCollider>();
            collider.size = banner.localSize;
        }

        yield return null;
    }

    public void MsgClickBanner()
    {
        sslProcess.I.Sound.Play_Sound(100);

        // "Nothing" and "CallSummon" only give input back; a CommandType that matches none of the
        // branches below sends the whole record to the caller's message.
        if (_data.CommandType.Equals("Nothing") || _data.CommandType.Equals("CallSummon"))
            sslProcess.I.GetInput.SetClickAllowAll();

        else if (_data.CommandType.Equals("Friends"))
        {
            if (_caller != null && !string.IsNullOrEmpty(_func))
            {
                SearchType type = SearchType.None;
                // Value01 picks the friend search type; any other value sends SearchType.None.
                if (_data.Value01.Equals("Game"))
                    type = SearchType.Game;

                else if (_data.Value01.Equals("Kakao"))
                    type = SearchType.Kakao;

                else if (_data.Value01.Equals("Facebook"))
                    type = SearchType.Facebook;

                _caller.SendMessage(_func, type);
            }
        }
        else if (_data.CommandType.Equals("social"))  // socialRaid
        {
            ClickGotoRaidBattleList(RaidType.Social);
        }
        else if (_data.CommandType.Equals("outpost1") || _data.CommandType.Equals("outpost2") || _data.CommandType.Equals("outpost3")) // outpostRaid:1도시, 2관문I, 3관문Ⅱ
        {
            ClickGotoRaidBattleList(RaidType.Outpost);
        }
        else if (_data.CommandType.StartsWith("outpost", System.StringComparison.OrdinalIgnoreCase)) // outpostRaid
        {
            // Any other CommandType beginning with "outpost" in any letter case also opens the
            // outpost list, so only the exact outpost1 to outpost3 check above is case-sensitive.
            ClickGotoRaidBattleList(RaidType.Outpost);
        }
        else if (_data.CommandType.Equals("GuerillaDungeon"))
        {
            ClickGotoGuerrillaDungeon();
        }              
        else if (_caller != null && !string.IsNullOrEmpty(_func))
            _caller.SendMessage(_func, _data);
    }

    #region ctrlRenderQueuePack 제어, fxQueuePack 및 UIScrollView를 상속받은 UIScrollList 전용

    /// <summary>
    /// Runs every physics step but only ever passes false, so effects hidden during a drag stay
    /// hidden until FXRenderQueueSwitch(true) is called.
    /// </summary>
    void FixedUpdate()
    {
        if (fxRenderQueue == null || scrollList == null)
            return;

        if (scrollList.isDragging || scrollList.isMoving)
            FXRenderQueueSwitch(false);
    }

    public void FXRenderQueueSwitch(bool _switch)
    {
        if (fxRenderQueue == null)
            return;

        for (int i = 0, max = fxRenderQueue.RenderQueue.Length; i < max; i++)
            fxRenderQueue.RenderQueue[i].gameObject.SetActive(_switch);
    }

    #endregion

    #region UnityD의 Anchor 지원 종료에 따른 Ctrl 처리

    /// <summary>
    /// Sets which raid list the BattleList layer should open, then requests two raid lists in
    /// sequence; the second request starts only after the first succeeds.
    /// </summary>
    private void ClickGotoRaidBattleList(RaidType _raidType)
    {
        switch (_raidType)
        {   //(Social, Outpost)_isPopRaidBattleList --> 0:로비, 1:소셜인전, 2:소셜대전, 3:거점인전, 4:거점대전 
            case RaidType.Social:
                sslProcess.I.dataLocal.isPopRaidBattleList = 2;
                break;
            case RaidType.Outpost:
                sslProcess.I.dataLocal.isPopRaidBattleList = 4;
                break;
        }

        // 우선 레이드 목록을 체크하고 비어있으면 정해진 이동 위치로 이동시킨다
        RM.GetRaidList(3, "social", 0, 10).RequestSuccess((RM_Base rm) =>
        {
            RM.GetRaidList(1, "social", 0, 10).RequestSuccess((RM_Base rm1) =>
            {
                // When both raid collections are empty, the caller's message is sent with no
                // argument and event-key input is re-enabled instead of changing layer.
                if (DB_CreatedSocialRaid.I.Count == 0 && DB_OpenedSocialRaid.I.Count == 0)
                {
                    if (_caller != null && !string.IsNullOrEmpty(_func))
                    {
                        _caller.SendMessage(_func);
                        sslProcess.I.GetInput.SetClickAllow(true, sslInputManager.KEY_EVENT);
                    }
                }
                else
                {
                    sslProcess.I.Layer.Change(eLayOutInst.BattleList);
                }
            }, true);
        }, true);
    }

    public void ClickGotoGuerrillaDungeon()
    {
        // Outside the event's running time, a notice dialog is shown whose close button re-enables
        // all input, and no event list is requested.
        if (!DB_GuerillaDungeon.I.IsRunningTime())
        {
            StartCoroutine(sslProcess.I.Layer.GetDialogAgent().NoticeDialog(Localization.Get("ctrlGuerrillaBanner000")
                                                                          , Localization.Get("common0")    //제목: 알림
                                                                          , sslProcess.I.GetInput.SetClickAllowAll
                                                                          , Localization.Get("common8")    //버튼: 닫기
                                                                          , eNpcPopupT.NpcPopup_Khali));

            return;
        }

        RM.GetEventList("GuerillaDungeon").RequestSuccess((RM_Base rm) =>
        {
            sslProcess.I.Layer.Change(eLayOutInst.GuerillaLobby);
        }, true);
    }

    public void ClickGotoWorldMap()
    {
        sslProcess.I.Layer.Change(eLayOutInst.Adventure);
    }

    public void ClickAllow()
    {
        sslProcess.I.GetInput.SetClickAllow(true, sslInputManager.KEY_EVENT);
    }

    #endregion
}
