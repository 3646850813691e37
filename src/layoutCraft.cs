/*
 * Runs the crafting screen, where five slot controls show what each craft slot holds and locked
 * slots carry a price. InitializeSync loads the background, creates the five controls disabled and
 * calls GetCraftData, which requests the craft list and then the CraftShop list. Only after both
 * succeed does CollectCraftData turn the character's slots, free capacity and shop products into
 * one CraftSlotData per slot number, hand them to the controls and enable them. The main-menu and
 * coin dialogs are opened disabled and follow this layout's enable and disable calls.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using Dorvaria.Japan;

public class layoutCraft : sslLayoutUnit
{
    /// <summary>
    /// Lock marks shop slots beyond the owned count, Empty an owned slot with nothing crafting,
    /// Progress a craft with time left, and Complete one whose remaining time is zero.
    /// </summary>
    public enum SlotStatus
    {
        Lock,
        Empty,
        Progress,
        Complete,
    }

    /// <summary>
    /// View data for one slot, keyed by slot number in dicCraftData; shopIdx holds the shop row's
    /// Idx only for locked slots and is set to 0 for the others.
    /// </summary>
    public class CraftSlotData
    {
        public SlotStatus               status;
        public SSL.eCraftObjectType     objectType;

        public string   name;
        public string   img;
        public string   desc;
        public float    price;
        public string   priceType;

        public CT_CraftInfos.Row craftdata;

        public long     shopIdx;
        public int      slotIndex;
    }

    protected unitDMainMenu dialogMainMenu = null;
    protected unitDCoinCollection dialogCoin = null;

    [SerializeField]
    private UITexture texBackground;

    [SerializeField]
    private UnityEngine.GameObject prefCraftItem;

    [SerializeField]
    private UIGrid objGrid;

    [SerializeField]
    private string texBackgroundName = string.Empty;

    private List<ctrlCraftSlot> listCraftSlot = new List<ctrlCraftSlot>();

    /// <summary>
    /// Slot number (from 1) to view data; cleared and rebuilt on every CollectCraftData call.
    /// </summary>
    private Dictionary<int, CraftSlotData> dicCraftData = new Dictionary<int, CraftSlotData>();

    public layoutCraft()
    {
    }

    public override IEnumerator Initialize()
    {
        yield return StartCoroutine(base.Initialize());

        // InitializeSync is started without waiting, so slot creation and the data requests run
        // alongside the dialog setup below.
        StartCoroutine(InitializeSync());

        yield return StartCoroutine(sslProcess.I.Layer.GetDialogAgent().Show(SSL.eDialogInst.MainMenu,
                                                                             (guid) =>
                                                                             {
                                                                                 dialogMainMenu = sslProcess.I.Layer.GetDialogAgent().Find(guid) as unitDMainMenu;
                                                                                 if (dialogMainMenu != null)
                                                                                 {
                                                                                     dialogMainMenu.DialogDisable();
                                                                                 }
                                                                             }, false));
        yield return StartCoroutine(sslProcess.I.Layer.GetDialogAgent().Show(SSL.eDialogInst.CoinCollection,
                                                                             (guid) =>
                                                                             {
                                                                                 dialogCoin = sslProcess.I.Layer.GetDialogAgent().Find(guid) as unitDCoinCollection;
                                                                                 if (dialogCoin != null)
                                                                                 {
                                                                                     dialogCoin.DialogDisable();
                                                                                 }
                                                                             }, false));
    }

    public override IEnumerator Shutdown()
    {
        if (dialogMainMenu != null)
        {
            dialogMainMenu.Hide();
        }

        if (dialogCoin != null)
        {
            dialogCoin.Hide();
        }


        sslDialogAgent dialogAgent = sslProcess.I.Layer.GetDialogAgent();
        // Any card-selection dialog still open is hidden as well.
        unitDCardSelect cardSelectDialog = dialogAgent.FindType(SSL.eDialogInst.CardSelect) as unitDCardSelect;
        if (cardSelectDialog != null)
        {
            dialogAgent.Hide(cardSelectDialog.ID, true);
        }

        yield return StartCoroutine(base.Shutdown());
    }

    public override void LayoutEnable()
    {
        if (dialogMainMenu != null)
        {
            dialogMainMenu.DialogEnable();
        }

        if (dialogCoin != null)
        {
            dialogCoin.DialogEnable();
        }
        
        base.LayoutEnable();
    }

    public override void LayoutDisable()
    {
        if (dialogMainMenu != null)
        {
            dialogMainMenu.DialogDisable();
        }

        if (dialogCoin != null)
        {
            dialogCoin.DialogDisable();
        }

        base.LayoutDisable();
    }

    private void Initit()
    {
        StartCoroutine(InitializeSync());
    }

    private IEnumerator InitializeSync()
    {
        // Skipped when there is no texture target or no bundle name.
        if (this.texBackground != null && !string.IsNullOrEmpty(texBackgroundName))
        {
            yield return StartCoroutine(base.LoadBundle(SSL.ePathT.Tex2DBack, this.texBackgroundName));
            Material matBackground = GetBundleAsset<Material>(SSL.ePathT.Tex2DBack, this.texBackgroundName, true);
            if (matBackground != null && this.texBackground != null)
            {
                this.texBackground.material = matBackground;
                this.texBackground.mainTexture = matBackground.mainTexture;
            }
        }

        // Fixed at five controls; CollectCraftData reads slot numbers 1 to listCraftSlot.Count
        // from dicCraftData.
        int itemCount = 5;
        for (int i=0 ; i < itemCount ; i++) 
        {
            GameObject instObj = NGUITools.AddChild(objGrid.gameObject, prefCraftItem);
            ctrlCraftSlot ctrlSlot = instObj.GetComponent<ctrlCraftSlot>();
            // Each control is given CollectCraftData as a delegate and starts disabled until data
            // has been applied to it.
            ctrlSlot.Init(CollectCraftData);
			ctrlSlot.ControlDisable();
            
			listCraftSlot.Add(ctrlSlot);
        }
        objGrid.Reposition();

        GetCraftData();
    }

    private void GetCraftData()
    {
        // The shop request starts only after the craft list succeeds, and CollectCraftData runs
        // only after the shop list succeeds.
        RM.GetCraftListALL().RequestSuccess(rm=>{
            RM.GetShopList("CraftShop").RequestSuccess(rm1 => {
                    CollectCraftData();
                });
        });
    }

    public void CollectCraftData()
    {
        dicCraftData.Clear();

        // Number of slots the character owns; slots 1 to slot_max are Empty unless a craft
        // occupies them.
        int slot_max = (int)DB_Character.O.CraftSlot.Value;

        int slot_index = 1;
        // slot_index is not advanced in this loop; it stays 1 so the empty-slot loop below scans
        // from the first slot.
        foreach( var data in DB_Character.O.CraftSlots )
        {
            RO_CraftSlot RoData = data.Value;
            CT_CraftListInfos.Row CraftData = CT_CraftListInfos.I[(long)RoData.CraftIndex];
            // A slot whose CraftIndex has no craft-list row gets no entry here and is filled later
            // as Empty or Lock by its number.
            if ( null == CraftData ) { continue; }

            CraftSlotData NewSlotData = new CraftSlotData();

            // Any other object type leaves name and img null.
            switch( CraftData.ObjectType )
            {
            case SSL.eCraftObjectType.ItemR:
                {
                    CT_ItemInfos.Row ItemData = CT_ItemInfos.I[ (long)CraftData.ObjectID ];
                    NewSlotData.name = ItemData.Name;
                    NewSlotData.img = ItemData.Normal;
                }
                break;

            case SSL.eCraftObjectType.CardR:
                {
                    CT_CardInfos.Row CardData = CT_CardInfos.I[ (long)CraftData.ObjectID ];
                    NewSlotData.name = CardData.Name;
                    NewSlotData.img = CardData.IconThumbnail;
                }
                break;

            case SSL.eCraftObjectType.LuckyboxR:
                {
                    NewSlotData.name = CraftData.Name;
                    NewSlotData.img = CraftData.Thumbnail;
                }
                break;
            }

            NewSlotData.objectType = CraftData.ObjectType;
            NewSlotData.desc = CraftData.Description;
            NewSlotData.price = RoData.GetCostImmeditelyCraft();
            NewSlotData.priceType = "cash";
            NewSlotData.shopIdx = 0;
            NewSlotData.slotIndex = (int)RoData.SlotIndex;

            // A craft with zero remaining time is Complete; anything else is Progress.
            if ( RoData.GetRemainingTime() == 0 )
            {
                NewSlotData.status = SlotStatus.Complete;
            }
            else
            {
                NewSlotData.status = SlotStatus.Progress;
            }

            // Dictionary.Add throws ArgumentException if two craft slots report the same
            // SlotIndex.
            dicCraftData.Add( (int)RoData.SlotIndex, NewSlotData );
        }

        // Fills the gaps among owned slots: with slot_max 3 and a craft in slot 2, slots 1 and 3
        // become Empty and slot_index ends at 4.
        for( ; slot_index < slot_max + 1 ; slot_index++)
        {
            CraftSlotData NewSlot = new CraftSlotData();

            NewSlot.status = SlotStatus.Empty;
            NewSlot.name = Localization.Get("LayoutCraft03");
            NewSlot.desc = Localization.Get("LayoutCraft14");
            NewSlot.price = 0f;
            NewSlot.priceType = string.Empty;
            NewSlot.shopIdx = 0;
            NewSlot.slotIndex = slot_index;
            if (dicCraftData.ContainsKey(slot_index) == false)
            {
                dicCraftData.Add(slot_index, NewSlot);
            }
        }

        DB_Shop.Row Shop = null;
        // Only the first row of DB_CraftShop is used.
        foreach( var data in DB_CraftShop.I )
        {
            Shop = (DB_Shop.Row)data.Value;
            break;
        }
        if ( Shop != null)
        {
            // Numbering continues from slot_max + 1 up to the product count, reading Product and
            // Pays at slot number minus 1. With 5 products and slot_max 3, slots 4 and 5 are Lock
            // using entries 3 and 4; with no more products than owned slots, nothing is added.
            for( ; slot_index < Shop.Attribute.Product.Count + 1 ; slot_index++)
            {
                CraftSlotData ShopSlot = new CraftSlotData();

                ShopSlot.status = SlotStatus.Lock;
                ShopSlot.name = Shop.Attribute.Product[ slot_index - 1].Description;
                ShopSlot.desc = Shop.Attribute.Product[ slot_index - 1].Detail;
                ShopSlot.price = Shop.Attribute.Pays[ slot_index - 1].Price;
                ShopSlot.priceType = Shop.Attribute.Pays[ slot_index - 1].ItemName;
                ShopSlot.shopIdx = Shop.Idx;
                ShopSlot.slotIndex = slot_index;
                if (dicCraftData.ContainsKey(slot_index) == false)
                {
                    dicCraftData.Add(slot_index, ShopSlot);
                }
            }
        }

        // Slot numbers start at 1 while the control list starts at 0. Every number from 1 to the
        // control count must be in dicCraftData, since the indexer throws KeyNotFoundException for
        // a missing key.
        for( int loop_count = 1 ; loop_count < listCraftSlot.Count+1 ; loop_count ++ )
        {
            StartCoroutine( listCraftSlot[loop_count-1].SetCraftSlotData( dicCraftData[loop_count] ) );
            listCraftSlot[loop_count-1].ControlEnable();
        }
    }

    public void MsgClickGuidePopup()
    {
        // Opens the guide for the current layout type only while isInputSignal is true.
        if(this.isInputSignal)
            sslProcess.I.Layer.GetDialogAgent().OpenGuidePopup(sslProcess.I.Layer.GetLayoutType());
    }
}
