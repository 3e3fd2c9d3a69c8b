// Editing and publishing videos as the project holds them: the post-production desks' project selection, the computer's drone memory and
// video editor, the published video's result (its cutscene at the computer: the result screen shown and its bars filled as the timeline's
// signals say), the home's workbenches as items a new home comes with, the channel screen the phone opens, and the curves published videos
// follow.
using System;
using System.Collections.Generic;
using System.Linq;
using MelroTia.UI;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;
using UnityEngine.UI;
using UnityEditor.Events;
using Object = UnityEngine.Object;

public static partial class BootAssets
{
    // The audio and video desks' project selection (a project picked is edited there in game time), the computer's pick of a project for the
    // video editor, the editor (clips to the timeline, then the publish shortcut) and the published video's result.
    static void Editing(UIDronMemoryData memory, UIVideoEditorData editorData, UIVideoResultData result)
    {
        signals.Clear();
        foreach (var (state, edit) in new[] { ("GameStateWorkEditAudio", VideoPublishState.EditingAudio), ("GameStateWorkEditVideo", VideoPublishState.EditingVideo) })
        {
            var selection = Screen<UIEditProjectSelection>();
            (selection.name, selection.gameObject.name) = ("UIEditProjectSelection" + edit, "UIEditProjectSelection" + edit);
            Set(selection, "projectData", editorData);
            Set(selection, "nextGameState", GameState.GameStateIdle);
            Set(selection, "editType", edit);
            Set(selection, "editLoc", new LocaleKey { key = "_ui_common_edit" });
            Set(selection, "confirmTimeLoc", new LocaleKey { key = "_ui_edit_project_confirm_time" });
            Set(selection, "animConfirmProject", Animation("ConfirmProject", 1f));
            Memory(Get<UIDronMemorySelection>(selection, "UIMemory"), memory);
            Alert(Get<UIAlertPopup>(selection, "confirmPopUp"));
            Complete(selection);
            Resources.Load<GameStateUIGeneric>("GameStates/" + state).LaunchScreen = selection;
        }
        var pick = Screen<UIDron>(); // the drone's memory seen from the computer: a project opened goes to the video editor
        Memory(Get<UIDronMemorySelection>(pick, "UIMemory"), memory);
        Set(pick, "UImainMenu", (GameObject)null);
        Get<UIAlertInputTextPopup>(pick, "changeNamePopUp").gameObject.SetActive(false); // the drone's rename popup, opened from its own menu only
        Complete(pick);
        Resources.Load<GameStateUIGeneric>("GameStates/GameStateUIDroneMemorySelection").LaunchScreen = pick;
        var editor = Screen<UIEditorVideo>();
        editor.VideoData = editorData;
        Set(editor, "videoResultData", result);
        Object.DestroyImmediate(Get<UIEditorVideoClip>(editor, "m_clipBox_keyboard").gameObject, true);
        var clip = Prefab<UIEditorVideoClip>("EditorClip"); // a clip of the project, on the clips' grid or on the timeline
        Set(Set(clip, "uiButton", clip.GetComponent<UIButtonBase>()), "_waitForAnimation", false); // itself its button, the one the editor selects; no click animation that pauses the input: a pad's A is its add shortcut
        Set(clip, "navModeFree", Navigation.defaultNavigation); // a clip moved on the timeline is reached by the stick again (while moved, none)
        Parts(clip, 1);
        Get<GameObject>(clip, "_fxEffect").SetActive(false); // the mark of a clip's effect, shown once it has one
        foreach (var arrow in new[] { clip.mobileLeftArrow, clip.mobileRightArrow }) Unreached(arrow); // the phone's arrows that move a clip, not the pad's
        Clip(clip.GetComponent<UICommonClip>());
        clip.gameObject.AddComponent<RectTransform>();
        clip.gameObject.AddComponent<Canvas>();
        Set(clip, "_usingCanvasGroup", new[] { clip.gameObject.AddComponent<CanvasGroup>(), Child<CanvasGroup>(clip, "Frame") }); // what dims while the clip is on the timeline
        clip.Shortcuts.gameObject.AddComponent<Canvas>(); // the clip's own shortcuts, drawn over it
        Complete(clip);
        Set(editor, "m_clipBox", Set(editor, "m_clipBox_keyboard", clip));
        Rows(Get<Transform>(Get<UIEditorVideoClipsPanel>(editor, "m_clipsPanel"), "m_gridClips"), 4); // the project's clips in rows, as the stick moves
        Get<Animator>(editor.VideoAlert, "_animator").runtimeAnimatorController = new RuntimeAnimatorController { name = "VideoAlert",
            parameters = new[] { new AnimatorControllerParameter { name = "show", type = AnimatorControllerParameterType.Trigger } } };
        // The clip's effects panel: hidden, it slides in on "in" and out on "out".
        var effects = Get<UIEditorVideoEffectsPanel>(editor, "_effectsPanel");
        Column(Get<RectTransform>(effects, "_anchorButtons"), Get<UIEditorVideoEffectButton>(effects, "_prefabButton"), 100f); // the effects in a column, as the stick moves
        Get<Animator>(effects, "_animator").runtimeAnimatorController = new RuntimeAnimatorController { name = "EffectsPanel",
            animationClips = new[] { new AnimationClip { name = "Hide", length = 0.25f }, new AnimationClip { name = "Show", length = 0.25f } },
            transitions = new Dictionary<string, string> { ["in"] = "Show", ["out"] = "Hide" } };
        var timeline = Get<UIEditorVideoTimelinePanel>(editor, "m_timelinePanel");
        var slots = Child<RectTransform>(timeline, "Slots"); // the timeline's slots in a row under the clips, as the stick moves
        slots.localPosition = new Vector3(0f, -500f, 0f);
        Rows(slots, 7);
        Set(timeline, "m_clipsSlots", Enumerable.Range(0, 7).Select(i => Child<RectTransform>(slots, "Slot" + i).transform).ToArray());
        Unreached(Get<Slider>(timeline, "_sliderVideoScore")).maxValue = 5f; // the video's stars, as the memory's and the result's, only shown
        Unreached(Get<Slider>(editor, "_sliderVideoScore")); // the editor's own, only shown
        foreach (var (group, panel) in new[] { ("_navClipsPanel", "m_clipsPanel"), ("_navTimeline", "m_timelinePanel"), ("_navEffectsPanel", "_effectsPanel") })
            Get<Component>(editor, panel).transform.SetParent(Get<UINavigableGroup>(editor, group).transform, false); // each panel in its navigation group: the stick keeps to the effects while they are open
        Complete(editor);
        Set(editor, "onPublishButtonPressed", (IntEvent)null); // the publish shortcut publishes: no tutorial asks first
        Object.DestroyImmediate(Get<GameObject>(editor, "onBoardingArrowTutorial"), true); // the arrow the editor puts by a clip's edit shortcut: a prefab of its own
        Set(editor, "onBoardingArrowTutorial", EngineHost.CreatePrefab("onBoardingArrowTutorial"));
        Resources.Load<GameStateVideoEditor>("GameStates/GameStateVideoEditor").LaunchScreen = editor;
        var publish = Resources.Load<GameStateVideoEditionResult>("GameStates/GameStatePublishVideo");
        publish.LaunchScreen = Result();
        publish.IsFullScreenUI = true;
    }

