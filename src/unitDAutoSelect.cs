/*
 * Runs a twelve-option auto-select checklist dialog. The ticks live in a static dictionary shared
 * by every instance, so they outlast a single opening. InitAutoSelect loads the saved choices for
 * a type into that dictionary and the check icons. MsgClick_item toggles entries. MsgClick_Ok
 * hands the dictionary to the callback and saves every entry, but only when at least one is
 * ticked.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using Dorvaria.Japan;
using static Table.Enumerations;

public class unitDAutoSelect : sslDialogUnit
{
    private const int ItemCount_MAX = 12;
    

    private class ItemObject
    {
        public GameObject go_item;
        public GameObject icon_check;
        public UISprite bg_item;//frame
        public UILabel lbl_item;
        public UIButtonManaged button;

        public bool isSelect;
    }

    /// <summary>
    /// Item at list index i stands for enum value i + 1.
    /// </summary>
    List<ItemObject> ItemList;

    /// <summary>
    /// Static, so every dialog instance and every opening reads and writes the same selection
    /// state.
    /// </summary>
    static Dictionary<CardAutoSelect.eAutoSelectItem, bool> dicSelectItem = new Dictionary<CardAutoSelect.eAutoSelectItem, bool>();

    CardAutoSelect.AutoSelectType _type;
    System.Action<Dictionary<CardAutoSelect.eAutoSelectItem, bool>> _action;

    public override void GotoTop()
    {
        base.GotoTop();
    }

    public override IEnumerator Initialize()
    {
        yield return StartCoroutine(base.Initialize());
        AndroidManager.I.SetBackButtonAction(MsgClick_Close);

    }

    public override IEnumerator Shutdown()
    {
        AndroidManager.I.RemoveBackButtonAction();
        yield return StartCoroutine(base.Shutdown());
    }

    protected override void Awake()
    {
        base.Awake();

        ItemList = new List<ItemObject>();

        // Scene children are named item1 to item12. A missing child makes tr null and throws on
        // the next line.
        for (int i = 1; i <= ItemCount_MAX; i++)
        {
            string _parent1 = string.Format("dlg_root/itemList/item{0}", i);
            Transform tr = transform.FindChild(_parent1);
            ItemObject one = new ItemObject();
            one.go_item = tr.gameObject;
            one.icon_check = tr.FindChild("icon_check").gameObject;
            one.bg_item = tr.FindChild("bg_item").GetComponent<UISprite>();
            one.lbl_item = one.bg_item.transform.FindChild("lbl_item").GetComponent<UILabel>();

            one.isSelect = false;

            ItemList.Add(one);


            // Guards against duplicates because the static dictionary survives after earlier
            // instances have run Awake.
            if (!dicSelectItem.ContainsKey((CardAutoSelect.eAutoSelectItem)i))
            {
                dicSelectItem.Add((CardAutoSelect.eAutoSelectItem)i, false);
            }
        }
    }

    /// <summary>
    /// Fills keys 0 through 12 from saved options. A stored value of 1 means ticked, and anything
    /// else means unticked. Indexer assignment adds key 0, which Awake never creates.
    /// </summary>
    void InitSync(CardAutoSelect.AutoSelectType type)
    {
        for (CardAutoSelect.eAutoSelectItem i = 0; i <= (CardAutoSelect.eAutoSelectItem)ItemCount_MAX; i++)
        {            
            dicSelectItem[i] = LocalDataManager.I.GetAutoSelectOption(type, i) == 1 ? true : false;
        }

        // Copies the dictionary state onto the twelve UI rows using the same i + 1 offset.
        for (int i = 0; i < ItemList.Count; i++)
        {
            ItemList[i].isSelect = dicSelectItem[(CardAutoSelect.eAutoSelectItem)(i+1)]==true ? true:false;
            ItemList[i].icon_check.gameObject.SetActive(dicSelectItem[(CardAutoSelect.eAutoSelectItem)(i+1)]==true ? true:false);
        }

    }
    /// <summary>
    /// Must run before MsgClick_Ok, because that save loop reads keys 0 through 12 and the stored
    /// type filled in here.
    /// </summary>
    public void InitAutoSelect(System.Action<Dictionary<CardAutoSelect.eAutoSelectItem, bool>> action, CardAutoSelect.AutoSelectType type)
    {        
        _action = action;

        InitSync(type);        
        _type = type;
    }
    public Dictionary<CardAutoSelect.eAutoSelectItem, bool> GetSelectType()
    {
        // Returns the shared static dictionary itself, so callers see later toggles and their own
        // edits reach the dialog.
        return dicSelectItem;
    }

    public void MsgClick_item(GameObject sender)
    {     
        for (int i = 0; i < ItemList.Count; i++)
        {            
            // Rows are matched by GameObject name, so the button sender must carry the same name
            // as its itemN row.
            if (ItemList[i].go_item.name.Equals(sender.name))
            {
                if (!ItemList[i].isSelect)
                {
                    ItemList[i].isSelect = true;
                    ItemList[i].icon_check.SetActive(true);
                    dicSelectItem[(CardAutoSelect.eAutoSelectItem)(i + 1)] = true;
                }
                else
                {
                    ItemList[i].isSelect = false;
                    ItemList[i].icon_check.SetActive(false);
                    dicSelectItem[(CardAutoSelect.eAutoSelectItem)(i + 1)] = false;
                }
            }
        }
    }
    public void MsgClick_Close()
    {
        Hide();
        sslProcess.I.GetInput.SetClickAllowAll();
    }
    public void MsgClick_Ok()
    {
        // With nothing ticked, the callback never fires and nothing is saved; the dialog still
        // closes.
        if (dicSelectItem.ContainsValue(true))
        {
            if (_action != null)
            {
                _action(dicSelectItem);
            }

            for (CardAutoSelect.eAutoSelectItem i = 0; i <= (CardAutoSelect.eAutoSelectItem)ItemCount_MAX; i++)
            {
                LocalDataManager.I.SetAutoSelectOption(_type, i, dicSelectItem[i] == true ? 1 : 0);
            }
        }
        // Restores global input before hiding, just as MsgClick_Close does.
        sslProcess.I.GetInput.SetClickAllowAll();
        Hide();
    }
}
