/*
 * Builds a title list from two game tables and shows it as a selectable NGUI grid with an equip
 * button. Initialize collects achievement titles and owned or unowned title items into
 * InstTitleList, and MsgSortTotal or MsgSortGetting copies that into ItemList in some order and
 * rebuilds the rows through MakeTitleList. Each row calls SetTitleInfo back when clicked, which
 * stores the row in _sender, highlights it and fills the detail labels and equip button.
 * MsgClickEquip uses that _sender and isEquip to equip or clear a title on the server, and Hide
 * notifies the caller given to InitDTitlePopup.
 */
using System.Collections;
using System.Collections.Generic;
using Mosframe.Linq;
using UnityEngine;

public class unitDTitlePopup : sslDialogUnit
{
    /// <summary>
    /// Bundle asset name for the NPC material; when empty, InitializeAsync leaves TexNpc as it is.
    /// </summary>
    [SerializeField] string NpcName = string.Empty;
    [SerializeField] UILabel input_ListCount = null;
    [SerializeField] UILabel input_Title = null;
    [SerializeField] UILabel input_Ability = null;
    [SerializeField] UILabel input_Condition = null;
    [SerializeField] UILabel input_DurationTime = null;
    [SerializeField] UIScrollView scrollView = null;
    [SerializeField] UIGrid grid = null;
    [SerializeField] GameObject prefTitleItem = null;
    [SerializeField] UIButton btnEquip = null;
    [SerializeField] UILabel btnEquipLabel = null;
    [SerializeField] UISprite btnSortTotalBack = null;
    [SerializeField] UISprite btnSortGettingBack = null;
    [SerializeField] GameObject layerTime = null;
    [SerializeField] UITexture TexNpc = null;

    /// <summary>
    /// Rows instantiated for the current ItemList, one per entry with a nonzero title ID; destroyed
    /// and rebuilt by every MakeTitleList and by Shutdown.
    /// </summary>
    List<GameObject> InstList = new List<GameObject>();
    /// <summary>
    /// Entries in display order; MsgSortTotal points it at InstTitleList itself, while
    /// MsgSortGetting gives it a new sorted list.
    /// </summary>
    List<TitleListC> ItemList = new List<TitleListC>();
    string _func = string.Empty;
    /// <summary>
    /// Full set filled in Initialize, achievement titles first and then title items, and cleared in
    /// Shutdown.
    /// </summary>
    List<TitleListC> InstTitleList = new List<TitleListC>();
    /// <summary>
    /// Set by SetTitleInfo when the selected title is the character's current one; MsgClickEquip
    /// then sends 0 instead of the selected title ID.
    /// </summary>
    bool isEquip = false;
    GameObject _caller;
    /// <summary>
    /// Last row shown by SetTitleInfo; MsgClickEquip reads it, so a row must have been selected
    /// first.
    /// </summary>
    ctrlTitle_Item _sender;
    /// <summary>
    /// Background colors for the active and inactive sort tab.
    /// </summary>
    Color activeColor = new Color(0.07f, 0.3f, 0.36f); 
    Color inactiveColor = new Color(0.11f, 0.11f, 0.11f);

    public override void GotoTop()
    {
        base.GotoTop();
    }