    // A drone memory panel that opens the project clicked.
    static void Memory(UIDronMemorySelection panel, UIDronMemoryData memory)
    {
        Set(panel, "data", memory);
        Set(panel, "canOpenProjects", true);
        Set(panel, "UIClips", Enumerable.Range(0, 3).Select(i => Unreached(Clip(Parts(Child<UICommonClip>(panel, "Clip" + i), 1)).GetComponent<UIButtonBase>()).GetComponent<UICommonClip>()).ToArray()); // the project's clips, only shown
        var project = Template<UICommonProject>(panel, "UIProjectPref");
        Set(Set(project, "openButton", project.gameObject.AddComponent<UIButtonBase>()), "_waitForAnimation", false); // the entry itself its open button, the one the stick selects; no click animation that pauses the input: a pad's Submit opens the project at once
        Column(Get<Transform>(panel, "projectsParent"), project, 100f); // the projects in a column, as the stick moves
        Events(Parts(project, 1));
        foreach (var bar in new[] { "scoreSlider", "extraScoreSlider", "trendScoreSlider", "itemInvestigationSlider" }) Unreached(Get<Slider>(panel, bar)).maxValue = 5f; // the project's stars, as the result's, only shown
        foreach (var button in new[] { "openButton", "deleteButton_keyboard" }) Get<UIButtonBase>(project, button).gameObject.AddComponent<Image>();
    }

