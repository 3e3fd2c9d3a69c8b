// Trends, streaming and the social app as the project's assets hold them: the random-NPC trend of the day, week curves of calendar trends, the point a discovered trend shows, popularity colours, streaming curves, the IRL stream, its screens and its paid result, the post editor, the feed and photo mode.
using System.Collections.Generic;
using System.Linq;
using MelroTia.UI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public static partial class BootAssets
{
    // Random NPCs bring one of their trends to a street one day in three, and post about it.
    static void Trends(TrendManager m)
    {
        Set(m, "randomNPCTrends", new List<TrendName> { TrendName.Cats, TrendName.GalaxyDisco });
        Set(m, "randomNPCFrequency", 3);
        m.DistanceActiveTrends = 3f; // how near a thing's trend is in frame
        Set(m, "randomNPCInstalifeMessage", new List<LocaleKey> { new LocaleKey { key = "_instalife_randomnpc_trend" } });
        var launch = Asset<TrendPopularityCurve>("ArmoredNucleus");
        launch.curves = new List<WeekSetup> { new WeekSetup { WeekSetupId = "launch", timeFrame = new TimeFrame(), curves = new List<CurveSetup> { new CurveSetup {
            trendingCurve = new TrendingCurve { Values = new[] { 5, 4, 4, 3, 2, 2, 1 } }, weight = 1,
            posts = new List<SocialPostData> { new SocialPostData { day = EDayOfWeek.Monday, post = new USocialPost { Locale = new LocaleKey { key = "_instalife_armorednucleus_launch" }, Author = YoutuberID.Blair, Trends = new[] { TrendName.ArmoredNucleus } } } } } } } };
        EngineHost.RegisterResource("TrendPopularityCurves/ArmoredNucleus", launch);
    }

    // The point a discovered trend shows by the player: an interest object with a marker, gone once that trend is captured (popular or gray).
    static TrendActivePoint TrendPoint()
    {
        var point = Prefab<TrendActivePoint>("TrendActivePoint");
        Set(point, "interestObject", point.gameObject.AddComponent<InterestObject>());
        EngineHost.CreatePrefab("Marker", point.transform).AddComponent<MeshRenderer>();
        foreach (var e in new[] { "dailyTrendCaptureEvent", "dailyGrayTrendCaptureEvent" })
        {
            var listener = point.gameObject.AddComponent<GameEventListener>();
            Set(listener, "_event", Asset<TrendEvent>(EventName(e, typeof(TrendEvent))));
            UnityEditor.Events.UnityEventTools.AddPersistentListener(Set(listener, "_response", new UnityEventWithData()), point.CheckAndDestroy);
        }
        return point;
    }

    // A trend panel's boxes in rows (the layout the panel recalculates as it adds the live trends), wrapping at its width, each box a badge's size.
    static void TrendRows(UICommonTrendingPanel panel)
    {
        var anchor = Get<Transform>(panel, "m_anchor").gameObject;
        if (anchor.GetComponent<HorizontalWrapLayoutGroup>()) return; // laid out once, where the panel was made
        Set(panel, "m_anchor", anchor.AddComponent<RectTransform>()).sizeDelta = new Vector2(600f, 0f);
        anchor.AddComponent<HorizontalWrapLayoutGroup>().spacing = new Vector2(10f, 10f);
        ((RectTransform)Get<UICommonTrendingPanelTrend>(panel, "m_trendBox").transform).sizeDelta = new Vector2(180f, 50f);
    }

    // The colours of the six popularities, from gray to red.
    static TrendingColors[] TrendColors() => new[] { Color.gray, Color.white, Color.cyan, Color.green, Color.yellow, Color.red }
        .Select(c => new TrendingColors { color1 = c, color2 = c, color3 = c }).ToArray();

    // The streaming balance's curves: the audience over the day (highest at night) and the viewers over a stream; the DataManager's
    // video creator, which keeps a stream's clips, with its capture camera.
    static void Streaming(DataManager m)
    {
        var s = m.streaming;
        s.AudienceIndexCurve = new AnimationCurve(new Keyframe(0f, 0.3f), new Keyframe(0.3f, 0.1f), new Keyframe(0.6f, 0.5f), new Keyframe(0.9f, 1f), new Keyframe(1f, 0.3f));
        s.viewersCurve = new AnimationCurve(new Keyframe(0f, 0.2f), new Keyframe(0.5f, 0.8f), new Keyframe(1f, 1f));
        s.videoCreator = Child<StreamingVideoCreator>(m, "StreamingVideoCreator");
        Set(s.videoCreator, "captureCameraPrefab", Prefab<Camera>("StreamingCaptureCamera"));
        // The screenplay trees hold the streams' screenplays (the IRL's, the cooking's), a tree of their own.
        var node = Asset<UnlockableTrees.ScreenplayNodeData>("StreamIRLNode");
        Set(node, "screenplayUnlock", Resources.Load<Screenplay>("Screenplays/StreamIRL"));
        var cooking = Asset<UnlockableTrees.ScreenplayNodeData>("StreamCookingNode");
        Set(cooking, "screenplayUnlock", Resources.Load<Screenplay>("Screenplays/StreamCooking"));
        var tree = Asset<UnlockableTrees.ScreenplayTreeData>("StreamsTree");
        Set(tree, "rootNodes", new UnlockableTrees.NodeData[] { node, cooking });
        Set(m.ScreenplayTrees, "screenplayTrees", Get<UnlockableTrees.ScreenplayTreeData[]>(m.ScreenplayTrees, "screenplayTrees").Append(tree).ToArray());
    }

    static GameLogic streamResult;

    // A stream's result paid: when the result screen closes (the stream's end), its donations go to the player's money. No node of the
    // sources adds followers, so the subscribers the result shows are not added. The idle state's slot for that event is the same asset.
    static void StreamResult()
    {
        var ended = Asset<StreamingEvent>("StreamingEnded");
        Set(Resources.Load<GameStateIdle>("GameStates/GameStateIdle"), "onStreamingEnd", ended);
        streamResult = Asset<GameLogic>("StreamResult");
        var entry = streamResult.AddNode<EntryEventNode>();
        entry.eventTriggered = ended;
        var stream = streamResult.AddNode<ExposeStreamingParamsNode>();
        var donations = streamResult.AddNode<FloatToIntOperatorNode>();
        var pay = streamResult.AddNode<AddMoneyAction>();
        entry.AddDynamicOutput(typeof(Streaming), fieldName: nameof(StreamingEventData.Streaming)).Connect(stream.GetInputPort(nameof(stream.Streaming)));
        stream.GetOutputPort(nameof(stream.Donations)).Connect(donations.GetInputPort(nameof(donations.inputFloat)));
        donations.GetOutputPort(nameof(donations.outputInt)).Connect(pay.GetInputPort(nameof(pay.amount)));
        entry.GetOutputPort(nameof(entry.next)).Connect(pay.GetInputPort(nameof(pay.Previous)));
    }

    // Each street's own trend and the thing there that has one, beside the spot where the player arrives.
    static readonly Dictionary<SceneType, (TrendName street, TrendName place)> streetTrends = new Dictionary<SceneType, (TrendName, TrendName)>
    {
        [SceneType.Street_CityCenter] = (TrendName.DownTown, TrendName.Fountain), [SceneType.Street_CityPort] = (TrendName.Port, TrendName.Beach),
        [SceneType.Street_CityHall] = (TrendName.CityHall, TrendName.HallPlaza),
    };

    // What each game scene holds of this part: the stream result's logic and its listener; a street's trend and its place's interest object.
    static void StreamPlaces(SceneConfig config)
    {
        var logic = new GameObject("StreamResult");
        logic.SetActive(false);
        logic.AddComponent<VisualLogicListener>().logic = streamResult;
        logic.SetActive(true);
        if (!streetTrends.TryGetValue(config.sceneType, out var trends)) return;
        config.locationTrend = trends.street;
        var place = new GameObject(trends.place.ToString());
        place.transform.position = new Vector3(2f, 0f, 2f);
        place.AddComponent<MeshRenderer>();
        place.AddComponent<InterestObject>().trends = new List<TrendName> { trends.place };
    }

    // The card collection's album: a tab for each section of trends (locations, people, items, events, memes beside actions), each section
    // making a photo box for every trend of its kind, which shows its photo large when clicked.
    static GameObject Album(UIDeckCollection deck)
    {
        var album = Child<RectTransform>(deck, "Album");
        Set(deck, "trendSections", new[] { (TrendType.Location, TrendSubType.None), (TrendType.People, TrendSubType.StoryNPC), (TrendType.Item, TrendSubType.None),
            (TrendType.Event, TrendSubType.None), (TrendType.Meme, TrendSubType.None), (TrendType.Action, TrendSubType.None) }.Select(kind =>
        {
            var section = Parts(Child<UIAlbumTrendSection>(album, kind.Item1.ToString()), 2);
            var box = Get<UIAlbumTrend>(section, "albumTrendPrefab"); // a trend's box: clicked, its photo shows large
            Clickable(box, box.OnClick);
            Column(Get<Transform>(section, "albumContent"), box, 150f); // the boxes in a column, as the stick moves
            Set(section, "trendType", kind.Item1);
            Set(section, "trendSubType", kind.Item2);
            return section;
        }).ToList());
        var tabs = Get<UICommonTopNavigation>(deck, "topNavigation");
        Set(tabs, "m_optionToggles", Enumerable.Range(0, 6).Select(i =>
        {
            var tab = EngineHost.CreatePrefab("Tab" + i, tabs.transform);
            tab.AddComponent<RectTransform>();
            var toggle = Parts(tab.AddComponent<UICommonToggle>(), 0).Toggle;
            Unreached(toggle); // changed with the pad's shoulders
            return toggle;
        }).ToList());
        return album.gameObject;
    }

    // The IRL stream: its screenplay (an emoji for each arrow, 5 of each to fill; the completed emojis' score levels it up), the drone's
    // preparation screen, and the stream's HUD: the emoji scores with their pulsation zones and tracks, the chat's combo box (an arrow
    // icon for each emoji) and comment, the rival streamers' ranking, listening to the streaming events; the result screen. Art is blank.
    static void Streams()
    {
        var emojis = new[] { "Fun", "Love", "Wow", "Laugh" }.Select(n => Asset<Emoji>(n)).ToArray();
        var irl = Asset<Screenplay>("StreamIRL");
        (irl.channelType, irl.channelMode, irl.trend, irl.screenplayName) = (ChannelType.ulive, ChannelMode.JustChatting, TrendName.IRL, new LocaleKey { key = "_screenplay_stream_irl" });
        irl.levels = Enumerable.Range(1, 2).Select(l => new ScreenplayLevel { level = l, energyCost = 10, numRequiredScore = l == 1 ? 0 : 20,
            emojisAmount = emojis.Select(e => new EmojiAmount(e, 5)).ToArray(), subsEngagement = new SubsEngageIncrement() }).ToList();
        var cooking = Object.Instantiate(irl); // the cooking's stream, the dish just made
        (cooking.name, cooking.channelMode, cooking.trend, cooking.screenplayName) = ("StreamCooking", ChannelMode.Cooking, TrendName.PinneaplePizzaLover, new LocaleKey { key = "_screenplay_stream_cooking" });
        foreach (var (screenplay, streamable) in new[] { (irl, "GameStateStremableIRL"), (cooking, "GameStateStremableCooking") })
        {
            EngineHost.RegisterResource("Screenplays/" + screenplay.name, screenplay);
            Set(Resources.Load<GameStateStremable>("GameStates/" + streamable), "screenplays", new List<Screenplay> { screenplay });
            Set(Resources.Load<GameStateStremable>("GameStates/" + streamable), "unlockScreenplays", true); // each stream's screenplay is there from its first stream on
        }
        var prepare = Resources.Load<GameStatePrepareStream>("GameStates/GameStatePrepareStream");
        var drone = Screen<UICaptureVideo>();
        drone.videoData = prepare.videoData;
        var panel = Events(drone.m_preparationPanel);
        Set(panel, "videoData", prepare.videoData);
        Set(panel, "selectionData", prepare.selectionData);
        var choice = Parts(Prefab<UIScreenplayInfoPanel>("ScreenplayButton"), 0); // a screenplay's button: clicked, it is streamed
        Clickable(choice, choice.OnClick);
        Set(panel, "m_preparationButton", choice.gameObject);
        var scroll = Get<UICommonScrollRect_keyboard>(panel, "uiCommonScrollRect_Keyboard");
        Get<ScrollRect>(scroll, "scrollRect").content = Child<RectTransform>(scroll, "Content");
        foreach (var button in new[] { "bttnBack", "bttnNext" }) Get<Button>(scroll, button).targetGraphic = Get<Button>(scroll, button).gameObject.AddComponent<Image>();
        Set(prepare, "iuDronPrefab", drone);
        var hud = Screen<UIStreaming>();
        Get<GameObject>(hud, "tutorialPanel").SetActive(false); // the stream's tutorial, which nothing opens
        Parts(Template<UIStreamingChatText>(hud, "m_chatText_Preview"), 0); // a comment and a count's change, templates the HUD copies
        Parts(Template<UICommonUpdateTextEffect>(hud, "m_updateViewers"), 0);
        foreach (var bar in drone.GetComponentsInChildren<UICommonShortcuts>(true).Append(Get<UICommonShortcuts>(hud, "m_shortcutsPanel"))) Shortcuts(bar, shortcutButton ? shortcutButton : shortcutButton = ShortcutButton()); // clicked, as their keys
        Set(hud, "emojiScores", emojis.Select(e => EmojiScore(hud, e.name)).ToList());
        Set(hud, "pulsationZones", emojis.Select(e => Parts(Child<UIStreamingPulsationZone>(hud, e.name + "Zone"), 0)).ToList());
        Set(hud, "pulsationTracks", emojis.Select(e => Child<Image>(hud, e.name + "Track")).ToList());
        var box = Get<UIStreamingPulsationBox>(hud, "m_pulsationBox");
        Set(box, "gamepadIcons", emojis.Select(e => Child<Image>(box, e.name + "Icon")).ToList());
        Set(box, "gamepadSprites", emojis.Select(e => new Sprite { name = e.name }).ToList());
        Column(Get<Transform>(hud, "m_chatAnchorPanel"), box, 60f); // the chat's comments one under another, the oldest (its combo due) on top
        ((RectTransform)Get<UIStreamingChatText>(hud, "m_chatText_Preview").transform).sizeDelta = new Vector2(600f, 60f);
        Get<GameObject>(hud, "m_comboBufferBox").AddComponent<Animator>();
        var rival = Parts(Prefab<RectTransform>("StreamerBox").gameObject.AddComponent<UIStreamingSliderBox>(), 0);
        ((RectTransform)rival.transform).sizeDelta = new Vector2(400f, rival.distance = 60f); // the rivals' boxes one under another by rank
        Set(hud.activeStreamers, "prefab", rival);
        foreach (var (e, call) in new (string, UnityEngine.Events.UnityAction<GameEventData>)[] { ("OnDisplayNewStreamingCommentEvent", hud.OnDisplayNewStreamingComment),
            ("OnUpdateViewersEvent", hud.OnUpdateViewers), ("ResumeStreamingEvent", hud.ResumeStreaming) })
            UnityEditor.Events.UnityEventTools.AddPersistentListener(Listen(hud, e, Asset<GenericEvent>(EventName(e, typeof(GameEvent)))), call);
        var stream = Resources.Load<GameStateChannelStream>("GameStates/GameStateChannelStream");
        stream.streamingHUDPrefab = hud;
        Set(stream, "videoData", prepare.videoData);
        var result = Resources.Load<GameStateStreamingResultScreen>("GameStates/GameStateStreamingResultScreen");
        UI(result, Asset<UIStreamingResultData>(nameof(UIStreamingResultData)));
        result.LaunchScreen = Screen<UIScreen>();
        StreamResult();
    }

    // The social app's editor: the photo just taken, its trends, its description and the publish shortcut (a shortcut button prefab), then
    // the feed it publishes to; photo mode, whose photo the editor opens. Art is blank.
    static void SocialEditor()
    {
        var editor = Prefab<UIUSocialEditor>("UIUSocialEditor");
        editor.gameObject.AddComponent<Canvas>();
        var data = Set(editor, "_socialData", Asset<UIUSocialData>(nameof(UIUSocialData)));
        Parts(editor, depth: 2);
        var button = ShortcutButton();
        Shortcuts(Get<UICommonShortcuts>(editor, "_shortcuts"), button);
        var state = Resources.Load<GameStateUIUSocialEditor>("GameStates/GameStateUIUSocialEditor");
        (state.LaunchScreen, state.Data, state.IsFullScreenUI) = (editor, data, true);
        var feed = Screen<UIUSocial>(); // the posts, newest first, each with its likes and trends
        var post = Get<UIUSocialPostBox>(feed, "_prefabPost"); // a post: a prefab of its own, selected on its button, in the feed's column
        post.transform.SetParent(null, false);
        post.gameObject.AddComponent<UIButtonBase>();
        Column(Get<Transform>(feed, "_anchor"), post, 300f);
        Shortcuts(Get<UICommonShortcuts>(feed, "_shortcuts"), button);
        var social = Resources.Load<GameStateUIUSocial>("GameStates/GameStateUIUSocial");
        UI(social, null);
        (social.LaunchScreen, social.IsFullScreenUI) = (feed, true);
        Photo(data, button);
    }

    static void Shortcuts(UICommonShortcuts shortcuts, UICommonShortcutsButton button) => Set(shortcuts, "buttonPrefab", Set(shortcuts, "buttonPrefab_keyboard", button));

    // Photo mode: the trends in frame, the shortcuts (shutter, pose, dance, looking at the camera), the poses a new game has (each an
    // animation of the poses' animator), the info panel, the photo becoming the editor's post; the movement limit round the spot where it
    // began: walls the navigation cannot cross.
    static void Photo(UIUSocialData data, UICommonShortcutsButton button)
    {
        var screen = Screen<UIPhoto>();
        Set(screen, "_socialData", data);
        var poses = new[] { "PoseVictory", "PoseWink", "PoseCool" };
        var animator = new RuntimeAnimatorController { name = "Poses", animationClips = poses.Append("Grounded").Select(p => new AnimationClip { name = p, length = 1f }).ToArray() };
        Set(screen, "_poses", poses.Select(p =>
        {
            var pose = Asset<MelroTia.Dialogues.DialogueEmotion>(p);
            Set(pose, "animationDefinition", new AnimationDefinition { animator = animator, animation = p });
            return pose;
        }).ToArray());
        Shortcuts(Get<UICommonShortcuts>(screen, "_shortcuts"), button);
        var photo = Resources.Load<GameStateTakePhoto>("GameStates/GameStateTakePhoto");
        UI(photo, null);
        photo.LaunchScreen = screen;
        var limit = EngineHost.CreatePrefab("PhotoMovementLimit");
        foreach (var side in new[] { Vector3.forward, -Vector3.forward, Vector3.right, -Vector3.right })
            EngineHost.CreatePrefab("Wall", limit.transform).AddComponent<UnityEngine.AI.NavMeshObstacle>().transform.localPosition = side * 5f;
        Set(photo, "_prefabMovementLimit", limit);
    }
}
