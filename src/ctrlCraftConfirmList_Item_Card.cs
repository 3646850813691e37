/*
 * Shows one card material on the craft confirmation list, tied to a specific inventory card.
 * SetConfirmListItem stores the caller, the callback name, the material and the inventory ID.
 * SetUI then fills the name, grade icons and rank sprite, while SetCardThumbnailAndRankAndLevel
 * loads the level text and the thumbnail. CallbackFromSelectCard swaps in another inventory card
 * and reports the change to the caller.
 */
#region USING
using System.Collections;
using UnityEngine;
using Table;
using Dorvaria.Japan;
using static Table.Enumerations;
#endregion

public class ctrlCraftConfirmList_Item_Card : ctrlCraftConfirmList_Item
{
  #region VARIABLES
  [SerializeField] UITexture texThumbnail;
  [SerializeField] UILabel   lblName;
  [SerializeField] UILabel   lblLevel;
  [SerializeField] UISprite  sprRank;
  [SerializeField] UISprite[] gradeIcons;
  #endregion


  #region TERMINATORS
  public override IEnumerator Restore (System.Action SetFunction = null)
  {
    yield return StartCoroutine(base.Restore(SetFunction));
  }

  public override IEnumerator Release ()
  {
    yield return StartCoroutine(base.Release());
  }

  protected override void Awake ()
  {
    base.Awake();

    // Valid한 변수가 있는지 체크함.
    if (texThumbnail == null || lblName == null || lblLevel == null || sprRank == null || gradeIcons == null) {
      // Returning here leaves _isValid false, which makes SetUI return without touching the
      // labels.
      Debug.LogError("ctrlCraftConfirmList_Item_Charm in not Valid");
      return;
    }

    _isValid              = true;
    lblName.text          = "";
    lblLevel.text         = "";

    sprRank.spriteName    = "none";
    texThumbnail.mainTexture = null;

    for (int i = 0; i < gradeIcons.Length; i++) {
      gradeIcons[i].gameObject.SetActive(false);
    }
  }
  #endregion

  #region COROUTINE FUNCTIONS
  public override IEnumerator SetConfirmListItem(GameObject caller, string func, ctrlCraftList_Item.MaterialInfo data, int inventoryID = 0, bool isScroll = false, bool isSync = false) {
    _caller       = caller;
    _func         = func;
    _data         = new MaterialInfo(data);
    _inventoryID  = inventoryID;

    if (data.MaterialType != NeedCraftType.Card)
      yield break;

    // Non-card materials and an inventory ID of 0 return before any UI is set, which leaves _isSet
    // false.
    if (inventoryID == 0) {
      if (SSL.sslMode.modeDebug != SSL.eDebugMode.Release)
        Debug.LogWarning(string.Format("[CraftConfirm] >> Inventory Id is zero."));

      yield break;
    }

    SetUI();
    // The thumbnail coroutine is started without waiting, so SetConfirmListItem finishes before
    // the image loads.
    StartCoroutine(SetCardThumbnailAndRankAndLevel());
    _isSet = true;
  }
  #endregion

  #region MESSAGE EVENTS
  protected override void SetUI() {
    if (_isValid == false)
      return;

    // 인벤에서 InvenID를 이용하여 InventoryData의 정보 가져오기
    var vi = RO_Card.GetInventory(_inventoryID, DB_Account.I.MID);
    if (vi == null)
      return;

    // 카드 인벤토리에서 카드ID을 이용하여 CardInfo의 정보 가져오기
    CT_CardInfos.Row cardInfo = vi.GetCardInfo();
    if (cardInfo == null)
      return;

    // 이름
    lblName.text = cardInfo.Name;

    // 등급
    int grade = UnityEngine.Mathf.Min(gradeIcons.Length, (int)cardInfo.Grade);
    // Grade switches on that many icons from the start of the array, capped at the array length:
    // grade 3 with 5 icons shows the first three.
    for (int i = 0; i < gradeIcons.Length; i++) {
      gradeIcons[i].gameObject.SetActive(i < grade);
    }

    // 랭크
    var cardRank = CT_CardRankInfos.I[vi.Rank];
    if (cardRank != null)
    {
      // The rank sprite follows rarity in pairs: 1 and 2 use Image_Grade_1, 3 and 4 use
      // Image_Grade_3, and 5 and 6 use Image_Grade_5. Any other value falls back to Image_Grade_1.
      switch(vi.GetRare)
      {
      case 1:
      case 2:
        sprRank.spriteName = cardRank.Image_Grade_1;
        break;
      case 3:
      case 4:
        sprRank.spriteName = cardRank.Image_Grade_3;
        break;
      case 5:
      case 6:
        sprRank.spriteName = cardRank.Image_Grade_5;
        break;
      default:
        sprRank.spriteName = cardRank.Image_Grade_1;
        break;
      }
    }
  }
  #endregion

  #region PRIVATE FUNCTIONS
  private IEnumerator SetCardThumbnailAndRankAndLevel()
  {
    var data = RO_Card.GetInventory(_inventoryID, DB_Account.I.MID);
    if (data == null)
      yield break;

    // Level
    lblLevel.text = string.Format(Localization.Get("ctrlSelected_CardItem000"), data.Lv, data.GetCardInfo().MaxLevel);

    CT_CardInfos.Row cardInfo = data.GetCardInfo();

    yield return StartCoroutine(LoadBundle(SSL.ePathT.CardPng, cardInfo.IconThumbnail, true));

    var mat = GetBundleAsset<Material>(SSL.ePathT.CardPng, cardInfo.IconThumbnail, true);
    if (null != mat) {
      texThumbnail.material = mat;
      texThumbnail.mainTexture = mat.mainTexture;
    }
  }

  void MsgClickChange() {
  }

  private void CallbackFromSelectCard(int selectedID) {
    // An ID of 0 is ignored, so the current card stays selected.
    if (selectedID == 0) return ;     // 비정상 경우

    // The old ID goes in slot 0 and the new one in slot 1, so the old ID must be read before
    // _inventoryID is overwritten below. The caller receives this pair through SendMessage, using
    // the method named in _func.
    int[] sendData = new int[2];
    sendData[0] = _inventoryID;
    sendData[1] = selectedID;

    _caller.SendMessage(_func, sendData);
    _inventoryID = selectedID;
    SetUI();
    StartCoroutine(SetCardThumbnailAndRankAndLevel());
  }
  #endregion
}