    // An alert inside a screen: its message and its two buttons with their labels.
    static void Alert(UIAlertPopup alert)
    {
        Set(alert, "m_text", Child<TMPro.TextMeshProUGUI>(alert, "Message"));
        var data = typeof(UIAlertPopup).GetNestedType("UIButtonData", System.Reflection.BindingFlags.NonPublic);
        foreach (var b in new[] { "m_successButton", "m_cancelButton" })
        {
            var button = Child<UIButtonBase>(alert, b);
            Set(alert, b, Activator.CreateInstance(data, button, Child<TMPro.TextMeshProUGUI>(button, "Label")));
        }
    }

    // The published video's result screen: its scores, bars and talent points; its signal receiver fills the bars and counts the points
    // as the result's timeline says.
    static UIVideoResult Result()
    {
        var screen = Screen<UIVideoResult>();
        Parts(Get<UIVideoResultSPText>(screen, "incrementValueShowPrefab"), 0);
        foreach (var bar in new[] { "m_sliderRecording", "m_sliderEditing", "m_sliderTrends", "m_sliderItems", "m_sliderSetup" }) Get<Slider>(screen, bar).maxValue = 5f; // stars
        Get<Slider>(screen, "m_sliderFinalScore").maxValue = 10f;
        Complete(screen);
        var receiver = screen.gameObject.AddComponent<SignalReceiver>();
        foreach (var (signal, call) in ResultSignals(screen))
        {
            var reaction = new UnityEngine.Events.UnityEvent();
            UnityEventTools.AddPersistentListener(reaction, call);
            receiver.AddReaction(signal, reaction);
        }
        return screen;
    }

    static (SignalAsset, UnityEngine.Events.UnityAction)[] ResultSignals(UIVideoResult screen) => new (string, UnityEngine.Events.UnityAction)[] {
        ("Recording", screen.SliderRecordingAnim), ("Editing", screen.SliderEditingAnim), ("Trends", screen.SliderTrendsAnim), ("Items", screen.SliderItemsAnim),
        ("Setup", screen.SliderSetupAnim), ("Total", screen.SliderTotalScoreAnim),
        ("TalentPoints", screen.SetupTalentPointsSlider) }.Select(s => (Signal(s.Item1), s.Item2)).ToArray();

    static readonly Dictionary<string, SignalAsset> signals = new Dictionary<string, SignalAsset>();

    static SignalAsset Signal(string name)
    {
        if (!signals.TryGetValue(name, out var signal)) signals[name] = signal = Asset<SignalAsset>("Result" + name);
        return signal;
    }

    // The result's cutscene (bad, normal and good alike): the UI track shows the result screen, then signals its bars one by one (the
    // recording's, the editing's, the trends', the items', the home setup's, the total) and, last, the talent points.
    static TimelineAsset ResultTimeline(string name)
    {
        var timeline = Asset<TimelineAsset>(name);
        var ui = timeline.CreateTrack<ActivationTrack>("UI");
        ui.CreateClip<ActivationPlayableAsset>().duration = 4d;
        var names = new[] { "Recording", "Editing", "Trends", "Items", "Setup", "Total", "TalentPoints" };
        for (int i = 0; i < names.Length; i++) ui.CreateMarker<SignalEmitter>(0.5d + i / 3d).asset = Signal(names[i]);
        return timeline;
    }

