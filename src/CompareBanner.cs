/*
 * Sorts gacha rows by their banner's Order value, and uses ascending Idx to break ties when two
 * banners share the same Order.
 */
using System.Collections.Generic;
using Dorvaria.Japan;

public class CompareBanner : IComparer<DB_Gacha.Row>
{
    public CompareBanner() { }
    public int Compare(DB_Gacha.Row x, DB_Gacha.Row y)
    {
        if (x.Attribute.Banner.Order == y.Attribute.Banner.Order)
        {
            return x.Idx.CompareTo(y.Idx);
        }
        else
        {
            return x.Attribute.Banner.Order.Value.CompareTo(y.Attribute.Banner.Order.Value);
        }
    }
}
