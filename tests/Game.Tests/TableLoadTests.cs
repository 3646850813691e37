using Dorvaria.Japan;
using UnityEngine;
using Xunit;

public class TableLoadTests
{
    [Fact]
    public void HouseTableLoadsFromItsTextFileAndFindsRowsByKey()
    {
        UnityPlayer.Reset();
        var table = new GameObject("CT_HouseInfos").AddComponent<CT_HouseInfos>();

        Assert.Equal(3, table.Count);
        var row = table[CT_HouseInfos.HOUSE_ID.House2];
        Assert.Equal(2, (int)row.HouseID);
        Assert.Equal("Chester", row.Name);
        Assert.Same(row, table.Find<CT_HouseInfos.Row>("HouseIcon", "icon_house_2"));
        Assert.Null(table[4]);
    }

    /// <summary> The digit at a place of a number, counted from the left, for a one-digit number too. </summary>
    [Fact]
    public void APlaceOfANumberIsItsDigitFromTheLeft()
    {
        UnityPlayer.Reset();
        Assert.Equal(7, yGameUtils.I.GetPlaceInNumber(7, 1));
        Assert.Equal(7, yGameUtils.I.GetPlaceInNumber(4721, 2));
        Assert.Equal(4, yGameUtils.I.GetPlaceInNumber(47, 1));
    }
}
