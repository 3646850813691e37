using System;
using PRIRORA;
using Xunit;

public class PriroraDateTests
{
    [Fact]
    public void VersionStringSortsLikeTheDate()
    {
        var d = new priroraDate();
        d.SetDateTime(new DateTime(2014, 3, 5, 7, 8, 9));
        Assert.Equal("20140305070809", d.GetVersion());
        Assert.Equal(new DateTime(2014, 3, 5, 7, 8, 9), d.GetDateTime());
    }
}
