/*
 * Drives one crafting slot. SetCraftSlotData stores the slot record, switches visible widgets by
 * status (Lock, Empty, Progress, Complete) and loads the target picture from the bundle matching
 * the object type. Update runs every frame: for a locked slot it colours the price by
 * affordability, and for a slot in progress it shows the remaining time and the instant-finish
 * cost, calling RefreshData once time runs out. A click leads, by status, to the purchase or
 * instant-finish confirmation, the craft list dialog, or reward collection. Successful server
 * requests end in RefreshData, which only invokes the Init callback so the owner can rebuild the
 * slot.
 */
using System;
using System.Collections;
using Table;
using Mosframe;
using Dorvaria.Japan;
using SSL;
using UnityEngine;

public class ctrlCraftSlot : sslControlUnit
{
    [SerializeField]
    private UILabel         lbl_name;
    [SerializeField]
    private UILabel         lbl_desc;

    [SerializeField] // 제조 비용
    private GameObject      ui_cost;
    [SerializeField]
    private UILabel         lbl_cost;
    [SerializeField]
    private UISprite        icon_cost;

    [SerializeField] // 상태 슬롯 아이콘
    private GameObject      ui_state;
    [SerializeField]
    private UISprite        slot_state;

    [SerializeField] // 제작 시간
    private GameObject      ui_time;
    [SerializeField]
    private UILabel         lbl_time;

    [SerializeField] // 상태 텍스쳐
    private UITexture       tex_target;

    [SerializeField]
    private GameObject      ui_noti;
    [SerializeField]
    private UILabel         lbl_noti;

    [SerializeField] // 보상
    private GameObject      ui_complete;

    /// <summary>
    /// Slot record from the owner; Update does nothing while it is null, that is before
    /// SetCraftSlotData runs.
    /// </summary>
    private layoutCraft.CraftSlotData   _data;
    /// <summary>
    /// Callback from Init; invoking it is RefreshData's only effect.
    /// </summary>
    private Action                      _action;

    public override IEnumerator Restore(Action SetFunction = null)
    {
        yield return StartCoroutine(base.Restore(SetFunction));
    }

    public override IEnumerator Release()
    {
        yield return StartCoroutine(base.Release());
    }

    void Update()
    {
        // Character data may not be loaded yet; the UI is left untouched until it is.
        if(DB_Character.O == null)
            return;

        if(_data == null)
            return;

        if(_data.status == layoutCraft.SlotStatus.Lock)
        {
            // Despite its name, the flag is true when the slot cannot be bought, which turns the
            // price red. With "karma", a price of 500 and 300 karma give true (red); with 600
            // karma it is false (gold).
            bool bEnabled = false; // 구입 가능여부
            switch (_data.priceType)
            {
                case "karma":
                    bEnabled = _data.price > DB_Character.O.Karma.Value ? true : false;
                    break;
                case "cash":
                    // A cash slot more than one past the owned slot count is always red; e.g. with
                    // 2 owned slots, slotIndex 4 is red. Otherwise the price is compared with
                    // charged plus free dina.
                    if(_data.slotIndex > DB_Character.O.CraftSlot.Value+1)
                        bEnabled = true;
                    else
                        bEnabled = _data.price > DB_Character.O.ChargedDina.Value + DB_Character.O.FreeDina.Value ? true : false;
                    break;
            }

            if(bEnabled)
                lbl_cost.color = Color.red;
            else
                lbl_cost.color = new Color(0.92f, 0.69f, 0f);
        }

        // Only slots in progress get the timer and instant-cost updates below.
        if(_data.status != layoutCraft.SlotStatus.Progress)
            return;

        // Live slot state is looked up by SlotIndex every frame; with no matching entry the labels
        // keep their last text.
        RO_CraftSlot CraftSlotInfo = DB_Character.O.CraftSlots.Find("SlotIndex", _data.slotIndex);
        if(CraftSlotInfo == null)
            return;

        lbl_time.text = CraftSlotInfo.GetStringFromReminingTime();
        int costImmediately = CraftSlotInfo.GetCostImmeditelyCraft();
        lbl_cost.text = costImmediately.ToString();

        // The instant-finish cost is red when it exceeds charged plus free dina.
        if(costImmediately > DB_Character.O.ChargedDina.Value + DB_Character.O.FreeDina.Value)
            lbl_cost.color = Color.red;
        else
            lbl_cost.color = new Color(0.92f, 0.69f, 0f);

        // Once the timer reaches zero, RefreshData is called every frame for as long as _data
        // still holds Progress.
        if(CraftSlotInfo.GetRemainingTime() <= 0) {
            RefreshData();
        }
    }

//
// Implements...
//
    public void Init(Action action)
    {
        _action = action;
    }

