using System.Linq;
using System.Reflection;
using Xunit;

public class UserDataTests : EngineTest
{
    public UserDataTests()
    {
        // The game reads persistentDataPath once; each test has its own.
        typeof(UserData).GetField("_storagePath", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, persistentPath);
        UserData.isDailyMode = false;
    }

    [Fact]
    public void Winning_the_last_unlocked_level_unlocks_the_next_and_replaying_an_older_one_does_not()
    {
        UserData.currentHardLevel = 2;
        UserData.currentSubLevel = 0;
        Assert.True(UserData.isLastUnlockedLevel);
        Assert.False(UserData.IsNextUnlocked());
        UserData.UnlockNextSublevel();
        Assert.Equal(1, UserData.GetUnlockSubLevel(2));
        Assert.True(UserData.IsNextUnlocked());
        Assert.Equal(0, UserData.GetUnlockSubLevel(1));

        UserData.currentSubLevel = 1;
        UserData.UnlockNextSublevel();
        UserData.currentSubLevel = 0;
        Assert.False(UserData.isLastUnlockedLevel);
        UserData.UnlockNextSublevel();
        Assert.Equal(2, UserData.GetUnlockSubLevel(2));
    }

    [Fact]
    public void After_the_last_level_of_a_difficulty_the_next_is_the_first_of_the_next_difficulty()
    {
        UserData.currentHardLevel = 0;
        UserData.currentSubLevel = UserData.GetSubLevelCount(0) - 1;
        Assert.True(UserData.isCurrentLastLevel);
        Assert.True(UserData.IsNextUnlocked());
        UserData.currentSubLevel = 3;
        Assert.False(UserData.isCurrentLastLevel);
        Assert.Equal(0, UserData.GetSubLevelCount(5));
    }

    [Fact]
    public void Gold_is_spent_only_when_there_is_enough_and_every_change_is_announced()
    {
        int announced = -1;
        UserData.onGoldUpdate += g => announced = g;
        try
        {
            Assert.Equal(100, UserData.gold);
            Assert.False(EconomicData.CostIfEnough(101));
            Assert.Equal((100, -1), (UserData.gold, announced));
            Assert.True(EconomicData.CostIfEnough(20));
            Assert.Equal((80, 80), (UserData.gold, announced));
        }
        finally { UserData.gold = 100; }
    }

    [Fact]
    public void A_saved_level_is_resumed_and_without_a_save_the_level_file_is_loaded()
    {
        var fresh = LevelDataLoader.LoadSave(3, 1);
        Assert.Equal(28, fresh.cells.Count(c => c.isShow));
        var cell = fresh.cells.First(c => !c.isShow);
        cell.userValue = cell.number;
        UserData.SaveMapToLevel(fresh, 3, 1);

        var resumed = LevelDataLoader.LoadSave(3, 1);
        Assert.Equal(29, resumed.cells.Count(c => c.isShow));
        Assert.Equal(28, LevelDataLoader.LoadDefault(3, 1).cells.Count(c => c.isShow));

        UserData.SaveMapToSnap(resumed, 3, 1);
        Assert.True(UserData.HasSnap(3, 1));
        Assert.Equal(29, UserData.LoadMapFromSnap(3, 1).cells.Count(c => c.isShow));
    }
}
