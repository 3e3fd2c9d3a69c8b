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
        Frames(1);
        Assert.True(point);
        trends.AddDailyTrend(TrendName.Cats);
        Frames(1);
        Assert.False(point);
        Assert.Equal(0, Boot.Exceptions);
    }

    // The published video's result: the player at the video desk (whose director holds the result's cutscenes), the monitor shows the
    // video's upload and likes while the result plays, and goes dark when the player goes on.
    [Fact]
    public void PublishedVideoShowsOnTheMonitorUntilThePlayerGoesOn()
    {
        Assert.NotEqual(1, Run(60));
        Creator.NewGameAtHome();
        Creator.GiveDrone();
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
