/*
 * Runs the card enchant screen: the player picks one target card and a set of material cards, sees
 * a preview of the experience and rank gain, and sends an enchant request. MsgBtnLeftBox and
 * MsgbtnRightBox open one shared card-select dialog, whose id is kept in dlgCardSelect_ID. Its
 * callbacks lead to MakeTargetCard for the target and to MaterialCardsCollection,
 * MsgInsertMaterialCardToEnchant and MakeMaterialList for the materials. Those methods keep
 * dataList, SeletedIdx, materialCardIdx and InstListItem in step and recompute the totals.
 * MsgBtnDecision runs its checks before NetSend_CardEnchant, and a successful request leads
 * through the enchant popup to EnchantComplete and the result dialog.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Dorvaria.Japan;
using LitJson;
using SSL;
using UnityEngine;

/// <summary>
/// Overrides the layout lifecycle of sslLayoutUnit. Several public methods here have their names
/// passed as strings, together with gameObject, to dialogs and child controls, so a method name and
/// its string must be changed together.
/// </summary>
public class layoutEnchant : sslLayoutUnit
{
    /// <summary>
    /// Maps each material's inventory Idx to its list item object. MakeMaterialList rebuilds it
    /// with one entry per dataList entry, and Dictionary.Add throws if the same Idx appears twice.
    /// </summary>
    private readonly Dictionary<long, GameObject> InstListItem = new Dictionary<long, GameObject>();
    /// <summary>
    /// Inventory data of the current materials, in selection order. MakeMaterialList builds the
    /// item objects and the totals from it.
    /// </summary>
    private readonly List<InventoryData> dataList = new List<InventoryData>();
    /// <summary>
    /// Inventory indices of the chosen materials. They are handed back to the card-select dialog as
    /// its preselection, and MaterialCardsCollection caps the list at 30 entries.
    /// </summary>
    private readonly List<long> SeletedIdx = new List<long>();
    /// <summary>
    /// Snapshots of the target card read before the enchant request and after it succeeds.
    /// PlayEnchant compares their ranks and EnchantComplete passes both to the result dialog.
    /// </summary>
    private InventoryData _beforeCardData = new InventoryData();
    private InventoryData _afterCardData = new InventoryData();
    public GameObject layerCardInfo;
    public string controlSelected_CardInfoName = string.Empty;
    public GameObject layerCardItem;
    public string controlSelected_ItemCardName = string.Empty;
    public UILabel input_Cardcount;
    public UILabel input_Card;
    public UILabel input_Karma;
    [HideInInspector] public float dailyBuff_Value;
    public GameObject layerRightBoxInfo;
    public GameObject layerLeftBoxInfo;
    public TweenPosition TPos;
    /// <summary>
    /// Used here only for the "count/max" material label; the selection loops in
    /// MaterialCardsCollection test against a literal 30.
    /// </summary>
    public int MAX_MATERIAL_COUNT = 30;
    public UITexture texBackground;
    public string texBackgroundName = string.Empty;
    public GameObject btn_autoSelect;

    private GameObject TargetCardObj;
    private GameObject prefSelected_CardInfo;
    private GameObject prefSelected_CardItem;
    /// <summary>
    /// Comma-terminated list of material indices, such as "5,12,30,". An empty string means no
    /// materials, and NetSend_CardEnchant cuts the final comma before splitting.
    /// </summary>
    private string materialCardIdx = string.Empty;
    private string sendMaterialCardIdx = string.Empty;
    /// <summary>
    /// Stays Guid.Empty until the card-select dialog is first created; after that, both box buttons
    /// reuse the same dialog through this id.
    /// </summary>
    private Guid dlgCardSelect_ID = Guid.Empty;
    /// <summary>
    /// Sum of the addExp values of the material item controls. It is shown as the preview gain on
    /// the target card.
    /// </summary>
    private int addTotalExp;
    /// <summary>
    /// Zero means no target is chosen: MsgBtnDecision treats 0 as missing, and MsgClickCancel
    /// resets it to 0.
    /// </summary>
    private long targetCardIdx;
    /// <summary>
    /// Set while the deck is slid out for a card-select dialog, which stops a second dialog from
    /// being opened. When it is false, MakeMaterialList waits 0.5 s before building.
    /// </summary>
    private bool isLock;

    /// <summary>
    /// Set when any material has rarity 3 or more (is3GradeNotice) or rank 1 or more
    /// (isDRankNoitce). MsgBtnDecision then asks for confirmation before sending.
    /// </summary>
    private bool is3GradeNotice;
    private bool isDRankNoitce;

    /// <summary>
    /// Sum of the material price labels, each parsed after removing its commas.
    /// </summary>
    private int TotalsellingPrice;
    private ctrlSelected_CardInfo scriptSelectedCard;

    private int nEnchantLuckyID;

    protected unitDMainMenu dialogMainMenu;
    protected unitDCoinCollection dialogCoin;

    private SOUNDDATA soundBG;
    private bool bReplayEnchant;

    private InventoryData targetCardInvenData;
    private int rankUpCount;
    /// <summary>
    /// Candidate indices from CardAutoSelect. MaterialCardsCollection(true) consumes this list and
    /// then clears it.
    /// </summary>
    private List<long> AutoSelectList;
    private CardAutoSelect auto = new CardAutoSelect();

    public override IEnumerator Initialize()
    {
        // The base setup finishes first. Then the coin and main menu dialogs are shown, and the
        // instance found by each guid is stored and kept disabled until LayoutEnable.
        yield return StartCoroutine(base.Initialize());

        yield return StartCoroutine(sslProcess.I.Layer.GetDialogAgent().Show(eDialogInst.CoinCollection,
            delegate(Guid createGuid)
                {
                    dialogCoin =
                        sslProcess.I.Layer.GetDialogAgent().Find(createGuid) as unitDCoinCollection;
                    if (dialogCoin != null) dialogCoin.DialogDisable();
                }, false));

        yield return StartCoroutine(sslProcess.I.Layer.GetDialogAgent().Show(eDialogInst.MainMenu,
            delegate(Guid createGuid)
                {
                    dialogMainMenu =
                        sslProcess.I.Layer.GetDialogAgent().Find(createGuid) as
                            unitDMainMenu;
                    if (dialogMainMenu != null) dialogMainMenu.DialogDisable();
                }, false));

        // Labels start from the current state; with an empty dataList they read "0/30" materials
        // and 0 karma.
        input_Cardcount.text = string.Format("{0}/{1}", DB_Character.O.Cards.Count, DB_Character.O.MaxCard.Value);
        input_Card.text = string.Format("{0}/{1}", dataList.Count, MAX_MATERIAL_COUNT);
        input_Karma.text = string.Format("{0:n0}", TotalsellingPrice);

        // The background is awaited, but InitializeAsync is only started. Its prefab lookups still
        // happen at once, because StartCoroutine runs a coroutine up to its first yield before
        // returning.
        yield return StartCoroutine(InitializeSync());
        StartCoroutine(InitializeAsync());
    }

    /// <summary>
    /// Hides the owned dialogs, clears the materials and releases the target card control before
    /// the base shutdown runs.
    /// </summary>
    public override IEnumerator Shutdown()
    {
        if (dialogMainMenu != null)
            dialogMainMenu.Hide();

        if (dialogCoin != null)
            dialogCoin.Hide();

        dataList.Clear();

        // The card-select dialog is hidden only if it was ever created.
        if (dlgCardSelect_ID != Guid.Empty)
            sslProcess.I.Layer.GetDialogAgent().Hide(dlgCardSelect_ID, true);

        if (TargetCardObj != null)
        {
            // Release is awaited before Destroy, so the control finishes its own teardown while
            // its object still exists.
            yield return
                StartCoroutine(TargetCardObj.GetComponent<ctrlSelected_CardInfo>()
                    .Release());

            Destroy(TargetCardObj);
        }

        _beforeCardData = null;
        _afterCardData = null;
        yield return StartCoroutine(base.Shutdown());
    }

    public override void LayoutEnable()
    {
        // Keeps the handle of the background sound so PlayEnchant can pause it and EnchantResultOK
        // can resume it.
        soundBG = sslProcess.I.Sound.Play_SoundBG(4, null, null);

        if (dialogMainMenu != null)
        {
            dialogMainMenu.DialogEnable();
        }
        if (dialogCoin != null) dialogCoin.DialogEnable();
        base.LayoutEnable();
    }

    public override void LayoutDisable()
    {
        if (dialogMainMenu != null)
        {
            dialogMainMenu.DialogDisable();
        }
        if (dialogCoin != null) dialogCoin.DialogDisable();
        base.LayoutDisable();
    }

    public override void UpdateData()
    {
        // Only the owned-card count can change from outside, so only that label is refreshed here.
        input_Cardcount.text = string.Format("{0}/{1}", DB_Character.O.Cards.Count, DB_Character.O.MaxCard.Value);
        base.UpdateData();
    }

    protected override void Awake()
    {
        base.Awake();
    }

    private IEnumerator InitializeSync()
    {
        // The background loads only when both the texture widget and the bundle name are set; the
        // asset is fetched after its bundle finishes loading.
        if ((texBackground != null) && !string.IsNullOrEmpty(texBackgroundName))
        {
            yield return
                StartCoroutine(LoadBundle(ePathT.Tex2DBack,
                                          texBackgroundName, true));

            Material matBackground = GetBundleAsset<Material>(ePathT.Tex2DBack,
                                                              texBackgroundName,
                                                              true);

            // texBackground is checked again because the bundle load yields first.
            if ((matBackground != null) && (texBackground != null))
            {
                texBackground.material = matBackground;
                texBackground.mainTexture = matBackground.mainTexture;
            }
        }
    }

    private IEnumerator InitializeAsync()
    {
        // Both prefabs are looked up by the names set in the inspector, and MakeTargetCard and
        // MakeMaterialList instantiate from them.
        prefSelected_CardInfo = sslProcess.I.Resources.GetResPrefabControl(controlSelected_CardInfoName);
        prefSelected_CardItem = sslProcess.I.Resources.GetResPrefabControl(controlSelected_ItemCardName);

        yield return null;
    }

    private IEnumerator MakeTargetCard(InventoryData data)
    {
        // This must be set before CheckRankUpCount runs further down, because that method reads
        // the target's Idx and CardID from this field.
        targetCardInvenData = data;

        layerLeftBoxInfo.gameObject.SetActive(false);

        if (TargetCardObj != null)
        {
            // A previous target object is removed before a new one is made, so at most one card
            // control sits under layerCardInfo.
            DestroyObject(TargetCardObj);
        }

        TargetCardObj = NGUITools.AddChild(layerCardInfo, prefSelected_CardInfo);
        scriptSelectedCard = TargetCardObj.GetComponent<ctrlSelected_CardInfo>();

        if (scriptSelectedCard != null)
        {
            // Restore runs before SetSeletedCardInfo, which fills the control and gives it
            // "MsgBtnLeftBox" as its click message.
            yield return StartCoroutine(scriptSelectedCard.Restore(null));
            yield return
                StartCoroutine(scriptSelectedCard.SetSeletedCardInfo(gameObject, "MsgBtnLeftBox",
                                                                     data));

            // The drag component lets a drag that starts on the card also move this layout's
            // scroll view.
            UIDragScrollView dragScroll = scriptSelectedCard.gameObject.AddComponent<UIDragScrollView>();
            dragScroll.scrollView = gameObject.GetComponent<UIScrollView>();
            scriptSelectedCard.SetAfterExpInfo(addTotalExp, CheckRankUpCount());
        }

        // A target at its table MaxLevel (for example Lv 40 with MaxLevel 40) disables the
        // auto-select button; any lower level enables it.
        if (data.Lv >= data.GetCardInfo().MaxLevel.Value)
        {
            ChangStateButton(false);
        }
        else
        {
            ChangStateButton(true);
        }
        
        yield return null;
    }

    /// <summary>
    /// Rebuilds the material item controls from dataList and recomputes the totals from what each
    /// control reports. The right placeholder box shows only when the list is empty.
    /// </summary>
    private IEnumerator MakeMaterialList()
    {
        if (dataList.Count != 0)
        {
            layerRightBoxInfo.SetActive(false);
        }
        else
        {
            layerRightBoxInfo.SetActive(true);
            addTotalExp = 0;
        }

        // Entries are dropped here without destroying their objects; ListUpdate and
        // MaterialCardsCollection destroy the old objects before this runs.
        if (InstListItem != null)
            InstListItem.Clear();

        // The wait is as long as the SlideDeck tween, so when the deck is not locked the list is
        // built after it has slid back.
        if (isLock == false)
        {
            yield return new WaitForSeconds(0.5f);
        }

        // Flags and totals are reset before the scan, so they reflect only the current dataList.
        is3GradeNotice = false;
        isDRankNoitce = false;

        addTotalExp = 0;
        TotalsellingPrice = 0;

        for (int i = 0; i < dataList.Count; ++i)
        {
            GameObject material_Item = NGUITools.AddChild(layerCardItem, prefSelected_CardItem);
            // If AddChild returns null, the coroutine stops here with the totals and labels only
            // partly updated.
            if (material_Item == null)
                yield break;
            InstListItem.Add(dataList[i].Idx, material_Item);

            ctrlSelected_CardItem selectedItem = material_Item.GetComponent<ctrlSelected_CardItem>();
            if (selectedItem != null)
            {
                // Each item gets "ListItemDelete" for its delete action and "MsgbtnRightBox" as
                // its other message.
                selectedItem.Setting(gameObject, "ListItemDelete", "MsgbtnRightBox", dataList[i], false);
                UIDragScrollView dragScroll = selectedItem.gameObject.AddComponent<UIDragScrollView>();
                dragScroll.scrollView = layerCardItem.transform.parent.GetComponent<UIScrollView>();

                // A label such as "1,200" becomes "1200" and adds 1200; int.Parse throws on any
                // label that is not digits after the commas are removed.
                string totalPrice = selectedItem.input_Price.text.Replace(",", string.Empty);
                TotalsellingPrice += int.Parse(totalPrice);

                addTotalExp += selectedItem.addExp;
            }

            // A single material of rank 1 or more, or of rarity 3 or more, is enough to raise the
            // matching confirmation flag.
            if (dataList[i].Rank >= 1) isDRankNoitce = true;
            if (dataList[i].GetRare >= 3) is3GradeNotice = true;
        }

        UIGrid grid = layerCardItem.GetComponent<UIGrid>();
        if (grid != null)
        {
            // repositionNow makes the grid lay out its new children on its next update, and
            // ResetPosition scrolls the list back to its start.
            grid.repositionNow = true;
        }

        UIScrollView scrollView = layerCardItem.transform.parent.GetComponent<UIScrollView>();
        if (scrollView != null)
        {
            scrollView.ResetPosition();
        }

        input_Cardcount.text = string.Format("{0}/{1}", DB_Character.O.Cards.Count, DB_Character.O.MaxCard.Value);
        input_Card.text = string.Format("{0}/{1}", dataList.Count, MAX_MATERIAL_COUNT);
        input_Karma.text = string.Format("{0:n0}", TotalsellingPrice);

        // The preview is updated only after the totals are final; scriptSelectedCard exists only
        // once a target has been built.
        if (scriptSelectedCard != null)
            scriptSelectedCard.SetAfterExpInfo(addTotalExp, CheckRankUpCount());

        yield return null;
    }

    /// <summary>
    /// Predicts the target's rank after the enchant, or returns 0 if it would not change. Example:
    /// rank 1 plus two materials with the same CardID (+2) plus a material with AddRank 2 gives 5;
    /// a rank table with 4 rows caps this at 3, so the result is 3.
    /// </summary>
    private int CheckRankUpCount()
    {
        int cardMaxRankUp = CT_CardRankInfos.I.Count - 1;
        // The current rank is read from the inventory, not from the targetCardInvenData snapshot.
        // targetCardInvenData must already be set by MakeTargetCard.
        int targetCardRank = RO_Card.GetInventory(targetCardInvenData.Idx,
                                                  DB_Account.I.MID).Rank;
        rankUpCount = targetCardRank;
        for (int i = 0; i < dataList.Count; ++i)
        {
            // A material with the same CardID that also has a nonzero AddRank counts both ways.
            if (targetCardInvenData.CardID == dataList[i].CardID)
            {
                rankUpCount += 1;
            }

            if (dataList[i].GetCardInfo().AddRank != 0)
            {
                rankUpCount += dataList[i].GetCardInfo().AddRank;
            }
        }

        // The cap is skipped when the rank table has exactly one row, because Count - 1 is then 0.
        if (cardMaxRankUp != 0)
        {
            if (rankUpCount > cardMaxRankUp)
                rankUpCount = cardMaxRankUp;
        }

        // If no material adds a rank, the result is 0 instead of the unchanged rank.
        if (targetCardRank == rankUpCount)
        {
            rankUpCount = 0;
        }

        return rankUpCount;
    }

    /// <summary>
    /// Destroys every material item object and starts a rebuild from the current dataList.
    /// </summary>
    private void ListUpdate()
    {
        foreach (GameObject item in InstListItem.Values)
        {
            Destroy(item);
        }
        InstListItem.Clear();
        StartCoroutine(MakeMaterialList());

        // isLock is cleared only after StartCoroutine returns, and MakeMaterialList reads it
        // before its first yield, so a lock still set at this point skips the 0.5 s wait.
        isLock = false;
    }

    public void ListItemDelete(InventoryData delData)
    {
        // Called from a material item control. Clicks are re-allowed first, and then the removal
        // runs as a coroutine.
        isLock = false;
        sslProcess.I.GetInput.SetClickAllowAll();
        StartCoroutine(DeleteSelectedCard(delData));
    }

    /// <summary>
    /// Removes one material without a full rebuild: it subtracts that item's price and exp,
    /// releases and destroys the object, and drops the index from every list.
    /// </summary>
    private IEnumerator DeleteSelectedCard(InventoryData data)
    {
        if (data == null) yield break;

        // 리스트에 등록된 오브젝트 삭제
        foreach (KeyValuePair<long, GameObject> pairItem in InstListItem)
        {
            if (pairItem.Key != data.Idx) continue;
            ctrlSelected_CardItem item = pairItem.Value.GetComponent<ctrlSelected_CardItem>();
            if (null != item)
            {
                string totalPrice = item.input_Price.text.Replace(",", string.Empty);
                TotalsellingPrice -= int.Parse(totalPrice);
                addTotalExp -= item.addExp;
                yield return StartCoroutine(item.Release());
            }

            Destroy(pairItem.Value);
        }

        // 리스트에서 오브젝트 삭제
        InstListItem.Remove(data.Idx);
        // Removes the first dataList entry equal to data; SeletedIdx and materialCardIdx are
        // matched by data.Idx.
        dataList.Remove(data);
        SeletedIdx.Remove(data.Idx);
        string removeDataIdx = string.Format("{0},", data.Idx);
        // Entries are stored as "idx," so removing "12," from "5,12,30," leaves "5,30,"; a leading
        // comma is matched too so an index ending in the same digits, such as "112,", is kept.
        materialCardIdx = ("," + materialCardIdx).Replace("," + removeDataIdx, ",").Substring(1);

        if (dataList.Count != 0)
        {
            layerRightBoxInfo.SetActive(false);
        }
        else
        {
            layerRightBoxInfo.SetActive(true);
            // Removing the last material brings back the placeholder and zeroes the exp preview.
            addTotalExp = 0;
        }
        // The warning flags are rebuilt from the remaining SeletedIdx entries; the indexer throws
        // if any of them is missing from the inventory dictionary.
        isDRankNoitce = false;
        is3GradeNotice = false;

        Dictionary<long, InventoryData> inven = RO_Card.GetInventorys(0);
        for (int i = 0; i < SeletedIdx.Count; ++i)
        {
            InventoryData tData = inven[SeletedIdx[i]];
            if (tData.Rank >= 1) isDRankNoitce = true;
            if (tData.GetRare >= 3) is3GradeNotice = true;
        }

        UIGrid grid = layerCardItem.GetComponent<UIGrid>();
        if (grid != null)
        {
            grid.repositionNow = true;
        }

        UIScrollView scrollView = layerCardItem.transform.parent.GetComponent<UIScrollView>();
        if (scrollView != null)
        {
            scrollView.ResetPosition();
        }

        input_Cardcount.text = string.Format("{0}/{1}", DB_Character.O.Cards.Count, DB_Character.O.MaxCard.Value);
        input_Card.text = string.Format("{0}/{1}", dataList.Count, MAX_MATERIAL_COUNT);
        input_Karma.text = string.Format("{0:n0}", TotalsellingPrice);

        if (scriptSelectedCard != null)
            scriptSelectedCard.SetAfterExpInfo(addTotalExp, CheckRankUpCount());
    }

    /// <summary>
    /// on = true slides the deck from 0 to -1280 and locks it; on = false slides it from 1280 back
    /// to 0 and unlocks it. Both tweens take 0.5 s.
    /// </summary>
    public void SlideDeck(bool on)
    {
        if (TPos != null)
        {
            var duration = 0.5f;

            TPos.from = new Vector3(on ? 0 : 1280, 0f, 0f);
            TPos.to = new Vector3(on ? -1280 : 0, 0f, 0f);
            TPos.duration = duration;
            TPos.style = UITweener.Style.Once;
            isLock = (on ? true : false);

            TPos.enabled = true;
            TPos.ResetToBeginning();

            // The main menu is hidden as the deck slides out and is shown again only after the
            // slide back has finished.
            StartCoroutine(SetSlideMainMenu(!on, duration));

            // Returning the deck re-allows key event clicks.
            if (!on) sslProcess.I.GetInput.SetClickAllow(true, sslInputManager.KEY_EVENT);
        }
    }

    public IEnumerator SetSlideMainMenu(bool on, float duration)
    {
        // Only the enabling case waits for the slide duration; disabling happens at once.
        if (on) yield return new WaitForSeconds(duration);

        var dialog = sslProcess.I.Layer.GetDialogAgent().FindType(eDialogInst.MainMenu) as unitDMainMenu;
        if (dialog != null)
        {
            if (on)
            {
                dialog.DialogEnable();
            }
            else
            {
                dialog.DialogDisable();
            }
        }
    }

    /// <summary>
    /// Callback from the single-select dialog. The deck always slides back, but an Idx equal to
    /// int.MinValue changes nothing else.
    /// </summary>
    public void MsgInsertTargetCard(long Idx)
    {
        SlideDeck(false);

        if (Idx == int.MinValue) return;
        var agent = sslProcess.I.Layer.GetDialogAgent().Find(dlgCardSelect_ID) as unitDCardSelect;
        if (agent != null)
        {
            MsgInsertTargetCardToEnchant(Idx);
        }
    }

    /// <summary>
    /// Callback from the multi-select dialog. With nothing selected, the deck slides back and the
    /// current materials stay as they are.
    /// </summary>
    public void MsgInsertMaterialCard()
    {
        SlideDeck(false);
        var agent = sslProcess.I.Layer.GetDialogAgent().Find(dlgCardSelect_ID) as unitDCardSelect;
        if (agent != null)
        {
            if ((agent.GetSelectedIndex() == null) || (0 >= agent.GetSelectedIndex().Count)) return;
            MaterialCardsCollection();
        }
    }

    /// <summary>
    /// Rebuilds SeletedIdx and materialCardIdx, either from the dialog's selection or, with
    /// AutoSelect, from AutoSelectList, and then rebuilds the material list. Selections past 30 are
    /// skipped silently.
    /// </summary>
    private void MaterialCardsCollection(bool AutoSelect = false)
    {
        // Old item objects are destroyed here, and MakeMaterialList clears the map later.
        if(InstListItem != null)
        {
            foreach (var item in InstListItem.Values)
            {
                Destroy(item);
            }
        }

        if (SeletedIdx.Count != 0)
            SeletedIdx.Clear();

        materialCardIdx = string.Empty;

        if (!AutoSelect)
        {
            var agentMaterial = sslProcess.I.Layer.GetDialogAgent().Find(dlgCardSelect_ID) as unitDCardSelect;
            if (agentMaterial != null && agentMaterial.GetSelectedIndex().Count > 0)
            {
                for (int i = 0; i < agentMaterial.GetSelectedIndex().Count; ++i)
                {
                    if(SeletedIdx.Count >= 30)
                    {
                        continue;
                    }

                    materialCardIdx += agentMaterial.GetSelectedIndex()[i] + ",";
                    SeletedIdx.Add(agentMaterial.GetSelectedIndex()[i]);
                }
            }
        }
        else
        {
            if (AutoSelectList == null || AutoSelectList.Count <= 0)
            {
                // With no candidates, a notice is shown and the code goes on with an empty
                // SeletedIdx, so the current materials are cleared.
                StartCoroutine(sslProcess.I.Layer.GetDialogAgent().NoticeDialog(Localization.Get("PE0984"), Localization.Get("PE0451"), null, Localization.Get("PE0580"), eNpcPopupT.NpcPopup_Kami));
            }

            if (AutoSelectList != null && AutoSelectList.Count > 0)
            {
                // Candidates are added until the target's exp reaches its grade's maximum.
                // Example: limit 1000, current exp 700, candidates worth 200 each: after the
                // first, 900; after the second, 1100, so the loop stops with two cards.
                int NeedRawExp = 0;
                int ExpSum = 0;
                InventoryData invenData = RO_Card.GetInventory(targetCardIdx, DB_Account.I.MID);
                // If the target has no inventory data, both values stay 0, and the loop stops
                // after the first candidate that has inventory data.
                if(invenData != null)
                {
                    NeedRawExp = CT_CardExpInfos.I.GetMaxLimitExp(invenData.GetRare);
                    ExpSum = invenData.Exp;
                }

                for (int i = 0; i < AutoSelectList.Count; i++)
                {    
                    if(!SeletedIdx.Contains(AutoSelectList[i]))
                    {
                        if (SeletedIdx.Count >= 30)
                        {
                            continue;
                        }

                        materialCardIdx += AutoSelectList[i] + ",";
                        SeletedIdx.Add(AutoSelectList[i]);

                        InventoryData preinvenData = RO_Card.GetInventory(AutoSelectList[i], DB_Account.I.MID);

                        if (preinvenData != null)
                        {
                            CT_CardExpInfos.Row tbl = CT_CardExpInfos.I.Find<CT_CardExpInfos.Row>(new string[] { "Grade", "Level" }, new object[] { preinvenData.GetRare, preinvenData.Lv });
                            // Each card's table RawExp goes through the daily buff before it is
                            // added.
                            ExpSum += DB_WeekDailyBuff.GetEnchantExp((int)tbl.RawExp);

                            if (ExpSum >= NeedRawExp)
                            {
                                break;
                            }
                        }

                        // Each added candidate is removed and i is stepped back, so the next
                        // candidate moves into slot i. Candidates already selected, or skipped at
                        // the cap, stay in the list, and i moves past them.
                        AutoSelectList.Remove(AutoSelectList[i]);
                        i--;
                    }
                }

                // Cleared so that each auto run needs a new list from AutoSetMaterialItem.
                AutoSelectList.Clear();
            }
        }

        // SeletedIdx itself is passed, so removing the target index there also removes it from
        // SeletedIdx.
        MsgInsertMaterialCardToEnchant(SeletedIdx);
    }

    /// <summary>
    /// Choosing a different target clears every material and warning flag; choosing the same target
    /// again only rebuilds its card.
    /// </summary>
    private void MsgInsertTargetCardToEnchant(long inventoryIndex)
    {
        if (targetCardIdx != inventoryIndex)
        {
            targetCardIdx = inventoryIndex;
            SeletedIdx.Clear();
            materialCardIdx = string.Empty;
            dataList.Clear();
            ListUpdate();
            ClickAllow();
            is3GradeNotice = false;
            isDRankNoitce = false;
        }

        InventoryData dataCard = RO_Card.GetInventory(targetCardIdx, DB_Account.I.MID);
        if (dataCard != null)
        {
            StartCoroutine(MakeTargetCard(dataCard));
        }
        else
        {
            Debug.LogError("Insert card to deck - invalid card data");
            return;
        }
    }

    /// <summary>
    /// Rebuilds dataList from the given indices after removing at most one occurrence of the
    /// target's index.
    /// </summary>
    private void MsgInsertMaterialCardToEnchant(List<long> inventoryIndex)
    {
        if (dataList.Count != 0)
        {
            dataList.Clear();
        }

        if (targetCardIdx != 0)
        {
            for (int i = 0; i < inventoryIndex.Count; i++)
            {
                if (inventoryIndex[i] == targetCardIdx)
                {
                    inventoryIndex.RemoveAt(i);
                    break;
                }
            }
        }

        foreach (long matCardIdx in inventoryIndex)
        {
            InventoryData dataCard = RO_Card.GetInventory(matCardIdx, DB_Account.I.MID);
            // A missing inventory entry logs an error and returns, leaving dataList partly filled
            // and no rebuild started.
            if (dataCard == null)
            {
                Debug.LogError("Insert card to deck - invalid card data");
                return;
            }
            dataList.Add(dataCard);
        }

        StartCoroutine(MakeMaterialList());
    }

    /// <summary>
    /// Opens the card-select dialog in single-select mode for the target. This works only while
    /// unlocked, and the network loading lock is released in SetDialog_CardSelectSingle.
    /// </summary>
    public void MsgBtnLeftBox()
    {
        sslProcess.I.Sound.Play_Sound(eSndSE.UI_ButtonClick, null, null);

        if (isLock == false)
        {
            isLock = true;
            sslProcess.I.Layer.GetDialogAgent().LockDialog(eLoadingVis.Network, true);
            // On the first click, the dialog is created asynchronously and this method receives
            // its Guid as the callback; later clicks call it directly with the stored id.
            if (dlgCardSelect_ID == Guid.Empty)
            {
                // 갱신체크를 하지 않으려면 최초생성 후 true로 체크해서 해제하면 됨
                StartCoroutine(sslProcess.I.Layer.GetDialogAgent().Show(eDialogInst.CardSelect, SetDialog_CardSelectSingle, true));
            }
            else
            {
                SetDialog_CardSelectSingle(dlgCardSelect_ID);
            }
        }
    }

    protected void SetDialog_CardSelectSingle(Guid id)
    {
        dlgCardSelect_ID = id;

        var agent = sslProcess.I.Layer.GetDialogAgent().Find(dlgCardSelect_ID) as unitDCardSelect;
        // The UnityEngine.Object bool conversion is false for a missing or destroyed dialog, and
        // then the deck does not slide.
        if (agent)
        {
            agent.SetDialog_CardSelect(DeckSlotNum.None,
                                       targetCardIdx,
                                       SeletedIdx,
                                       unitDCardSelect.SelectType.SingleSelect,
                                       eLayOutInst.Enchant,
                                       gameObject,
                                       "MsgInsertTargetCard",
                                       unitDCardSelect.UseType.Base);

            SlideDeck(true);
        }
        sslProcess.I.Layer.GetDialogAgent().UnLockDialog(eLoadingVis.Network);
    }
    
    /// <summary>
    /// Material selection needs a target first. Without one, a notice is shown and closing it
    /// re-allows all input.
    /// </summary>
    public void MsgbtnRightBox()
    {
        sslProcess.I.Sound.Play_Sound(eSndSE.UI_ButtonClick, null, null);

        if (null == scriptSelectedCard)
        {
            StartCoroutine(sslProcess.I.Layer.GetDialogAgent().NoticeDialog(
                Localization.Get("layoutEnchant0"),
                Localization.Get("PE0451"),
                sslProcess.I.GetInput.SetClickAllowAll,
                Localization.Get("PE0580"),
                eNpcPopupT.NpcPopup_Kami));
        }
        else
        {
            if (isLock == false)
            {
                isLock = true;
                if (dlgCardSelect_ID == Guid.Empty)
                {
                    // 갱신체크를 하지 않으려면 최초생성 후 true로 체크해서 해제하면 됨
                    StartCoroutine(sslProcess.I.Layer.GetDialogAgent().Show(eDialogInst.CardSelect, SetDialog_CardSelectMulti, true));
                }
                else
                {
                    SetDialog_CardSelectMulti(dlgCardSelect_ID);
                }
            }
        }
    }

    protected void SetDialog_CardSelectMulti(Guid id)
    {
        dlgCardSelect_ID = id;

        var agent = sslProcess.I.Layer.GetDialogAgent().Find(dlgCardSelect_ID) as unitDCardSelect;
        // Both calls pass the current SeletedIdx, so the dialog opens with the existing materials
        // preselected.
        if (agent)
        {
            if (string.IsNullOrEmpty(materialCardIdx) && 0 >= SeletedIdx.Count)
            {
                agent.SetDialog_CardSelect(DeckSlotNum.None,
                                           targetCardIdx,
                                           SeletedIdx,
                                           unitDCardSelect.SelectType.MultiSelect,
                                           eLayOutInst.Enchant,
                                           gameObject,
                                           "MsgInsertMaterialCard",
                                           unitDCardSelect.UseType.Material);
            }
            else
            {
                agent.SetDialog_CardSelect(DeckSlotNum.None,
                                           targetCardIdx,
                                           SeletedIdx,
                                           unitDCardSelect.SelectType.MultiSelect,
                                           eLayOutInst.Enchant,
                                           gameObject,
                                           "MsgInsertMaterialCard", unitDCardSelect.UseType.Material);
            }

            SlideDeck(true);
        }

        sslProcess.I.Layer.GetDialogAgent().UnLockDialog(eLoadingVis.Network);
    }

    /// <summary>
    /// Checks run in this order: no target, target already at max level and rank, a rank-1
    /// material, a rarity-3 material, and finally whether any materials exist. Only the first check
    /// that applies acts.
    /// </summary>
    public void MsgBtnDecision()
    {
        sslProcess.I.Sound.Play_Sound(eSndSE.UI_ButtonClick, null, null);

        if (targetCardIdx == 0)
        {
            // ClickAllow is the close callback, which restores key event clicks after the notice.
            StartCoroutine(sslProcess.I.Layer.GetDialogAgent().NoticeDialog(
                Localization.Get("layoutEnchant1"),
                Localization.Get("common0"),
                ClickAllow,
                Localization.Get("PE0580"),
                eNpcPopupT.NpcPopup_Kami));
            return;
        }

        InventoryData targetCard = RO_Card.GetInventory(targetCardIdx, DB_Account.I.MID);
        CT_CardInfos.Row targetCardCT = CT_CardInfos.I[targetCard.CardID];

        // Sending is blocked only when both MaxLevel and MaxRank are reached.
        if (targetCard != null && targetCardCT != null)
            if (targetCardCT.MaxLevel == targetCard.Lv && targetCardCT.MaxRank == targetCard.Rank)
            {
                StartCoroutine(sslProcess.I.Layer.GetDialogAgent().NoticeDialog(
                    Localization.Get("layoutEnchant2"),
                    Localization.Get("common0"),
                    ClickAllow,
                    Localization.Get("PE0580"),
                    eNpcPopupT.NpcPopup_Kami));
                return;
            }

        // If both flags are set, only the rank warning appears. Confirming it sends the request
        // directly, and cancelling calls ClickAllow.
        if (isDRankNoitce == true)
        {
            StartCoroutine(sslProcess.I.Layer.GetDialogAgent().ConfirmDialog(
                Localization.Get("layoutEnchant3"),
                Localization.Get("common0"),
                Localization.Get("common1"),
                NetSend_CardEnchant,
                ClickAllow,
                Localization.Get("PE0580"),
                eNpcPopupT.NpcPopup_Kami,
                false));
            return;
        }

        if (is3GradeNotice == true)
        {
            StartCoroutine(sslProcess.I.Layer.GetDialogAgent().ConfirmDialog(
                Localization.Get("layoutEnchant4"),
                Localization.Get("common0"),
                Localization.Get("common1"),
                NetSend_CardEnchant,
                ClickAllow,
                Localization.Get("PE0580"),
                eNpcPopupT.NpcPopup_Kami,
                false));
            return;
        }

        // A non-empty index string means at least one material is selected.
        if (0 < materialCardIdx.Length)
        {
            NetSend_CardEnchant();
        }
        else
        {
            StartCoroutine(sslProcess.I.Layer.GetDialogAgent().NoticeDialog(
                Localization.Get("layoutEnchant5"),
                Localization.Get("common0"),
                ClickAllow,
                Localization.Get("PE0580"),
                eNpcPopupT.NpcPopup_Kami));
            return;
        }
    }

    public void ClickAllow()
    {
        sslProcess.I.GetInput.SetClickAllow(true, sslInputManager.KEY_EVENT);
    }

    /// <summary>
    /// materialCardIdx must be non-empty, because Substring(0, Length - 1) drops the final comma:
    /// "5,12," becomes "5,12" and splits into {"5","12"}. MsgBtnDecision makes sure of this before
    /// calling.
    /// </summary>
    public void NetSend_CardEnchant()
    {
        // Read before the request is sent. PlayEnchant compares its Rank with the one read after
        // success.
        _beforeCardData = RO_Card.GetInventory(targetCardIdx, DB_Account.I.MID);

        sendMaterialCardIdx = string.Empty;
        sendMaterialCardIdx = materialCardIdx.Substring(0, materialCardIdx.Length - 1);

        RM.EnchantCard(targetCardIdx, sendMaterialCardIdx.Split(','))
            .RequestSuccess(rm =>
                            {
                                // On success, the lucky id is kept for the popup, the card sort
                                // data is synced, and the card is read again as _afterCardData
                                // before the popup opens.
                                nEnchantLuckyID = (rm as Dorvaria.Japan.RM_EnchantCard).EnchantLuckyID;
                                unitDCardSelect.SortCards.CardSync();
                                _afterCardData = RO_Card.GetInventory(targetCardIdx,
                                                                      DB_Account.I.MID);
                                bReplayEnchant = false;

                                StartCoroutine(ShowEnchantPopup());
                            }, true, 0f);
    }

    private IEnumerator ShowEnchantPopup()
    {
        yield return StartCoroutine(sslProcess.I.Layer.GetDialogAgent().Show(eDialogInst.EnchantPopup,
                                                                             PlayEnchant, true));
    }

    /// <summary>
    /// Pauses the background sound and configures the popup with the after data and
    /// "EnchantComplete" as its finish message. Example: rank 2 before and 3 after sets
    /// rankupCheck.
    /// </summary>
    public void PlayEnchant(Guid id)
    {
        if (soundBG != null)
        {
            soundBG.Pause();
        }

        bool rankupCheck = false;
        if (_afterCardData.Rank > _beforeCardData.Rank)
        {
            rankupCheck = true;
        }

        unitDEnchantPopup dialog = sslProcess.I.Layer.GetDialogAgent().Find(id) as unitDEnchantPopup;
        if (dialog != null)
        {
            StartCoroutine(dialog.SetEnchantPopup(_afterCardData, gameObject,
                                                  "EnchantComplete", rankupCheck, nEnchantLuckyID));
        }
    }

    /// <summary>
    /// Clears the materials, shows the card-up result dialog and then rebuilds the target card from
    /// _afterCardData.
    /// </summary>
    public IEnumerator EnchantComplete()
    {
        dataList.Clear();
        SeletedIdx.Clear();
        materialCardIdx = string.Empty;
        ListUpdate();

        addTotalExp = 0;

        yield return
            StartCoroutine(sslProcess.I.Layer.GetDialogAgent()
                .Show(eDialogInst.CardUpResult, null, false));

        // The dialog is shown with no callback, so it is found here as the last dialog the agent
        // created.
        Guid dialogId = sslProcess.I.Layer.GetDialogAgent().GetLastID();

        unitDCardUpResult dialog =
            sslProcess.I.Layer.GetDialogAgent().Find(dialogId) as unitDCardUpResult;
        if (dialog != null)
        {
            // bReplayEnchant picks the second name argument: "1" when it is true,
            // "EnchantResultDouble" otherwise.
            if (bReplayEnchant == true)
            {
                yield return StartCoroutine(
                    dialog.SetCardUpResult(gameObject, "EnchantResultOK",
                                           "1",
                                           _beforeCardData, _afterCardData,
                                           unitDCardUpResult.CallType.Enchant));
            }
            else
            {
                yield return StartCoroutine(
                    dialog.SetCardUpResult(gameObject, "EnchantResultOK",
                                           "EnchantResultDouble",
                                           _beforeCardData, _afterCardData,
                                           unitDCardUpResult.CallType.Enchant));
            }
        }
        // Rebuilding from _afterCardData updates the preview and the auto-select button state for
        // the new level.
        yield return StartCoroutine(MakeTargetCard(_afterCardData));
        yield return StartCoroutine(MakeMaterialList());
    }

    /// <summary>
    /// Resumes the background sound, refreshes the exp preview and re-allows clicks after the
    /// result dialog.
    /// </summary>
    public void EnchantResultOK()
    {
        if (soundBG != null)
        {
            soundBG.Play();
        }

        if (scriptSelectedCard != null)
            scriptSelectedCard.SetAfterExpInfo(addTotalExp, CheckRankUpCount());

        ClickAllow();
    }

    public void CardInventoryAdd()
    {
        sslProcess.I.Sound.Play_Sound(eSndSE.UI_ButtonClick, null, null);

        // If slot extension items remain, the item-use popup opens; otherwise the slot extension
        // popup opens.
        if (0 < SSLUtil.GetRestSlotExtendItemCount())
        {
            sslProcess.I.Layer.GetDialogAgent().OpenItemUsePopup();
        }
        else
        {
            sslProcess.I.Layer.GetDialogAgent().OpenCardSlotExtendPopup(null, string.Empty, string.Empty);
        }
    }

    public void MsgClickGuidePopup()
    {
        // isInputSignal comes from the base class; the guide popup opens only while it is true.
        if (isInputSignal)
        {
            sslProcess.I.Layer.GetDialogAgent().OpenGuidePopup(sslProcess.I.Layer.GetLayoutType());
        }
    }

    /// <summary>
    /// Works in two steps: the first press clears the materials, and a press with no materials
    /// removes the target and shows the left placeholder again.
    /// </summary>
    public void MsgClickCancel()
    {
        if (dataList.Count > 0)
        {
            SeletedIdx.Clear();
            materialCardIdx = string.Empty;
            dataList.Clear();
            ListUpdate();
            ClickAllow();
            is3GradeNotice = false;
            isDRankNoitce = false;
        }
        else
        {
            if (TargetCardObj != null)
            {
                DestroyObject(TargetCardObj);
                TargetCardObj = null;
                targetCardIdx = 0;
                layerLeftBoxInfo.SetActive(true);
                ClickAllow();
            }
            else
            {
                ClickAllow();
            }
        }
    }

    /// <summary>
    /// Auto-select needs a target. The AutoSelect dialog is given AutoSetMaterialItem as the
    /// callback for the choices the player makes.
    /// </summary>
    public void MsgClick_AutoSelect()
    {
        sslProcess.I.Sound.Play_Sound(eSndSE.UI_ButtonClick, null, null);
        if (null == scriptSelectedCard)
        {
            StartCoroutine(sslProcess.I.Layer.GetDialogAgent().NoticeDialog(
                Localization.Get("layoutEnchant0"),
                Localization.Get("PE0451"),
                sslProcess.I.GetInput.SetClickAllowAll,
                Localization.Get("PE0580"),
                eNpcPopupT.NpcPopup_Kami));
        }
        else
        {
            StartCoroutine(sslProcess.I.Layer.GetDialogAgent().Show(eDialogInst.AutoSelect, delegate (Guid dialogid)
            {
                unitDAutoSelect dialog = sslProcess.I.Layer.GetDialogAgent().Find(dialogid) as unitDAutoSelect;
                if (dialog != null)
                {
                    dialog.InitAutoSelect(AutoSetMaterialItem, CardAutoSelect.AutoSelectType.Enchant);
                }
            }, true));
        }
    }

    public void AutoSetMaterialItem(Dictionary<CardAutoSelect.eAutoSelectItem, bool> dicSelectItem)
    {
        // Candidates are chosen for the current targetCardIdx and then added through the auto path
        // of MaterialCardsCollection.
        AutoSelectList = auto.GetCardAutoSelect(CardAutoSelect.AutoSelectType.Enchant, dicSelectItem, targetCardIdx);

        MaterialCardsCollection(true);
    }

    /// <summary>
    /// Turns the auto-select button on or off by toggling its collider, and changes the label's
    /// effect colour and alpha to match.
    /// </summary>
    private void ChangStateButton(bool isActive)
    {
        UIButtonManaged btn = btn_autoSelect.GetComponent<UIButtonManaged>();
        BoxCollider col = btn_autoSelect.GetComponent<BoxCollider>();
        UILabel lbl = btn_autoSelect.GetComponentInChildren<UILabel>();

        // If any of the three components is missing, the button is left unchanged.
        if (btn == null || col == null || lbl == null)
            return;

        if (isActive)
        {
            col.enabled = true;
            lbl.effectColor = new Color(0, 0.298f, 0.588f);
            lbl.alpha = 255f;
        }
        else
        {
            col.enabled = false;
            lbl.effectColor = Color.black;
            lbl.alpha = 190f;
        }

        // Turning the component off and on again makes Unity run its disable and enable handling,
        // so the button refreshes its state.
        btn.enabled = false;
        btn.enabled = true;
    }
}
