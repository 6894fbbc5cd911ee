using Xunit;

public class DataTableTests
{
    [Theory]
    [InlineData(999, 0)]
    [InlineData(1000, 1)]
    [InlineData(5999, 1)]
    [InlineData(6000, 2)]
    [InlineData(15000, 3)]
    public void StarsRiseAtEachThreshold(int score, int stars)
    {
        Assert.Equal(stars, Singleton<DataTable>.Instance.GetStar(score));
    }
}
