using System;
using System.IO;
using UnityEngine;
using Xunit;

// The start's boot: the first scene's Loader, the NorsatixController prefab and its managers, a new game over the shipped data.
public class BootTests : IDisposable
{
    readonly string folder = Path.Combine(Path.GetTempPath(), "boot-tests-" + Guid.NewGuid().ToString("N"));

    public void Dispose()
    {
        EngineHost.Reset();
        if (Directory.Exists(folder)) Directory.Delete(folder, true);
    }

    [Fact]
    public void NewGameInitializesAndGameTimeRuns()
    {
        Assert.Equal(0, Boot.Run(Boot.FindRoot(AppContext.BaseDirectory), folder, 120, 1f / 60f));
        Assert.True(NorsatixController.Instance.IsInitialized);
        Assert.Equal("GameStateIdle", GameStateManager.get.currentState.name);
        Assert.NotNull(DataManager.get.youtuber);
        Assert.True(TimeManager.get.Time.Value > 0f);
    }
}
