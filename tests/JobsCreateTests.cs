using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using DB;
using MelroTia;
using MelroTia.UI;
using UnityEngine;
using Xunit;
using static Play;

// Creating content: character creation, recording, editing and publishing videos, videos over time, photo mode.
public class JobsCreateTests : BootFixture
{
    // A new game in free roam, with more content assets (exceptions of other parts in their first frames are theirs: the checks are on this part's results).
    void NewGame(Action assets = null) => Assert.NotEqual(1, Run(2, assets: assets));

    static T Asset<T>(string path, Action<T> setup) where T : ScriptableObject
    {
        var a = ScriptableObject.CreateInstance<T>();
        a.name = path.Substring(path.LastIndexOf('/') + 1);
        setup(a);
        EngineHost.RegisterResource(path, a);
        return a;
    }

    // A screenplay of one level (three situations, a hand of three cards, one emoji to fill) with its cards and situations, content
    // assets as the project holds them: each card gives 2 of the emoji, each situation adds 1 to it.
    static Screenplay Screenplay()
    {
        var fun = Asset<Emoji>("Emojis/Fun", e => e.emojiName = new LocaleKey { key = "_emoji_fun" });
        var screenplay = Asset<Screenplay>("Screenplays/TestGameplay", s =>
        {
            s.screenplayName = new LocaleKey { key = "_screenplay_test" };
            s.channelMode = ChannelMode.Gaming;
            s.levels = new List<ScreenplayLevel> { new ScreenplayLevel { level = 1, energyCost = 10, timeCostHr = 2, reactTime = 4, nReactEvts = 3, cardsHand = 3,
                emojisAmount = new[] { new EmojiAmount(fun, 6) }, subsEngagement = new SubsEngageIncrement() } };
        });
        var tier = Asset<ReactionTierData>("ReactionTiers/Common", t => t.tier = ReactionTier.Common);
        foreach (var type in new[] { ReactionType.Start, ReactionType.Mid, ReactionType.End })
            for (int i = 0; i < 3; i++)
                Asset<Reaction>($"Reactions/{type}{i}", r =>
                {
                    (r.reactionName, r.reactionType, r.reactionTier) = (new LocaleKey { key = $"_reaction_{type}{i}" }, type, tier);
                    (r.emojis, r.screenplaysValid) = (new[] { new EmojiAmount(fun, 2) }, new List<Screenplay> { screenplay });
                });
        foreach (var (type, i) in new[] { (ReactionType.Start, 0), (ReactionType.Mid, 0), (ReactionType.Mid, 1), (ReactionType.End, 0) })
            Asset<ReactionEvent>($"ReactionEvents/{type}{i}", e =>
            {
                (e.reactionName, e.reactionType, e.screenplayLevelMax) = (new LocaleKey { key = $"_situation_{type}{i}" }, type, 5);
                (e.emojies, e.screenplaysValid) = (new List<EmojiAmountOp> { new EmojiAmountOp(fun, 1, false) }, new List<Screenplay> { screenplay });
            });
        return screenplay;
    }

    // A prefab as the project would hold it: the component, and a plain object (laid out, animated) for each component, object or
    // transform its serialized fields name, as a child (a template field ("...Prefab") as a prefab of its own), their fields filled
    // the same way; lists of parts hold three; the project's events, and the shared assets given.
    static T Part<T>(params ScriptableObject[] shared) where T : Component => (T)Part(typeof(T), typeof(T).Name, null, 0, shared);

    static GameObject Plain(string name, Transform parent)
    {
        var go = EngineHost.CreatePrefab(name, parent);
        go.AddComponent<RectTransform>();
        go.AddComponent<CanvasGroup>();
        go.AddComponent<Animator>().runtimeAnimatorController = new RuntimeAnimatorController
            { name = name, parameters = new[] { new AnimatorControllerParameter { name = "show", type = AnimatorControllerParameterType.Trigger } } };
        return go;
    }