    /// <summary>
    /// For a slot in progress, Update overwrites this price text each frame with the instant-finish
    /// cost. A priceType other than the two listed leaves the icon unchanged.
    /// </summary>
    public IEnumerator SetCraftSlotData(layoutCraft.CraftSlotData data)
    {
        _data = data;
        SetUI(data.status);

        lbl_name.text = data.name;
        lbl_desc.text = data.desc;
        lbl_cost.text = data.price.ToString();
        if(data.priceType.Equals("karma"))
            icon_cost.spriteName = "Icon_Karma";
        else if(data.priceType.Equals("cash"))
            icon_cost.spriteName = "Icon_Cash";

        // Object types not listed leave tex_target showing whatever it had.
        switch(data.objectType)
        {
            case eCraftObjectType.ItemR:
                yield return StartCoroutine(LoadBundle(ePathT.Item, data.img));
                {
                    Material Mat = GetBundleAsset<Material>(ePathT.Item, data.img);
                    if (Mat != null) {
                        tex_target.material   = Mat;
                        tex_target.mainTexture = Mat.mainTexture;
                    }
                }
                break;
            case eCraftObjectType.CardR:
                yield return StartCoroutine(LoadBundle(ePathT.CardPng, data.img));
                {
                    Material Mat = GetBundleAsset<Material>(ePathT.CardPng, data.img);
                    if (Mat != null) {
                        tex_target.material   = Mat;
                        tex_target.mainTexture = Mat.mainTexture;
                    }
                }
                break;
            // Lucky boxes load their picture from the same card bundle path as cards.
            case eCraftObjectType.LuckyboxR:
                yield return StartCoroutine(LoadBundle(ePathT.CardPng, data.img));
                {
                    Material Mat = GetBundleAsset<Material>(ePathT.CardPng, data.img);
                    if (Mat != null) {
                        tex_target.material   = Mat;
                        tex_target.mainTexture = Mat.mainTexture;
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Progress shows the target picture greyed, with time and cost; Complete shows it in white
    /// with the reward marker. A status not listed changes nothing.
    /// </summary>
    private void SetUI(layoutCraft.SlotStatus state)
    {
        switch (state)
        {
            case layoutCraft.SlotStatus.Lock:
                ui_state.SetActive(true);
                slot_state.spriteName = "Icon_LockBig";

                ui_time.SetActive(false);
                ui_cost.SetActive(true);

                tex_target.gameObject.SetActive(false);

                ui_noti.SetActive(false);
                ui_complete.SetActive(false);
                break;
            case layoutCraft.SlotStatus.Empty:
                ui_state.SetActive(true);
                slot_state.spriteName = "Icon_add";

                ui_time.SetActive(false);
                ui_cost.SetActive(false);

                tex_target.gameObject.SetActive(false);

                ui_noti.SetActive(false);
                ui_complete.SetActive(false);
                break;
            case layoutCraft.SlotStatus.Progress:
                lbl_noti.text = Localization.Get("LayoutCraft16");

                ui_state.SetActive(false);

                ui_time.SetActive(true);
                ui_cost.SetActive(true);

                tex_target.gameObject.SetActive(true);
                tex_target.color = Color.gray;

                ui_noti.SetActive(true);
                ui_complete.SetActive(false);
                break;
            case layoutCraft.SlotStatus.Complete:
                lbl_noti.text = Localization.Get("LayoutCraft15");

                ui_state.SetActive(false);

                ui_time.SetActive(false);
                ui_cost.SetActive(false);

                tex_target.gameObject.SetActive(true);
                tex_target.color = Color.white;

                ui_noti.SetActive(true);
                ui_complete.SetActive(true);
                break;
            default:
                break;
        }
    }

    public void MsgClick_Item()
    {
        // A click on a slot in progress asks the owner to refresh before the switch below reads
        // the status.
        if(_data.status == layoutCraft.SlotStatus.Progress)
        {
            RefreshData();
        }

        switch(_data.status)
        {
            case layoutCraft.SlotStatus.Lock:
                Noti(_data);
                break;
            case layoutCraft.SlotStatus.Empty:                
                openCraftListPopup();
                break;
            case layoutCraft.SlotStatus.Progress:
                Noti(_data);                
                break;
            case layoutCraft.SlotStatus.Complete:
                GetRewardCraft(_data.slotIndex);
                break;
        }
    }

    /// <summary>
    /// Builds a confirmation text and the action to run on OK. For a locked slot it first checks
    /// order and affordability; on failure it shows a notice and returns, so only the next
    /// affordable slot reaches BuySlot. For a slot in progress it offers ImmediateCommit at
    /// data.price.
    /// </summary>
    private void Noti(layoutCraft.CraftSlotData data)
    {
        string text = String.Empty;
        Action action = null;
        sslDialogAgent agent = sslProcess.I.Layer.GetDialogAgent();
        string title = String.Empty;

        switch (data.status) {
            case layoutCraft.SlotStatus.Lock:
				// 이전 슬롯을 구매하지 않음
				if(DB_Character.O.CraftSlot.Value + 1 != data.slotIndex) {
					text = Localization.Get("Craft_Popup_02");
					StartCoroutine(agent.NoticeDialog(text, Localization.Get("PE0451"), null, null, eNpcPopupT.NpcPopup_Tina));
					return;
				}
				
				switch (data.priceType) {
					case "karma":
						// 필요 자원 부족
						if (data.price > DB_Character.O.Karma.Value){
							text = Localization.Get("PE0786");
							StartCoroutine(agent.NoticeDialog(text, Localization.Get("PE0451"), null, null, eNpcPopupT.NpcPopup_Tina));
							return;
						}
						break;

					case "cash":
						if (data.price > DB_Character.O.ChargedDina.Value + DB_Character.O.FreeDina.Value) {
							text = Localization.Get("PE0787");
							StartCoroutine(agent.NoticeDialog(text, Localization.Get("PE0451"), null, null, eNpcPopupT.NpcPopup_Tina));
							return;
						}
						break;
				}
                // The price and the localized currency name fill the placeholders of the localized
                // text.
                text = String.Format(Localization.Get("Craft_Popup_01"),
                    data.price,
                    GetStringDependingOnTheType(data.priceType));
				action = BuySlot;
				break;
			case layoutCraft.SlotStatus.Progress:
                text = String.Format(Localization.Get("Craft_Popup_04"), 
                                    data.price,
                                    GetStringDependingOnTheType(data.priceType));
                action = ImmediateCommit;
                break;
        }
        // The second callback re-enables clicks for all input; the first runs the chosen action.
        StartCoroutine(agent.ConfirmDialog(text, Localization.Get("PE0451"), Localization.Get("PE0454"), action, delegate() { sslProcess.I.GetInput.SetClickAllowAll(); }, 
            null, eNpcPopupT.NpcPopup_Tina, false));
    }

    private void BuySlot()
    {
        // On success a purchase sound plays and the owner is asked to refresh.
        RM.BuyPointItem(7, _data.shopIdx).RequestSuccess(delegate(RM_Base rm)
        {
            sslProcess.I.Sound.Play_Sound(108); // 구입완료 시 나오는 캐슁소리

            RefreshData();
        });
    }

    private void tempMethodStartCraft()
    {
        // 임시로 넣어놓음
        RM.SetCraftItem((int)_data.slotIndex, 10001, new int[] { 1, 2, 3, 4 }, new long[] { 203010, 203011, 203012, 203013 }).RequestSuccess(delegate(RM_Base rm)
        {
            RefreshData();
        });
    }

    private void openCraftListPopup()
    {
        sslDialogAgent agent = sslProcess.I.Layer.GetDialogAgent();
        StartCoroutine(agent.Show(eDialogInst.CraftList, delegate(Guid dialogID)
        {
            unitDCraftList pop = agent.Find(dialogID) as unitDCraftList;
            // The dialog gets the slot index and RefreshData as its callback; a null dialog is
            // skipped.
            if (pop != null)
                pop.SetCraftList(_data.slotIndex, RefreshData);
        }, true));
    }

    private void ImmediateCommit()
    {
        // After a successful instant finish, a notice is shown with RefreshData as its callback.
        RM.ImmediateCraft((int)_data.slotIndex).RequestSuccess(delegate(RM_Base rm)
        {
            StartCoroutine(sslProcess.I.Layer.GetDialogAgent().NoticeDialog(Localization.Get("Craft_Popup_03"), Localization.Get("PE0451"), RefreshData, null, eNpcPopupT.NpcPopup_Tina));
        });
    }

    private void GetRewardCraft(int slot)
    {
        // Collects the reward for the given slot index; as with instant finish, a notice carries
        // RefreshData as its callback.
        RM.CompleteCraft(slot).RequestSuccess(delegate(RM_Base rm)
        {
            StartCoroutine(sslProcess.I.Layer.GetDialogAgent().NoticeDialog(Localization.Get("Craft_Popup_03"), Localization.Get("PE0451"), RefreshData, null, eNpcPopupT.NpcPopup_Tina));
        });
    }

    public void RefreshData()
    {
        if (_action != null)
            _action();
    }

    /// <summary>
    /// Returns the localized currency name for "karma" or "cash"; any other type gives an empty
    /// string.
    /// </summary>
    private string GetStringDependingOnTheType(string type)
	{
        string text = String.Empty;
        switch (type)
        {
            case "karma":
                text = Localization.Get("ctrlCraftList_Item002");
                break;
            case "cash":
                text = Localization.Get("ctrlCraftList_Item000");
                break;
        }
        return text;
    }
}
