using Xunit;

public class ScoreUtilTests : EngineTest
{
    [Fact]
    public void Stars_fall_with_time_past_the_difficultys_par()
    {
        Assert.Equal(2, ScoreUtil.CalculateScore(301, 0, 0));
        Assert.Equal(1, ScoreUtil.CalculateScore(601, 0, 0));
        Assert.Equal(3, ScoreUtil.CalculateScore(1500, 0, 4));
    }
}