    // The home's workbenches, items a new home comes with (placed by the house editor): the computer (record a video, edit one in the
    // video editor, work, its components), the audio post-production desk and the video editing desk (which publishes what it edits).
    static void Workbenches(UIDronMemoryData memory, UIVideoEditorData editorData, UIVideoResultData result)
    {
        resultTimelines = new[] { "Bad", "Normal", "Good" }.Select(n => ResultTimeline("VideoResult" + n)).ToList();
        var pc = Workbench("workbench_pc", DB.FurnitureItemType.WorkbenchPC, 3);
        var actions = pc.gameObject.AddComponent<ItemActionWorkbenchPC>();
        JsonUtility.FromJsonOverwrite("""{"DestinationCaptureState": "GameStateCapturableConsole", "DestinationWork": "GameStateWork", "DestinationStorage": "GameStateUIInventoryPC"}""", actions);
        var anchor = Seat(pc, eAnchorsType.WorkbenchPC.ToString(), true);
        Interactive(pc, anchor, ("InteractionSouth", "_ui_workbench_record", actions.StartVODCapture), ("InteractionEast", "_ui_workbench_edit_video", actions.EditVideo),
            ("InteractionNorth", "_ui_workbench_work", actions.StartWork), ("InteractionWest", "_ui_workbench_manage_pc", actions.ManagePC));
        var audio = Workbench("workbench_postpo_audio", DB.FurnitureItemType.WorkbenchPostpoAudio, 2);
        Desk(audio.gameObject.AddComponent<WorkbenchEditAudioProgress>(), VideoPublishState.EditingAudio, VideoPublishState.EditAudioEnd, Seat(audio, "WorkbenchPostpoAudio", false));
        var video = Workbench("workbench_postpo_edit", DB.FurnitureItemType.WorkbenchPostpoEdit, 2);
        var cut = video.gameObject.AddComponent<WorkbenchEditVideoProgress>();
        Set(cut, "videoResultData", result);
        Set(cut, "videoEditorData", editorData);
        Desk(cut, VideoPublishState.EditingVideo, VideoPublishState.EditVideoEnd, Seat(video, "WorkbenchPostpoEdit", true));
    }

    // Where the player sits at a workbench; at one that publishes, its director holds the result's cutscenes (bad, normal, good).
    static PositionAnchor Seat(Component workbench, string name, bool publishes)
    {
        var anchor = EngineHost.CreatePrefab(name, workbench.transform).AddComponent<PositionAnchor>();
        anchor.transform.localPosition = new Vector3(0f, 0f, -0.5f); // inside the workbench's trigger
        anchor.anchorPosition = anchor.transform;
        if (!publishes) return anchor;
        var director = anchor.playableDirector = anchor.gameObject.AddComponent<PlayableDirector>();
        director.playOnAwake = false;
        var references = director.gameObject.AddComponent<TimelineReferences>();
        references.timelines = resultTimelines;
        references.signalReceiver = director.gameObject.AddComponent<SignalReceiver>();
        return anchor;
    }

    static List<TimelineAsset> resultTimelines;

    static Item Workbench(string id, DB.FurnitureItemType type, int width)
    {
        var item = Prefab<Item>(id);
        JsonUtility.FromJsonOverwrite($"{{\"id\": {{\"val\": \"{id}\"}}, \"itemType\": \"Workbench\", \"furnitureType\": \"{type}\", \"width\": {width}, \"height\": 1, \"price\": 500, \"homePoints\": 10}}", item);
        EngineHost.CreatePrefab("Cosmetic", item.transform);
        var trigger = item.gameObject.AddComponent<BoxCollider>();
        (trigger.isTrigger, trigger.size) = (true, new Vector3(1.5f, 2f, 1.5f)); // the player reaches it standing in front of it
        EngineHost.RegisterResource("Items/" + id, item.gameObject);
        return item;
    }

    // The workbench's interactive: a shortcut per action, each calling its part of the workbench as the prefab wires it.
    static T Interactive<T>(Component workbench, PositionAnchor anchor, params (string button, string label, UnityEngine.Events.UnityAction call)[] actions) where T : InteractiveMultipleContextual
    {
        var interactive = Events(workbench.gameObject.AddComponent<T>());
        Set(interactive, "_positionAnchor", anchor);
        interactive._actions = actions.Select(a =>
        {
            var action = new InteractiveMultipleContextual.ActionData { ButtonId = new InputActionKey { Map = "Walking", Action = a.button }, Literal = new LocaleKey { key = a.label },
                useAnchor = anchor != null, OnExecuteEvent = new UnityEngine.Events.UnityEvent(), validItemsFilter = new ValidItemsFilter() };
            UnityEventTools.AddPersistentListener(action.OnExecuteEvent, a.call);
            return action;
        }).ToArray();
        return interactive;
    }

