/*
 * Drives one shop entry. SetShopPotionItem picks the pay and product entries from a DB_Shop row,
 * loads the item material from a bundle, and fills the name, price, sale, owned-count, limit and
 * bonus widgets. Clicking buy plays a sound and opens the item-buy popup with NetSend_ShopBuy as
 * its confirm action; on server success it notifies the caller through SendMessage and shows a
 * notice. Selecting the item opens a detail panel listing package contents or description text,
 * and layoutShop pins the row until CloseDetail re-enables scrolling. SetShopPotionItem must run
 * first, since the other methods read _data, _productInfo, _productID and _Parent.
 */
using Dorvaria.Japan;
using Mosframe;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ctrlShop_Item : sslControlUnit
{
    [SerializeField] private UISprite icon_Coin;
    [SerializeField] private UILabel input_Coin;
    [SerializeField] private UILabel input_Count;
    [SerializeField] private UITexture input_Item;
    [SerializeField] private UILabel input_ItemInfo;
    [SerializeField] private UILabel input_Name;
    [SerializeField] private UILabel input_Amount;   // 아이템 갯수
    [SerializeField] private UILabel input_LimitBuy; // 구입 제한 횟수
    [SerializeField] private UISprite inputIconBonus; // 표기되는 특별 아이콘
    // 필수
    private GameObject _caller;
    /// <summary>
    /// Shop row being shown. It stays null until SetShopPotionItem receives a non-null data, and
    /// that method dereferences it, so the first call must pass one.
    /// </summary>
    private DB_Shop.Row _data = null;
    // 선택
    [SerializeField] private UILabel input_Sale; // 세일 %표기

    // 한정판매 오브젝트 그룹화
    [SerializeField] private GameObject limitObject;
    [SerializeField] private UILabel currCount = null; // 현재 구매횟수
    [SerializeField] private UILabel limitCount = null; // 설정 구매횟수

    // 상세정보 확인시 노출 되는 콘텐츠 관련 객체
    [SerializeField] private GameObject goDetail = null;
    [SerializeField] private GameObject goPackages = null;
    [SerializeField] private UIScrollView Scroll = null;
    [SerializeField] private UIGrid Grid = null;

    [SerializeField] private GameObject goDescribed = null;
    [SerializeField] private UILabel Label_Desc = null;

    // 상세정보 토글 버튼
    [SerializeField] private GameObject isDetail = null; 

    // 다 팔렸을때 노출
    [SerializeField] private GameObject isSoldOut = null;

    [SerializeField] private BoxCollider BuyBox; //Soldout시 off.
    [SerializeField] private BoxCollider DetailBox; //Soldout시 off

    // 상점 레이아웃
    private layoutShop _Parent = null;
    // 구매시 결제 타입과 결제 가격
    private int _payIndex;
    /// <summary>
    /// Pay entry chosen by DB_Shop.GetPayIndex: its ItemName picks the coin icon, and its Price and
    /// SaleCount fill the price label.
    /// </summary>
    private DB_Shop.Row.Attributes.PAYS_INFO _payInfo;
    // 구매할 아이템 정보
    private int _productIndex;
    private DB_Shop.Row.Attributes.PRODUCT_INFO _productInfo;
    /// <summary>
    /// Table ID built from the product type and name; AmountRefresh reuses it for the CT_ItemInfos
    /// lookup.
    /// </summary>
    private long _productID;

    /// <summary>
    /// Package child controls spawned by OpenDetail; CloseDetail destroys their GameObjects and
    /// clears the list.
    /// </summary>
    private List<ctrlPackagesItem> PackageList;
    private GameObject prefPackage;

    /// <summary>
    /// Method name sent to _caller after a successful purchase; while empty, ListUpdate sends
    /// nothing.
    /// </summary>
    private string _func = string.Empty;

    private DateTime startTime = DateTime.MaxValue;
    private DateTime endTime = DateTime.MinValue;

    public override IEnumerator Restore(Action SetFunction = null)
    {
        yield return StartCoroutine(base.Restore(SetFunction));
    }

    public override IEnumerator Release()
    {
        yield return StartCoroutine(base.Release());
    }

    /// <summary>
    /// Each non-null argument replaces the stored value and a null keeps the old one, so a later
    /// call with no arguments re-renders from the row already held. The caller's layoutShop
    /// component becomes _Parent.
    /// </summary>
    public IEnumerator SetShopPotionItem(GameObject caller = null, string func = null, DB_Shop.Row data = null, GameObject package = null)
    {
        if (caller != null) { _caller = caller; }
        if (caller != null) { _Parent = _caller.GetComponent<layoutShop>(); }
        if (func != null) { _func = func; }
        if (data != null) { _data = data; }
        if (package != null) { prefPackage = package; }

        if (PackageList == null)
        {
            PackageList = new List<ctrlPackagesItem>();
        }

        _payIndex = DB_Shop.GetPayIndex(_data);
        _payInfo = _data.Attribute.Pays[_payIndex];

        _productIndex = DB_Shop.GetProductIndex(_data);
        _productInfo = _data.Attribute.Product[_productIndex];
        // Both indices come from DB_Shop helpers; the product's type and name then give the ID
        // used for the item table lookup.
        _productID = DB_Data.GetDataID(_productInfo.ItemType, _productInfo.ItemName);

        CT_ItemInfos.Row giftInfoR = CT_ItemInfos.I[_productID];

        // The material is read only after the bundle load finishes; if it is missing, the texture
        // keeps whatever it showed before.
        yield return StartCoroutine(LoadBundle(SSL.ePathT.Item, giftInfoR.Normal, true));
        Material mat = GetBundleAsset<Material>(SSL.ePathT.Item, giftInfoR.Normal, true);
        if (mat != null)
        {
            input_Item.material = mat;
            input_Item.mainTexture = mat.mainTexture;
        }
        input_Name.text = _productInfo.Name;
        input_ItemInfo.text = _productInfo.Description;

        // Soldout 처리
        if (_data.BuyType.Equals("PRIVATE") && _data.Step >= _data.BuyCount)
        {
            // A PRIVATE row is sold out once Step reaches BuyCount, e.g. Step 3 with BuyCount 3;
            // turning off both colliders stops buy and detail clicks.
            isSoldOut.SetActive(true);
            BuyBox.enabled = false;
            DetailBox.enabled = false;
        }

        // 횟수 제한 설정 유무
        if (_productInfo.flagnum == 1)
        {
            // With flagnum 1 the label reads current step over BuyEnd + 1, so Step 2 and BuyEnd 4
            // show "2" and "/5".
            limitObject.SetActive(true);
            currCount.text = _data.Step.ToString();
            limitCount.text = string.Format("/{0}", _productInfo.BuyEnd + 1);
        }
        else { limitObject.SetActive(false); }

        // The detail toggle shows for package materials, or when Detail holds anything other than
        // "0", the value used here for no description.
        if (giftInfoR.MaterialType == Table.Enumerations.MaterialType.Package || _productInfo.Detail.CompareTo("0") != 0) { isDetail.SetActive(true); }
        else { isDetail.SetActive(false); }

        // The coin sprite name is "Icon_" plus the pay type derived from the pay item's name.
        icon_Coin.spriteName = string.Format("Icon_{0}", DB_Shop.GetPayType(_payInfo.ItemName));
        // A sale shows a label such as "20%▼" and paints the price red with NGUI colour markup; N0
        // groups digits, so 12000 shows as "12,000".
        if (_payInfo.SaleCount > 0)
        {
            input_Sale.gameObject.SetActive(true);
            input_Sale.text = string.Format("{0}%▼", _payInfo.SaleCount);
            input_Coin.text = string.Format("[FF0000]{0:N0}[-]", _payInfo.Price);
        }
        else
        {
            input_Sale.gameObject.SetActive(false);
            input_Coin.text = string.Format("{0:N0}", _payInfo.Price);
        }

        // The amount badge shows only for counts above 1: "+5" for PlusOperShop rows, "x5"
        // otherwise.
        if (_productInfo.Count > 1)
        {
            // 오퍼 상점에서 들어오는 플러스 아이템일 경우
            if (_data.Type == "PlusOperShop")
            {
                input_Amount.text = string.Format("+{0}", _productInfo.Count);
            }
            else { input_Amount.text = string.Format("x{0}", _productInfo.Count); }

            input_Amount.gameObject.SetActive(true);
        }
        else { input_Amount.gameObject.SetActive(false); }

        // 개인 보유중인 아이템 갯수 확인
        int amount = 0;
        // Charms are counted through a separate inventory call from other items.
        if (giftInfoR.MaterialType == Table.Enumerations.MaterialType.Charm) { amount = RO_Item.GetCharmItemCount((int)giftInfoR.ItemlID); }
        else { amount = RO_Item.GetItemCount((int)giftInfoR.ItemlID); }
        input_Count.text = string.Format("{0:N0}", amount);

        // PlusCount takes precedence and uses flag mark 0. FlagType 2 or 3 also writes BuyCount
        // into the limit-buy text. With neither, the bonus icon keeps its previous state.
        if (_productInfo.PlusCount > 0)
        {
            inputIconBonus.gameObject.SetActive(true);
            inputIconBonus.spriteName = string.Format("ShopFlag_{0}", DB_Shop.GetFlagMark(0));
        }
        else if (_productInfo.FlagType > 0)
        {
            inputIconBonus.gameObject.SetActive(true);
            inputIconBonus.spriteName = string.Format("ShopFlag_{0}", DB_Shop.GetFlagMark((int)_productInfo.FlagType));

            if (_productInfo.FlagType == 2 || _productInfo.FlagType == 3)
            {
                input_LimitBuy.text = string.Format(Localization.Get("ctrlShop_Item01"), _data.BuyCount);
            }
        }
    }

    // 구매시 확인 팝업 호출
    public void MsgClickBuy()
    {
        // Sound 100 plays at click time, before the popup opens.
        sslProcess.I.Sound.Play_Sound(100, null, null);
        StartCoroutine(ShowConfirmBuyingDialog());
    }

    private IEnumerator ShowConfirmBuyingDialog()
    {
        yield return StartCoroutine(sslProcess.I.Layer.GetDialogAgent().Show(SSL.eDialogInst.ItemBuyPopup, null, true));
        // The popup is shown, then looked up by type; if it is absent or not a unitDItemBuyPopup,
        // clicks are re-allowed so input is not left blocked.
        var buyingPopup = sslProcess.I.Layer.GetDialogAgent().FindType(SSL.eDialogInst.ItemBuyPopup) as unitDItemBuyPopup;
        if (null == buyingPopup)
        {
            sslProcess.I.GetInput.SetClickAllowAll();
            yield break;
        }

        // The popup gets NetSend_ShopBuy as its confirm action along with the row.
        yield return StartCoroutine(buyingPopup.ShopSetting(NetSend_ShopBuy, _data));
    }

    public void NetSend_ShopBuy()
    {
        // The network loading lock is raised before the request; in this method only the success
        // callback lowers it.
        StartCoroutine(sslProcess.I.Layer.GetDialogAgent().LockDialog(SSL.eLoadingVis.Network, true));
        // The shop index from RM_BuyShop, paired with the row's Idx, identifies the purchase.
        int idx = RM_BuyShop.I.GetShops(_data);
        RM.BuyPointItem(idx, _data.Idx).RequestSuccess((RM_Base buy) =>
        {
            sslProcess.I.Layer.GetDialogAgent().UnLockDialog(SSL.eLoadingVis.Network);

            // 갱신 처리 해야할 경우
            ListUpdate();

            // 사운드 처리
            sslProcess.I.Sound.Play_Sound(108, null, null);

            // 카드 인벤토리 사이즈 확장시 처리.
            string strErrorMsg = Localization.Get("ctrlShop_Item0");
            // Every value in the response is read as RM_Data.Row; a row named "cardbox" swaps the
            // default notice for one showing current card count and maximum.
            foreach (KeyValuePair<long, object> pair in (xUnityObjectTable)buy)
            {
                RM_Data.Row row = pair.Value as RM_Data.Row;
                if (row.Name.Equals("cardbox"))
                {
                    strErrorMsg = string.Format(Localization.Get("ctrlShop_Item1"), DB_Character.O.Cards.Count, DB_Character.O.MaxCard.Value);
                }
            }

            StartCoroutine(sslProcess.I.Layer.GetDialogAgent().NoticeDialog(strErrorMsg, Localization.Get("PE0451"), null, Localization.Get("PE0239"), SSL.eNpcPopupT.NpcPopup_Mei));
        }, true, 0f);
    }

    public void ListUpdate()
    {
        // Clicks are re-allowed before notifying the caller. SendMessage calls the method with
        // that name on the caller's components.
        sslProcess.I.GetInput.SetClickAllowAll();

        if (_caller != null && !string.IsNullOrEmpty(_func))
        {
            _caller.SendMessage(_func);
        }
    }

    // 아이템을 구매 후 갯수 다시 설정
    public void AmountRefresh()
    {
        // 개인 보유중인 아이템 갯수 확인
        CT_ItemInfos.Row giftInfoR = CT_ItemInfos.I[_productID];

        // Counts owned items the same way SetShopPotionItem does; _productID must already be set.
        int amount = 0;
        if (giftInfoR.MaterialType == Table.Enumerations.MaterialType.Charm) { amount = RO_Item.GetCharmItemCount((int)giftInfoR.ItemlID); }
        else { amount = RO_Item.GetItemCount((int)giftInfoR.ItemlID); }
        input_Count.text = string.Format("{0:N0}", amount);
    }

    // 아이템 클릭시 위치 변경 및 상세정보 노출 처리
    public void MsgSelectItem(Transform item)
    {
        // Acts as a toggle: selecting while the panel is open closes it instead.
        if (goDetail.activeSelf)
        {
            StartCoroutine(CloseDetail(item));
            return;
        }

        long dataID = DB_Data.GetDataID(_productInfo.ItemType, _productInfo.ItemName);

        object itemPackage;
        // Opens at once when package info is cached locally or the row has description text.
        // Otherwise it fetches package info under a data lock and opens on success.
        if (((xUnityObjectTable)DB_PackageInfo.I).TryGetValue(dataID, out itemPackage) || _productInfo.Detail.CompareTo("0") != 0)
        {
            StartCoroutine(OpenDetail(item));
        }
        else
        {
            StartCoroutine(sslProcess.I.Layer.GetDialogAgent().LockDialog(SSL.eLoadingVis.Data, true));
            RM.GetPackageInfo(dataID).RequestSuccess((RM_Base package) =>
            {
                StartCoroutine(OpenDetail(item));
                sslProcess.I.Layer.GetDialogAgent().UnLockDialog(SSL.eLoadingVis.Data);
            }, true, 0f);
        }
    }

    // 상세정보 확인시 터치시 원래 자리로 돌아가는 처리
    public void MsgClickDetail(Transform item)
    {
        StartCoroutine(CloseDetail(item));
    }

    private IEnumerator OpenDetail(Transform item)
    {
        // Does nothing unless the parent layout allows details.
        if (_Parent.OnDetail == false) { yield break; }

        // 상세정보가 있을 경우
        DB_PackageInfo.Row packageInfo = DB_PackageInfo.I.FindPackage(_productInfo.ItemType, _productInfo.ItemName);

        // Package contents win over description text when both exist.
        if (packageInfo != null)
        {
            goDetail.SetActive(true);
            goPackages.SetActive(true);
            PackageList.Clear();
            foreach (var child in packageInfo.Package)
            {
                // Each child goes under Grid from prefPackage with a drag script pointing at
                // Scroll, so dragging a child scrolls the list.
                UnityEngine.GameObject go = NGUITools.AddChild(Grid.gameObject, prefPackage);
                UIDragScrollView drag = go.AddComponent<UIDragScrollView>();
                drag.scrollView = Scroll;
                ctrlPackagesItem package = go.GetComponent<ctrlPackagesItem>();
                DB_PackageInfo.Row.PackageInfo row = child.Value;
                StartCoroutine(package.Init(row));
                PackageList.Add(package);
            }

            // Repositioning runs after every child is added, then the scroll view is reset.
            Grid.Reposition();
            Scroll.ResetPosition();

            // 상세정보 클릭시 선택 템 위치고정 및 스크롤 disable 처리.
            _Parent.ScrollViewEnable(item, false);
            _Parent.MoveScroll(item);
        }
        // 상세정보가 있을 경우
        else if (_productInfo.Detail.CompareTo("0") != 0)
        {
            goDetail.SetActive(true);
            goDescribed.SetActive(true);
            Label_Desc.text = _productInfo.Detail;

            // 상세정보 클릭시 선택 템 위치고정 및 스크롤 disable 처리.
            _Parent.ScrollViewEnable(item, false);
            _Parent.MoveScroll(item);
        }
        yield break;
    }

    private IEnumerator CloseDetail(Transform item)
    {
        for (int i = 0; i < PackageList.Count; i++)
        {
            // Destroys only the children spawned by OpenDetail; Unity completes Destroy at the end
            // of the frame.
            Destroy(PackageList[i].gameObject);
        }
        PackageList.Clear();

        goDescribed.SetActive(false);
        goPackages.SetActive(false);
        goDetail.SetActive(false);

        // 상세정보 취소시 선택 템 위치 원위치 및 스크롤 enable 처리.
        _Parent.ScrollViewEnable(item, true);

        yield break;
    }
}