    public override IEnumerator Initialize()
    {
        yield return StartCoroutine(base.Initialize());

        // 업적 칭호 리스트 가져오기
        foreach (var a in Dorvaria.Japan.CT_AchievementInfos.I)
        {
            // Each table entry's Value is cast to the row type to read its IDs.
            var Info = (Dorvaria.Japan.CT_AchievementInfos.Row)a.Value;

            // Every achievement row adds one entry; it counts as obtained when the manager reports
            // it rewardable or completed.
            if (Dorvaria.Japan.AchievementManager.I.IsCanRewardOrComplete(Info.AchievementID))
            {
                InstTitleList.Add(new TitleListC((int)Info.TitleID, true));
            }
            else
            {
                InstTitleList.Add(new TitleListC((int)Info.TitleID, false));
            }
        }


        // 아이템 칭호 리스트 가져오기
        foreach (var item in Dorvaria.Japan.CT_ItemInfos.I)
        {            
            Dorvaria.Japan.CT_ItemInfos.Row itemInfo = (Dorvaria.Japan.CT_ItemInfos.Row)item.Value;

            // Only items of material type Title become entries, stored with ItemBuffID as the
            // title ID, the duration flag set and the item ID kept for the remaining-time lookup.
            if (itemInfo.MaterialType == Table.Enumerations.MaterialType.Title)
            {
                // An item title counts as obtained when at least one of that item is held.
                if (Dorvaria.Japan.RO_Item.GetItemCount((int)itemInfo.ItemlID) > 0)
                {
                    InstTitleList.Add(new TitleListC((int)itemInfo.ItemBuffID, true, true, (int)itemInfo.ItemlID));
                }
                else
                {
                    InstTitleList.Add(new TitleListC((int)itemInfo.ItemBuffID, false, true, (int)itemInfo.ItemlID));
                }
            }
        }

        // Not awaited, so the list below is built at once while the NPC material loads.
        StartCoroutine(InitializeAsync());
        MsgSortTotal();

        // The back button goes through Hide, so it notifies the caller like the close button;
        // Shutdown removes it again.
        Dorvaria.Japan.AndroidManager.I.SetBackButtonAction(Hide);

        yield return null;
    }

    public override IEnumerator Shutdown()
    {
        if (InstList.Count != 0)
        {
            for (int i = 0; i < InstList.Count; i++)
            {
                GameObject.DestroyImmediate(InstList[i], true);
            }
            InstList.Clear();
        }
        
        ItemList.Clear();
        InstTitleList.Clear();

        Dorvaria.Japan.AndroidManager.I.RemoveBackButtonAction();
        yield return StartCoroutine(base.Shutdown());
    }

    protected override void Awake()
    {
        base.Awake();

        // Checks only these seven references and only logs; nothing is disabled when one is
        // missing.
        if (input_ListCount == null || 
            input_Title == null || 
            input_Ability == null ||
            input_Condition == null ||
            scrollView == null ||
            grid == null ||
            prefTitleItem == null)
        {
            Debug.LogError("unitDTitlePopup in not Valid");
            return;
        }
    }

    IEnumerator InitializeAsync()
    {
        if (TexNpc != null && !string.IsNullOrEmpty(NpcName))
        {
            yield return StartCoroutine(LoadBundle(SSL.ePathT.Tex2DNpc, NpcName));
            var matNpc = GetBundleAsset<Material>(SSL.ePathT.Tex2DNpc, NpcName);

            if (matNpc != null)
            {
                // A scale tween from zero to full size over 0.1 seconds is added, and
                // ResetToBeginning starts it from zero.
                var TScale = TexNpc.gameObject.AddComponent<TweenScale>();
                TScale.enabled = true;
                TScale.duration = 0.1f;
                TScale.from = Vector3.zero;
                TScale.to = Vector3.one;
                TScale.ResetToBeginning();

                TexNpc.material = matNpc;
                TexNpc.mainTexture = matNpc.mainTexture;
            }
        }

        yield return null;
    }

    /// <summary>
    /// 함수 외부 호출 및 초기화 함수
    /// </summary>
    public void InitDTitlePopup(GameObject caller, string func)
    {
        // Kept for Hide, which sends func as a message to caller; needs to be set before the popup
        // is closed to have any effect.
        _caller = caller;
        _func = func;
    }

