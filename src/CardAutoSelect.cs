/*
 * Builds the list of card Idx values to pick automatically for an enchant or a sale. It starts
 * from the cards RO_Card.GetSelectableCards returns and the item kinds the caller has switched on.
 * GetCardAutoSelect turns the flag dictionary into a list with GetSelectItemList, then walks the
 * candidates in three passes, each handling one group of items. A card that matches is appended to
 * the result and removed from the candidate list, so later passes do not see it again. The grade
 * passes call IsSpecialCard to skip the six card IDs held in the constants, so those cards are
 * only picked through their own item kinds.
 */
using UnityEngine;
using System.Collections.Generic;

using Dorvaria.Japan;
using Mosframe;

/// <summary>
/// Holds no state of its own beyond constants; each call works on the list it just fetched, so one
/// instance can serve any number of calls.
/// </summary>
public class CardAutoSelect 
{
	/// <summary>
	/// Decides which passes GetCardAutoSelect runs and in what order.
	/// </summary>
	public enum AutoSelectType
	{
		/// <summary>
		/// Passes in order: Duende group, then grades, then Krena group.
		/// </summary>
		Enchant,
		/// <summary>
		/// Runs no passes at all.
		/// </summary>
		Evolution,
        /// <summary>
        /// Passes in order: Krena group, then grades, then Duende group, the reverse of the Enchant
        /// group order.
        /// </summary>
        Sale
    }

	/// <summary>
	/// Values start at 1 (Krena = 1 up to Grade6 = 12), so the default value 0 is not a member and
	/// is ignored by every switch below.
	/// </summary>
	public enum eAutoSelectItem
	{
        Krena = 1,
        SilverKrena,
        GoldKrena,

        Duende,
        RoyalDuende,
        GrandDuende,

        /// <summary>
        /// Grade1 to Grade6 are compared against GetCardInfo().Grade values 1 to 6; every other
        /// member is compared against a fixed card ID.
        /// </summary>
        Grade1,
        Grade2,
        Grade3,
        Grade4,
        Grade5,
        Grade6
    }

    // 강화의 경우 강화서밖에 재료로 쓸수 없으므로 클래스의 카드 정보에서 검색
    private const int KRENA_ID = 70000400;
    private const int SILVERKRENA_ID = 70000500;
    private const int GOLDKRENA_ID = 70000600;

    /// <summary>
    /// The same six IDs are also written as literals in IsSpecialCard; a change here must be made
    /// there too, or the grade passes will start picking that card or stop keeping it out.
    /// </summary>
    private const int DUENDE_ID = 70000100;
    private const int ROYALDUENDE_ID = 70000200;
    private const int GRANDDUENDE_ID = 70000300;


