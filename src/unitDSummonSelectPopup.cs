/*
 * Builds and drives a summon (gacha) selection popup. Awake caches two purchase buttons, their
 * caption labels and five rate rows from fixed child paths, and hides all of them. SetSummonPopup
 * then fills the title, card list, prices and rates from one DB_Gacha.Row, and stores the caller,
 * the target and two parallel string arrays. When a button is pressed, MessageProcess matches its
 * object name in the text array and sends the paired method name to the caller. Initialize
 * registers MsgClickClose as the Android back action, and Shutdown removes it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Dorvaria.Japan;

public class unitDSummonSelectPopup : sslDialogUnit
{
	/// <summary>
	/// Number of rate rows cached in Awake, found as Prob_0 through Prob_4.
	/// </summary>
	public const int PROB_MAX = 5;

	// 購入ボタン
	public PriceInfo[] Prices;
	/// <summary>
	/// Widgets for one purchase button. Index 0 is layerUp/codeButton0, used for position "right";
	/// index 1 is layerDown/codeButton1, used for "left".
	/// </summary>
	public struct PriceInfo
	{
		public GameObject go;
		public UISprite  Icon;
		public UILabel   Price;
		public GameObject goSale;
		public UISprite  SaleLine;
		public UILabel   SalePrice;
	}
	/// <summary>
	/// Caption labels over the two buttons, indexed the same way as Prices.
	/// </summary>
	UILabel[]  lbl_Name;
	private DB_Gacha.Row _gachaData;

	// このポップを呼び出したオブジェクト
	private GameObject _caller;
	/// <summary>
	/// Object passed as the SendMessage argument when a button's function fires.
	/// </summary>
	private GameObject _executant;
	/// <summary>
	/// Parallel to _function: entry i is the button object name that selects _function[i], the
	/// method invoked on _caller. An empty method name only closes the popup.
	/// </summary>
	private string[] _functiontext;
	private string[] _function;

	// 開催情報
	public UILabel TitleText;

	// ガチャカード
	private GameObject goObtainCard_B;
	/// <summary>
	/// Card prefabs: the _B one is used for ProbInfo.Cards entries and the _S one for
	/// ProbInfo.CLists entries.
	/// </summary>
	private GameObject goObtainCard_S;
	// Cardタブリスト
	private UITable CardList;

	// 排出率
	GameObject[] goProb;
	UILabel[]  ProbRank;
	UILabel[] ProbValue;

	public Transform AcquisitionlistRoot;

	public override void GotoTop()
	{
		base.GotoTop();
	}

	public override System.Collections.IEnumerator Initialize()
	{
		yield return StartCoroutine( base.Initialize() );
		// The back action must be removed in Shutdown, so these two calls stay paired.
		AndroidManager.I.SetBackButtonAction( MsgClickClose );
		yield return null;
	}

	public override System.Collections.IEnumerator Shutdown()
	{
		AndroidManager.I.RemoveBackButtonAction();
		yield return StartCoroutine( base.Shutdown() );
	}

	protected override void Awake()
	{
		base.Awake();

		// Both buttons start hidden, and SetPriceInfo shows only the one whose position matches,
		// so a box with any other position leaves its button hidden.
		Prices = new PriceInfo[2];
		Prices[0].go       = transform.FindChild("dlg_Root/GachaUI/layerUp").gameObject;
		Prices[0].Icon     = transform.FindChild("dlg_Root/GachaUI/layerUp/codeButton0/Type").GetComponent<UISprite>();
		Prices[0].Price    = transform.FindChild("dlg_Root/GachaUI/layerUp/codeButton0/Price").GetComponent<UILabel>();
		Prices[0].goSale   = transform.FindChild("dlg_Root/GachaUI/layerUp/codeButton0/Sale").gameObject;
		Prices[0].SalePrice= transform.FindChild("dlg_Root/GachaUI/layerUp/codeButton0/Sale/Price").GetComponent<UILabel>();
		Prices[0].SaleLine = transform.FindChild("dlg_Root/GachaUI/layerUp/codeButton0/Sale/Line").GetComponent<UISprite>();
		Prices[0].go.SetActive(false);
		
		Prices[1].go       = transform.FindChild("dlg_Root/GachaUI/layerDown").gameObject;
		Prices[1].Icon     = transform.FindChild("dlg_Root/GachaUI/layerDown/codeButton1/Type").GetComponent<UISprite>();
		Prices[1].Price    = transform.FindChild("dlg_Root/GachaUI/layerDown/codeButton1/Price").GetComponent<UILabel>();
		Prices[1].goSale   = transform.FindChild("dlg_Root/GachaUI/layerDown/codeButton1/Sale").gameObject;
		Prices[1].SalePrice= transform.FindChild("dlg_Root/GachaUI/layerDown/codeButton1/Sale/Price").GetComponent<UILabel>();
		Prices[1].SaleLine = transform.FindChild("dlg_Root/GachaUI/layerDown/codeButton1/Sale/Line").GetComponent<UISprite>();
		Prices[1].go.SetActive(false);

		lbl_Name    = new UILabel[2];
		lbl_Name[0] = transform.FindChild("dlg_Root/GachaUI/layerUp/staticCount").GetComponent<UILabel>();
		lbl_Name[1] = transform.FindChild("dlg_Root/GachaUI/layerDown/staticCount").GetComponent<UILabel>();
		// 排出率
		goProb    = new GameObject[PROB_MAX];
		ProbRank  = new UILabel[PROB_MAX];
		ProbValue = new UILabel[PROB_MAX];
		string ProbBase = string.Empty;
		// Each rate row stays hidden until SetSummonPopup shows one row per rate entry.
		for ( int i = 0; i < PROB_MAX; ++i )
		{
			ProbBase          = string.Format( "dlg_Root/GachaUI/Probs/Prob_{0}", i );
			goProb[i]         = transform.FindChild( ProbBase ).gameObject;
			ProbRank[i]       = goProb[i].transform.FindChild("Rank").GetComponent<UILabel>();
			ProbValue[i]      = goProb[i].transform.FindChild("Value").GetComponent<UILabel>();
			goProb[i].SetActive( false );
		}
	}

	/// <summary>
	/// Relies on the arrays built in Awake, so it must run after Awake.
	/// </summary>
	public IEnumerator SetSummonPopup( GameObject caller, GameObject target, string[] functext, string[] func, DB_Gacha.Row GachaData )
	{
		_caller = caller;
		_executant = target;
		_function = func;
		_functiontext = functext;
		_gachaData = GachaData;

		// ドロップ用
		goObtainCard_B = sslProcess.I.Resources.GetResPrefabControl("prefObtainCard_B");
		goObtainCard_S = sslProcess.I.Resources.GetResPrefabControl("prefObtainCard_S");
		CardList = AcquisitionlistRoot.GetComponent<UITable>();
		TitleText.text = string.Format("{0} {1}", _gachaData.Attribute.Attr.Title, Localization.Get("PE0751") );
		// Entries with CardID 0 are skipped and never become cards.
		List<int> BCards = new List<int>();
		foreach( DB_Gacha.Row.Attributes.PROB_INFO.CARD_INFO CardInfo in _gachaData.Attribute.ProbInfo.Cards )
		{
			if ( CardInfo.CardID == 0 )
				continue;
			BCards.Add( (int)CardInfo.CardID );
		}
		// Slist
		List<int> SCards = new List<int>();
		foreach( DB_Gacha.Row.Attributes.PROB_INFO.CARD_INFO CardInfo in _gachaData.Attribute.ProbInfo.CLists )
		{
			if ( CardInfo.CardID == 0 )
				continue;
			SCards.Add( (int)CardInfo.CardID );
		}
		SetGachaList( BCards.ToArray(), SCards.ToArray() );


		// These are default captions. An "item" price box overwrites both of them in SetPriceInfo.
		lbl_Name[0].text = Localization.Get("CL044");
		lbl_Name[1].text = Localization.Get("CL045");
		// 値段セット
		SetPriceInfo( GachaData.Attribute.Boxs.Pos1 );
		SetPriceInfo( GachaData.Attribute.Boxs.Pos2 );

		// 排出率
		List<DB_Gacha.Row.Attributes.PROB_INFO.DESC_INFO> ProbInfo = _gachaData.Attribute.ProbInfo.Probs;
		// Row i shows a star before the rate's name, and the rate text as given.
		for ( int i = 0; i < ProbInfo.Count; ++i )
		{
			goProb[i].SetActive( true );
			ProbRank[i].text  = string.Format( "★{0}", ProbInfo[i].Name);
			ProbValue[i].text = ProbInfo[i].Prob;
		}

		yield return null;
	}

	private void SetPriceInfo( DB_Gacha.Row.Attributes.BOX_INFO.ITEM_INFO iteminfo )
	{
		// "right" goes to index 0 and "left" to index 1. Any other string is ignored.
		if ( iteminfo.Position.CompareTo("right") == 0 )
		{
			// 右
			SetPriceInfo( 0, iteminfo );
		}
		else
		if ( iteminfo.Position.CompareTo("left") == 0 )
		{
			// 左
			SetPriceInfo( 1, iteminfo );
		}
	}
	
	/// <summary>
	/// Picks the price display in this order: an item ticket, a limit box still under its use
	/// count, a fever box, and otherwise the plain price.
	/// </summary>
	public void SetPriceInfo( int Index, DB_Gacha.Row.Attributes.BOX_INFO.ITEM_INFO iteminfo )
	{
		Prices[Index].go.SetActive( true );
		Prices[Index].Icon.spriteName = CT_ItemInfos.I.GetIconName( iteminfo.ItemType, iteminfo.ItemName );

		// セール
		bool UseLimit = false;
		if( !string.IsNullOrEmpty(iteminfo.LimitBox) && _gachaData.Attribute.Boxs.IsValue(string.Concat("Pos", iteminfo.LimitBox)) )
		{
			DB_Gacha.Row.Attributes.BOX_INFO.ITEM_INFO limititem = (DB_Gacha.Row.Attributes.BOX_INFO.ITEM_INFO)_gachaData.Attribute.Boxs[ iteminfo.LimitBox ];
			UseLimit = ( _gachaData.LimitBuy < limititem.Use );
		}

		if ( iteminfo.ItemType.CompareTo("item") == 0 )
		{
			int itemid = 0;
			// If ItemName does not parse, itemid stays 0 and the count is looked up for id 0.
			int.TryParse( iteminfo.ItemName, out itemid );
			int Count = RO_Item.GetItemCount( itemid );
			Prices[Index].goSale.SetActive( false );
			// Shows the ticket price with the owned count, and retitles both captions.
			Prices[Index].Price.text  = string.Format( Localization.Get("PE0886"), iteminfo.Price.Value, Count );
			lbl_Name[0].text = Localization.Get("PE0762");
			lbl_Name[1].text = Localization.Get("PE0761");
		}
		else
		if( !string.IsNullOrEmpty(iteminfo.LimitBox) && _gachaData.Attribute.Boxs.IsValue(string.Concat("Pos", iteminfo.LimitBox)) && _gachaData.LimitBuy < ((DB_Gacha.Row.Attributes.BOX_INFO.ITEM_INFO)_gachaData.Attribute.Boxs[iteminfo.LimitBox]).Use )
		{
			// Sale view: the box's own price goes into SalePrice, under the strike line, and the
			// linked limit box's price becomes the main Price.
			Prices[Index].goSale.SetActive( true );
			// DiaPayLimitの回数で割引されるのでBOXのみ表示して払う時にサーバーのことは気にしない
			DB_Gacha.Row.Attributes.BOX_INFO.ITEM_INFO item = _gachaData.Attribute.Boxs[iteminfo.LimitBox] as DB_Gacha.Row.Attributes.BOX_INFO.ITEM_INFO;
			string SaleOff = DB_Gacha.I.GetSaleOFF( _gachaData );
			Prices[Index].SalePrice.text = string.Format("{0:#,##0}", iteminfo.Price.Value );
			// The strike line is 10 units wider than its label, so an 80-wide price gets a 90-wide
			// line.
			Prices[Index].SaleLine.width = Prices[Index].SalePrice.width + 10;
			Prices[Index].Price.text = string.Format("{0:#,##0}", item.Price.Value );
		}
		else
		if ( _gachaData.FeverTime != 0 && !string.IsNullOrEmpty( iteminfo.FeverBox ) )
		{
			// Used only when FeverTime is nonzero and the box names a fever box. It uses the same
			// layout as the limit sale, with the fever box's price as the main one.
			Prices[Index].goSale.SetActive( true );
			// SALE中
			DB_Gacha.Row.Attributes.BOX_INFO.ITEM_INFO item = _gachaData.Attribute.Boxs[iteminfo.FeverBox] as DB_Gacha.Row.Attributes.BOX_INFO.ITEM_INFO;
			string SaleOff = DB_Gacha.I.GetSaleOFF( _gachaData );
			Prices[Index].SalePrice.text = string.Format("{0:#,##0}", iteminfo.Price.Value );
			Prices[Index].SaleLine.width = Prices[Index].SalePrice.width + 10;
			Prices[Index].Price.text = string.Format("{0:#,##0}", item.Price.Value );
		}
		else
		{
			// Plain price with thousands separators, so 3000 shows as "3,000".
			Prices[Index].goSale.SetActive( false );
			Prices[Index].Price.text  = string.Format("{0:#,##0}", iteminfo.Price.Value );
		}
	}

	public void MessageProcess( GameObject input )
	{
		GameObject Button = input;
		// Buttonを探して処理する
		for ( int i = 0; i < _function.Length; ++i )
		{
			// The first matching name wins. With no match or a null caller, the loop ends and the
			// popup hides without a sound.
			if ( Button.name == _functiontext[ i ] && _caller != null )
			{
				// 音
				if ( _function[ i ] != string.Empty )
				{
					// Hide runs before SendMessage, so the caller acts after this popup is already
					// hiding.
					sslProcess.I.Sound.Play_Sound( 100, null, null );
					Hide();
					_caller.SendMessage( _function[ i ], _executant );
				}
				else
				{
					sslProcess.I.Sound.Play_Sound( 101, null, null );
					Hide();
				}
				return;
			}
		}
		Hide();
	}

	public void MsgClickClose()
	{
		// 音
		sslProcess.I.Sound.Play_Sound( 101, null, null );
		// Re-enables key-event clicks before hiding.
		sslProcess.I.GetInput.SetClickAllow(true, sslInputManager.KEY_EVENT);
		Hide();
	}

	// ガチャリストのカード表示を開始
	private void SetGachaList( int[] Blist, int[] Slist )
	{
		foreach( int CardID in Blist )
		{
			// Ids absent from CT_CardInfos are skipped. Each added card object is named by its
			// card id.
			CT_CardInfos.Row cardinfo = CT_CardInfos.I[ CardID ];
			if ( cardinfo != null )
			{
				GameObject obj = NGUITools.AddChild( AcquisitionlistRoot.gameObject, goObtainCard_B );
				obj.name = cardinfo.CardID.ToString();
				ctrlObtainCard list = obj.GetComponent<ctrlObtainCard>();
				list.SetInfo( cardinfo, dialogRoot[0], true );
			}
		}

		foreach( int CardID in Slist )
		{
			CT_CardInfos.Row cardinfo = CT_CardInfos.I[ CardID ];
			if ( cardinfo != null )
			{
				GameObject obj = NGUITools.AddChild( AcquisitionlistRoot.gameObject, goObtainCard_S );
				obj.name = cardinfo.CardID.ToString();
				ctrlObtainCard list = obj.GetComponent<ctrlObtainCard>();
				list.SetInfo( cardinfo, dialogRoot[0], false );
			}
		}

		// Lays out the table once, after all cards from both lists are added.
		CardList.Reposition();
	}

	public void OnClickBrowser()
	{
		// 規約
		Application.OpenURL("http://notices.example/userboard/usernoticeboard_view.php?idx=3");
		// Restores all input clicks after handing off to the external page.
		sslProcess.I.GetInput.SetClickAllowAll();
	}
}
