/*
 * Shows a two-option summon purchase dialog for a gacha row. SetSummonPopup takes the banner
 * caller and the row, resets both price slots, and fills the slot named by each of the row's Pos1
 * and Pos2 box entries. It then drops hidden buttons from the grid. Slot 0 is the right panel with
 * codeButton1, and slot 1 is the left panel with codeButton0. The left click calls the caller's
 * single summon and the right click its ten summon. Initialize also starts an NPC art load without
 * waiting for it, and Shutdown clears that texture.
 */
using UnityEngine;
using System.Collections;
using System;

using Dorvaria;
using Dorvaria.Japan;
using Mosframe;

public class unitDGachaSelectPopup : sslDialogUnit
{
	/// <summary>
	/// Handles for one price slot: the panel, currency icon and price label, the sale sub-panel
	/// with its strike line and old-price label, and the slot's button in the grid.
	/// </summary>
	public struct PriceInfo
	{
		public GameObject go;
		public UISprite	 Icon;
		public UILabel	 Price;
		
		public GameObject goSale;
		public UISprite	 SaleLine;
		public UILabel	 SalePrice;
		
		public GameObject goButton;
	}
	public PriceInfo[]	Prices;
	
	ctrlGachaBanner_Item _caller;
	DB_Gacha.Row		 _gachaData;
	
	UILabel[]		lbl_Name;
	UILabel[]		lbl_Button;
	UIGrid			grid;
	UIButtonManaged	btn_Disable;
	UISprite		spr_Button;
	
	public UITexture TexNpc;
	public string NpcName = string.Empty;

	public override void GotoTop() { base.GotoTop(); }
	
	public override IEnumerator Initialize()
	{
		yield return StartCoroutine(base.Initialize());

		StartCoroutine(InitializeAsync());

		AndroidManager.I.SetBackButtonAction(MsgClickClose);

		yield return null;
	}
	
	public override IEnumerator Shutdown()
	{
		if(TexNpc != null)
		{
			TexNpc.material = null;
			TexNpc.mainTexture = null;
		}
		
		AndroidManager.I.RemoveBackButtonAction();
		
		yield return StartCoroutine(base.Shutdown());
	}
	
	protected override void Awake()
	{
		base.Awake();

		grid = transform.FindChild("dlg_Root/gridButton").GetComponent<UIGrid>();
		
		// codeButton0 is also Prices[1].goButton, so disabling it affects the left slot.
		btn_Disable = transform.FindChild("dlg_Root/gridButton/codeButton0").GetComponent<UIButtonManaged>();
		spr_Button = transform.FindChild("dlg_Root/gridButton/codeButton0/Background").GetComponent<UISprite>();
		
		Prices = new PriceInfo[2];
		Prices[0].go = transform.FindChild("dlg_Root/Right").gameObject;
		Prices[0].Icon = transform.FindChild("dlg_Root/Right/Icon").GetComponent<UISprite>();
		Prices[0].Price = transform.FindChild("dlg_Root/Right/Price").GetComponent<UILabel>();
		Prices[0].goSale = transform.FindChild("dlg_Root/Right/Sale").gameObject;
		Prices[0].SaleLine = transform.FindChild("dlg_Root/Right/Sale/Line").GetComponent<UISprite>();
		Prices[0].SalePrice = transform.FindChild("dlg_Root/Right/Sale/Price").GetComponent<UILabel>();
		Prices[0].goButton = transform.FindChild("dlg_Root/gridButton/codeButton1").gameObject;

		Prices[1].go = transform.FindChild("dlg_Root/Left").gameObject;
		Prices[1].Icon = transform.FindChild("dlg_Root/Left/Icon").GetComponent<UISprite>();
		Prices[1].Price = transform.FindChild("dlg_Root/Left/Price").GetComponent<UILabel>();
		Prices[1].goSale = transform.FindChild("dlg_Root/Left/Sale").gameObject;
		Prices[1].SaleLine = transform.FindChild("dlg_Root/Left/Sale/Line").GetComponent<UISprite>();
		Prices[1].SalePrice = transform.FindChild("dlg_Root/Left/Sale/Price").GetComponent<UILabel>();
		Prices[1].goButton = transform.FindChild("dlg_Root/gridButton/codeButton0").gameObject;
		
		lbl_Name = new UILabel[2];
		lbl_Name[0] = transform.FindChild("dlg_Root/Right/Name").GetComponent<UILabel>();
		lbl_Name[1] = transform.FindChild("dlg_Root/Left/Name").GetComponent<UILabel>();
		
		lbl_Button = new UILabel[2];
		lbl_Button[0] = transform.FindChild("dlg_Root/gridButton/codeButton1/Label").GetComponent<UILabel>();
		lbl_Button[1] = transform.FindChild("dlg_Root/gridButton/codeButton0/Label").GetComponent<UILabel>();
		
		// Both slots start hidden, and only SetBoxInfo turns a slot on.
		Prices[0].goButton.SetActive(false);
		Prices[0].go.SetActive(false);
		Prices[1].goButton.SetActive(false);
		Prices[1].go.SetActive(false);

	}
	
