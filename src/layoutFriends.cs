/*
 * Drives a friends screen with three tabs: the friend list, incoming friend requests, and search
 * results. Initialize shows the coin and main-menu dialogs in a disabled state, then
 * InitializeSync loads the background, builds a fixed pool of row objects, fetches friend, helper
 * and user data, trims old friend messages and opens the List tab. SetState picks which tab
 * buttons and layers show, then UpdateList binds pooled rows to DB_Friend, DB_FriendMessage
 * request data or DicSearchFriend. Rows with no entry are moved under gridHideItem. Server calls
 * are chained through RequestSuccess callbacks, and coroutines poll local flags that those
 * callbacks clear.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SSL;
using Table;
using Dorvaria.Japan;
using Mosframe;

public class layoutFriends : sslLayoutUnit
{
    /// <summary>
    /// None has no case in SetState, so passing it only changes _tab and leaves the screen as it
    /// was.
    /// </summary>
    public enum TabType
    {
        None,
        List,
        Add,
        Search,
    }

    /// <summary>
    /// Resource prefab name that InitializeAsync instantiates once for each non-daily banner under
    /// rootBanner.
    /// </summary>
    [SerializeField]
    private string prefBannerName = string.Empty;

    // 레이아웃
    [SerializeField]
    private GameObject rootBanner;
    [SerializeField]
    private UIScrollItemView scrollView;
    /// <summary>
    /// Parent of the rows that are bound to data; UpdateFirst and UpdateCurrent move rows between
    /// this grid and gridHideItem.
    /// </summary>
    [SerializeField]
    private UIGridItem gridItem;
    /// <summary>
    /// Parking parent for pooled rows that have no entry to show, so they leave the visible grid
    /// without being destroyed.
    /// </summary>
    [SerializeField]
    private GameObject gridHideItem;
    /// <summary>
    /// ReAxis is called after each rebuild of the scroll items.
    /// </summary>
    [SerializeField]
    private UICenterOnItem axisItem;
    [SerializeField]
    private GameObject layerCount;
    [SerializeField]
    private GameObject layerNpc;

    /// <summary>
    /// Bundle asset name under the Tex2DBack path; an empty name skips the background load.
    /// </summary>
    public string texBackgroundName = string.Empty;

    public GameObject pannel_FriendList = null;
    public GameObject grid_FriendList = null;
    public GameObject prefFriends_Item = null;
    /// <summary>
    /// SetState reads indices 0 to 5, so the array needs at least six entries.
    /// </summary>
    public GameObject[] tab = null;
    public GameObject layerSearch = null;
    public GameObject inputSearchNicName = null;
    public UILabel lblFriendList = null;
    public UILabel text_default = null;

    public UITexture texBackground = null;
    /// <summary>
    /// Time.time before which NetSend_FriendRandom ignores calls; each accepted call sets it one
    /// second ahead.
    /// </summary>
    private float ClickDelayTerm = 0f;

    /// <summary>
    /// Read by UpdateList, UpdateFirst and UpdateCurrent to choose the data source that the rows
    /// show.
    /// </summary>
    [HideInInspector]
    public TabType _tab = TabType.List;

    public int friendMaxCount = 30;
    /// <summary>
    /// Number of recommendation requests made during the current random search; MakeSearchList
    /// resets it to 0.
    /// </summary>
    private int searchCount = 0;
    /// <summary>
    /// Label of the UIInput on inputSearchNicName, set at the end of InitializeSync; MsgSearchOk2
    /// reads it.
    /// </summary>
    private UILabel inputLabel = null;

    /// <summary>
    /// Row pool of scrollView.ItemCreateCount objects, created once and reused by every tab.
    /// </summary>
    private List<GameObject> InstSummeryLists = new List<GameObject>();
    private List<GameObject> InstBannerLists = new List<GameObject>();
    /// <summary>
    /// Search results keyed by a long id: a single FriendGID entry after a nickname search, or the
    /// whole map from DB_SearchFriend after a random search.
    /// </summary>
    private Dictionary<long, FriendCommonData> DicSearchFriend = new Dictionary<long, FriendCommonData>();
    /// <summary>
    /// Only the first opening of the Add tab fetches user data for the request senders.
    /// </summary>
    public bool bFirstAddTab = true;
    /// <summary>
    /// Tab objects that SetSelectedTab switches back on after hiding every entry in tab.
    /// </summary>
    private List<GameObject> ActiveTabList = new List<GameObject>();

    /// <summary>
    /// Both dialogs are found in Initialize; LayoutEnable and Shutdown call them without null
    /// checks, so they depend on Initialize having set them.
    /// </summary>
    protected unitDMainMenu dialogMainMenu = null;
    protected unitDCoinCollection dialogCoin = null;

    protected override void Awake()
    {
        base.Awake();

        if ((pannel_FriendList != null) && (grid_FriendList != null) && (prefFriends_Item != null) && (layerSearch != null)
         && (inputSearchNicName != null) && (lblFriendList != null) && (text_default != null))
        {
        }
    }

    /// <summary>
    /// Runs the base setup first, then creates the coin and main-menu dialogs one after the other,
    /// disabled until LayoutEnable, and finally runs InitializeSync.
    /// </summary>
    public override IEnumerator Initialize()
    {
        yield return StartCoroutine(base.Initialize());

        //------------------------------------------------------------------------
        // 대화상자 팝업 인터페이스
        //------------------------------------------------------------------------
        // 코인 보유 대화상자 [S]

        yield return StartCoroutine(sslProcess.I.Layer.GetDialogAgent().Show(eDialogInst.CoinCollection, (createGuid) =>
        {
            // Find looks the dialog up by the guid Show created; a result of another type casts to
            // null and the disable step is skipped.
            this.dialogCoin = sslProcess.I.Layer.GetDialogAgent().Find(createGuid) as unitDCoinCollection;
            if (this.dialogCoin != null)
            {
                this.dialogCoin.DialogDisable();
            }
        }));

        // 메인 메뉴 대화상자 [S]
        yield return StartCoroutine(sslProcess.I.Layer.GetDialogAgent().Show(eDialogInst.MainMenu, (createGuid) =>
        {
            this.dialogMainMenu = sslProcess.I.Layer.GetDialogAgent().Find(createGuid) as unitDMainMenu;
            if (this.dialogMainMenu != null)
            {
                this.dialogMainMenu.DialogDisable();
            }
        }));

        //------------------------------------------------------------------------


        yield return StartCoroutine(InitializeSync());
    }

    /// <summary>
    /// Hides both dialogs, then releases and destroys every banner, then every pooled row, then
    /// releases the NPC layer, and runs base.Shutdown last. Each Release is awaited before
    /// DestroyImmediate removes its object.
    /// </summary>
    public override IEnumerator Shutdown()
    {
        this.dialogMainMenu.Hide();
        this.dialogCoin.Hide();

        // BANNER
        for (int i = 0; i < this.InstBannerLists.Count; i++)
        {
            ctrlBannerItem bannerItem = this.InstBannerLists[i].GetComponent<ctrlBannerItem>();

            if (bannerItem != null)
                yield return StartCoroutine(bannerItem.Release());

            GameObject.DestroyImmediate(this.InstBannerLists[i], true);
        }

        this.InstBannerLists.Clear();

        for (int i = 0; i < this.InstSummeryLists.Count; i++)
        {
            ctrlFriends_Item friendItem = this.InstSummeryLists[i].GetComponent<ctrlFriends_Item>();

            if (friendItem != null)
            {
                friendItem.ControlEnable();
                yield return StartCoroutine(friendItem.Release());
            }

            GameObject.DestroyImmediate(this.InstSummeryLists[i], true);
        }

        // The prefab reference is cleared, so InitializeSync could not rebuild the row pool
        // without it being assigned again.
        this.prefFriends_Item = null;

        ctrlLayerNpc scriptNpc = this.layerNpc.GetComponent<ctrlLayerNpc>();
        if (scriptNpc != null)
        {
            layerNpc.SetActive(true);
            yield return StartCoroutine(scriptNpc.Release());
        }

        yield return StartCoroutine(base.Shutdown());
    }

    /// <summary>
    /// Starts the lobby background sound and re-enables the two dialogs that Initialize left
    /// disabled.
    /// </summary>
    public override void LayoutEnable()
    {
        sslProcess.I.Sound.Play_SoundBG(eBackSound.Lobby,null);

        this.dialogMainMenu.DialogEnable();
        this.dialogCoin.DialogEnable();
        base.LayoutEnable();
    }

    /// <summary>
    /// The null checks let this run even when Initialize has not set the dialogs.
    /// </summary>
    public override void LayoutDisable()
    {
        if (this.dialogMainMenu != null)
            this.dialogMainMenu.DialogDisable();


        if (this.dialogCoin != null)
            this.dialogCoin.DialogDisable();

        base.LayoutDisable();
    }

    /// <summary>
    /// Order matters here: rows must exist before the first SetState, and friend messages are
    /// fetched only after the friend and user requests finish, so UpdateList sees current data.
    /// </summary>
    private IEnumerator InitializeSync()
    {
        if (this.texBackground != null && !string.IsNullOrEmpty(this.texBackgroundName))
        {
            // The bundle load is awaited so that GetBundleAsset can find the material.
            yield return StartCoroutine(this.LoadBundle(ePathT.Tex2DBack, this.texBackgroundName, true));

            Material matBackground = this.GetBundleAsset<Material>(ePathT.Tex2DBack, this.texBackgroundName, true);

            if (matBackground != null && this.texBackground != null)
            {
                this.texBackground.material = matBackground;
                // The material's texture is copied onto the UITexture as well.
                this.texBackground.mainTexture = matBackground.mainTexture;
            }
        }

        // Creates one row per ItemCreateCount, naming it "FriendItem n" and giving it ItemIndex n,
        // which matches its position in InstSummeryLists.
        for (int createIndex = 0; createIndex < scrollView.ItemCreateCount; createIndex++)
        {
            GameObject objFriend_Item = NGUITools.AddChild(gridItem.gameObject, prefFriends_Item);
            objFriend_Item.gameObject.name = string.Format("FriendItem {0}", createIndex);
            this.InstSummeryLists.Add(objFriend_Item);

            var scriptIndex = objFriend_Item.GetComponentInChildren<UIDragScrollItemView>();
            if (scriptIndex != null)
            {
                scriptIndex.ItemIndex = createIndex;
            }
        }

        scrollView.gameObject.SetActive(true);
        // The scroll range is never smaller than the pool: with a pool of 8 rows, 20 friends give
        // ItemMax 20 and 3 friends give 8.
        scrollView.ItemMax = Mathf.Max(scrollView.ItemCreateCount, DB_Friend.I.GetFriendCommonData().Values.Count);
        scrollView.BuildItem();
        axisItem.ReAxis();

        // Cleared only inside the success callbacks below; the loop after the chain checks it once
        // per frame.
        bool Requesting = true;
        List<long> FriendListMID = new List<long>();
        // The chain runs friend list, then helper list, then collects each MID now in DB_Friend
        // and requests those users' data.
        RM.GetFriendList().RequestSuccess((RM_Base rm) =>
        {
            RM.GetHelperList().RequestSuccess((rm1) =>
            {
                foreach(var item in DB_Friend.I)
                {
                    FriendListMID.Add((long)((DB_BaseFriend.Row)item.Value).MID);
                }

                // With no friends, GetUsers is skipped and the wait ends right away.
                if (FriendListMID.Count > 0)
                {
                    RM.GetUsers(FriendListMID.ToArray()).RequestSuccess((rm2) =>
                    {
                        Requesting = false;
                    });
                }
                else
                {
                    Requesting = false;
                } 
            });
        });

        while(Requesting)
        {
            yield return new WaitForEndOfFrame();
        }

        yield return StartCoroutine(GetFriendAccept());
       

        SetState(TabType.List);

        // Caches the search label that MsgSearchOk2 validates.
        if(inputSearchNicName != null)
        {
            UIInput input = inputSearchNicName.GetComponent<UIInput>();
            if (input != null)
                inputLabel = input.label;
        }

        yield return null;
    }

    /// <summary>
    /// Builds a banner row for each active DB_FriendBanner event whose ViewType is not "Daily".
    /// Each banner gets this object and "MsgClickBanner" as its click target, so clicks come back
    /// to MsgClickBanner.
    /// </summary>
    private IEnumerator InitializeAsync()
    {   // Async
        // BANNER
        List<DB_FriendBanner.Row> Banners = DB_FriendBanner.I.GetActiveEvents<DB_FriendBanner.Row>();
        if (Banners == null) yield break;

        foreach(var Banner in  Banners)
        {
            if(Banner.ViewType != "Daily")
            {
                BannerInfos.Record info = new BannerInfos.Record();
                info.BannerID = Banner.Idx;
                info.Location = Enumerations.Location.Lobby;
                info.ViewType = Banner.ViewType;
                info.CommandType = "Friends";
                info.Value01 = Banner.Attribute.FriendType;
                info.Value02 = string.Empty;
                info.Value03 = string.Empty;
                info.Image = Banner.URL;
                info.OrderNum = 0;
                info.IsUsed = true;

                // A width of 0 falls back to 806 and a height of 0 falls back to 142.
                info.ImgWidth = Banner.Attribute.Width != 0 ? Banner.Attribute.Width.Value : 806;
                info.ImgHeight = Banner.Attribute.Height != 0 ? Banner.Attribute.Height.Value : 142;

                GameObject prefBannerItem = sslProcess.I.Resources.GetResPrefabControl(this.prefBannerName);

                if (prefBannerItem != null)
                {
                    GameObject bannerObj = NGUITools.AddChild(this.rootBanner, prefBannerItem);

                    if (bannerObj != null)
                    {
                        InstBannerLists.Add(bannerObj);
                        ctrlBannerItem bannerItem = bannerObj.GetComponent<ctrlBannerItem>();

                        if (bannerItem != null)
                        {
                            // Banners start disabled; BannerVisible is what enables them.
                            bannerItem.ControlDisable();
                            yield return StartCoroutine(bannerItem.SetBannerItem(gameObject, "MsgClickBanner", info));
                        }
                    }

                }
            }
        }

        // Once every banner is added, the grid is laid out again and the scroll view is reset.
        UIGrid grid = this.rootBanner.GetComponent<UIGrid>();
        if (grid != null)
            grid.Reposition();

        // The scroll view is looked up on rootBanner's parent, so rootBanner is expected to be its
        // direct child.
        UIScrollView scrollView = this.rootBanner.transform.parent.GetComponent<UIScrollView>();
        if (scrollView != null)
            scrollView.ResetPosition();

        yield return null;
    }

    /// <summary>
    /// First stores the server's friend-message count in DB_FriendMessage.MsgCount, then loads
    /// message pages of 50 starting at index 0. The exit check follows the first request, so index
    /// is already 50 and exactly one page is fetched, even when MsgCount is 0.
    /// </summary>
    IEnumerator GetFriendAccept()
    {
        int index = 0;
        bool wait = true;
        RM.GetMessageCount("friend", 0).RequestSuccess((RM_Base rm) =>
        {
            var getMessage = (RM_GetMessage)rm;
            DB_FriendMessage.I.MsgCount = (int)getMessage.MsgCount;
            wait = false;
        });

        while(wait)
        {
            yield return new WaitForFixedUpdate();
        }

        wait = true;
        while (true)
        {
            RM.GetMessageList("friend", index, 50).RequestSuccess((RM_Base rm) =>
            {
                index += 50;
                wait = false;
            });

            while(wait)
            {
                yield return new WaitForFixedUpdate();
            }

            wait = true;
            // Stops when index reaches MsgCount or 30; since each page adds 50, the 30 limit is
            // met after the first page.
            if (index >= DB_FriendMessage.I.MsgCount || index >= 30) break;
        }

        yield return StartCoroutine(CheckFriendAccept());
    }

    /// <summary>
    /// Does nothing when there are at most 30 messages. Otherwise it loads the remaining pages,
    /// sorts the messages by Idx from high to low, and deletes every message after the first 30.
    /// The deletions run one at a time, each waiting for its success callback.
    /// </summary>
    IEnumerator CheckFriendAccept()
    {
        if (DB_FriendMessage.I.MsgCount <= 30)
        {
            yield return null;
            yield break;
        }

        // Starts where GetFriendAccept stopped. With MsgCount 120, requests go out at 30 and 80,
        // index becomes 130 and the loop ends.
        int index = 30;
        bool wait = true;
        while (true)
        {
            RM.GetMessageList("friend", index, 50).RequestSuccess((RM_Base rm) =>
            {
                index += 50;
                wait = false;
            });

            while (wait)
            {
                yield return new WaitForFixedUpdate();
            }

            wait = true;
            if (index >= DB_FriendMessage.I.MsgCount) break;
        }

        var List = new List<DB_FriendMessage.Row>();
        foreach (var item in DB_FriendMessage.I)
        {
            List.Add((DB_FriendMessage.Row)item.Value);
        }

        List.Sort((r1, r2) =>
        {
            // Sorts by descending Idx; equal values return -1 instead of 0.
            return r1.Idx < r2.Idx ? 1 : -1;
        });
        // Messages from position 30 on have the lowest Idx values, so the 30 highest Idx values
        // are kept.
        for (int i = 30; i < List.Count; i++)
        {
            wait = true;
            RM.DelMessage(List[i].Idx).RequestSuccess((rm) =>
            {
                wait = false;
            });

            while(wait)
            {
                yield return new WaitForFixedUpdate();
            }
        }
        yield break;
    }

    /// <summary>
    /// Calls GetComponent without a null check, so every banner object must carry ctrlBannerItem.
    /// Afterwards it repositions the grid and resets the parent scroll view, as InitializeAsync
    /// does.
    /// </summary>
    void BannerVisible(bool isVisible)
    {
        foreach (var bannerObj in this.InstBannerLists)
        {
            if (isVisible) bannerObj.GetComponent<ctrlBannerItem>().ControlEnable();
            else bannerObj.GetComponent<ctrlBannerItem>().ControlDisable();
        }

        UIGrid grid = this.rootBanner.GetComponent<UIGrid>();
        if (grid != null)
            grid.Reposition();

        UIScrollView scrollView = this.rootBanner.transform.parent.GetComponent<UIScrollView>();
        if (scrollView != null)
            scrollView.ResetPosition();
    }

    /// <summary>
    /// Each pooled row must carry ctrlFriends_Item.
    /// </summary>
    void ListVisible(bool isVisible)
    {
        foreach (var friendItem in this.InstSummeryLists)
        {
            if (isVisible) friendItem.GetComponent<ctrlFriends_Item>().ControlEnable();
            else friendItem.GetComponent<ctrlFriends_Item>().ControlDisable();
        }
    }

    /// <summary>
    /// Tab objects shown: List uses 0, 3 and 5; Add uses 1, 2 and 5; Search uses 1, 3 and 4. Each
    /// case appends to ActiveTabList, which MsgSelectedTab clears before calling here. Every case
    /// hides the banners, shows the rows and starts UpdateList(true) without waiting for it.
    /// </summary>
    public void SetState(TabType eState)
    {
        _tab = eState;

        switch (_tab)
        {
            case TabType.List:
                this.ActiveTabList.Add(tab[0]);
                this.ActiveTabList.Add(tab[3]);
                this.ActiveTabList.Add(tab[5]);
                SetSelectedTab();
                layerSearch.SetActive(false);
                BannerVisible(false);
                ListVisible(true);
                // The count label is shown only on the List tab, and layerSearch only on the
                // Search tab.
                layerCount.SetActive(true);
                StartCoroutine(UpdateList(true));
                break;
            case TabType.Add:
                this.ActiveTabList.Add(tab[1]);
                this.ActiveTabList.Add(tab[2]);
                this.ActiveTabList.Add(tab[5]);
                SetSelectedTab();
                layerSearch.SetActive(false);
                BannerVisible(false);
                ListVisible(true);
                layerCount.SetActive(false);
                StartCoroutine(UpdateList(true));
                break;
            case TabType.Search:
                this.ActiveTabList.Add(tab[1]);
                this.ActiveTabList.Add(tab[3]);
                this.ActiveTabList.Add(tab[4]);
                SetSelectedTab();
                layerSearch.SetActive(true);
                BannerVisible(false);
                ListVisible(true);
                layerCount.SetActive(false);
                StartCoroutine(UpdateList(true));
                break;
        }
    }

    /// <summary>
    /// Sets the empty-state text and the "count/max" label, then rebinds rows. first selects
    /// UpdateFirst, which binds by pool position, and otherwise UpdateCurrent, which binds by each
    /// row's current ItemIndex.
    /// </summary>
    public IEnumerator UpdateList(bool first = false)
    {
        int friendCount = 0;
        text_default.gameObject.SetActive(true);
        if (_tab == TabType.List)
        {
            friendCount = DB_Friend.I.Count;
            text_default.text = Localization.Get("layoutFriends0");
        }
        else if (_tab == TabType.Add)
        {
            // On the Add tab the count is MsgCount, the total friend-message count from
            // GetFriendAccept, not the number of request rows.
            friendCount = DB_FriendMessage.I.MsgCount;
            text_default.text = Localization.Get("layoutFriends1");
        }
        else if (_tab == TabType.Search)
        {
            // Search always counts as 1, so the default text stays hidden and the label reads 1
            // over the maximum.
            friendCount = 1;
            text_default.gameObject.SetActive(false);
        }

        if (friendCount > 0)
        {
            text_default.gameObject.SetActive(false);
        }
        else
        {
            text_default.gameObject.SetActive(true);
        }

        // With 12 friends and a MaxFriends of 50, this reads "12/50".
        lblFriendList.text = string.Format("{0}/{1}", friendCount, DB_App.I.MaxFriends);

        if (first) yield return StartCoroutine(UpdateFirst());
        else yield return StartCoroutine(UpdateCurrent());

        yield return null;
    }

    /// <summary>
    /// Binds row Number to the entry at position Number in the source's enumeration order. di
    /// counts positions during the scan. With 8 rows and 3 friends, rows 0 to 2 are bound and
    /// SettingCount becomes 3. Rows 3 to 7 are then moved to gridHideItem.
    /// </summary>
    IEnumerator UpdateFirst()
    {
        int SettingCount = 0;
        int ItemCount = 0;
        for (int Number = 0; Number < InstSummeryLists.Count; Number++)
        {
            GameObject itemObject = InstSummeryLists[Number];
            ctrlFriends_Item scriptItem = itemObject.GetComponent<ctrlFriends_Item>();
            var scriptIndex = itemObject.GetComponentInChildren<UIDragScrollItemView>();
            if (scriptIndex != null && scriptItem != null)
            {
                int di = 0;
                if (_tab == TabType.List || _tab == TabType.Search)
                {
                    if (_tab == TabType.List) ItemCount = DB_Friend.I.Count;
                    else ItemCount = DicSearchFriend.Count;

                    foreach (var item in (_tab == TabType.List ? DB_Friend.I.GetFriendCommonData().Values : DicSearchFriend.Values))
                    {
                        if (di == Number)
                        {
                            SSLUtil.AttachChild(gridItem.gameObject, itemObject);
                            SettingCount++;

                            scriptIndex.ItemIndex = di;
                            scriptItem.Init(this);
                            // Restore and the data setup are started and not awaited, so rows can
                            // finish filling after this coroutine moves on.
                            StartCoroutine(scriptItem.Restore());
                            StartCoroutine(scriptItem.FriendSetting(item));
                            break;
                        }

                        di++;
                    }
                }
                else if (_tab == TabType.Add)
                {
                    var RequestData = DB_FriendMessage.I.GetFriendRequestData();
                    ItemCount = RequestData.Count;
                    foreach (var item in RequestData.Values)
                    {
                        if (di == Number)
                        {
                            SSLUtil.AttachChild(gridItem.gameObject, itemObject);
                            SettingCount++;

                            scriptIndex.ItemIndex = di;
                            scriptItem.Init(this);
                            StartCoroutine(scriptItem.Restore());
                            StartCoroutine(scriptItem.RequestItemSetting(item));
                            break;
                        }

                        di++;
                    }
                }
            }
        }

        // Assumes the bound rows are the first SettingCount rows of the pool, which holds when
        // each row has both components.
        for (int Number = SettingCount; Number < InstSummeryLists.Count; Number++)
            SSLUtil.AttachChild(gridHideItem, InstSummeryLists[Number].gameObject);

        // The scroll view is rebuilt after the end of the frame, once the rows are reparented.
        yield return new WaitForEndOfFrame();
        scrollView.ItemMax = Mathf.Max(scrollView.ItemCreateCount, ItemCount);
        scrollView.ResetBuildItem();
        axisItem.ReAxis();

        yield return null;
    }

    /// <summary>
    /// Unlike UpdateFirst, this matches entries by the ItemIndex each row holds, so rows keep
    /// showing the entries they were scrolled to. Rows whose index has no entry, such as index 5
    /// when only 4 friends remain, are not added to matchedItems and are hidden after the rebuild.
    /// </summary>
    IEnumerator UpdateCurrent()
    {
        int Count = 0;
        List<GameObject> matchedItems = new List<GameObject>();
        int ItemCount = 0;
        for (int Number = 0; Number < InstSummeryLists.Count; Number++)
        {
            GameObject itemObject = InstSummeryLists[Number];
            var scriptIndex = itemObject.GetComponentInChildren<UIDragScrollItemView>();
            ctrlFriends_Item scriptItem = itemObject.GetComponent<ctrlFriends_Item>();
            if (scriptIndex != null && scriptItem != null)
            {
                int di = 0;
                if (_tab == TabType.List || _tab == TabType.Search)
                {
                    if(_tab == TabType.List) ItemCount = DB_Friend.I.GetFriendCommonData().Count;
                    else ItemCount = DicSearchFriend.Count;

                    foreach (var item in (_tab == TabType.List ? DB_Friend.I.GetFriendCommonData().Values : DicSearchFriend.Values))
                    {
                        if (di == scriptIndex.ItemIndex)
                        {
                            SSLUtil.AttachChild(gridItem.gameObject, itemObject);
                            scriptItem.Init(this);
                            StartCoroutine(scriptItem.Restore());
                            StartCoroutine(scriptItem.FriendSetting(item));
                            matchedItems.Add(itemObject);
                            Count++;
                            break;
                        }

                        di++;
                    }
                }
                else if (_tab == TabType.Add)
                {
                    // The request map is fetched again for the count and for the scan of each row.
                    ItemCount = DB_FriendMessage.I.GetFriendRequestData().Count;
                    foreach (var item in DB_FriendMessage.I.GetFriendRequestData().Values)
                    {
                        if (di == scriptIndex.ItemIndex)
                        {
                            SSLUtil.AttachChild(gridItem.gameObject, itemObject);
                            scriptItem.Init(this);
                            StartCoroutine(scriptItem.Restore());
                            StartCoroutine(scriptItem.RequestItemSetting(item));
                            matchedItems.Add(itemObject);
                            Count++;
                            break;
                        }

                        di++;
                    }
                }
            }
        }

        yield return new WaitForEndOfFrame();
        scrollView.ItemMax = Mathf.Max(scrollView.ItemCreateCount, ItemCount);
        scrollView.ResetBuildItem();

        // Rows that did not match an entry in the loop above are hidden.
        for (int hi = 0; hi < InstSummeryLists.Count; hi++)
        {
            GameObject hideItem = InstSummeryLists[hi];
            var scriptItem = hideItem.GetComponentInChildren<UIDragScrollItemView>();
            if (hideItem != null && scriptItem != null && !matchedItems.Contains(hideItem))
            {
                SSLUtil.AttachChild(gridHideItem, hideItem);
            }
        }

        yield return null;
    }

    /// <summary>
    /// Hides every tab object, then shows only those in ActiveTabList.
    /// </summary>
    void SetSelectedTab()
    {
        for(int i=0; i<tab.Length; i++)
        {
            tab[i].SetActive(false);
        }

        for(int i=0; i<ActiveTabList.Count; i++)
        {
            ActiveTabList[i].SetActive(true);
        }
    }

    /// <summary>
    /// Refreshes the current tab in place through UpdateCurrent, keeping each row's scroll index.
    /// </summary>
    public void MsgListUpdate()
    {
        StartCoroutine(UpdateList());
    }

    /// <summary>
    /// Dispatches on the sender's GameObject name. An unmatched name only clears ActiveTabList and
    /// plays the click sound. Add goes through GetRequestFriends and Search through a random
    /// recommendation search.
    /// </summary>
    public void MsgSelectedTab(GameObject sender)
    {
        ActiveTabList.Clear();
        sslProcess.I.Sound.Play_Sound(eSound.Click, null, null);
        if (sender.name == "category_list")
        {
            SetState(TabType.List);
        }
        if (sender.name == "category_add")
        {
            GetRequestFriends();
        }
        if (sender.name == "category_search")
        {
            NetSend_FriendRandom();
        }
    }

    /// <summary>
    /// On the first call it loads user data for each request sender before showing the Add tab, and
    /// later calls show it at once. The flag is cleared before the request, so a second tap during
    /// the request also goes straight to SetState.
    /// </summary>
    public void GetRequestFriends()
    {
        if (this.bFirstAddTab == true)
        {
            bFirstAddTab = false;
            var friendMids = new List<long>();
            foreach (var msg in DB_FriendMessage.I.GetRequestFriends())
            {
                friendMids.Add((long)msg.FromMID);
            }
            if (friendMids.Count > 0)
            {
                RM.GetUsers(friendMids.ToArray()).RequestSuccess((rm1) =>
                {
                    SetState(TabType.Add);
                });
            }
            else
            {
                SetState(TabType.Add);
            }
        }
        else
        {
            SetState(TabType.Add);
        }
    }

    /// <summary>
    /// MsgSearchOk2 runs the same check without the click sound.
    /// </summary>
    public void MsgSearchOk()
    {
        sslProcess.I.Sound.Play_Sound(eSound.Click, null, null);
        MsgSearchOk2();
    }

    /// <summary>
    /// An empty name shows the layoutFriends2 notice. A length outside 2 to 12, or a failed
    /// NetUtil.IsCheckNickName, shows layoutFriends3; for example "a" is rejected for length 1.
    /// Only a name that passes all checks is sent.
    /// </summary>
    public void MsgSearchOk2()
    {
        string mMsg = string.Empty;
        if (inputLabel.text == string.Empty) mMsg = Localization.Get("layoutFriends2");
        else if (inputLabel.text.Length < 2 || inputLabel.text.Length > 12) mMsg = Localization.Get("layoutFriends3");
        else if (NetUtil.IsCheckNickName(inputLabel.text) == false) mMsg = Localization.Get("layoutFriends3");

        if (mMsg != string.Empty)
        {
            StartCoroutine(sslProcess.I.Layer.GetDialogAgent().NoticeDialog(mMsg, Localization.Get("common0"), null, Localization.Get("common8"), eNpcPopupT.NpcPopup_Jena));
        }
        else
        {
            NetSend_FriendSearch();
        }
    }

    /// <summary>
    /// Searching for the player's own nickname shows a notice and sends nothing. Otherwise
    /// DicSearchFriend is cleared and refilled with the one match, keyed by FriendGID, or left
    /// empty with a notice. UpdateList then runs either way. The rows read DicSearchFriend only
    /// while _tab is Search, the only state in which layerSearch is shown.
    /// </summary>
    void NetSend_FriendSearch()
    {
        Debug.Log(new { inputLabel.text });
        string NickName = inputLabel.text;
        if(NickName.Equals(DB_User.O.NickName))
        {
            StartCoroutine(sslProcess.I.Layer.GetDialogAgent().NoticeDialog(Localization.Get("PE0852"), Localization.Get("common0"), ClickAllow, Localization.Get("common8"), eNpcPopupT.NpcPopup_Jena));
            return;
        }

        RM.GetUser(0, NickName).RequestSuccess((RM_Base rm) =>
        {
            DicSearchFriend.Clear();
            var friend = DB_User.I.GetRequestFriendData(NickName);
            if (friend != null)
            {
                DicSearchFriend[friend.FriendGID] = friend;
            }
            else
            {
                StartCoroutine(sslProcess.I.Layer.GetDialogAgent().NoticeDialog(Localization.Get("PE0825"), Localization.Get("common0"), ClickAllow, Localization.Get("common8"), eNpcPopupT.NpcPopup_Jena));
            }
            StartCoroutine(UpdateList(true));
        });
    }

    /// <summary>
    /// Receives the clicks set up in InitializeAsync: Game starts a random search, Facebook only
    /// re-allows input, and Kakao does nothing.
    /// </summary>
    public void MsgClickBanner(Enumerations.SearchType type)
    {
        switch(type)
        {
            case Enumerations.SearchType.Game :
                NetSend_FriendRandom();
                break;
            case Enumerations.SearchType.Facebook :
                ClickAllow();
                break;
            case Enumerations.SearchType.Kakao:
                break;
        }
    }

    /// <summary>
    /// Drops one entry from the results and rebuilds the Search tab from what remains.
    /// </summary>
    public void FriendSearchRefresh(long friendMid)
    {
        if(DicSearchFriend.ContainsKey(friendMid))
        {
            DicSearchFriend.Remove(friendMid);
        }
        SetState(TabType.Search);
    }

    /// <summary>
    /// A call at Time.time 10.2 sets the term to 11.2, so calls before then return at once. It
    /// clears DB_SearchFriend and locks the screen with the DataWait dialog, which MakeSearchList
    /// unlocks.
    /// </summary>
    void NetSend_FriendRandom()
    {
        if (Time.time < ClickDelayTerm) return;
        ClickDelayTerm = Time.time + 1f;

        DB_SearchFriend.I.Clear();
        StartCoroutine( sslProcess.I.Layer.GetDialogAgent().LockDialog(eLoadingVis.DataWait,true));
        SearchRandomFriendList();
    }

    /// <summary>
    /// Each success callback raises searchCount and either builds the list or calls this method
    /// again. The loop therefore ends once DB_SearchFriend holds five or more entries, or after
    /// five requests. For example, 2 results per request reach 6 entries after 3 requests. With no
    /// results, the sixth entry into this method builds the list from what there is.
    /// </summary>
    private void SearchRandomFriendList()
    {
        if(searchCount >= 5)
        {
            MakeSearchList();
            return;
        }

        if (DB_SearchFriend.I.Count < 5)
        {
            RM.GetRecommendFriendList(0).RequestSuccess((RM_Base rm) =>
            {
                searchCount++;
                if (DB_SearchFriend.I.Count >= 5)
                {
                    MakeSearchList();
                }
                else
                {
                    SearchRandomFriendList();
                }
            });
        }
    }
    /// <summary>
    /// Collects the MID of each DB_SearchFriend row and requests those users. The success callback
    /// replaces DicSearchFriend with DB_SearchFriend's data, re-allows input, shows the Search tab
    /// and removes the DataWait lock.
    /// </summary>
    void MakeSearchList()
    {
        var friendMids = new List<long>();
        foreach (var item in DB_SearchFriend.I)
        {
            friendMids.Add((long)((DB_BaseFriend.Row)item.Value).MID);
        }

        RM.GetUsers(friendMids.ToArray()).RequestSuccess((rm2) =>
        {
            DicSearchFriend = DB_SearchFriend.I.GetFriendCommonData();
            ClickAllow();
            SetState(TabType.Search);
            sslProcess.I.Layer.GetDialogAgent().UnLockDialog(eLoadingVis.DataWait);
        });
        // Reset right after the request is sent, so the next random search starts from zero.
        searchCount = 0;
    }

    /// <summary>
    /// Re-enables click input for KEY_EVENT; it runs after notice dialogs and after random search
    /// results.
    /// </summary>
    public void ClickAllow()
    {
        sslProcess.I.GetInput.SetClickAllow(true, sslInputManager.KEY_EVENT);
    }

    /// <summary>
    /// Ignored while the inherited isInputSignal is false; otherwise opens the guide for the
    /// current layout type.
    /// </summary>
    public void MsgClickGuidePopup()
    {
        if (this.isInputSignal == false) return;
        sslProcess.I.Layer.GetDialogAgent().OpenGuidePopup(sslProcess.I.Layer.GetLayoutType());
    }
}