    void MakeTitleList(bool isGetting = false)
    {
        sslProcess.I.Sound.Play_Sound(100);

        int count = 0;
        int getCount = 0;

        if (InstList.Count != 0)
        {
            for (int i = 0; i < InstList.Count; i++)
            {
                GameObject.DestroyImmediate(InstList[i], true);
            }
            InstList.Clear();
        }

        foreach (var item in ItemList)
        {
            // Entries with title ID 0 are neither shown nor counted.
            if (item.mTitleID == 0)
                continue;

            if (item.mIsGetting)
            {
                getCount++;
            }

            GameObject objItem = NGUITools.AddChild(grid.gameObject, prefTitleItem);
            // A failed instantiation returns at once, skipping the count label and the grid
            // layout.
            if (objItem == null)
                return;

            // Lets a drag that starts on a row scroll the list.
            var ScrollView = objItem.AddComponent<UIDragScrollView>();
            if (ScrollView != null)
            {
                ScrollView.scrollView = scrollView;
            }

            InstList.Add(objItem);

            var CtlItem = objItem.GetComponent<ctrlTitle_Item>();
            if (CtlItem != null)
            {
                // The row gets this object and the method name SetTitleInfo as its click target.
                CtlItem.SetTitleItem(
                    gameObject, 
                    "SetTitleInfo", 
                    item.mTitleID, 
                    item.mIsGetting,
                    item.mIsDurationType,
                    item.mItemID
                );

                // The first row is selected first, and a later row holding the equipped title
                // selects again; for rows 5, 7, 9 with title 7 worn, the selection ends on 7.
                if (count == 0)
                {
                    SetTitleInfo(CtlItem);
                }

                if (Dorvaria.Japan.DB_Character.O.Title.Value == item.mTitleID)
                {
                    SetTitleInfo(CtlItem);
                }
            }

            count++;
        }

        // Obtained over shown, e.g. 3 obtained of 10 rows gives "3/10".
        input_ListCount.text = string.Format("{0}/{1}", getCount, count);
        scrollView.ResetPosition();
        grid.Reposition();
    }
        
    /// <summary>
    /// 칭호 아이템 클릭 시 정보 띄우기
    /// </summary>
    public void SetTitleInfo(ctrlTitle_Item sender)
    {
        _sender = sender;
        // Hidden first, and shown again only for a duration row whose item is found.
        layerTime.SetActive(false);

        // Exactly the clicked row is marked selected; every other row is cleared.
        for (int i = 0; i < InstList.Count; i++)
        {
            ctrlTitle_Item ctlItem = InstList[i].GetComponent<ctrlTitle_Item>();
            if (sender == ctlItem)
            {
                ctlItem.SeletedItem(true);
            }
            else
            {
                ctlItem.SeletedItem(false);
            }
        }

        // The button is only enabled for rows flagged active; otherwise isEquip and the button
        // sprite keep their last values and only the label effect turns grey.
        if (sender._isActive == true)
        {
            btnEquip.isEnabled = true;

            // Red style when the selected title is the one worn, blue style otherwise.
            if (Dorvaria.Japan.DB_Character.O.Title.Value == sender._titleInfoR.TitleID)
            {
                isEquip = true;
                btnEquip.defaultColor = new Color32(204, 164, 164, 255);
                btnEquip.normalSprite = "Button_Red";
                btnEquipLabel.text = Localization.Get("unitDTitlePopup0");
                btnEquipLabel.effectColor = new Color32(166, 0, 0, 255);
            }
            else
            {
                isEquip = false;
                btnEquip.defaultColor = new Color32(169, 169, 186, 255);
                btnEquip.normalSprite = "Button_Blue";
                btnEquipLabel.text = Localization.Get("unitDTitlePopup1");
                btnEquipLabel.effectColor = new Color32(0, 76, 150, 255);
            }
        }
        else
        {
            btnEquip.isEnabled = false;
            btnEquipLabel.effectColor = new Color32(100, 100, 100, 255);
        }

        if (sender._isDuration == true)
        {
            Dorvaria.Japan.RO_Item itemData = Dorvaria.Japan.RO_Item.GetItemFromID(sender._itemID);
            if (itemData != null)
            {
                layerTime.SetActive(true);

                ItemData item = itemData.GetItemData();
                System.TimeSpan restTime = SSLUtil.GetItemRestTime(item);
                // The largest unit above zero is shown: 1 day 5 hours gives the day text with 1, 3
                // hours 20 minutes the hour text with 3, and 45 minutes the third text with 45.
                if (0 < restTime.Days)
                {
                    // xx 일 남음.
                    input_DurationTime.text = string.Format(Localization.Get("ctrlMessengerList_Item13"), restTime.Days);
                }
                else if (0 < restTime.Hours)
                {
                    // xx 시간 남음.
                    input_DurationTime.text = string.Format(Localization.Get("ctrlMessengerList_Item14"), restTime.Hours);
                }
                else if (0 <= restTime.Minutes || 0 < restTime.Seconds)
                {
                    // 곧 만료됨.
                    input_DurationTime.text = string.Format(Localization.Get("ctrlMessengerList_Item15"), restTime.Minutes);
                }
            }
        }

        input_Title.text = sender._titleInfoR.Name;
        input_Ability.text = sender._titleInfoR.Description;
        // Condition is a localization key, while Name and Description are shown as stored.
        input_Condition.text = Localization.Get(sender._titleInfoR.Condition);
    }

