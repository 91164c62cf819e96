using Xunit;

public class ScoreUtilTests : EngineTest
{
    [Fact]
    public void Stars_fall_with_time_past_par_and_with_errors_but_never_below_one()
    {
        Assert.Equal(3, ScoreUtil.CalculateScore(300, 0, 0));
        Assert.Equal(2, ScoreUtil.CalculateScore(301, 0, 0));
        Assert.Equal(2, ScoreUtil.CalculateScore(600, 0, 0));
        Assert.Equal(1, ScoreUtil.CalculateScore(601, 0, 0));
        Assert.Equal(3, ScoreUtil.CalculateScore(1500, 0, 4));
        Assert.Equal(2, ScoreUtil.CalculateScore(300, 1, 0));
        Assert.Equal(1, ScoreUtil.CalculateScore(300, 5, 0));
        Assert.Equal(1, ScoreUtil.CalculateScore(10000, 2, 2));
    }

    [Fact]
    public void Gold_grows_with_stars_and_difficulty()
    {
        Assert.Equal(10, ScoreUtil.CalculateGoldGet(1, 0));
        Assert.Equal(30, ScoreUtil.CalculateGoldGet(3, 0));
        Assert.Equal(150, ScoreUtil.CalculateGoldGet(3, 4));
    }
}
