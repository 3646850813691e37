using Dorvaria.Japan;
using UnityEngine;
using Xunit;

public class TableLoadTests
{
    [Fact]
    public void HouseTableLoadsFromItsTextFileAndFindsRowsByKey()
    {
        // Resets the player so the table loads fresh from its text file.
        UnityPlayer.Reset();
        var table = new GameObject("CT_HouseInfos").AddComponent<CT_HouseInfos>();

        Assert.Equal(3, table.Count);
        var row = table[CT_HouseInfos.HOUSE_ID.House2];
        Assert.Equal(2, (int)row.HouseID);
        Assert.Equal("Chester", row.Name);
        Assert.Same(row, table.Find<CT_HouseInfos.Row>("HouseIcon", "icon_house_2"));
        // An absent key gives null.
        Assert.Null(table[4]);
    }
}