    /// <summary>
    /// 착용하기 버튼 클릭
    /// </summary>
    public void MsgClickEquip()
    {
        // Title ID 0 is sent when the selected title is already worn.
        int titleID = 0;
        if (isEquip)
        {
            titleID = 0;
        }
        else
        {
            titleID = (int)_sender._titleInfoR.TitleID;
        }

        // The rows change only in the success callback; a failed request leaves the UI as it was.
        Dorvaria.Japan.RM.EquipTitle(titleID)
            .RequestSuccess(rm =>
            {
                sslProcess.I.Sound.Play_Sound(100);

                // The equip marker is cleared on all rows, then set on the selected row unless
                // this was an unequip; SetTitleInfo afterwards recomputes the button.
                for (int i = 0; i < InstList.Count; i++)
                {
                    ctrlTitle_Item CtlItem = InstList[i].GetComponent<ctrlTitle_Item>();
                    CtlItem.EquipTitle(false);
                }

                if (isEquip)
                {
                    _sender.EquipTitle(false);
                }
                else
                {
                    _sender.EquipTitle(true);
                }

                // 착용하면 정보 갱신.
                SetTitleInfo(_sender);
            });
    }

    /// <summary>
    /// 전체 칭호 보기
    /// </summary>
    public void MsgSortTotal()
    {
        // Same list object, not a copy, in original table order.
        ItemList = InstTitleList;
        btnSortTotalBack.color = activeColor;
        btnSortGettingBack.color = inactiveColor;
        MakeTitleList();
    }

    /// <summary>
    /// 획득한 칭호 먼저 보기
    /// </summary>
    public void MsgSortGetting()
    {
        btnSortTotalBack.color = inactiveColor;
        btnSortGettingBack.color = activeColor;
        // Ordering by descending bool puts obtained entries first, e.g. [A unowned, B owned, C
        // unowned] starts with B; InstTitleList itself is not reordered.
        IEnumerable<TitleListC> items = InstTitleList.AsQueryable();
        items = items.OrderByDescending(p => p.mIsGetting);
        ItemList = items.ToList();
        MakeTitleList(true);
    }

    /// <summary>
    /// 창 닫기
    /// </summary>
    public override void Hide()
    {
        sslProcess.I.Sound.Play_Sound(101);

        // The caller is only notified when both a target object and a method name were set.
        if (_caller != null && !string.IsNullOrEmpty(_func))
        {
            _caller.SendMessage(_func);
        }

        base.Hide();
    }

    /// <summary>
    /// One list entry: mTitleID is an achievement TitleID or an item's ItemBuffID, and mItemID
    /// stays 0 for achievement titles.
    /// </summary>
    public class TitleListC
    {
        public int mTitleID;
        public bool mIsGetting;
        public bool mIsDurationType;
        public int  mItemID;

        /// <summary>
        /// The defaults give achievement entries no duration and item ID 0.
        /// </summary>
        public TitleListC(int TitleID, bool isGet, bool isDuration = false, int itemID = 0)
        {
            mTitleID = TitleID;
            mIsGetting = isGet;
            mIsDurationType = isDuration;
            mItemID = itemID;
        }
    }
}