	IEnumerator InitializeAsync()
	{
		if(TexNpc != null && !string.IsNullOrEmpty(NpcName))
		{
			yield return StartCoroutine(LoadBundle(SSL.ePathT.Tex2DNpc, NpcName));
			
			Material matNpc = GetBundleAsset<Material>(SSL.ePathT.Tex2DNpc, NpcName);

			if (matNpc != null)
			{
				// The NPC image pops in by scaling from zero to full size over 0.1 seconds.
				TweenScale TScale = TexNpc.gameObject.AddComponent<TweenScale>();
				TScale.enabled = true;
				
				TScale.duration = 0.1f;
				
				TScale.from = Vector3.zero;
				TScale.to = Vector3.one;
				
				TexNpc.material = matNpc;
				TexNpc.mainTexture = matNpc.mainTexture;
			}
		}

		yield return null;
	}
	
	public void SetSummonPopup(ctrlGachaBanner_Item caller, DB_Gacha.Row gachaData)
	{
		_caller = caller;
		_gachaData = gachaData;

		// These are the default names and button labels; an item-cost box overwrites them in
		// SetBoxInfo.
		lbl_Name[0].text = Localization.Get("PE0675");
		lbl_Name[1].text = Localization.Get("PE0674");
		lbl_Button[0].text = Localization.Get("PE0675");
		lbl_Button[1].text = Localization.Get("PE0674");
		
		Prices[0].go.SetActive(false);
		Prices[1].go.SetActive(false);
		
		Prices[0].goButton.SetActive(false);
		Prices[1].goButton.SetActive(false);
		
		SetBoxInfo(_gachaData.Attribute.Boxs.Pos1);
		SetBoxInfo(_gachaData.Attribute.Boxs.Pos2);

		ButtonReposition();
	}
	
	void SetBoxInfo(DB_Gacha.Row.Attributes.BOX_INFO.ITEM_INFO iteminfo)
	{
		// A box whose Position is neither "right" nor "left" is skipped and its slot stays hidden.
		// Two boxes with the same Position fill the same slot, and the second one wins.
		if(iteminfo.Position.CompareTo("right") == 0)
		{
			SetBoxInfo(0, iteminfo);
		}
		else if(iteminfo.Position.CompareTo("left") == 0)
		{
			SetBoxInfo(1, iteminfo);
		}
	}
	