    /// <summary>
    /// Returns null when there are no candidate cards at all, otherwise a list that may be empty.
    /// TargetCardIdx is only passed on to RO_Card.GetSelectableCards with 0L. Example: with Duende,
    /// Grade2 and Krena switched on and candidates A (DUENDE_ID), B (an ordinary ID, grade 2), C
    /// (KRENA_ID) and D (ordinary, grade 3), Enchant returns [A, B, C] and Sale returns [C, B, A].
    /// D stays out because Grade3 is off, and C is never taken by the Grade2 pass even if its grade
    /// is 2.
    /// </summary>
    public List<long> GetCardAutoSelect(AutoSelectType type, Dictionary<eAutoSelectItem, bool> dicSelectItem, long TargetCardIdx = 0)
    {
        // Cards are removed from this list as they are taken, so it shrinks over the passes.
        var useableCards = RO_Card.GetSelectableCards(TargetCardIdx, 0L);

        // Null and empty both lead to the null return, so callers must check for null before
        // reading the result.
        if (useableCards == null || useableCards.Count <= 0)
        {
            xDebug.LogWarning("자동 선택 가능한 카드 없음.");
            return null;
        }

        // Filled in pick order; that order is the order of the returned Idx values.
        List<long> inputCardList = new List<long>();
        // Only keys set to true are kept, in the dictionary's enumeration order. Within one pass
        // the result is grouped by that order, not by the cards' places in useableCards.
        List<eAutoSelectItem> eSelectItem = GetSelectItemList(dicSelectItem);

        // Each type loops over eSelectItem once per pass, and the switch lets only one group act
        // in each pass. The pass order, not the flag order, decides which group comes first in the
        // result.
        switch (type)
        {
            // 강화
            case AutoSelectType.Enchant:
                {
                    // Enchant pass 1: the Duende group, matched by exact card ID with no grade
                    // check.
                    for (int i = 0; i < eSelectItem.Count; i++)
                    {
                        switch (eSelectItem[i])
                        {
                            case eAutoSelectItem.Duende:
                                {
                                    // Scans the whole remaining candidate list once for each
                                    // selected item of this group.
                                    for (int n = 0; n < useableCards.Count; n++)
                                    {
                                        if (useableCards[n].CardID == DUENDE_ID)
                                        {
                                            inputCardList.Add(useableCards[n].Idx);
                                            // Removing shifts every later element down one index.
                                            // n-- makes the next iteration look at the same index
                                            // again, so the card that moved into this slot is not
                                            // skipped. Example: with [X, Y] both matching,
                                            // removing X at n = 0 moves Y to 0, n goes to -1 and
                                            // back to 0, and Y is checked.
                                            useableCards.Remove(useableCards[n]);
                                            n--;
                                        }
                                    }
                                }
                                break;
                            case eAutoSelectItem.RoyalDuende:
                                {
                                    for (int n = 0; n < useableCards.Count; n++)
                                    {
                                        if (useableCards[n].CardID == ROYALDUENDE_ID)
                                        {
                                            inputCardList.Add(useableCards[n].Idx);
                                            useableCards.Remove(useableCards[n]);
                                            n--;
                                        }
                                    }
                                }
                                break;
                            case eAutoSelectItem.GrandDuende:
                                {
                                    for (int n = 0; n < useableCards.Count; n++)
                                    {
                                        if (useableCards[n].CardID == GRANDDUENDE_ID)
                                        {
                                            inputCardList.Add(useableCards[n].Idx);
                                            useableCards.Remove(useableCards[n]);
                                            n--;
                                        }
                                    }
                                }
                                break;
                        }
                    }

                    // Enchant pass 2: the grade groups. Cards carrying any of the six special IDs
                    // are skipped here, so an unchecked Duende or Krena card is not swept in just
                    // because its grade matches.
                    for (int i = 0; i < eSelectItem.Count; i++)
                    {
                        switch (eSelectItem[i])
                        {
                            case eAutoSelectItem.Grade1:
                                {
                                    for (int n = 0; n < useableCards.Count; n++)
                                    {
                                        // IsSpecialCard is tested first, so GetCardInfo is only
                                        // called for cards that are not special.
                                        if (!IsSpecialCard((int)useableCards[n].CardID) && (useableCards[n].GetCardInfo().Grade == 1))
                                        {
                                            inputCardList.Add(useableCards[n].Idx);
                                            useableCards.Remove(useableCards[n]);
                                            n--;
                                        }
                                    }
                                }
                                break;
                            case eAutoSelectItem.Grade2:
                                {
                                    for (int n = 0; n < useableCards.Count; n++)
                                    {
                                        if (!IsSpecialCard((int)useableCards[n].CardID) && (useableCards[n].GetCardInfo().Grade == 2))
                                        {
                                            inputCardList.Add(useableCards[n].Idx);
                                            useableCards.Remove(useableCards[n]);
                                            n--;
                                        }
                                    }
                                }
                                break;
                            case eAutoSelectItem.Grade3:
                                {
                                    for (int n = 0; n < useableCards.Count; n++)
                                    {
                                        if (!IsSpecialCard((int)useableCards[n].CardID) && (useableCards[n].GetCardInfo().Grade == 3))
                                        {
                                            inputCardList.Add(useableCards[n].Idx);
                                            useableCards.Remove(useableCards[n]);
                                            n--;
                                        }
                                    }
                                }
                                break;
                            case eAutoSelectItem.Grade4:
                                {
                                    for (int n = 0; n < useableCards.Count; n++)
                                    {
                                        if (!IsSpecialCard((int)useableCards[n].CardID) && (useableCards[n].GetCardInfo().Grade == 4))
                                        {
                                            inputCardList.Add(useableCards[n].Idx);
                                            useableCards.Remove(useableCards[n]);
                                            n--;
                                        }
                                    }
                                }
                                break;
                            case eAutoSelectItem.Grade5:
                                {
                                    for (int n = 0; n < useableCards.Count; n++)
                                    {
                                        if (!IsSpecialCard((int)useableCards[n].CardID) && (useableCards[n].GetCardInfo().Grade == 5))
                                        {
                                            inputCardList.Add(useableCards[n].Idx);
                                            useableCards.Remove(useableCards[n]);
                                            n--;
                                        }
                                    }
                                }
                                break;
                            case eAutoSelectItem.Grade6:
                                {
                                    for (int n = 0; n < useableCards.Count; n++)
                                    {
                                        if (!IsSpecialCard((int)useableCards[n].CardID) && (useableCards[n].GetCardInfo().Grade == 6))
                                        {
                                            inputCardList.Add(useableCards[n].Idx);
                                            useableCards.Remove(useableCards[n]);
                                            n--;
                                        }
                                    }
                                }
                                break;
                        }
                    }

                    // Enchant pass 3: the Krena group, placed last in the result.
                    for (int i = 0; i < eSelectItem.Count; i++)
                    {
                        switch (eSelectItem[i])
                        {
                            case eAutoSelectItem.Krena:
                                {
                                    for (int n = 0; n < useableCards.Count; n++)
                                    {
                                        // Exact ID match; the card's grade plays no part for this
                                        // group.
                                        if (useableCards[n].CardID == KRENA_ID)
                                        {
                                            inputCardList.Add(useableCards[n].Idx);
                                            useableCards.Remove(useableCards[n]);
                                            n--;
                                        }
                                    }
                                }
                                break;
                            case eAutoSelectItem.SilverKrena:
                                {
                                    for (int n = 0; n < useableCards.Count; n++)
                                    {
                                        if (useableCards[n].CardID == SILVERKRENA_ID)
                                        {
                                            inputCardList.Add(useableCards[n].Idx);
                                            useableCards.Remove(useableCards[n]);
                                            n--;
                                        }
                                    }
                                }
                                break;
                            case eAutoSelectItem.GoldKrena:
                                {
                                    for (int n = 0; n < useableCards.Count; n++)
                                    {
                                        if (useableCards[n].CardID == GOLDKRENA_ID)
                                        {
                                            inputCardList.Add(useableCards[n].Idx);
                                            useableCards.Remove(useableCards[n]);
                                            n--;
                                        }
                                    }
                                }
                                break;
                        }
                    }
                }
                break;
            // 진화
            case AutoSelectType.Evolution:
                {
                    // 스펙데이터가 없으므로 판매와 재료
                }
                // Evolution adds nothing, so the method returns an empty list whenever candidates
                // exist, and null otherwise.
                break;
            // 일괄 판매
            case AutoSelectType.Sale:
                {
                    // Sale pass 1: the Krena group comes first here, while the Duende group is
                    // moved to the last pass.
                    for (int i = 0; i < eSelectItem.Count; i++)
                    {
                        switch (eSelectItem[i])
                        {
                            case eAutoSelectItem.Krena:
                                {
                                    for (int n = 0; n < useableCards.Count; n++)
                                    {
                                        if (useableCards[n].CardID == KRENA_ID)
                                        {
                                            inputCardList.Add(useableCards[n].Idx);
                                            useableCards.Remove(useableCards[n]);
                                            n--;
                                        }
                                    }
                                }
                                break;
                            case eAutoSelectItem.SilverKrena:
                                {
                                    for (int n = 0; n < useableCards.Count; n++)
                                    {
                                        if (useableCards[n].CardID == SILVERKRENA_ID)
                                        {
                                            inputCardList.Add(useableCards[n].Idx);
                                            useableCards.Remove(useableCards[n]);
                                            n--;
                                        }
                                    }
                                }
                                break;
                            case eAutoSelectItem.GoldKrena:
                                {
                                    for (int n = 0; n < useableCards.Count; n++)
                                    {
                                        if (useableCards[n].CardID == GOLDKRENA_ID)
                                        {
                                            inputCardList.Add(useableCards[n].Idx);
                                            useableCards.Remove(useableCards[n]);
                                            n--;
                                        }
                                    }
                                }
                                break;
                        }
                    }

                    // Sale pass 2: the same grade rule as in Enchant, again keeping the six
                    // special IDs out.
                    for (int i = 0; i < eSelectItem.Count; i++)
                    {
                        switch (eSelectItem[i])
                        {
                            case eAutoSelectItem.Grade1:
                                {
                                    for (int n = 0; n < useableCards.Count; n++)
                                    {
                                        if (!IsSpecialCard((int)useableCards[n].CardID) && (useableCards[n].GetCardInfo().Grade == 1))
                                        {
                                            inputCardList.Add(useableCards[n].Idx);
                                            useableCards.Remove(useableCards[n]);
                                            n--;
                                        }
                                    }
                                }
                                break;
                            case eAutoSelectItem.Grade2:
                                {
                                    for (int n = 0; n < useableCards.Count; n++)
                                    {
                                        if (!IsSpecialCard((int)useableCards[n].CardID) && (useableCards[n].GetCardInfo().Grade == 2))
                                        {
                                            inputCardList.Add(useableCards[n].Idx);
                                            useableCards.Remove(useableCards[n]);
                                            n--;
                                        }
                                    }
                                }
                                break;
                            case eAutoSelectItem.Grade3:
                                {
                                    for (int n = 0; n < useableCards.Count; n++)
                                    {
                                        if (!IsSpecialCard((int)useableCards[n].CardID) && (useableCards[n].GetCardInfo().Grade == 3))
                                        {
                                            inputCardList.Add(useableCards[n].Idx);
                                            useableCards.Remove(useableCards[n]);
                                            n--;
                                        }
                                    }
                                }
                                break;
                            case eAutoSelectItem.Grade4:
                                {
                                    for (int n = 0; n < useableCards.Count; n++)
                                    {
                                        if (!IsSpecialCard((int)useableCards[n].CardID) && (useableCards[n].GetCardInfo().Grade == 4))
                                        {
                                            inputCardList.Add(useableCards[n].Idx);
                                            useableCards.Remove(useableCards[n]);
                                            n--;
                                        }
                                    }
                                }
                                break;
                            case eAutoSelectItem.Grade5:
                                {
                                    for (int n = 0; n < useableCards.Count; n++)
                                    {
                                        if (!IsSpecialCard((int)useableCards[n].CardID) && (useableCards[n].GetCardInfo().Grade == 5))
                                        {
                                            inputCardList.Add(useableCards[n].Idx);
                                            useableCards.Remove(useableCards[n]);
                                            n--;
                                        }
                                    }
                                }
                                break;
                            case eAutoSelectItem.Grade6:
                                {
                                    for (int n = 0; n < useableCards.Count; n++)
                                    {
                                        if (!IsSpecialCard((int)useableCards[n].CardID) && (useableCards[n].GetCardInfo().Grade == 6))
                                        {
                                            inputCardList.Add(useableCards[n].Idx);
                                            useableCards.Remove(useableCards[n]);
                                            n--;
                                        }
                                    }
                                }
                                break;
                        }
                    }

                    // Sale pass 3: the Duende group, placed last in the result.
                    for (int i = 0; i < eSelectItem.Count; i++)
                    {
                        switch (eSelectItem[i])
                        {
                            case eAutoSelectItem.Duende:
                                {
                                    for (int n = 0; n < useableCards.Count; n++)
                                    {
                                        if (useableCards[n].CardID == DUENDE_ID)
                                        {
                                            inputCardList.Add(useableCards[n].Idx);
                                            useableCards.Remove(useableCards[n]);
                                            n--;
                                        }
                                    }
                                }
                                break;
                            case eAutoSelectItem.RoyalDuende:
                                {
                                    for (int n = 0; n < useableCards.Count; n++)
                                    {
                                        if (useableCards[n].CardID == ROYALDUENDE_ID)
                                        {
                                            inputCardList.Add(useableCards[n].Idx);
                                            useableCards.Remove(useableCards[n]);
                                            n--;
                                        }
                                    }
                                }
                                break;
                            case eAutoSelectItem.GrandDuende:
                                {
                                    for (int n = 0; n < useableCards.Count; n++)
                                    {
                                        if (useableCards[n].CardID == GRANDDUENDE_ID)
                                        {
                                            inputCardList.Add(useableCards[n].Idx);
                                            useableCards.Remove(useableCards[n]);
                                            n--;
                                        }
                                    }
                                }
                                break;
                        }
                    }
                }
                break;
        }

        // Picked cards were removed from useableCards, so no pass can add the same element a
        // second time.
        return inputCardList;
    }

    /// <summary>
    /// A key set to false and a missing key are treated the same. An empty dictionary yields an
    /// empty list, so every pass adds nothing, and a null dictionary throws at the foreach.
    /// </summary>
    List<eAutoSelectItem> GetSelectItemList(Dictionary<eAutoSelectItem, bool> dicSelectItem)
    {
        List<eAutoSelectItem> eSelectItem = new List<eAutoSelectItem>();
        foreach (var item in dicSelectItem)
        {
            if (item.Value)
            {
                eSelectItem.Add(item.Key);
            }
        }

        return eSelectItem;
    }

    /// <summary>
    /// True only for the six card IDs held in the constants. The grade passes use it to keep those
    /// cards out, while their own passes match them by ID directly.
    /// </summary>
    bool IsSpecialCard(int cardId)
    {
        switch (cardId)
        {
            // 듀엔드
            case 70000100:
            case 70000200:
            case 70000300:
            // 강화서
            case 70000400:
            case 70000500:
            case 70000600:
                return true;
        }
        // Any other ID, including 0 or a negative value, counts as an ordinary card and is open to
        // the grade passes.
        return false;
    }
}
