/*
 * Lists a landmark's outpost raids in three tabs and can swap to a detail view of one result.
 * SetData hides the root, clears and refetches the created, opened and closed raid tables, then
 * picks the active tab. MsgClickTab turns tab clicks into SetTabData, which builds NetData lists
 * from those tables into the draggable panel. ItemExtend and ItemCollapse swap the list for the
 * single detail item made in Awake, and back.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Dorvaria.Japan;

public class ctrlOutpostBattleList : sslControlUnit
{
    public GameObject _goSubTitle;
    public UIDraggablePanel2 _dpList;
    public GameObject _goEmpty;
    public GameObject _goDetail;
    public GameObject _prefItemExtend;

    private layoutOccupation.LandmarkData _data;
    private Action<bool, float> _callBack;

    private ctrlBattleList_RaidItem _ctrlItemExtend;

    /// <summary>
    /// Name of the tab shown. While it is empty, MsgClickTab ignores clicks.
    /// </summary>
    private string _strCurrTab = string.Empty;

    private Dictionary<string, List<RaidRoomData>> _dicRaidData = new Dictionary<string, List<RaidRoomData>>();

    public override IEnumerator Restore(Action SetFunction = null)
    {
        yield return StartCoroutine(base.Restore(SetFunction));
    }

    public override IEnumerator Release()
    {
        yield return StartCoroutine(base.Release());
    }

    protected override void Awake()
    {
        // One detail item is made from the prefab under _goDetail and reused for every expanded
        // raid; its collapse calls ItemCollapse.
        GameObject obj = NGUITools.AddChild(_goDetail, _prefItemExtend);
        _ctrlItemExtend = obj.GetComponent<ctrlBattleList_RaidItem>();
        _ctrlItemExtend.SetCollapseCallBack(ItemCollapse);

        _goDetail.SetActive(false);
    }

    public IEnumerator SetData(layoutOccupation.LandmarkData data)
    {
        // The root stays hidden until the lists are loaded and a tab is chosen.
        layerRoot[0].SetActive(false);
        _data = data;
        yield return StartCoroutine(GetOutpostList());
        // Seeding with this object's name makes _strCurrTab non-empty, so MsgClickTab loads the
        // active toggle's tab unless that toggle has the same name.
        _strCurrTab = this.name;
        MsgClickTab();
        layerRoot[0].SetActive(true);
    }

    public void SetCallBack(Action<bool, float> callBack)
    {
        _callBack = callBack;
    }

    public IEnumerator ItemExtend(RaidResultData raidInfo)
    {
        _goDetail.SetActive(true);
        _goSubTitle.SetActive(false);
        _dpList.gameObject.SetActive(false);
        yield return StartCoroutine(_ctrlItemExtend.SetRaidListItem(null, raidInfo, true));
    }

    public void ItemCollapse()
    {
        _goDetail.SetActive(false);
        _goSubTitle.SetActive(true);
        _dpList.gameObject.SetActive(true);
        // All clicks are allowed again when leaving the detail view.
        sslProcess.I.GetInput.SetClickAllowAll();
    }

    private IEnumerator GetOutpostList()
    {
        ClearOutpostRaidTable();
        bool wait = true;
        string type = _data.LandmarkID.ToString();
        // The three lists are requested one after another, and the wait ends when the closed list
        // answers, whatever the result.
        RM.GetCreatedRaidList(type).Request((create) =>
        {
            RM.GetOpenedRaidList(type).Request((open) =>
            {
                RM.GetClosedRaidList(type).Request((close) =>
                    {
                        wait = false;
                    });
            });
        });

        wait = true;
        // Polls every fixed update until the closed-list callback clears wait.
        while (wait)
        {
            yield return new WaitForFixedUpdate();
        }
    }

    private IEnumerator SetTabData(string tab)
    {
        List<NetData> list = null;
        // The tab is chosen by toggle name. Any name other than Create, Open or Close leaves list
        // null, which shows the empty view.
        switch (tab)
        {
            case "Create":
                list = GetCreateList();
                break;

            case "Open":
                list = GetOpenList();
                break;

            case "Close":
                list = GetCloseList();
                break;
        }

        if (list == null || list.Count <= 0)
        {
            _goEmpty.SetActive(true);
            _dpList.gameObject.SetActive(false);
        }
        else
        {
            _goEmpty.SetActive(false);
            _dpList.gameObject.SetActive(true);
            // For each item, the callback fills the row from list[index] and hooks ItemExtend so
            // that row can open the detail view.
            _dpList.Init(list.Count, (item, index) =>
                {
                    var raidItem = item.Target.GetComponent<ctrlBattleList_RaidItem>();
                    StartCoroutine(raidItem.SetRaidListItem(null, list[index]));
                    raidItem.SetExtendCallBack(ItemExtend);
                });
            yield return new WaitForFixedUpdate();
            _dpList.ResetPosition();
        }
    }

    private List<NetData> GetCreateList()
    {
        var list = new List<NetData>();

        foreach (var pair in DB_CreatedOutpostRaid.I)
        {
            // Each created or opened table value is cast to DB_Raid.Row and turned into room data.
            var row = pair.Value as DB_Raid.Row;
            list.Add(row.GetRaidRoomData());
        }

        return list;
    }

    private List<NetData> GetOpenList()
    {
        var list = new List<NetData>();

        foreach (var pair in DB_OpenedOutpostRaid.I)
        {
            var row = pair.Value as DB_Raid.Row;
            list.Add(row.GetRaidRoomData());
        }

        return list;
    }

    private List<NetData> GetCloseList()
    {
        var list = new List<NetData>();

        foreach (NetData item in DB_ClosedOutpostRaid.I.GetRaidResultData().Values)
        {
            list.Add(item);
        }

        return list;
    }

    private void ClearOutpostRaidTable()
    {
        DB_CreatedOutpostRaid.I.Clear();
        DB_OpenedOutpostRaid.I.Clear();
        DB_ClosedOutpostRaid.I.Clear();
    }

    public void MsgClickTab()
    {
        // Reads the active toggle of group 1. It returns when there is no active toggle, before
        // SetData, or when the shown tab is clicked again, so a repeat click does not rebuild the
        // list.
        UIToggle toggle = UIToggle.GetActiveToggle(1);
        if (toggle == null || string.IsNullOrEmpty(_strCurrTab) || _strCurrTab.Equals(toggle.name))
        {
            return;
        }
        _strCurrTab = toggle.name;
        StartCoroutine(SetTabData(_strCurrTab));
    }

    public void MsgClickClose()
    {
        if (_callBack != null)
        {
            // The callback gets true and 0 before the object is destroyed immediately.
            _callBack(true, 0);
        }

        GameObject.DestroyImmediate(this.gameObject);
    }
}
