using DB;
using MelroTia.UI;
using UnityEngine;
using Xunit;
using static Play;
using Object = UnityEngine.Object;

// Loose ends of the jobs, through the booted game: a discovered trend's point and the published video's screen on the monitor.
public class JobsFixupsTests : BootFixture
{
    void NewGame() => Assert.Equal(0, Run(10));

    // A discovered trend's point (as a won minigame, a seat or a logic node shows it) appears by the player once the social app is
    // installed, once a day for a trend; a photo there has its trend in frame, and once published the trend is captured and the point goes.
    [Fact]
    public void TrendPointShowsByThePlayerUntilAPhotoCapturesItsTrend()
    {
        NewGame();
        BuyDrone();
        Frames(60); // the loading screen goes
        var trends = DataManager.get.trends;
        trends.ShowTrendActivePoint(TrendName.Cats);
        Assert.Empty(Object.FindObjectsOfType<TrendActivePoint>());
        Onboarded();
        trends.ShowTrendActivePoint(TrendName.Cats);
        trends.ShowTrendActivePoint(TrendName.Cats);
        var point = Assert.Single(Object.FindObjectsOfType<TrendActivePoint>());
        Assert.Equal(new[] { TrendName.Cats }, point.GetComponent<InterestObject>().trends);
        Assert.InRange(Vector3.Distance(PlayerManager.get.Player.transform.position, point.transform.position), 0.49f, 0.51f);
        Frames(2);
        Press(InputManager.inputs.Walking.TakePhoto);
        Frames(30);
        Assert.Equal(new[] { TrendName.Cats }, Get<UICommonTrendingPanel>(UIManager.get.currentScreen, "_trendsPanel").GetTrends());
        Press(InputManager.inputs.UI.Submit);
        Frames(90);
        Assert.True(point);
        Press(InputManager.inputs.UI.TapClick);
        Frames(2);
        Assert.False(point);
        Assert.Contains(TrendName.Cats, trends.DailyTrends);
        Assert.Equal(0, Boot.Exceptions);
    }

    // The published video's result: the player at the video desk (whose director holds the result's cutscenes), the monitor shows the
    // video's upload and likes while the result plays, and goes dark when the player goes on.
    [Fact]
    public void PublishedVideoShowsOnTheMonitorUntilThePlayerGoesOn()
    {
        Assert.NotEqual(1, Run(60));
        Creator.NewGameAtHome();
        BuyDrone();
        Creator.PublishAtTheVideoDesk(Creator.Record());
        var monitor = UIManager.get.monitorScreens.monitorRender;
        Frames(330);
        Assert.True(monitor.activeSelf);
        var shown = Assert.Single(monitor.GetComponentsInChildren<UIVideoReaction>());
        Assert.Equal((false, true), (shown.panelUpload.activeSelf, shown.panelLikes.activeSelf)); // uploaded, counting its likes
        Frames(10, () => Press(InputManager.inputs.UI.TapClick));
        Assert.Equal(GameState.GameStateIdle, GameStateManager.get.currentState.name);
        Frames(1);
        Assert.False(monitor.activeSelf);
        Assert.False(shown);
    }
}
