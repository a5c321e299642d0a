/*
 * Checks that a freshly loaded level is still idle 0.4 seconds after loading and has begun its
 * normal run by 0.55 seconds, which pins the start delay between those two times.
 */
using StandIn;
using Xunit;

public class LevelStartTests : GameTest
{
    [Fact]
    public void TheRunStartsHalfASecondAfterTheLevelLoads()
    {
        Load("Level 2");
        Engine.Advance(0.4f);
        Assert.False(LevelManager.singleton.IsLevelStart);
        Assert.True(LevelManager.singleton.IsWorldIdle);

        Engine.Advance(0.15f);
        Assert.True(LevelManager.singleton.IsLevelStart);
        Assert.False(LevelManager.singleton.IsWorldIdle);
        Assert.Equal(LevelManager.LevelStates.Normal, LevelManager.singleton.LevelState);
    }
}