    static void Interactive(Component workbench, PositionAnchor anchor, params (string, string, UnityEngine.Events.UnityAction)[] actions) =>
        Interactive<InteractiveMultipleContextualPositionAnchor>(workbench, anchor, actions);

    // A post-production desk, where the player sits: its one shortcut opens a project, cancels its edit or applies it as the edit goes; a
    // slider over it while it edits.
    static void Desk(WorkbenchEditProgress desk, VideoPublishState edit, VideoPublishState complete, PositionAnchor seat)
    {
        seat.transform.localPosition = new Vector3(0f, 0f, -1f); // out of the desk's trigger: standing up from it (an edit cancelled) the player reaches the desk again
        Set(desk, "editState", edit);
        Set(desk, "completeState", complete);
        Set(desk, "timeEvent", Asset<TimeEvent>("Minute"));
        Set(desk, "tooltipPos", EngineHost.CreatePrefab("Tooltip", desk.transform).transform);
        foreach (var (f, key) in new[] { ("openLoc", "_ui_workbench_open_project"), ("cancelLoc", "_ui_workbench_cancel_edit"), ("applyLoc", "_ui_workbench_apply_edit") })
            Set(desk, f, new LocaleKey { key = key });
        Set(desk, "completedAudioProject", Animation("CompletedProject", 1f));
        Events(desk);
        Set(desk, "interact", Interactive<InteractiveMultipleContextualCustom>(desk, seat, ("InteractionSouth", "_ui_workbench_open_project", desk.Interact)));
    }