    static Component Part(Type type, string name, Transform parent, int depth, ScriptableObject[] shared)
    {
        var go = Plain(name, parent);
        go.AddComponent<Canvas>();
        var c = go.GetComponent(type) ?? go.AddComponent(type);
        if (c is UnityEngine.UI.ScrollRect scroll) scroll.content = Plain("Content", go.transform).GetComponent<RectTransform>();
        if (c is UnityEngine.UI.Selectable selectable) selectable.targetGraphic = go.AddComponent<UnityEngine.UI.Image>();
        foreach (var required in go.GetComponents<MonoBehaviour>()) // with the components it requires
            if (required.GetType().Assembly == type.Assembly) Fill(required, go.transform, depth, shared);
        return c;
    }

    static readonly MethodInfo events = typeof(BootAssets).GetMethod("Events", BindingFlags.Static | BindingFlags.NonPublic);

    static void Fill(object o, Transform at, int depth, ScriptableObject[] shared)
    {
        for (var t = o.GetType(); t != null && t.Assembly == typeof(ManagerBase).Assembly; t = t.BaseType)
            foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                if (f.IsInitOnly || !f.IsPublic && !f.IsDefined(typeof(SerializeField)) || f.IsDefined(typeof(NonSerializedAttribute)) || f.IsDefined(typeof(HideInInspector))) continue;
                Type ft = f.FieldType, et = ft.IsArray ? ft.GetElementType() : ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>) ? ft.GetGenericArguments()[0] : null;
                object v = f.GetValue(o);
                var parent = f.Name.Contains("pref", StringComparison.OrdinalIgnoreCase) ? null : at;
                if (v is UnityEngine.Object u ? u : v != null)
                {
                    if (et != null && ((System.Collections.IList)v).Count == 0 && (et == typeof(GameObject) || et == typeof(Transform) || typeof(Component).IsAssignableFrom(et) && depth < 6 && Concrete(et) != null))
                    {
                        var parts = Array.CreateInstance(et, et == typeof(Transform) ? 7 : 3); // slots: as many as a timeline holds
                        for (int i = 0; i < parts.Length; i++)
                            parts.SetValue(et == typeof(GameObject) ? Plain(f.Name + i, parent) : et == typeof(Transform) ? Plain(f.Name + i, parent).transform : Part(Concrete(et), f.Name + i, parent, depth + 1, shared), i);
                        f.SetValue(o, ft.IsArray ? parts : Activator.CreateInstance(ft, parts));
                    }
                    else if (!(v is UnityEngine.Object) && !ft.IsEnum && ft.IsDefined(typeof(SerializableAttribute)) && ft.Assembly == t.Assembly && depth < 6)
                    {
                        Fill(v, at, depth + 1, shared);
                        if (ft.IsValueType) f.SetValue(o, v);
                    }
                    continue;
                }
                if (ft == typeof(GameObject)) f.SetValue(o, Plain(f.Name, parent));
                else if (ft == typeof(Transform) || ft == typeof(RectTransform)) f.SetValue(o, Plain(f.Name, parent).GetComponent<RectTransform>());
                else if (typeof(Component).IsAssignableFrom(ft) && ft != typeof(Item) && depth < 6 && Concrete(ft) is Type ct) f.SetValue(o, Part(ct, f.Name, parent, depth + 1, shared)); // items are content
                else if (typeof(ScriptableObject).IsAssignableFrom(ft) && shared.FirstOrDefault(ft.IsInstanceOfType) is ScriptableObject a) f.SetValue(o, a);
            }
        events.MakeGenericMethod(typeof(object)).Invoke(null, new[] { o, 0 });
    }

    static Type Concrete(Type t) => !t.IsAbstract ? t : t.Assembly.GetTypes().FirstOrDefault(c => !c.IsAbstract && t.IsAssignableFrom(c));

    // The screen shown as a game state shows it, after its first frames.
    static T Show<T>(T prefab) where T : UIScreen
    {
        UIManager.get.ShowScreen(prefab);
        Frames(3);
        return (T)UIManager.get.currentScreen;
    }

    // A project video of the player's channel with its clips, saved as the recording leaves it.
    static Video Project(int clips, int clipScore, string screenplay = null)
    {
        var video = new Video { id_channel = DataManager.get.utubeChannel.id, title = "test", state = VideoPublishState.Project, score_recording = 3, screenplay = screenplay, screenplay_name = screenplay };
        Db.Video.Save(video, true);
        for (int i = 0; i < clips; i++)
        {
            var clip = new VideoClip { id = VideoClip.GetUniqueId(), video_id = video.id, score = clipScore, connections_in = "000", connections_out = "000", is_enter = i == 0, is_exit = i == clips - 1 };
            Db.VideoClip.Save(clip, true);
            for (int n = 0; n < VideoClip.NumImages; n++) clip.AddLoadedImage(n, new Texture2D(8, 4));
            clip.SaveAllImages();
        }
        video.LoadClips(Db);
        return video;
    }

    // The published video's result at the computer: its screen, and the player sitting there.
    static void ResultAtTheComputer()
    {
        var publish = GameStateManager.get.GetGameState<GameStateVideoEditionResult>("GameStatePublishVideo");
        publish.LaunchScreen = Part<UIVideoResult>();
        AtTheComputer();
    }

    [Fact]
    public void RegisteredAndCreatedCharacterIsDressedAndPortrayed()
    {
        NewGame();
        var states = GameStateManager.get;

        // Registration: the player's name, a random channel name and the birthday.
        var register = Part<UICharRegister>();
        Set(register, "platormIcons", Enumerable.Range(0, 3).Select(i => new Sprite { name = "platform" + i }).ToList());
        Set(register, "platormNames", Enumerable.Range(0, 3).Select(i => new LocaleKey { key = "_platform_" + i }).ToList());
        Set(register, "openingAnimation", new AnimationClip { name = "Opening", length = 0.5f });
        Set(register, "exitState", "GameStateUICharCreation");
        Set(Get<UICommonDropdownList>(register, "birthday_day"), "items", Enumerable.Range(1, 28).Select(d => new UICommonDropdownList.UICommonDropdownListItem { text = d.ToString() }).ToList());
        Set(Get<UICommonDropdownList>(register, "birthday_season"), "items", Enumerable.Range(0, 4).Select(d => new UICommonDropdownList.UICommonDropdownListItem { text = "_season_" + d }).ToList());
        var creation = Part<UICharCreation>();
        var section = Activator.CreateInstance(typeof(UICharCreation).GetNestedType("CharCreationButtonData", BindingFlags.NonPublic));
        Fill(section, creation.transform, 1, new ScriptableObject[0]);
        Set(section, "Type", InventoryItemType.Torso);
        Set(section, "AssetsKey", "Items");
        var sections = Array.CreateInstance(section.GetType(), 1);
        sections.SetValue(section, 0);
        Set(creation, "charCreationButtons", sections);
        Set(creation, "destinationState", "GameStateIdle");
        states.GetGameState<GameStateUIGeneric>("GameStateUICharCreation").LaunchScreen = creation;

        UIManager.get.ShowScreen(register);
        Frames(60);
        var screen = (UICharRegister)UIManager.get.currentScreen;
        Get<TMPro.TMP_InputField>(screen, "inputName").onEndEdit.Invoke("  Ana ");
        Get<UIButtonBase>(screen, "randomChannelButton").onClick.Invoke();
        Get<UIButtonBase>(Get<UICommonDropdownList>(screen, "birthday_day"), "m_buttonRight").onClick.Invoke();
        Get<UIButtonBase>(Get<UICommonDropdownList>(screen, "birthday_season"), "m_buttonLeft").onClick.Invoke();
        Get<UICommonShortcuts>(screen, "shortcuts")._buttons[InputManager.inputs.UI.TapClick].OnClick();
        Frames(2);
        Assert.Equal("Ana", DataManager.get.youtuber.name);
        Assert.False(string.IsNullOrEmpty(DataManager.get.utubeChannel.name));
        Assert.Equal(2, DataManager.get.youtuber.birthday_day);
        Assert.Equal(ESeasonOfYear.Winter, DataManager.get.youtuber.birthday_season);
        Assert.Equal("GameStateUICharCreation", states.currentState.name);

        // Creation: the startup clothes on the model; a shirt is chosen and the look is kept, with the portrait.
        Frames(30);
        var create = (UICharCreation)UIManager.get.currentScreen;
        Get<UIButtonBase>(Get<Array>(create, "charCreationButtons").GetValue(0), "Button").onClick.Invoke();
        Frames(30);
        var toggles = Get<Dictionary<InventoryItemType, List<UICharCreationItemToggle>>>(create, "instantiatedButtons")[InventoryItemType.Torso];
        var shirt = toggles.Single(t => t.item != null && t.item.id.ToString() == "cloth_shirt_basic");
        shirt.m_Toggle.isOn = true;
        Frames(2);
        Get<UICommonShortcuts>(create, "shortcuts")._buttons[InputManager.inputs.UI.Cancel].OnClick(); // back to the sections
        Frames(2);
        Get<UICommonShortcuts>(create, "shortcuts")._buttons[InputManager.inputs.UI.TapClick].OnClick();
        Frames(2);
        var popup = (UIAlertPopup)UIManager.get.popups.GetPopup(PopupType.UIConfirm);
        Yes(popup);
        Frames(60);
        Assert.Equal("GameStateIdle", states.currentState.name);
        Assert.Contains(Db.Inventory.FillData(i => i.space == InventorySpace.CurrentDressing && i.equiped), i => i.id_item == "cloth_shirt_basic");
        Assert.True(PlayerManager.get.PlayerCustomizer.EquippedParts.ContainsKey(InventoryItemType.Torso));
        Assert.Contains(Directory.GetFiles(folder, "*", SearchOption.AllDirectories), f => Path.GetFileName(f).StartsWith("portrait_oil"));
    }

    [Fact]
    public void RecordingPlaysTheCardsAndSavesTheClips()
    {
        Screenplay screenplay = null;
        NewGame(() => screenplay = Screenplay());
        foreach (var card in Db.ReactionUnlocked.GetAllReactions()) Db.ReactionUnlocked.UnlockReaction(card);
        Db.ScreenplayDiscovery.Discover(screenplay.name);
        var prepare = GameStateManager.get.GetGameState<GameStateCaptureVideoPrepare>("GameStateCaptureVideoPrepare");
        VideoCreationData data = prepare.videoData;
        UICaptureVideo drone = Part<UICaptureVideo>(data, data.selectionData);
        Set(drone.m_preparationPanel, "m_preparationButton", Part<UIScreenplayInfoPanel>().gameObject);
        var hand = Get<UIReactionOptions>(drone.m_vodGamePanel, "UIReactionOptions");
        foreach (var card in Get<UIReaction[]>(hand, "reactions")) Set(card, "bttn", card.gameObject.AddComponent<UIButtonBase>()); // a card is its button
        Set(Get<UICardBender>(hand, "UiCardBender"), "cards", Get<UIReaction[]>(hand, "reactions").Select(r => r.GetComponent<RectTransform>()).ToArray());
        foreach (var n in new[] { "GameStateCaptureVideoPrepare", "GameStateCaptureVideoPoses", "GameStateCaptureVideoResults" })
            Set(GameStateManager.get.GetGameState(n), "iuDronPrefab", drone);

        // The console's capture: the screenplays it offers, then the drone's preparation screen.
        data.Reset();
        data.screenplays = new List<Screenplay> { screenplay };
        GameStateManager.get.ChangeGameState("GameStateCaptureVideoPrepare");
        Frames(10);
        var screen = (UICaptureVideo)UIManager.get.currentScreen;
        Assert.True(screen.m_preparationPanel.gameObject.activeSelf);
        Get<List<UIScreenplayInfoPanel>>(screen.m_preparationPanel, "menuItemsList").Single().OnClick();
        Frames(2);
        Assert.Equal("GameStateCaptureVideoPoses", GameStateManager.get.currentState.name);

        // Each situation: the first card of the hand is played.
        for (int n = 0; n < 3000 && GameStateManager.get.currentState.name == "GameStateCaptureVideoPoses"; n++)
        {
            var card = Get<UIReaction[]>(Get<UIReactionOptions>(((UICaptureVideo)UIManager.get.currentScreen).m_vodGamePanel, "UIReactionOptions"), "reactions")
                .FirstOrDefault(r => r.gameObject.activeSelf && r.ReactionState != null);
            if (card != null && Get<UIButtonBase>(card, "bttn").enabled) card.OnSelected();
            Frames(1, dt: 0.05f);
        }
        Assert.Equal("GameStateCaptureVideoResults", GameStateManager.get.currentState.name);
        Assert.Equal(3, data.clips.Count);
        Assert.Equal(1, data.video.score_recording);
        Assert.All(data.clips, c => Assert.True(c.score > 0));

        // The project is kept: the video and its clips are saved.
        var results = (UICaptureVideo)UIManager.get.currentScreen;
        Get<UICommonShortcuts>(results.m_resultPanel, "_shortcuts")._buttons[InputManager.inputs.UI.Submit].OnClick();
        Frames(2);
        Assert.Equal("GameStateIdle", GameStateManager.get.currentState.name);
        Video video = Db.Video.FillData(v => v.state == VideoPublishState.Project).Single();
        Assert.Equal(3, video.num_clips);
        Assert.Equal(3, Db.VideoClip.FillData(c => c.video_id == video.id).Count);
        Assert.Equal(1, Db.ScreenplayDiscovery.GetByID(screenplay.name).num_videos_total);
    }

    [Fact]
    public void SituationsFillTheLevelWhenJustEnoughMiddleOnesExist()
    {
        Screenplay screenplay = null;
        NewGame(() => screenplay = Screenplay()); // two middle situations
        var level = new ScreenplayLevel { level = 1, nReactEvts = 4 };
        Assert.Equal(new[] { ReactionType.Start, ReactionType.Mid, ReactionType.Mid, ReactionType.End },
            new ReactionEventsController().GenReactionEvents(screenplay, level).Select(e => e.reactionType));
    }

    [Fact]
    public void ProjectIsPostProducedEditedAndPublished()
    {
        Screenplay screenplay = null;
        NewGame(() => screenplay = Screenplay());
        Video video = Project(3, 2, screenplay.name);
        int clipScores = video.videoClips.Sum(c => c.score);
        var states = GameStateManager.get;
        var memory = (UIDronMemoryData)states.GetGameState<GameStateUIGeneric>("GameStateWorkEditAudio").Data;
        var editorData = (UIVideoEditorData)states.GetGameState<GameStateUIGeneric>("GameStateVideoEditor").Data;
        var minute = Get<TimeEvent>(TimeManager.get, "_eventMinute");

        // The audio workbench at home (placed with its inventory id) opens the project selection; the project is post-produced in game time.
        var selection = Part<UIEditProjectSelection>(memory, editorData);
        Set(selection, "nextGameState", "GameStateIdle");
        Set(selection, "editType", VideoPublishState.EditingAudio);
        Set(Get<UIDronMemorySelection>(selection, "UIMemory"), "canOpenProjects", true);
        states.GetGameState<GameStateUIGeneric>("GameStateWorkEditAudio").LaunchScreen = selection;
        var workbench = UnityEngine.Object.Instantiate(Part<WorkbenchEditAudioProgress>(minute));
        Set(workbench, "editState", VideoPublishState.EditingAudio);
        Set(workbench, "completeState", VideoPublishState.EditAudioEnd);
        workbench.Init(7);
        workbench.Interact();
        Frames(3);
        var screen = (UIEditProjectSelection)UIManager.get.currentScreen;
        Assert.Equal(7, screen.IdInv);
        Get<UIButtonBase>(Get<List<GameObject>>(Get<UIDronMemorySelection>(screen, "UIMemory"), "UIProjects").Single().GetComponent<UICommonProject>(), "openButton").onClick.Invoke();
        Frames(2);
        Yes(Get<UIAlertPopup>(screen, "confirmPopUp"));
        Frames(120);
        Assert.Equal("GameStateIdle", states.currentState.name);
        Assert.Equal(VideoPublishState.EditingAudio, video.state);
        Assert.True(workbench.IsActive);
        TimeManager.get.TimeLeap(video.end_edit_time - TimeManager.get.Time.Value + 0.001f);
        Assert.Equal(VideoPublishState.EditAudioEnd, video.state);
        workbench.Interact();
        Assert.Equal(VideoPublishState.Project, video.state);
        Assert.True(video.audio_postproduced);
        Assert.True(Db.VideoClip.FillData(c => c.video_id == video.id).Sum(c => c.score) > clipScores);
        Frames(240);

        // The drone opens the project in the video editor: its clips go to the timeline and the video is published.
        states.ChangeGameState("GameStateIdle");
        var result = (UIVideoResultData)states.GetGameState<GameStateUIGeneric>("GameStatePublishVideo").Data;
        var editor = Part<UIEditorVideo>(editorData, result);
        Set(editor, "m_clipBox_keyboard", Set(editor, "m_clipBox", Part<UIEditorVideoClip>()));
        states.GetGameState<GameStateUIGeneric>("GameStateVideoEditor").LaunchScreen = editor;
        ResultAtTheComputer();
        editorData.Video = video;
        states.ChangeGameState("GameStateVideoEditor");
        Frames(5);
        var edit = (UIEditorVideo)UIManager.get.currentScreen;
        foreach (var clip in editorData.Video.videoClips) edit.UseVideoClip(clip, true, true);
        Get<UICommonShortcuts>(edit, "m_shortcuts")._buttons[InputManager.inputs.UI.AlternateButton1].OnClick();
        if (states.currentState.name == "GameStateVideoEditor") Get<GenericEvent>(edit, "onPublishConfirmed").Broadcast(); // the publish dialogue's yes
        Frames(2);
        Assert.Equal("GameStatePublishVideo", states.currentState.name);
        Assert.Equal(VideoPublishState.Published, video.state);
        Assert.Contains(video, DataManager.get.videosQueue.videosInProgress);
        Assert.Equal(3, video.num_clips_final);
        Assert.True(video.score_editor > 0);

        // The result: the scores shown; the player goes on.
        var shown = (UIVideoResult)UIManager.get.currentScreen;
        Assert.Same(video, shown.VideoData.Video);
        Assert.Equal(video.score_editor.ToString(), Get<TMPro.TextMeshProUGUI>(shown, "m_editingScoreText").text);
        shown.gameObject.SetActive(true); // the timeline's UI track, then its signal
        shown.SetupTalentPointsSlider();
        Frames(150);
        Get<UICommonShortcuts>(shown, "m_shorcutsPanel")._buttons[InputManager.inputs.UI.TapClick].OnClick();
        Frames(2);
        Assert.Equal("GameStateIdle", states.currentState.name);
    }

    // The video workbench edits a project by itself: it cuts the clips the computer can render (the entry first, then the best next)
    // and publishes the video.
    [Fact]
    public void VideoWorkbenchCutsAndPublishesAProject()
    {
        Screenplay screenplay = null;
        NewGame(() => screenplay = Screenplay());
        Video video = Project(3, 2, screenplay.name);
        var states = GameStateManager.get;
        var editorData = (UIVideoEditorData)states.GetGameState<GameStateUIGeneric>("GameStateVideoEditor").Data;
        var result = (UIVideoResultData)states.GetGameState<GameStateUIGeneric>("GameStatePublishVideo").Data;
        ResultAtTheComputer();
        video.StartEditingVideo(5, TimeManager.get.Time.Value, Db.GameBalance);
        DataManager.get.videosQueue.videosInProgress.Add(video);
        var workbench = UnityEngine.Object.Instantiate(Part<WorkbenchEditVideoProgress>(Get<TimeEvent>(TimeManager.get, "_eventMinute"), editorData, result));
        Set(workbench, "editState", VideoPublishState.EditingVideo);
        Set(workbench, "completeState", VideoPublishState.EditVideoEnd);
        workbench.Init(5);
        Assert.True(workbench.IsActive);
        TimeManager.get.TimeLeap(video.end_edit_time - TimeManager.get.Time.Value + 0.001f);
        Assert.Equal(VideoPublishState.EditVideoEnd, video.state);
        workbench.Interact();
        Frames(2);
        Assert.Equal("GameStatePublishVideo", states.currentState.name);
        Assert.Equal(MonitorScreenID.VideoPostPro, states.GetGameState<GameStateVideoEditionResult>("GameStateVideoEditionResult").screenID);
        Assert.Equal(VideoPublishState.Published, video.state);
        int cost = video.videoClips[0].GetRenderPointsCost(Db);
        Assert.Equal(Math.Min(3, editorData.TotalRenderPoints / cost), video.num_clips_final);
        Assert.True(result.VideoClips[0].is_enter);
    }

    // The queue credits only what ended videos earned: a video taken down for copyright earns nothing; an edit that ends leaves the
    // queue with no money.
    [Fact]
    public void VideoTakenDownOrEditedEarnsNothing()
    {
        NewGame();
        Channel channel = DataManager.get.utubeChannel;
        var queue = DataManager.get.videosQueue;
        Video pirate = Project(2, 5);
        pirate.videoClips[1].state = VideoClipState.Copyright;
        pirate.UpdateVideoToUploading(Video.GetVideoScore(pirate.videoClips, true), pirate.videoClips, 1f, true);
        Video edit = Project(2, 5);
        edit.StartEditingVideo(3, TimeManager.get.Time.Value, Db.GameBalance);
        queue.videosInProgress.Add(edit);
        float money = channel.money;
        TimeManager.get.TimeLeap(0.001f);
        Assert.True(pirate.copyright && pirate.copyright_takedown_time < pirate.endvideo_time);
        TimeManager.get.TimeLeap(Math.Max(edit.end_edit_time, pirate.copyright_takedown_time) - TimeManager.get.Time.Value + 0.001f);
        Assert.Equal(VideoPublishState.Ended, pirate.state);
        Assert.Equal(0f, pirate.money);
        Assert.Equal(VideoPublishState.EditVideoEnd, edit.state);
        Assert.Empty(queue.videosInProgress);
        Assert.Equal(money, channel.money);
    }

    // The photo shortcut in free roam (once the social app and the drone are there: the story's, not held), the shutter, the post's
    // description typed in the editor (once left empty), the publish shortcut: the feed shows the post first, with its likes.
    [Fact]
    public void PhotoIsTakenDescribedAndPublishedToTheFeed()
    {
        NewGame();
        Db.Variable.SetVariable("intro_phone_app_instalife_installed", 1);
        StoryDrone();
        Frames(60); // the loading screen goes
        Press(InputManager.inputs.Walking.TakePhoto);
        Frames(30);
        Press(InputManager.inputs.UI.Cancel); // photo mode is left without a photo
        Frames(3);
        Assert.Equal("GameStateIdle", GameStateManager.get.currentState.name);
        foreach (var description in new[] { "Me at home", null })
        {
            Press(InputManager.inputs.Walking.TakePhoto);
            Frames(30);
            Assert.Equal("GameStateTakePhoto", GameStateManager.get.currentState.name);
            var screen = (UIPhoto)UIManager.get.currentScreen;
            Assert.True(Get<GameObject>(screen, "_info").activeSelf);
            Press(InputManager.inputs.UI.Submit);
            Frames(3);
            Assert.Equal("GameStateUIUSocialEditor", GameStateManager.get.currentState.name);
            var social = (UIUSocialData)GameStateManager.get.GetGameState<GameStateUIGeneric>("GameStateUIUSocialEditor").Data;
            USocialPostDB post = social.SelectedPost;
            Assert.Equal((YoutuberID.you, USocialContent.Selfie), (post.youtuber, post.content_type));
            Assert.Contains(Directory.GetFiles(folder, "*", SearchOption.AllDirectories), f => f.Contains(post.ImageId));

            Frames(90); // the photo, then the description with its shortcuts
            var editor = (UIUSocialEditor)UIManager.get.currentScreen;
            if (description != null)
            {
                Get<UIButtonBase>(editor, "descriptionButton").onClick.Invoke();
                var field = Get<TMPro.TMP_InputField>(editor, "_inputField");
                Assert.True(field.isFocused);
                field.text = description;
                field.DeactivateInputField(); // the player leaves the field
            }
            Press(InputManager.inputs.UI.TapClick);
            Frames(10);
            Assert.Equal("GameStateUIUSocial", GameStateManager.get.currentState.name);
            Assert.Equal(description ?? "", post.text);
            Assert.True(post.likes > 0);
            var first = UIManager.get.currentScreen.GetComponentsInChildren<UIUSocialPostBox>()[0];
            Assert.Equal((description ?? "", post.likes.ToString()), (Get<TMPro.TextMeshProUGUI>(first, "_text").text, Get<TMPro.TextMeshProUGUI>(first, "_likes").text));
            Press(InputManager.inputs.UI.CancelClick);
            Frames(3);
            Assert.Equal("GameStateIdle", GameStateManager.get.currentState.name);
        }
    }

    [Fact]
    public void PublishedVideoGainsViewsOverTimeAndRanksTheChannel()
    {
        Screenplay screenplay = null;
        NewGame(() => screenplay = Screenplay());
        Channel channel = DataManager.get.utubeChannel;
        int followers = channel.followers, views = channel.views;
        float money = channel.money;
        Video video = Project(3, 5, screenplay.name);
        video.UpdateVideoToUploading(Video.GetVideoScore(video.videoClips, true), video.videoClips, 1f, true);
        Assert.Contains(video, DataManager.get.videosQueue.videosInProgress);

        TimeManager.get.TimeLeap(0.01f);
        Assert.Equal(VideoPublishState.Published, video.state);
        Assert.True(video.views > 0 && video.endvideo_time > video.publish_time);
        Assert.Equal(views + video.views, channel.views);

        TimeManager.get.TimeLeap(video.endvideo_time - TimeManager.get.Time.Value + 0.01f);
        Assert.Equal(VideoPublishState.Ended, video.state);
        Assert.DoesNotContain(video, DataManager.get.videosQueue.videosInProgress);
        Assert.Equal(followers + video.followers, channel.followers);
        Assert.Equal(money + video.money, channel.money, 2);
        Db.Channel.RecalculateRanking();
        Assert.Equal(1 + Db.Channel.Fill().Count(c => c.followers > channel.followers), Db.Channel.GetRankingPos(YoutuberID.you));

        // The channel screen lists the published video and ranks the channels by followers.
        UINewtube prefab = Part<UINewtube>();
        Get<UINewtubeRankList>(prefab, "rankPanel").gameObject.SetActive(false); // the other tabs start hidden
        Get<UINewtubeVideoList>(prefab, "videosPanel").gameObject.SetActive(false);
        UINewtube screen = Show(prefab);
        Assert.Equal(1, Get<UINewTubeMainPanel>(screen, "mainPanel").videoList.NumVideos);
        screen.InitRankingPanel();
        Frames(3);
        var ranks = Get<List<UINewtubeRank>>(Get<UINewtubeRankList>(screen, "rankPanel"), "rankingList");
        Assert.Equal(Db.Channel.Fill().Count, ranks.Count);
        Assert.Equal(Enumerable.Range(1, ranks.Count), ranks.Select(r => r.Rank));
        Assert.Equal(Db.Channel.GetRankingPos(YoutuberID.you), ranks.Single(r => r.IsPlayerRank()).Rank);
    }
}
