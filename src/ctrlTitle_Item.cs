/*
 * One row in a title list. It shows a title's name from CT_TitleInfos, colored by whether the
 * title is active and marked when it is the character's equipped title. It also has an optional
 * timer icon and a selection background. Clicks go back to the owning object through SendMessage,
 * with this item as the argument.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Dorvaria.Japan;

public class ctrlTitle_Item : sslControlUnit
{
    [SerializeField]
    private GameObject layerNew = null;
    [SerializeField]
    private UILabel input_Title;
    [SerializeField]
    private UISprite bg_Selected = null;
    [SerializeField]
    private UISprite imgTime = null;

    [HideInInspector]
    public bool _isActive = false;
    [HideInInspector]
    public bool _isDuration = false;
    [HideInInspector]
    public int _itemID = 0;
    [HideInInspector]
    public CT_TitleInfos.Row _titleInfoR = null;

    private GameObject _caller = null;
    private string _func = string.Empty;

    public override IEnumerator Restore(System.Action SetFunction = null)
    {
        yield return StartCoroutine(base.Restore(SetFunction));
    }

    public override IEnumerator Release()
    {
        yield return StartCoroutine(base.Release());
    }

    protected override void Awake()
    {
        base.Awake();
    }

    public void SetTitleItem(GameObject caller, string func, int titleID, bool isActive, bool isDuration, int itemID)
    {
        _caller = caller;
        _func = func;
        _isActive = isActive;
        _isDuration = isDuration;
        _itemID = itemID;
        _titleInfoR = CT_TitleInfos.I[titleID];

        // The new marker and selection background start hidden on every setup; SeletedItem toggles
        // the background afterwards.
        layerNew.SetActive(false);
        imgTime.gameObject.SetActive(isDuration);
        bg_Selected.gameObject.SetActive(false);

        if (_titleInfoR != null)
        {
            if (isActive)
            {
                input_Title.text = string.Format("[FFFFFF]{0}[-]", _titleInfoR.Name);
                imgTime.color = Color.white;
            }
            else
            {
                input_Title.text = string.Format("[7D7D7D]{0}[-]", _titleInfoR.Name);
                imgTime.color = Color.gray;
            }
        }
        // This check runs after the color pass, so the equipped styling overrides the active or
        // inactive one.
        if ((int)DB_Character.O.Title.Value == titleID)
        {
            EquipTitle(true);
        }
    }

    public void SeletedItem(bool isSelect)
    {
        bg_Selected.gameObject.SetActive(isSelect);
    }

    public void EquipTitle(bool isEquip)
    {
        // Color tags give orange with a ▶ prefix for the equipped title, white when active and
        // gray when not. Unequipping falls back to the active state stored at setup.
        if (isEquip)
            input_Title.text = string.Format("[E69803]▶{0}[-]", _titleInfoR.Name);
        else if (_isActive)
            input_Title.text = string.Format("[FFFFFF]{0}[-]", _titleInfoR.Name);
        else
            input_Title.text = string.Format("[7D7D7D]{0}[-]", _titleInfoR.Name);
    }

    public void MsgClickItem()
    {
        sslProcess.I.Sound.Play_Sound(100);

        // The method named by _func receives this item, so it can read _itemID and _titleInfoR.
        if (_caller != null && !string.IsNullOrEmpty(_func))
            _caller.SendMessage(_func, this);
    }
}