	void SetBoxInfo(int Index, DB_Gacha.Row.Attributes.BOX_INFO.ITEM_INFO iteminfo)
	{
		Prices[Index].go.SetActive(true);
		Prices[Index].goButton.SetActive(true);
		
		Prices[Index].Icon.spriteName = CT_ItemInfos.I.GetIconName(iteminfo.ItemType, iteminfo.ItemName);
		
		if(iteminfo.ItemType.CompareTo("item") == 0)
		{	
			// ItemName holds the item id as text. If it doesn't parse, the id stays 0 and the
			// owned count is looked up for 0.
			int iTemp = 0;
			int.TryParse(iteminfo.ItemName, out iTemp);
			int HaveCount = RO_Item.GetItemCount(iTemp);
			
			Prices[Index].goSale.SetActive(false);
			// The localized format gets the price as argument 0 and the owned count as argument 1.
			Prices[Index].Price.text = string.Format(Localization.Get("PE0886"), iteminfo.Price.Value, HaveCount);
			
			// Item cost switches the names and button labels of both slots, not just this one.
			lbl_Name[0].text = Localization.Get("PE0762");
			lbl_Name[1].text = Localization.Get("PE0761");
			lbl_Button[0].text = Localization.Get("PE0762");
			lbl_Button[1].text = Localization.Get("PE0761");

			// With none owned, codeButton0 (the left slot's button) is disabled and its label
			// outline greyed, whichever slot this box filled.
			if(HaveCount == 0)
			{
				btn_Disable.isEnabled = false;
				
				lbl_Button[1].effectColor = new Color32(100, 100, 100, 255);
			}
		}
		else 
		{
			// A sale applies when the box names a LimitBox, the row has a "Pos"+LimitBox entry,
			// and the row's LimitBuy is below that box's Use value.
			if(!string.IsNullOrEmpty(iteminfo.LimitBox) &&
				   _gachaData.Attribute.Boxs.IsValue("Pos" + iteminfo.LimitBox) && 
				   _gachaData.LimitBuy < (
				                         _gachaData.Attribute.Boxs[iteminfo.LimitBox] as DB_Gacha.Row.Attributes.BOX_INFO.ITEM_INFO
				                       ).Use)
			{
				Prices[Index].goSale.SetActive(true);
				
				var saleData = _gachaData.Attribute.Boxs[iteminfo.LimitBox] as DB_Gacha.Row.Attributes.BOX_INFO.ITEM_INFO;
				
				string saleOffString = DB_Gacha.I.GetSaleOFF(_gachaData);
				
				Prices[Index].SalePrice.text = string.Format("{0:#,##0}", iteminfo.Price.Value);
				Prices[Index].SaleLine.width = Prices[Index].SalePrice.width + 10;
				
				Prices[Index].Price.text = string.Format("{0:#,##0}", saleData.Price.Value);
			}
			else if(_gachaData.FeverTime != 0 && !string.IsNullOrEmpty(iteminfo.FeverBox))
			{
				// During fever time the sale panel stays hidden, so only the fever box price shows
				// in the main label.
				Prices[Index].goSale.SetActive(false);
				
				var feverData = _gachaData.Attribute.Boxs[iteminfo.FeverBox] as DB_Gacha.Row.Attributes.BOX_INFO.ITEM_INFO;
				
				string saleOffString = DB_Gacha.I.GetSaleOFF(_gachaData);
				
				Prices[Index].SalePrice.text = string.Format("{0:#,##0}", iteminfo.Price.Value);
				Prices[Index].SaleLine.width = Prices[Index].SalePrice.width + 10;
				
				Prices[Index].Price.text = string.Format("{0:#,##0}", feverData.Price.Value);
			}
			else
			{
			    Prices[Index].goSale.SetActive(false);
				Prices[Index].Price.text = string.Format("{0:#,##0}", iteminfo.Price.Value);
			}
		}
	}
	
	void ButtonReposition()
	{
		for(int i=0; i<Prices.Length; ++i)
		{
			// Inactive buttons are removed from the grid so only the shown ones are laid out.
			if(Prices[i].goButton.activeSelf == false)
			{
				grid.RemoveChild(Prices[i].goButton.transform);
			}
		}
	}
	
	public void MsgClickLeft()
	{
		_caller.MsgSummonOne();
		
		Hide();
	}
	
	public void MsgClickRight()
	{
		_caller.MsgSummonTen();
		
		Hide();
	}
	
	public void MsgClickClose()
	{
		
		// Closing without a choice plays sound 101 and re-allows all clicks before hiding.
		sslProcess.I.Sound.Play_Sound(101);
		sslProcess.I.GetInput.SetClickAllowAll();
		
		Hide();
	}
}
