using Xunit;

public class CardUtilityTests
{
    [Theory]
    [InlineData("H", 2, 0)]
    [InlineData("D", 5, 13)]
    [InlineData("C", 14, 50)]
    [InlineData("I", 14, 51)]
    [InlineData("X", 9, 0)]
    public void GetSpriteNameLaysOutFourSuitsPerNumber(string type, int num, int expected)
    {
        Assert.Equal(expected, CardUtility.GetSpriteName(type, num));
    }
}
