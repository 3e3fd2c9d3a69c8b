using System;
using System.IO;
using System.Linq;
using DB;
using MelroTia.UI;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

// Loose ends of the jobs, through the booted game: a discovered trend's point and the published video's screen on the monitor.
public class JobsFixupsTests : IDisposable
{
    const float dt = 1f / 60f;
    readonly string folder = Path.Combine(Path.GetTempPath(), "fixups-tests-" + Guid.NewGuid().ToString("N"));

    public void Dispose()
    {
        EngineHost.Reset();
        if (Directory.Exists(folder)) Directory.Delete(folder, true);
    }

    void NewGame() => Assert.Equal(0, Boot.Run(Boot.FindRoot(AppContext.BaseDirectory), folder, 10, dt, quit: false));

    // A discovered trend's point appears by the player once the social app is installed, once a day for a trend; capturing another
    // trend leaves it, capturing its own removes it.
    [Fact]
    public void TrendPointShowsByThePlayerUntilItsTrendIsCaptured()
    {
        NewGame();
        var trends = DataManager.get.trends;
        trends.ShowTrendActivePoint(TrendName.Cats);
        Assert.Empty(Object.FindObjectsOfType<TrendActivePoint>());
        DataManager.get.db.Variable.SetVariable("intro_phone_app_instalife_installed", 1);
        trends.ShowTrendActivePoint(TrendName.Cats);
        trends.ShowTrendActivePoint(TrendName.Cats);
        var point = Assert.Single(Object.FindObjectsOfType<TrendActivePoint>());
        Assert.Equal(new[] { TrendName.Cats }, point.GetComponent<InterestObject>().trends);
        Assert.InRange(Vector3.Distance(PlayerManager.get.Player.transform.position, point.transform.position), 0.49f, 0.51f);
        trends.AddDailyTrend(TrendName.GalaxyDisco);
        Boot.Frames(1, dt);
        Assert.True(point);
        trends.AddDailyTrend(TrendName.Cats);
        Boot.Frames(1, dt);
        Assert.False(point);
        Assert.Equal(0, Boot.Exceptions);
    }

    // The published video's result: the player at the computer (whose director holds the result timelines), the monitor shows the
    // video's upload and likes while the result plays, and goes dark when the player goes on.
    [Fact]
    public void PublishedVideoShowsOnTheMonitorUntilThePlayerGoesOn()
    {
        NewGame();
        var pc = new GameObject("WorkbenchPC").AddComponent<PositionAnchor>();
        pc.gameObject.AddComponent<UnityEngine.Playables.PlayableDirector>().gameObject.AddComponent<TimelineReferences>().timelines =
            Enumerable.Range(0, 3).Select(_ => ScriptableObject.CreateInstance<UnityEngine.Timeline.TimelineAsset>()).ToList();
        PlayerManager.get.CharacterBase.MoveToPositionAnchor(pc, null, true);
        Boot.Frames(5, dt);
        var video = new Video { id_channel = DataManager.get.utubeChannel.id, title = "test", state = VideoPublishState.Published, likes = 40, dislikes = 2 };
        DataManager.get.db.Video.Save(video, true);
        var states = GameStateManager.get;
        var publish = states.GetGameState<GameStateUIGeneric>("GameStatePublishVideo");
        ((UIVideoResultData)publish.Data).Video = video;
        publish.LaunchScreen = EngineHost.CreatePrefab("UIVideoResult").AddComponent<UIScreen>(); // the result's own screen, blank
        publish.LaunchScreen.gameObject.AddComponent<Canvas>();
        var monitor = UIManager.get.monitorScreens.monitorRender;

        states.ChangeGameState("GameStatePublishVideo");
        Boot.Frames(330, dt);
        Assert.True(monitor.activeSelf);
        var shown = Assert.Single(monitor.GetComponentsInChildren<UIVideoReaction>());
        Assert.Equal((false, true), (shown.panelUpload.activeSelf, shown.panelLikes.activeSelf)); // uploaded, counting its likes
        states.ChangeGameState("GameStateIdle");
        Boot.Frames(1, dt);
        Assert.False(monitor.activeSelf);
        Assert.False(shown);
        Assert.Equal(0, Boot.Exceptions);
    }
}
