/*
 * Checks BattleCalculator.GetDamage against the Odius row of CT_HolyInfos. A base of 100 is scaled
 * by AAValue against the row's AddAtkAtom and by SAValue against its SubAtkAtom, and stays 100
 * against Toninure.
 */
using Dorvaria.Japan;
using UnityEngine;
using Xunit;

public class BattleTests
{
    /// <summary> The holy matchup of CT_HolyInfos scales a hit as BattleCalculator computes it. </summary>
    [Fact]
    public void HolyMatchupFromTheTableScalesTheDamage()
    {
        UnityPlayer.Reset();
        new GameObject("CT_HolyInfos").AddComponent<CT_HolyInfos>();
        var odius = CT_HolyInfos.I[(int)Table.Enumerations.HolyID.Odius];

        Assert.Equal(100 * odius.AAValue, BattleCalculator.GetDamage(100, odius.HolyID, odius.AddAtkAtom), 3);
        Assert.Equal(100 * odius.SAValue, BattleCalculator.GetDamage(100, odius.HolyID, odius.SubAtkAtom), 3);
        Assert.Equal(100f, BattleCalculator.GetDamage(100, odius.HolyID, Table.Enumerations.HolyID.Toninure), 3);
        // This keeps the asserts above meaningful, because one atom must raise the hit and the
        // other must lower it.
        Assert.True(odius.AAValue > 1f && odius.SAValue < 1f);
    }
}
