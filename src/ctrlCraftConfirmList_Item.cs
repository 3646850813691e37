/*
 * Base class for rows in a craft confirmation list, each of which shows one required material. It
 * defines MaterialInfo, a read-only copy of a ctrlCraftList_Item.MaterialInfo, and the shared
 * fields that subclasses fill in SetConfirmListItem. GetHavingMaterialCount counts how much of a
 * material the character holds, from items, the card inventory or karma. CheckSpecialCondition
 * decides which owned cards may be counted.
 */
#region USING
using System;
using System.Collections;
using System.Collections.Generic;
using Table;
using Dorvaria.Japan;
using static Table.Enumerations;
using Debug = UnityEngine.Debug;
#endregion

public abstract class ctrlCraftConfirmList_Item : sslControlUnit
{
  #region STRUCT
  public struct MaterialInfo
  {
    #region READ ONLY VARIABLES
    public readonly NeedCraftType     MaterialType;
    public readonly CT_ItemInfos.Row  ItemInfo;
    public readonly CT_CardInfos.Row  CardInfo;
    public readonly int CardGrade;
    public readonly int CardRank;
    public readonly int CardLevel;
    public readonly int Amount;
    #endregion
    /// <summary>
    /// InventoryID is the only writable field and starts at 0.
    /// </summary>
    public int InventoryID;

    #region CONSTRUCTORS
    public MaterialInfo(ctrlCraftList_Item.MaterialInfo data) {
      this.MaterialType = data.MaterialType;
      this.ItemInfo     = data.ItemInfo;
      this.CardInfo     = data.CardInfo;
      this.CardGrade    = data.CardGrade;
      this.CardRank     = data.CardRank;
      this.CardLevel    = data.CardLevel;
      // Only item materials keep the source Amount; card and other material types are fixed at 1.
      this.Amount       = (MaterialType == NeedCraftType.Item) ? data.Amount : 1;
      this.InventoryID  = 0;
    }
    #endregion
  }
  #endregion
  #region VARIABLES
  protected UnityEngine.GameObject            _caller;
  protected string                            _func;
  protected MaterialInfo                      _data;
  protected int                               _inventoryID;
  protected bool                              _isValid;
  protected bool                              _isSet;
  protected List<MaterialInfo>                materialItemList = null;
  #endregion

  #region TERMINATORS
  public override IEnumerator Restore (Action SetFunction = null)
  {
    yield return StartCoroutine(base.Restore(SetFunction));
  }

  public override IEnumerator Release ()
  {
    yield return StartCoroutine(base.Release());
  }

  /// <summary>
  /// Both lookups are rebuilt from the character's items and card inventory on every call, and then
  /// the branch for MaterialType reads from them. An unrecognised type, or an item the character
  /// does not hold, gives 0.
  /// </summary>
  protected long GetHavingMaterialCount(MaterialInfo materialInfo) {
    Dictionary<int, ItemData>   havingItems = new Dictionary<int, ItemData>();
    Dictionary<long,   InventoryData>    havingCards = new Dictionary<long, InventoryData>();

    foreach (var r in DB_Character.O.Items)
      havingItems.Add(r.Value.GetItemData().ItemID, r.Value.GetItemData());

    foreach (var r in RO_Card.GetInventorys())
      havingCards.Add(r.Key, r.Value);

    if (materialInfo.MaterialType == NeedCraftType.Item) {
      if (null != materialInfo.ItemInfo && havingItems.ContainsKey((int)materialInfo.ItemInfo.ItemlID))
        return havingItems[(int)materialInfo.ItemInfo.ItemlID].ItemCount;
    } else if (materialInfo.MaterialType == NeedCraftType.Card) {
      long retCnt = 0;
      foreach (var r in havingCards.Values) {
        // When a specific CardInfo is set, the card must match its CardID. Without one, any card
        // passes unless CardGrade is positive and differs from the card's grade.
        if (null != materialInfo.CardInfo) {
          if (materialInfo.CardInfo.CardID != r.GetCardInfo().CardID)
          continue;
        } else {
          if (materialInfo.CardGrade > 0 && materialInfo.CardGrade != r.GetCardInfo().Grade)
            continue;
        }

        // Rank and level act as minimums. With CardRank 3 and CardLevel 5, a rank-3 card at level
        // 4 is skipped, while one at level 5 goes on to CheckSpecialCondition. A CardRank of 0
        // turns the rank check off.
        if (materialInfo.CardRank > 0 && materialInfo.CardRank > r.Rank)
          continue;

        if (materialInfo.CardLevel > r.Lv)
          continue;


        if (CheckSpecialCondition(r))   // Deck에 편성되어있지 않아야 하는 등의 조건을 맞춘 카드는 +=1
          retCnt += 1;

      }
      return retCnt;
    }
    else if (materialInfo.MaterialType == NeedCraftType.Karma) {
      // For karma, the character's Karma value is returned as the holding count, whatever the
      // Amount.
      CharacterRefMainData characterRefMainData = DB_Character.O.GetCharacterRefMainData();
      return characterRefMainData.Karma;
    }

    return 0;
  }

  /// <summary>
  /// Returns true only for a card that is unlocked and in no deck, does not have a cost of 99, is
  /// not of the Artifact, Elemental or Material item type, and is not of the Duration, Season or
  /// StackDuration duration type.
  /// </summary>
  protected bool CheckSpecialCondition(InventoryData data) {
    // 덱에 편성되어있는, 카드를 사용하면 덱에 구멍남.

    if (data.IsDeck || data.IsLock)
      return false;

    if (DeckUtil.IsInDeck(data.Idx))
      return false;

    if (data.GetCardInfo().Cost == 99)     // 대표 카드는 조합재료X
      return false;

    if (data.GetCardInfo().ItemType == ItemType.Artifact)     // 특별카드 조합재료X
      return false;

    if (data.GetCardInfo().ItemType == ItemType.Elemental)     // 정령카드 조합재료X
      return false;

    if (data.GetCardInfo().ItemType == ItemType.Material)     // 재료카드 조합재료X
      return false;

    if (data.GetCardInfo().DurationType == DurationType.Duration)     // 시간제 카드 조합재료X
      return false;

    if (data.GetCardInfo().DurationType == DurationType.Season)     // 시간제 카드 조합재료X
      return false;

    if (data.GetCardInfo().DurationType == DurationType.StackDuration)     // 시간제 카드 조합재료X
      return false;

    return true;
  }

  #endregion

  #region COROUTINE FUNCTIONS
  public abstract IEnumerator SetConfirmListItem(UnityEngine.GameObject caller, string func, ctrlCraftList_Item.MaterialInfo data, int inventoryID = 0, bool isScroll = false, bool isSync = false);
	#endregion

  #region MESSAGE EVENTS
	#endregion

  #region PRIVATE FUNCTIONS
  protected abstract void SetUI();
  #endregion
}