    // The DataManager prefab's video settings: the curves a published video's views follow (fast, steady, late), and the workbenches each
    // startup home comes with, beside the rest of its furniture.
    static void VideoSettings(DataManager m)
    {
        m.videosQueue.curves = Asset<VideoProgressCurves>("VideoProgressCurves");
        m.videosQueue.curves.curves = new List<AnimationCurve> { new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.3f, 0.7f), new Keyframe(1f, 1f)),
            new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f)), new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.7f, 0.3f), new Keyframe(1f, 1f)) };
        foreach (var town in new[] { "startupSetsCenter", "startupSetsPort", "startupSetsCityhall" })
        {
            var sets = Get<Array>(Get<object>(m.house, town), "startupSets");
            for (int i = 0; i < sets.Length; i++)
            {
                var set = sets.GetValue(i);
                Set(set, "startupFurniture", Get<StartupFurniture[]>(set, "startupFurniture").Concat(new[] { ("workbench_pc", 16, 4), ("workbench_postpo_audio", 24, 4),
                    ("workbench_postpo_edit", 32, 4), ("workbench_fashion", 40, 0) }.Select(w => new StartupFurniture { item = new ItemID(w.Item1), x = w.Item2, y = w.Item3, variant = -1 })).ToArray());
                sets.SetValue(set, i);
            }
        }
    }

    // The colours of a clip's qualities, from none to legendary.
    static Color[] ClipColors() => new[] { Color.gray, Color.white, Color.green, Color.blue, Color.red, Color.yellow };

    // After the phone and the cards are held: the cards' emojis, and the phone's channel app.
    static void Videos()
    {
        Cards(Resources.Load<Screenplay>("Screenplays/Gameplay"));
        var channel = Resources.Load<GameStateUIGeneric>("GameStates/GameStateUIUTube");
        UI(channel, null);
        (channel.LaunchScreen, channel.IsFullScreenUI, channel.PlayerStateOnCancel) = (Channel(), true, "back");
        var mobile = (UIMobile)Resources.Load<GameStateUIGeneric>("GameStates/GameStateUIMobile").LaunchScreen;
        var menu = Get<UIMobileMenuPanel>(mobile, "m_menuPanel");
        var button = Parts(Child<UIMobileButton>(menu, "GameStateUIUTube"), 1, new Dictionary<Type, Component> { [typeof(UIMobile)] = mobile });
        var app = new MobileButtonData { Button = button.bttn, UIMobileButton = button, GameStateUI = "GameStateUIUTube", appName = new LocaleKey { key = "_ui_mobile_app_newtube" } };
        JsonUtility.FromJsonOverwrite("""{"varCondition": {"activeConditionFlag": {"val": "intro_phone_app_newtube_installed"}, "activeConditionFlagValidValue": 1}}""", app);
        Set(menu, "_buttons", Get<MobileButtonData[]>(menu, "_buttons").Append(app).ToArray());
    }

    // The channel screen: its stats and videos, the channels' ranking and the other creators' videos, one tab each.
    static UINewtube Channel()
    {
        var screen = Screen<UINewtube>();
        var nav = Get<MelroTia.UI.UICommonTopNavigation>(screen, "m_topNavigation");
        Set(nav, "m_optionToggles", Enumerable.Range(0, 3).Select(i =>
        {
            var toggle = Child<Toggle>(nav, "Tab" + i);
            toggle.gameObject.AddComponent<RectTransform>();
            Unreached(toggle); // changed with the pad's shoulders
            Parts(toggle.gameObject.AddComponent<UICommonToggle>(), 0);
            return toggle;
        }).ToList());
        var main = Get<UINewTubeMainPanel>(screen, "mainPanel");
        main.videoList = Parts(Child<UINewtubeVideoList>(main, "Videos"), 1); // the channel's own videos, not the other creators' tab
        VideoScores(main.videoList);
        main.statsBox = Parts(Child<UINewtubeChannel>(main, "Stats"), 1); // the channel's stats, on the main tab
        var name = main.statsBox.GetInputText(); // the channel's name, edited in its field: trimmed, then kept as the channel's when the edit ends (a blank one gives the kept name back)
        UnityEventTools.AddPersistentListener(name.onEndEdit, screen.OnEndEditText);
        UnityEventTools.AddVoidPersistentListener(name.onEndEdit, main.statsBox.ChangeChannelName);
        var others = Get<UINewtubeVideoList>(screen, "videosPanel"); // the creators' videos tab: all published videos, each with its info
        Set(others, "allVideos", true);
        VideoScores(others);
        var ranking = Get<UINewtubeRankList>(screen, "rankPanel");
        var rank = Events(Parts(Template<UINewtubeRank>(ranking, "UINewtubeRankPref"), 1));
        rank.gameObject.AddComponent<UIButtonBase>(); // selected on its button, in the ranks' column, as the stick moves
        Column(Get<Transform>(ranking, "ranksParent"), rank, 100f);
        var ranks = Get<Transform>(ranking, "ranksParent").gameObject.AddComponent<RectTransform>(); // the ranks scroll in their list
        Get<ScrollRect>(ranking, "m_scroll").content = ranks;
        Set<Transform>(ranking, "ranksParent", ranks);
        Get<UINewtubeRankList>(screen, "rankPanel").gameObject.SetActive(false);
        Get<UINewtubeVideoList>(screen, "videosPanel").gameObject.SetActive(false);
        Complete(screen);
        return screen;
    }

    // A video list's video: its info panel's parts (the trends it shows) and score sliders, its own final score out of ten, as its info's.
    static void VideoScores(UINewtubeVideoList list)
    {
        var video = Events(Parts(Template<UINewtubeVideo>(list, "UINewtubeVideoPref"), 0));
        Clickable(video, video.OnClicked); // selected on its button (its info shown by A), in the videos' column, as the stick moves
        UnityEventTools.AddPersistentListener(video.GetComponent<UIButtonBase>().onExit, video.OnExited); // its info hidden once the mouse or the stick leaves it
        Column(Get<Transform>(list, "videosParent"), video, 150f);
        var info = Parts(Get<MelroTia.UI.UINewtubeVideoInfo>(video, "infoPanel"), 1);
        Parts(Get<MelroTia.UI.UICommonTrendingPanelTrend>(Parts(Get<MelroTia.UI.UICommonTrendingPanel>(info, "m_trendPanel"), 0), "m_trendBox"), 0); // the trends, each box with its name
        ScoreSliders(info);
        Get<Slider>(video, "m_sliderFinalScore").maxValue = 10f;
    }

    // A video info panel's score sliders: stars out of five (as the result's), the final score out of ten.
    static void ScoreSliders(MelroTia.UI.UINewtubeVideoInfo info)
    {
        foreach (var bar in new[] { "m_sliderRecording", "m_sliderEditing", "m_sliderTrends", "m_sliderItemScore" }) Get<Slider>(info, bar).maxValue = 5f;
        Get<Slider>(info, "m_sliderFinalScore").maxValue = 10f;
    }
}
