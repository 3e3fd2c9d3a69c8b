using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using MelroTia.UI;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;
using Xunit;

// Rules of the top-level game files A-L, through the booted game: faults found there, mended.
public class RulesALTests : IDisposable
{
    const float dt = 1f / 60f;
    readonly string folder = Path.Combine(Path.GetTempPath(), "rules-al-tests-" + Guid.NewGuid().ToString("N"));

    public void Dispose()
    {
        EngineHost.Reset();
        if (Directory.Exists(folder)) Directory.Delete(folder, true);
    }

    void Start() => Assert.Equal(0, Boot.Run(Boot.FindRoot(AppContext.BaseDirectory), folder, 10, dt, quit: false));

    static FieldInfo Field(Type type, string field) => type.GetField(field, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance) ?? Field(type.BaseType, field);
    static T Get<T>(object target, string field) => (T)Field(target.GetType(), field).GetValue(target);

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
        Field(typeof(WalkPointName), "scene").SetValue(counter, MelroTia.Manager.SceneManager.get.currentScene);
        Get<List<MelroTia.Paths.StoryNPCPathCalendar>>(blair, "_pathCalendars")[0].DefaultCalendar.WalkPoint = counter;
        Assert.True(NorsatixController.Instance.GetInstanceID() < 0);
        Assert.False(blair.IsLocked());

        states.ChangeGameState("GameStateUIQuests");
        Boot.Frames(2, dt);
        Assert.Equal("GameStateUIQuests", states.currentState.name);
        Assert.True(blair.IsLocked());
        states.ChangeGameState("GameStateIdle");
        Boot.Frames(2, dt);
        Assert.False(blair.IsLocked());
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
        bool ended = false;
        Boot.Frames(300, dt, () => data.ProcessEndDay(() => ended = true));
        Assert.True(ended);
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
        Start();
        var timeline = ScriptableObject.CreateInstance<TimelineAsset>();
        timeline.CreateTrack<ControlTrack>("Body").CreateClip<ControlPlayableAsset>(); // five seconds
        var zoom = timeline.CreateTrack<ControlTrack>("Signal Track Zoom");
        // Its zoom signals at 0.5, 1, 2 and 3 seconds.
        Get<List<IMarker>>(zoom, "markers").AddRange(new[] { 0.5, 1, 2, 3 }.Select(t => (IMarker)new Signal { time = t }));
        var pc = new GameObject("WorkbenchPC").AddComponent<PositionAnchor>();
        var references = pc.gameObject.AddComponent<PlayableDirector>().gameObject.AddComponent<TimelineReferences>();
        references.timelines = new List<TimelineAsset> { timeline, timeline, timeline };
        PlayerManager.get.CharacterBase.MoveToPositionAnchor(pc, null, true);
        Boot.Frames(5, dt);

        var publish = GameStateManager.get.GetGameState<GameStateVideoEditionResult>("GameStatePublishVideo");
        var screen = EngineHost.CreatePrefab("UIVideoResult");
        screen.AddComponent<Canvas>();
        publish.LaunchScreen = screen.AddComponent<UIScreen>();
        var video = new DB.Video { id_channel = DataManager.get.utubeChannel.id, title = "test", state = VideoPublishState.Published, score = 3 };
        DataManager.get.db.Video.Save(video, true);
        ((UIVideoResultData)publish.Data).Video = video;
        GameStateManager.get.ChangeGameState("GameStatePublishVideo");
        Boot.Frames(2, dt);
        Assert.Equal(new[] { 0.5f, 1f, 1f, 2f }, Get<List<float>>(references, "zoomTimeDuration"));
    }

    // A stream's chat: a good comment comes once three others have passed since the last one (a bad one may still come first, at
    // random); then the count starts again from none.
    [Fact]
    public void StreamChatGivesAGoodCommentAfterEachRunOfThresholdOthers()
    {
        Start();
        var stream = GameStateManager.get.GetGameState<GameStateChannelStream>("GameStateChannelStream");
        Field(typeof(GameStateChannelStream), "noDonationThreshold").SetValue(stream, 3);
        Field(typeof(GameStateChannelStream), "noBadCommentTreshold").SetValue(stream, 1000);
        var recording = ScriptableObject.CreateInstance<VideoCreationData>(); // as the stream's preparation hands it over
        recording.screenplaySelected = ScriptableObject.CreateInstance<Screenplay>();
        DataManager.get.streaming.videoCreator.data = recording;
        DataManager.get.saveGame.luck = -40f; // no lucky good comments: only the count brings them
        UnityEngine.Random.InitState(7);

        string chat = string.Concat(Enumerable.Range(0, 24).Select(_ => stream.GetNextChatLog().type.ToString()[0]));
        Assert.Matches("^([NB]{3}B*G)+[NB]*$", chat);
    }
}
