using Xunit;

public class CommonDefineTests
{
    // Shop rows and reward switches name stores as comma lists; this build is the iOS one (3).
    [Theory]
    [InlineData("3", true)]
    [InlineData("0, 3", true)]
    [InlineData("0,1,2", false)]
    [InlineData("13", false)]
    [InlineData("", false)]
    public void IsValidOsType_KeepsOnlyRowsForThisStore(string osType, bool valid)
    {
        Assert.Equal(valid, CommonDefine.IsValidOsType(osType));
    }

    [Theory]
    [InlineData(1, "1st")]
    [InlineData(2, "2nd")]
    [InlineData(3, "3rd")]
    [InlineData(12, "12th")]
    [InlineData(111, "111th")]
    [InlineData(1022, "1,022nd")]
    public void NumberToRankString_GivesOrdinals(int ranking, string text)
    {
        Assert.Equal(text, CommonDefine.NumberToRankString(ranking));
    }

    [Theory]
    [InlineData(1234567L, false, "1,234,567")]
    [InlineData(999999L, true, "999,999")]
    [InlineData(12345678L, true, "12.3M")]
    [InlineData(1500000000L, true, "1.5B")]
    public void NumberToString_SeparatesOrShortens(long number, bool isShort, string text)
    {
        Assert.Equal(text, CommonDefine.NumberToString(number, isShort));
    }

    [Fact]
    public void PIDToUID_IsNineDigits()
    {
        Assert.Equal("000000019", CommonDefine.PIDToUID(19));
    }
}
