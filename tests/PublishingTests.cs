using System.Collections.Generic;
using System.Linq;
using MelroTia.UI;
using UnityEngine;
using Xunit;
using static Play;
using Object = UnityEngine.Object;

// What publishing leaves in the world, through the booted game: a discovered trend's point, gone once a published photo captures
// its trend, and the published video's screen on the monitor.
public class PublishingTests : BootFixture
{
    void NewGame() => Assert.Equal(0, Run(10));

    // The beach dance on the port's floor, won (each round, the steps the dancer showed, repeated on the pad); then his last word.
    static void WinDance()
    {
        Walk(Vector3.zero);
        Reach("DanceFloor");
        Frames(2, () => Press(InputManager.inputs.Walking.Interact));
        var dance = Assert.IsType<UIBeachDanceGame>(UIManager.get.currentScreen);
        var pad = new[] { InputManager.inputs.UI.DPAdUp, InputManager.inputs.UI.DPadDown, InputManager.inputs.UI.DPadLeft, InputManager.inputs.UI.DpadRight };
        for (int f = 0; f < 30 * 120 && State == "GameStateUIBeachDanceGame"; f++)
            Frames(1, () => { if (Get<bool>(dance, "inputActivated")) foreach (var step in Get<List<UIBeachDanceGame.ArrowType>>(dance, "actions").ToList()) Press(pad[(int)step]); }, 1f / 30f);
        RunUntil(() => UIManager.get.currentScreen is UITalking);
        Assert.Equal("DialogueZiggyDanceWon", ((UITalkingData)((GameStateDialogue)GameStateManager.get.currentState).Data).DialogueGraph.name);
        for (int n = 0; n < 30 && State != GameState.GameStateIdle; n++) Frames(10, () => Press(InputManager.inputs.UI.Submit));
        Assert.Equal(GameState.GameStateIdle, State);
    }

    // A discovered trend's point (here the won dance's) appears by the player once the social app is installed; a photo there has its
    // trend in frame, and once published the trend is captured and the point goes.
    [Fact]
    public void TrendPointShowsByThePlayerUntilAPhotoCapturesItsTrend()
    {
        NewGame();
        BuyDrone();
        Travel(SceneType.Street_CityPort); // past the intro, which installs the social app
        WinDance();
        var point = Assert.Single(Object.FindObjectsOfType<TrendActivePoint>());
        Assert.Equal(new[] { TrendName.GalaxyDisco }, point.GetComponent<InterestObject>().trends);
        Assert.InRange(Vector3.Distance(PlayerManager.get.Player.transform.position, point.transform.position), 0.49f, 0.51f);
        Press(InputManager.inputs.Walking.TakePhoto);
        Frames(30);
        Assert.Contains(TrendName.GalaxyDisco, Get<UICommonTrendingPanel>(UIManager.get.currentScreen, "_trendsPanel").GetTrends());
        Press(InputManager.inputs.UI.Submit);
        Frames(90);
        Assert.True(point);
        Press(InputManager.inputs.UI.TapClick);
        Frames(2);
        Assert.False(point);
        Assert.Contains(TrendName.GalaxyDisco, DataManager.get.trends.DailyTrends);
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
