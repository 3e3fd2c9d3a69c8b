using Xunit;

// The start's boot: the first scene's Loader, the NorsatixController prefab and its managers, a new game over the shipped data.
public class BootTests : BootFixture
{
    [Fact]
    public void NewGameInitializesAndGameTimeRuns()
    {
        Assert.Equal(0, Run(120));
        Assert.True(NorsatixController.Instance.IsInitialized);
        Assert.Equal("GameStateIdle", GameStateManager.get.currentState.name);
        Assert.NotNull(DataManager.get.youtuber);
        Assert.All(NPCManager.get.storyNPCs, npc => Assert.NotEmpty(DataManager.get.db.YoutuberBody.FillByYoutuberid(npc.youtuberID))); // each dressed
        Assert.True(TimeManager.get.Time.Value > 0f);
    }
}
