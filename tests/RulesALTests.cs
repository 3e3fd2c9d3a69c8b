using System.Collections.Generic;
using System.Linq;
using MelroTia.UI;
using UnityEngine;
using UnityEngine.Timeline;
using Xunit;
using static Play;

// Rules of top-level game scripts, through the booted game: a UI state's story NPC, a delivery order's friend, moving home, a result
// timeline's zoom signals and a stream's chat.
public class RulesALTests : BootFixture
{
    void Start() => Assert.Equal(0, Run(10));

    // A UI state whose story NPC is sent off before the screen shows keeps that NPC while it is open and lets it go on leaving, though
    // the controller it is locked under (the game's root object, made at run time) has a negative instance id.
    [Fact]
    public void UIStateReleasesTheNPCItLockedOnExit()
    {
        Start();
        var states = GameStateManager.get;
        var quests = states.GetGameState<GameStateUIGeneric>("GameStateUIQuests");
        Get<CysaniaConfigNPC>(quests, "npcActionBeforeShowUI").npc = YoutuberID.Blair;
        StoryNPCController blair = NPCManager.get.GetStoryNPCByID(YoutuberID.Blair);
        var counter = new WalkPointName(); // Blair's day is spent at a counter of this scene
        counter.Set("Counter");
        Set(counter, "scene", MelroTia.Manager.SceneManager.get.currentScene);
        Get<List<MelroTia.Paths.StoryNPCPathCalendar>>(blair, "_pathCalendars")[0].DefaultCalendar.WalkPoint = counter;
        Assert.True(NorsatixController.Instance.GetInstanceID() < 0);
        Assert.False(blair.IsLocked());

        states.ChangeGameState("GameStateUIQuests");
        Frames(2);
        Assert.Equal("GameStateUIQuests", states.currentState.name);
        Assert.True(blair.IsLocked());
        states.ChangeGameState("GameStateIdle");
        Frames(2);
        Assert.False(blair.IsLocked());
    }

    // A delivery order is made for a friend who sends it: with none among the characters open to orders, no such order comes.
    [Fact]
    public void DeliveryOrderComesOnlyWithAFriendToSendIt()
    {
        Start();
        var delivery = ScriptableObject.CreateInstance<DeliveryLogic>();
        Assert.NotEqual((int)EDayOfWeek.Sunday, TimeManager.get.Time.DayOfWeek);
        List<DB.Youtuber> open = delivery.GetAvailableNPC();
        Assert.DoesNotContain(open, y => y.relation_level >= SocialRelationLevel.Friend);
        Assert.False(delivery.CanBeGenerated());
        Db.Youtuber.GetByID(open[0].id).relation_level = SocialRelationLevel.Friend; // the level itself: a raise waits for her heart scene
        Assert.True(delivery.CanBeGenerated());
    }

    // Moving home takes effect at the day's end: the walk paths to the other towns' homes close, the path to the new home stays open.
    [Fact]
    public void MovingHomeAtDayEndClosesThePathsToTheOtherHomes()
    {
        Start();
        var data = DataManager.get;
        static WalkPointName Point(string name)
        {
            var point = new WalkPointName();
            point.Set(name);
            return point;
        }
        // A street crossing of a saved game's walk paths, joined to the three homes' street doors.
        var node = new WalkPointNode(Point("Street_Crossing"), new List<WalkpointsDistances>(), SceneType.None);
        foreach (var home in new[] { "Home_StreetCenter_Enter", "Home_StreetPort_Enter", "Home_StreetCityHall_Enter" })
            node.walkpointsConnected.Add(new WalkpointsDistances(Point(home), 1f));
        ScenePaths.get.wpNodes.Add(node);
        Assert.Equal(Town.Port, data.saveGame.current_town);

        data.HomeTownFlag = Town.CityHall; // as the dialogue that moves the player's home sets it
        EndDay();
        Assert.Equal(Town.CityHall, data.saveGame.current_town);
        Assert.Equal(new[] { float.PositiveInfinity, float.PositiveInfinity, 1f }, node.walkpointsConnected.ConvertAll(d => d.distance));
    }

    sealed class Signal : IMarker
    {
        public double time { get; init; }
    }

    // A published video's result timeline: each zoom signal of its zoom track lasts until the next one, the last until the timeline ends.
    [Fact]
    public void ResultTimelineGivesEveryZoomSignalItsDuration()
    {
        Assert.NotEqual(1, Run(60));
        Creator.NewGameAtHome(); // the home's computer
        var timeline = ScriptableObject.CreateInstance<TimelineAsset>();
        timeline.CreateTrack<ControlTrack>("Body").CreateClip<ControlPlayableAsset>(); // five seconds
        var zoom = timeline.CreateTrack<ControlTrack>("Signal Track Zoom");
        // Its zoom signals at 0.5, 1, 2 and 3 seconds.
        Get<List<IMarker>>(zoom, "markers").AddRange(new[] { 0.5, 1, 2, 3 }.Select(t => (IMarker)new Signal { time = t }));
        var references = AtTheComputer(timeline);

        var publish = GameStateManager.get.GetGameState<GameStateVideoEditionResult>("GameStatePublishVideo");
        var video = new DB.Video { id_channel = DataManager.get.utubeChannel.id, title = "test", state = VideoPublishState.Published, score = 3 };
        DataManager.get.db.Video.Save(video, true);
        ((UIVideoResultData)publish.Data).Video = video;
        GameStateManager.get.ChangeGameState("GameStatePublishVideo");
        Frames(2);
        Assert.Equal(new[] { 0.5f, 1f, 1f, 2f }, Get<List<float>>(references, "zoomTimeDuration"));
    }

    // A stream's chat: a good comment comes once three others have passed since the last one (a bad one may still come first, at
    // random); then the count starts again from none.
    [Fact]
    public void StreamChatGivesAGoodCommentAfterEachRunOfThresholdOthers()
    {
        Start();
        var stream = GameStateManager.get.GetGameState<GameStateChannelStream>("GameStateChannelStream");
        Set(stream, "noDonationThreshold", 3);
        Set(stream, "noBadCommentTreshold", 1000);
        var recording = ScriptableObject.CreateInstance<VideoCreationData>(); // as the stream's preparation hands it over
        recording.screenplaySelected = ScriptableObject.CreateInstance<Screenplay>();
        DataManager.get.streaming.videoCreator.data = recording;
        DataManager.get.saveGame.luck = -40f; // no lucky good comments: only the count brings them
        UnityEngine.Random.InitState(7);

        string chat = string.Concat(Enumerable.Range(0, 24).Select(_ => stream.GetNextChatLog().type.ToString()[0]));
        Assert.Matches("^([NB]{3}B*G)+[NB]*$", chat);
    }
}
