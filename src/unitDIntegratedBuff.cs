/*
 * Lists active buffs in a dialog with tabs, where the clicked tab's GameObject name picks the
 * source. SetTap refills _listBuffs for that source, and SetBuffList either binds the list to the
 * draggable panel or shows the empty marker. Only the first tab collects entries, from the
 * player's outpost buffs. The second and third tabs clear the list, and the fourth leaves it
 * unchanged. Init opens on the first tab and enables input.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Dorvaria.Japan;

public class unitDIntegratedBuff : sslDialogUnit
{
    public UIDraggablePanel2 _dpBuffList;
    public GameObject _goEmpty;

    /// <summary>
    /// These constants are compared with the clicked tab object's name in MsgChangeTab, so they
    /// must match the names of the tab GameObjects.
    /// </summary>
    private const string TAB1 = "Tap1";
    private const string TAB2 = "Tap2";
    private const string TAB3 = "Tap3";
    private const string TAB4 = "Tap4";
    private List<BuffInfo> _listBuffs = new List<BuffInfo>();

    public override void GotoTop()
    {
        base.GotoTop();
    }

    public override IEnumerator Initialize()
    {
        yield return StartCoroutine(base.Initialize());
        yield return StartCoroutine(InitializeSync());
        StartCoroutine(InitializeAsync());
    }

    public override IEnumerator Shutdown()
    {
        yield return StartCoroutine(base.Shutdown());
    }
    
    IEnumerator InitializeSync()
    {
        yield return null;
    }

    IEnumerator InitializeAsync()
    {
        yield return null;
    }

    /// <summary>
    /// A name that matches no case changes nothing, and the panel is rebuilt from the current list.
    /// </summary>
    void SetTap(string type)
    {
        switch (type)
        {
            case TAB1: SetOutpostBuff(); break;
            case TAB2: SetDailyBuff(); break;
            case TAB3: SetEventBuff(); break;
            case TAB4: break;
        }

        SetBuffList();
    }
    void SetOutpostBuff()
    {
        _listBuffs.Clear();

        // Each owned outpost buff row adds one entry per attribute buff, labelled with its
        // landmark's name, so a row with two buffs adds two entries that share that name.
        var enumerator = DB_OutpostMyBuff.I.GetEnumerator();
        while (enumerator.MoveNext())
        {
            var infoMyBuff = enumerator.Current.Value as DB_OutpostMyBuff.Row;
            var infoLandmark = CT_LandmarkInfos.I[infoMyBuff.LandmarkID];

            for (int i = 0; i < infoMyBuff.Attribute.Buffs.Count; i++)
            {
                _listBuffs.Add(new BuffInfo(infoLandmark.Name, (string)infoMyBuff.Attribute.Buffs[i].Des));
            }
        }
    }
    void SetDailyBuff()
    {
        _listBuffs.Clear();
    }
    void SetEventBuff()
    {
        _listBuffs.Clear();
    }

    void SetBuffList()
    {
        if (_listBuffs.Count > 0)
        {
            _goEmpty.SetActive(false);
            _dpBuffList.gameObject.SetActive(true);
            // The panel is given the item count, and for each visible item it calls back with that
            // item and an index; the item's ctrlIntegratedBuffItem is filled from the entry at
            // that index.
            _dpBuffList.Init(_listBuffs.Count, (item, index) =>
                {
                    var ctrl = item.Target.GetComponent<ctrlIntegratedBuffItem>();
                    StartCoroutine(ctrl.Init(_listBuffs[index]));
                }
            );
        }
        else
        {
            _goEmpty.SetActive(true);
            _dpBuffList.gameObject.SetActive(false);
        }
    }

    public IEnumerator Init()
    {
        SetTap(TAB1);
        DialogEnable();
        sslProcess.I.GetInput.SetClickAllowAll();
        yield return null;
    }
    public void MsgChangeTab(GameObject go)
    {
        if (go != null)
        {
            SetTap(go.name);
        }
    }

    public void MsgClickOk()
    {
        Hide();
    }
    public void MsgClickClose()
    {
        Hide();
    }

    /// <summary>
    /// One display row: a source name and a buff description.
    /// </summary>
    public class BuffInfo
    {
        public string Name = string.Empty;
        public string Desc = string.Empty;
        public BuffInfo(string name, string desc)
        {
            Name = name;
            Desc = desc;
        }
    }
}
