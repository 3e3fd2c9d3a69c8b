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
using static Creator;

// Creating content: character creation, recording, editing and publishing videos, videos over time, photo mode.
public class CreatingContentTests : BootFixture
{
    // A new game in free roam (exceptions of other scripts in their first frames are theirs: the checks are on content creation's results).
    void NewGame() => Assert.NotEqual(1, Run(2));

    // A new game made by the player from the main menu, on its first morning at home.
    void AtHome()
    {
        Assert.NotEqual(1, Run(60));
        NewGameAtHome();
    }

    // A new game from the main menu begins with the home choice, then the character's look, then the register: an empty name is refused;
    // the register's end takes the player to the chosen home for the first night, which keeps the new game's 500, and the next morning he
    // is there, with its workbenches; a striped shirt bought at the phone's online store joins the player's clothes, and at the wardrobe
    // the dresser shows it: the look chosen there is kept.
    [Fact]
    public void NewGameChoosesTheHomeCreatesTheCharacterAndAsksForItsName()
    {
        Assert.NotEqual(1, Run(60));
        NewGameFromTheMenu();
        Assert.Equal("GameStateUISelectHome", State);
        ChooseHome(EMapSpot.home_port);
        Assert.Equal(Town.Port, Data.saveGame.current_town);
        Assert.Equal(new[] { "furniture_sofa", "workbench_fashion", "workbench_pc", "workbench_postpo_audio", "workbench_postpo_edit" },
            Data.inventory.GetInventory(InventorySpace.HomeSpace).Select(i => i.id_item).OrderBy(i => i));
        Assert.Equal("GameStateUICharCreation", State);
        Frames(60);
        Assert.DoesNotContain(Get<UICommonShortcuts>(UIManager.get.currentScreen, "shortcuts")._buttons, b => b.Key == InputManager.inputs.UI.Cancel && b.Value.gameObject.activeSelf); // a new character is not cancelled: no back shortcut that does nothing

        // The look: the shirt of the start chosen among the tops, kept, and portrayed.
        Dress();
        Assert.Contains(Db.Inventory.FillData(i => i.space == InventorySpace.CurrentDressing && i.equiped), i => i.id_item == "cloth_shirt_basic");
        Assert.True(PlayerManager.get.PlayerCustomizer.EquippedParts.ContainsKey(InventoryItemType.Torso));
        Assert.Contains(Directory.GetFiles(folder, "*", SearchOption.AllDirectories), f => Path.GetFileName(f).StartsWith("portrait_oil"));

        // The register: no name, no going on; then the name typed, a channel name drawn, the birthday's day moved on.
        var register = Assert.IsType<UICharRegister>(UIManager.get.currentScreen);
        Frames(5, () => Press(InputManager.inputs.UI.TapClick));
        Assert.Equal("GameStateUICharRegister", State);
        Frames(5, () => Get<TMPro.TMP_InputField>(register, "inputName").onEndEdit.Invoke("  Ana "));
        Click(Get<UIButtonBase>(register, "randomChannelButton"));
        Click(Get<UIButtonBase>(Get<UICommonDropdownList>(register, "birthday_day"), "m_buttonRight"));
        string Shown(string list) => Get<LocaleTextReplacerTMP>(Get<UICommonDropdownList>(register, list), "m_localeText").GetComponent<TMPro.TextMeshProUGUI>().text;
        Assert.Equal(("2", "Spring"), (Shown("birthday_day"), Shown("birthday_season"))); // the birthday as its lists show it
        Frames(5, () => Press(InputManager.inputs.UI.TapClick));
        Assert.Equal("Ana", Data.youtuber.name);
        Assert.False(string.IsNullOrEmpty(Data.utubeChannel.name));
        Assert.Equal((2, ESeasonOfYear.Spring), (Data.youtuber.birthday_day, Data.youtuber.birthday_season));
        ToTheNextMorning();
        Assert.Equal(SceneType.Home_Basic, MelroTia.Manager.SceneManager.get.currentScene);
        Assert.Equal((false, 500f), (Data.saveGame.theft_Asleep, Data.money.GetMoney())); // a night at home: no thief came
        Assert.Equal(4, UnityEngine.Object.FindObjectsOfType<InteractiveMultipleContextual>().Count(i => i.GetComponentInParent<Item>() != null)); // the computer, the two desks, the wardrobe

        Onboarded();
        Frames(30, () => Press(InputManager.inputs.Walking.ShowMobile));
        Click(App("GameStateUIOnlineStoreSelection").GetComponentInChildren<UIOnlineStoreBttn>().GetComponent<UIButtonBase>());
        Click(UIManager.get.currentScreen.GetComponentsInChildren<UIButtonBase>().Single(b => b.GetComponentInChildren<TMPro.TextMeshProUGUI>()?.text == new ItemID("cloth_shirt_striped").Locale));
        for (int i = 0; i < 3 && State != GameState.GameStateIdle; i++) Frames(30, () => Press(InputManager.inputs.UI.Cancel));
        Use(UnityEngine.Object.FindObjectOfType<ItemActionWorkbenchFashion>().GetComponent<InteractiveMultipleContextual>(), 0);
        Assert.Equal("GameStateUIDresser", State);
        Dress("cloth_shirt_striped");
        Assert.Equal(GameState.GameStateIdle, State);
        Assert.Equal(new[] { "cloth_pants_basic", "cloth_shirt_striped" }, Db.Inventory.FillData(i => i.space == InventorySpace.CurrentDressing && i.equiped).Select(i => i.id_item).OrderBy(i => i));
        Assert.Equal("cloth_shirt_striped", PlayerManager.get.PlayerCustomizer.EquippedParts[InventoryItemType.Torso].ID.ToString());
    }

    // At the home computer, with no drone nothing records; with one, the gameplay screenplay is recorded with the cards of the start (the
    // closing situation has none: its countdown passes) and the project is kept. After a second recording the player gets up, walks,
    // opens the phone and the inventory; at the computer, its parts' screen takes the cpu out and puts it back.
    [Fact]
    public void VideoIsRecordedAtTheHomeComputerWithTheCardsOnceADroneFlies()
    {
        AtHome();
        var pc = Computer();
        Use(pc, 0);
        Assert.Equal(GameState.GameStateIdle, State);
        Assert.Contains(Db.Notification.Fill(), n => n.text == "_error_no_dron_to_record");

        BuyDrone();
        Video video = Record();
        Assert.Equal((3, 2), (video.num_clips, video.score_recording)); // both emojis filled: the laughs of the opening card, the fun of the middle one
        Assert.Equal(3, Db.VideoClip.FillData(c => c.video_id == video.id).Count);
        Assert.Equal(1, Db.ScreenplayDiscovery.GetByID("Gameplay").num_videos_total);
        Assert.Equal(1, Db.ItemUseData.Get("game_armored_nucleus").num_videos); // recorded with the game bought at the games shop
        Assert.Equal(GameState.GameStateIdle, State);

        Record(false);
        Onboarded();
        Frames(30, () => Press(InputManager.inputs.Walking.Cancel)); // up from the computer
        InputManager.inputs.Walking.Move.Trigger(new Vector2(0f, -1f));
        Frames(30);
        Assert.True(PlayerManager.get.animator.GetFloat("Forward") > 0.5f);
        InputManager.inputs.Walking.Move.Trigger(Vector2.zero);
        Frames(30); // he comes to a stop
        Frames(30, () => Press(InputManager.inputs.Walking.ShowMobile));
        Assert.Equal("GameStateUIMobile", State);
        Frames(30, () => Press(InputManager.inputs.UI.Cancel));
        Walk(Computer().transform.position + new Vector3(0f, 0f, -3f)); // away from the computer, at which the phone and inventory keys are off
        Frames(30, () => Press(InputManager.inputs.Walking.ShowInventory));
        Assert.Equal("GameStateUIInventory", State);

        // The computer's parts, on the screen of its manage shortcut: the cpu taken out to the bag through its menu, and put back.
        Frames(2, () => Press(InputManager.inputs.UI.Cancel));
        Use(pc, 3);
        var parts = Assert.IsType<UIStorage>(UIManager.get.currentScreen);
        void Move(UIInventoryItem slot)
        {
            slot.button.OnPointerEnter(new UnityEngine.EventSystems.PointerEventData(null));
            Click(slot.button);
            Click(Get<UIButtonBase>(slot.GetComponentsInChildren<UICommonContextualMenuButton>().Single(b => Get<TMPro.TextMeshProUGUI>(b, "m_nameText").text == LocaleManager.getLiteral("_ui_shortcuts_move")), "m_button"));
        }
        Move(parts.storage[0]);
        Assert.Empty(Data.inventory.GetInventory(InventorySpace.WorkbenchComputer));
        Move(parts.slots.Single(s => s.Item?.id.ToString() == "hw_cpu_basic"));
        Assert.Equal("hw_cpu_basic", Assert.Single(Data.inventory.GetInventory(InventorySpace.WorkbenchComputer)).id_item);
        Frames(2, () => Press(InputManager.inputs.UI.Cancel));
        Assert.Equal(GameState.GameStateIdle, State);
    }

    // The project's audio is post-produced at its desk in game time; the computer opens it in the video editor, its clips go to the
    // timeline, one gets an effect, and it is published: the result's cutscene shows its scores and the talent points it gave, and the
    // player goes on; online, the video keeps that score.
    [Fact]
    public void RecordedVideoIsPostProducedEditedAndPublishedWithItsTalentPoints()
    {
        AtHome();
        BuyDrone();
        Video video = Record();
        int clipScores = video.videoClips.Sum(c => c.score);

        var audio = Desk<WorkbenchEditAudioProgress>();
        Use(audio.GetComponent<InteractiveMultipleContextualCustom>(), 0);
        var selection = Assert.IsType<UIEditProjectSelection>(UIManager.get.currentScreen);
        Click(Get<UIButtonBase>(Get<List<GameObject>>(Get<UIDronMemorySelection>(selection, "UIMemory"), "UIProjects").Single().GetComponent<UICommonProject>(), "openButton"));
        Yes(Get<UIAlertPopup>(selection, "confirmPopUp"));
        Frames(300);
        Assert.Equal((GameState.GameStateIdle, VideoPublishState.EditingAudio), (State, video.state));
        Use(audio.GetComponent<InteractiveMultipleContextualCustom>(), 0, 300); // the edit cancelled: the player stands up where he sat down
        Assert.Equal((GameState.GameStateIdle, VideoPublishState.Project), (State, video.state));
        Use(audio.GetComponent<InteractiveMultipleContextualCustom>(), 0); // there, the desk's shortcut opens the project list again
        selection = Assert.IsType<UIEditProjectSelection>(UIManager.get.currentScreen);
        Click(Get<UIButtonBase>(Get<List<GameObject>>(Get<UIDronMemorySelection>(selection, "UIMemory"), "UIProjects").Single().GetComponent<UICommonProject>(), "openButton"));
        Yes(Get<UIAlertPopup>(selection, "confirmPopUp"));
        Frames(300);
        RunUntil(() => video.state == VideoPublishState.EditAudioEnd, 100, 10f); // its hours of work, in frames of 10 seconds
        Use(audio.GetComponent<InteractiveMultipleContextualCustom>(), 0, 300);
        Assert.True(video.audio_postproduced);
        Assert.Equal(VideoPublishState.Project, video.state);
        Assert.True(Db.VideoClip.FillData(c => c.video_id == video.id).Sum(c => c.score) > clipScores);
        Frames(30, () => Press(InputManager.inputs.UI.CancelClick)); // the desk's project list, left

        Use(Computer(), 1);
        var memory = Assert.IsType<UIDron>(UIManager.get.currentScreen);
        Assert.Equal(Data.drone.DroneUnlockedMemory - 1, memory.GetComponentsInChildren<Transform>().Count(t => t.name.StartsWith("UIProjectEmptyPref"))); // an empty slot for each memory left, none blank beside them
        var open = Get<UIButtonBase>(Assert.Single(memory.GetComponentsInChildren<UICommonProject>()), "openButton"); // the one project shown
        Frames(2, () => open.OnPointerEnter(new UnityEngine.EventSystems.PointerEventData(null)));
        Assert.Equal(video.score_recording, Get<UnityEngine.UI.Slider>(Get<UIDronMemorySelection>(memory, "UIMemory"), "extraScoreSlider").value); // its stars, the audio's among them
        Click(open);
        var editor = Assert.IsType<UIEditorVideo>(UIManager.get.currentScreen);
        Frames(30);
        foreach (var clip in Get<UIEditorVideoClipsPanel>(editor, "m_clipsPanel").GetComponentsInChildren<UIEditorVideoClip>()) Click(clip.GetComponent<UIButtonBase>()); // each clip clicked
        var timeline = Get<UIEditorVideoTimelinePanel>(editor, "m_timelinePanel");
        Assert.Equal(3, timeline.GetVideoClips().Count);
        Assert.All(timeline.ClipInstances, c => Assert.False(Get<GameObject>(c, "_fxEffect").activeSelf)); // no clip has an effect yet, nor shows its mark

        // An effect on the timeline's second clip: its shortcut opens the effects panel, post-production raises the clip's score for
        // render points, and the back shortcut closes the panel.
        var second = timeline.ClipInstances[1];
        (int score, int points) = (second.VideoClip.score, editor.VideoData.RemainingRenderPoints);
        Frames(10, () => second.UIButtonBase.OnPointerEnter(new UnityEngine.EventSystems.PointerEventData(null)));
        Assert.True(Assert.Single(editor.GetComponentsInChildren<Transform>(), t => t.name.StartsWith("onBoardingArrowTutorial")).IsChildOf(second.transform)); // the intro's arrow by the clip's edit shortcut alone
        Frames(60, () => Press(InputManager.inputs.UI.RightShoulder));
        var effects = Get<List<UIEditorVideoEffectButton>>(Get<UIEditorVideoEffectsPanel>(editor, "_effectsPanel"), "_buttons");
        Click(effects.Single(b => b.Effect == VideoEffect.Postpro).GetComponent<UIButtonBase>());
        Assert.Equal((VideoEffect.Postpro, score + 3, points - 2), (second.VideoClip.effect, second.VideoClip.score, editor.VideoData.RemainingRenderPoints));
        Assert.True(Get<GameObject>(second, "_fxEffect").activeSelf); // its effect's mark
        Assert.Contains(UnityEngine.Object.FindObjectsOfType<AudioSource>(), s => s.clip?.name == "editor_score_suma"); // the score's rise sounds
        Click(Get<UICommonShortcuts>(editor, "m_shortcuts")._buttons[InputManager.inputs.UI.Cancel].GetComponent<UIButtonBase>());
        Assert.False(editor.IsOpenedEffectsPanel);
        Frames(10, () => Press(InputManager.inputs.UI.AlternateButton1)); // publish
        Assert.Equal("GameStatePublishVideo", State);
        Assert.Equal((VideoPublishState.Published, 3, 1), (video.state, video.num_clips_final, video.num_effects_used));
        Assert.Contains(video, Data.videosQueue.videosInProgress);
        Assert.True(video.score > 0 && video.score_editor > 0);
        Assert.Equal(video.score, (int)Data.talentPoints.GetTalentPoints()); // each point of the score a talent star, each star a point while the stars needed are one

        // The result: shown by the cutscene's UI track, its bars and talent points by its signals; then the player goes on.
        Frames(300);
        var result = Assert.IsType<UIVideoResult>(UIManager.get.currentScreen);
        Assert.True(result.gameObject.activeSelf);
        Assert.Equal(video.score_editor.ToString(), Get<TMPro.TextMeshProUGUI>(result, "m_editingScoreText").text);
        Assert.Equal(video.score, Get<UnityEngine.UI.Slider>(result, "m_sliderFinalScore").value, 2);
        Assert.Equal(video.score_item, Get<UnityEngine.UI.Slider>(result, "m_sliderItems").value, 2); // the game's stars (its genre not yet investigated: none)
        Assert.Equal(2, (int)Get<UnityEngine.UI.Slider>(result, "m_sliderSetup").value); // the home setup's stars, its rank (a new home's 40 points: two)
        Assert.Equal(video.score.ToString(), Get<TMPro.TextMeshProUGUI>(result, "newSkillPointsText").text);
        Assert.True(Get<GameObject>(result, "m_SkillsAnim").activeSelf); // the points given, counted up
        Frames(10, () => Press(InputManager.inputs.UI.TapClick));
        Assert.Equal(GameState.GameStateIdle, State);
        score = video.score;
        Frames(42, dt: 1f); // an hour online: the queue launched it with the score its result showed
        Assert.True(video.endvideo_time > video.publish_time);
        Assert.Equal(score, video.score);
    }

    // A pad player, back in his saved game from the main menu (the home's workbenches kept), records, post-produces and edits with the pad
    // alone: each screen opens on a selected button that A takes (B leaves the recording's preparation), and the input is not left paused, the stick reaching his second project
    // in the drone memory's list (one recorded with the mouse before); the editor's score bar shows the stars out of five; in the editor the
    // stick picks a clip, a timeline clip and an effect (kept to the effects while they are open), and leaves a moved clip, passing over
    // what is only shown; then he publishes.
    [Fact]
    public void APadRecordsPostProducesEditsAndPublishesAVideo()
    {
        AtHome();
        Onboarded();
        BuyDrone();
        BuyTheGame();
        Record(false); // a first project, with the mouse
        EndDay();
        var pad = Plug();
        try
        {
            ContinueOnThePad();
            RunUntil(() => State == GameState.GameStateIdle && !UILoading.Get.IsActive, 3000);
            AtTheWorkbench(Computer()); // there after the load
            Button("buttonSouth");
            Assert.Same(Assert.IsType<UIStorage>(UIManager.get.currentScreen).slots.Single(s => s.Item?.itemType == InventoryItemType.VideoGame).button.gameObject, Selected());
            Button("buttonSouth"); // its actions
            Stick(0f, -1f);
            Stick(0f, -1f);
            Button("buttonSouth"); // recorded
            Button("buttonEast"); // the preparation's cancel shortcut: back at the computer
            Assert.Equal(GameState.GameStateIdle, State);
            Button("buttonSouth"); // the storage again, the game's actions, recorded
            Button("buttonSouth");
            Stick(0f, -1f, 2);
            Button("buttonSouth");
            var capture = Assert.IsType<UICaptureVideo>(UIManager.get.currentScreen);
            Assert.Same(Get<List<UIScreenplayInfoPanel>>(capture.m_preparationPanel, "menuItemsList").Single().gameObject, Selected());
            Button("buttonSouth");
            for (int n = 0; n < 40 && State == "GameStateCaptureVideoPoses"; n++) Button("buttonSouth", 30); // each card as it is dealt, selected
            Frames(20);
            Assert.Equal("_prefabClip(Clone)", Selected().name); // the first clip made
            Button("buttonSouth"); // kept
            Assert.True(UnityEngine.EventSystems.EventSystem.current.sendNavigationEvents); // the selected clip left no input paused
            Video video = Db.Video.FillData(v => v.state == VideoPublishState.Project).MaxBy(v => v.id);

            var audio = Desk<WorkbenchEditAudioProgress>();
            AtTheWorkbench(audio);
            Button("buttonSouth");
            var projects = UIManager.get.currentScreen.GetComponentsInChildren<UICommonProject>();
            Assert.Same(projects[0].gameObject, Selected());
            Stick(0f, -1f); // the second project, the pad's
            Assert.Same(projects[1].gameObject, Selected());
            Button("buttonSouth"); // asked
            Button("buttonSouth", 300); // yes
            Assert.Equal(VideoPublishState.EditingAudio, video.state);
            RunUntil(() => video.state == VideoPublishState.EditAudioEnd, 100, 10f);
            AtTheWorkbench(audio);
            Button("buttonSouth", 300); // applied
            Assert.True(video.audio_postproduced);
            Button("buttonEast");

            AtTheWorkbench(Computer());
            Button("buttonEast"); // the projects
            Stick(0f, 1f); // nothing above the first
            Stick(0f, -1f); // the second
            Button("buttonSouth");
            var editor = Assert.IsType<UIEditorVideo>(UIManager.get.currentScreen);
            Assert.Same(video, editor.VideoData.Video);
            var clips = Get<UIEditorVideoClipsPanel>(editor, "m_clipsPanel").ClipInstances;
            Assert.Same(clips[0].gameObject, Selected());
            Stick(-1f, 0f); // nothing left of the first clip
            Stick(1f, 0f); // the second, to the timeline first
            for (int i = 0; i < 3; i++) Button("buttonSouth"); // each to the timeline
            var timeline = Get<UIEditorVideoTimelinePanel>(editor, "m_timelinePanel");
            Assert.Same(clips[1].VideoClip, timeline.ClipInstances[0].VideoClip);
            Stick(0f, 1f); // nothing above the timeline, its clips all used
            Assert.Same(timeline.ClipInstances[0].gameObject, Selected());
            var bar = Get<UnityEngine.UI.Slider>(timeline, "_sliderVideoScore"); // the video's stars out of five
            Assert.Equal((video.GetScoreRangeEditor(Video.GetVideoScore(timeline.GetVideoClips(), timeline.IsConnected())), 5f), (bar.value, bar.maxValue));
            Stick(1f, 0f); // the timeline's second clip
            Button("rightShoulder"); // its effects
            Assert.True(editor.IsOpenedEffectsPanel);
            var effects = Get<List<UIEditorVideoEffectButton>>(Get<UIEditorVideoEffectsPanel>(editor, "_effectsPanel"), "_buttons");
            Assert.Same(effects[0].gameObject, Selected());
            Stick(1f, 0f); // nothing beside the effects while they are open, the timeline's clips out of the stick's way
            Assert.Same(effects[0].gameObject, Selected());
            Stick(0f, -1f); // the second effect
            Button("buttonSouth");
            Assert.Equal(effects[1].Effect, timeline.ClipInstances[1].VideoClip.effect);
            Button("buttonEast");
            Button("buttonSouth"); // moved
            Stick(-1f, 0f, 7); // first, once its move has played
            Button("buttonSouth"); // put
            Stick(1f, 0f); // the stick leaves it
            Assert.Same(timeline.ClipInstances[1].gameObject, Selected());
            Button("buttonNorth", 10); // published
            Assert.Equal((VideoPublishState.Published, 3, 1), (video.state, video.num_clips_final, video.num_effects_used));
            Frames(300); // the result's cutscene at the desk (B opened the projects, not the stand-up), and A goes on
            Assert.IsType<UIVideoResult>(UIManager.get.currentScreen);
            Button("buttonSouth");
            Assert.Equal(GameState.GameStateIdle, State);
            Frames(10, () => PlayerManager.get.Player.transform.position = Computer().transform.position + new Vector3(0f, 0f, -3f)); // away from the desk
            Button("select"); // the phone, its channel app reached with the stick: the video's entry selected
            var apps = Get<MobileButtonData[]>(Get<UIMobileMenuPanel>(UIManager.get.currentScreen, "m_menuPanel"), "_buttons").Select(a => a.GameStateUI).ToList();
            Stick(1f, 0f, apps.IndexOf("GameStateUIUTube") % 4);
            Stick(0f, -1f, apps.IndexOf("GameStateUIUTube") / 4);
            Button("buttonSouth");
            var entry = Selected().GetComponent<UINewtubeVideo>();
            Assert.Equal(video.title, Get<TMPro.TextMeshProUGUI>(entry, "title").text);
            Button("buttonSouth"); // its info
            Assert.True(Get<UINewtubeVideoInfo>(entry, "infoPanel").gameObject.activeSelf);
            Assert.All(entry.GetComponentsInChildren<MelroTia.UI.UICommonTrendingPanelTrend>(), t => Assert.Equal("#" + t.Data.GetTrendLiteral(), Get<TMPro.TextMeshProUGUI>(t, "m_name").text)); // its trends named // its trends named
            Assert.Equal(0, Boot.Exceptions);
        }
        finally { UnityEngine.InputSystem.InputSystem.RemoveDevice(pad); }
    }

    // Published by the video desk (the clips the computer can render, the entry first), a video gains views and followers over hours and
    // a night, and over the next day's hours (the HUD's followers follow); the channel screen the phone opens lists it, ranks the
    // channels by followers, lists all creators' videos, shows the channel's stats (its video counted) and renames it, a blank name refused.
    [Fact]
    public void PublishedVideoGainsViewsFollowersAndRankOverHoursAndANight()
    {
        AtHome();
        Onboarded();
        BuyDrone();
        Video video = Record();
        var result = (UIVideoResultData)GameStateManager.get.GetGameState<GameStateUIGeneric>("GameStatePublishVideo").Data;
        PublishAtTheVideoDesk(video);
        Assert.Equal(MonitorScreenID.VideoPostPro, GameStateManager.get.GetGameState<GameStateVideoEditionResult>("GameStateVideoEditionResult").screenID);
        Assert.Equal(VideoPublishState.Published, video.state);
        var editorData = (UIVideoEditorData)GameStateManager.get.GetGameState<GameStateUIGeneric>("GameStateVideoEditor").Data;
        Assert.Equal(Math.Min(3, editorData.TotalRenderPoints / video.videoClips[0].GetRenderPointsCost(Db)), video.num_clips_final);
        Assert.True(result.VideoClips[0].is_enter);
        Frames(300);
        Frames(10, () => Press(InputManager.inputs.UI.TapClick));
        Channel channel = Data.utubeChannel;
        int followers = channel.followers;

        RunUntil(() => TimeManager.get.Time.Value % 1f >= 19.5f / 24f, 100, 10f); // the day's hours, until its evening
        int views = video.views;
        Assert.True(views > 0 && channel.views >= views);
        ToTheNextMorning(true);
        Assert.True(video.views > views && channel.followers > followers);
        followers = channel.followers;
        RunUntil(() => TimeManager.get.Time.Value % 1f >= 19.5f / 24f, 100, 10f); // the next day's hours: the HUD's followers count up as they grow
        Frames(120);
        Assert.True(channel.followers > followers);
        Assert.Equal(LocaleManager.formatNumber(channel.followers), UIManager.get.uiHUD.GetComponentInChildren<UICommonFollowers>().moneyUpdater.numberText.text);
        Db.Channel.RecalculateRanking();
        Assert.Equal(1 + Db.Channel.Fill().Count(c => c.followers > channel.followers), Db.Channel.GetRankingPos(YoutuberID.you));

        Frames(30, () => Press(InputManager.inputs.Walking.ShowMobile));
        var apps = Get<MobileButtonData[]>(Get<UIMobileMenuPanel>(UIManager.get.currentScreen, "m_menuPanel"), "_buttons").Select(b => b.GameStateUI);
        Assert.Equal(apps.Distinct(), apps); // each app once, after the main menu's visit
        var screen = Assert.IsType<UINewtube>(App("GameStateUIUTube"));
        var list = Get<UINewTubeMainPanel>(screen, "mainPanel").videoList;
        var entry = Assert.Single(list.GetComponentsInChildren<UINewtubeVideo>()); // the one video shown
        Click(entry.GetComponent<UIButtonBase>()); // its info, shown on a click, hidden once the mouse leaves it
        Assert.True(Get<MelroTia.UI.UINewtubeVideoInfo>(entry, "infoPanel").gameObject.activeSelf);
        Frames(2, () => entry.GetComponent<UIButtonBase>().OnPointerExit(new UnityEngine.EventSystems.PointerEventData(null)));
        Assert.False(Get<MelroTia.UI.UINewtubeVideoInfo>(entry, "infoPanel").gameObject.activeSelf);
        Assert.Equal(video.score, Get<UnityEngine.UI.Slider>(Get<MelroTia.UI.UINewtubeVideoInfo>(list.GetComponentsInChildren<UINewtubeVideo>().Last(), "infoPanel"), "m_sliderFinalScore").value);
        var tabs = Get<List<UnityEngine.UI.Toggle>>(Get<UICommonTopNavigation>(screen, "m_topNavigation"), "m_optionToggles");
        Frames(10, () => { tabs[1].isOn = true; tabs[0].isOn = true; }); // the ranking's tab, left while its list loads
        Frames(10, () => tabs[1].isOn = true); // and again: the whole list
        var ranks = Get<List<UINewtubeRank>>(Get<UINewtubeRankList>(screen, "rankPanel"), "rankingList");
        Assert.Equal(Enumerable.Range(1, Db.Channel.Fill().Count), ranks.Select(r => r.Rank));
        Assert.Equal(ranks, screen.GetComponentsInChildren<UINewtubeRank>()); // each in the screen's list
        Assert.Equal(Db.Channel.GetRankingPos(YoutuberID.you), ranks.Single(r => r.IsPlayerRank()).Rank);
        Frames(10, () => Get<List<UnityEngine.UI.Toggle>>(Get<UICommonTopNavigation>(screen, "m_topNavigation"), "m_optionToggles")[2].isOn = true); // the creators' videos
        Assert.Equal(Db.Video.FillData(v => v.state == VideoPublishState.Published || v.state == VideoPublishState.Ended).Count, Get<UINewtubeVideoList>(screen, "videosPanel").NumVideos);

        // The main tab's stats, and the channel's name edited by its shortcut; then back to the phone.
        Frames(10, () => Get<List<UnityEngine.UI.Toggle>>(Get<UICommonTopNavigation>(screen, "m_topNavigation"), "m_optionToggles")[0].isOn = true);
        var stats = Get<UINewTubeMainPanel>(screen, "mainPanel").statsBox;
        Assert.Equal((channel.name, LocaleManager.formatNumber(channel.followers), LocaleManager.formatNumber(1)),
            (stats.GetInputText().text, Get<TMPro.TextMeshProUGUI>(stats, "subs").text, Get<TMPro.TextMeshProUGUI>(stats, "videos").text)); // the published video counted
        foreach (string typed in new[] { " Ana Live ", "  " }) // a blank name is refused: the field shows the kept one
        {
            Frames(2, () => Press(InputManager.inputs.UI.AlternateButton1));
            stats.GetInputText().text = typed;
            Frames(2, () => Press(InputManager.inputs.UI.AlternateButton1));
        }
        Assert.Equal(("Ana Live", "Ana Live"), (channel.name, stats.GetInputText().text));
        Frames(2, () => Press(InputManager.inputs.UI.AlternateButton1)); // a rename begun, then the ranking's tab: the field hidden ends the edit
        Frames(10, () => Get<List<UnityEngine.UI.Toggle>>(Get<UICommonTopNavigation>(screen, "m_topNavigation"), "m_optionToggles")[1].isOn = true);
        Assert.False(stats.GetInputText().isFocused);
        Frames(10, () => Press(InputManager.inputs.UI.Cancel));
        Assert.Equal("GameStateUIMobile", State);
        Assert.Equal(0, Boot.Exceptions);
    }

    [Fact]
    public void SituationsFillTheLevelWhenJustEnoughMiddleOnesExist()
    {
        NewGame();
        var gameplay = Resources.Load<Screenplay>("Screenplays/Gameplay"); // two middle situations
        var level = new ScreenplayLevel { level = 1, nReactEvts = 4 };
        Assert.Equal(new[] { ReactionType.Start, ReactionType.Mid, ReactionType.Mid, ReactionType.End },
            new ReactionEventsController().GenReactionEvents(gameplay, level).Select(e => e.reactionType));
    }

    // The queue test's projects: saved data of the player's channel, a video and its clips as the recording leaves them.
    static Video Project(int clips, int clipScore)
    {
        var video = new Video { id_channel = DataManager.get.utubeChannel.id, title = "test", state = VideoPublishState.Project, score_recording = 3 };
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

    // The photo shortcut in free roam (once the social app and the drone are there), a pose (once), the shutter, the post's description typed
    // in the editor (once left empty), the publish shortcut: the feed shows the post first, with its likes; the phone's social app shows the
    // feed again, with the promotion of the game out on the first morning, which reads the game's name.
    [Fact]
    public void PhotoIsTakenDescribedAndPublishedToTheFeed()
    {
        AtHome();
        Onboarded();
        BuyDrone();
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
            if (description != null)
            {
                Frames(2, () => Press(InputManager.inputs.UI.AlternateButton1)); // the first pose
                Assert.True(PlayerManager.get.animator.GetCurrentAnimatorStateInfo(0).IsName(screen.Poses[0].name));
                Click(Get<UICommonShortcuts>(screen, "_shortcuts")._buttons[InputManager.inputs.UI.AlternateButton1].GetComponent<UIButtonBase>()); // the next, its shortcut clicked
                Assert.True(PlayerManager.get.animator.GetCurrentAnimatorStateInfo(0).IsName(screen.Poses[1].name));
            }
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
                Click(Get<UIButtonBase>(editor, "descriptionButton"), 40);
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
        Frames(30, () => Press(InputManager.inputs.Walking.ShowMobile));
        var feed = App("GameStateUIUSocial").GetComponentsInChildren<UIUSocialPostBox>();
        Assert.Equal(new[] { "", "Me at home" }, feed.Take(2).Select(b => Get<TMPro.TextMeshProUGUI>(b, "_text").text));
        Assert.Contains(feed, b => Get<TMPro.TextMeshProUGUI>(b, "_text").text == LocaleManager.getLiteral("_instalife_publication_promotion", new ItemID("game_armored_nucleus").Locale));
        Frames(3, () => Press(InputManager.inputs.UI.CancelClick));
        Assert.Equal("GameStateUIMobile", GameStateManager.get.currentState.name);
    }

}

// A new game made by the player from the main menu, and the player's videos at home: what the tests of creating content share.
static class Creator
{

    // From the pause menu to the main menu, whose new game loads the new game's first scene.
    public static void NewGameFromTheMenu()
    {
        Frames(30, () => Press(InputManager.inputs.Walking.ShowPause));
        Click(Get<UIButtonBase>(Assert.IsType<UIMobileMenu>(UIManager.get.currentScreen), "m_buttonExitGame"));
        Yes(UnityEngine.Object.FindObjectOfType<UIAlertPopup>(), 600);
        var menu = UnityEngine.Object.FindObjectOfType<UIMainMenu>();
        if (menu.newUpdateInfoGO.gameObject.activeSelf) Frames(30, () => Press(InputManager.inputs.UI.CancelClick));
        Click(menu.but_newgame, 600);
    }

    // The intro's film watched, the landlord's question answered yes, the home chosen and confirmed, his last words read.
    public static void ChooseHome(EMapSpot spot)
    {
        var home = Assert.IsType<UISelectHome>(UIManager.get.currentScreen);
        var landlord = Get<UISelectHomePanelDialogue>(home, "PanelDialogue");
        RunUntil(() => Get<GameObject>(landlord, "buttonsPanel").activeSelf, 900);
        Click(Get<UIButtonBase>(landlord, "m_firstButton"));
        Click(Get<UISelectHomeButton[]>(home, "UISelectHomeButtons").Single(b => b.spot == spot).GetComponent<UIButtonBase>());
        Yes((UIAlertPopup)UIManager.get.popups.GetPopup(PopupType.UIConfirm));
        Frames(300);
        Frames(60, () => Press(InputManager.inputs.UI.Submit));
    }

    // The look: the tops' section opened, the shirt chosen, back to the sections, the look kept.
    public static void Dress(string top = "cloth_shirt_basic")
    {
        var create = Assert.IsType<UICharCreation>(UIManager.get.currentScreen);
        Click(Get<UIButtonBase>(Get<Array>(create, "charCreationButtons").GetValue(0), "Button"));
        var shirt = Get<Dictionary<InventoryItemType, List<UICharCreationItemToggle>>>(create, "instantiatedButtons")[InventoryItemType.Torso].Single(t => t.item?.id.ToString() == top);
        Frames(5, () => shirt.m_Toggle.isOn = true);
        Frames(5, () => Press(InputManager.inputs.UI.Cancel));
        Frames(5, () => Press(InputManager.inputs.UI.TapClick));
        Yes((UIAlertPopup)UIManager.get.popups.GetPopup(PopupType.UIConfirm));
        Frames(120);
    }

    // The night's summary read through (after a faint, if the day ends awake), and the morning at home.
    public static void ToTheNextMorning(bool awake = false)
    {
        if (awake) RunUntil(() => State == "GameStatePlayAnimFaint", 100, 10f); // the day's hours, in frames of 10 seconds
        RunUntil(() => UIManager.get.currentScreen is UIDailySummary summary && summary.transform.Find("NextDayPanel").gameObject.activeSelf, 3000);
        Frames(60); // the summary takes input once its last panel is in
        Frames(10, () => Press(InputManager.inputs.UI.Submit));
        RunUntil(() => State == GameState.GameStateIdle && !UILoading.Get.IsActive, 3000);
    }

    // A new game from the main menu to its first morning at the chosen home, the character made.
    public static void NewGameAtHome()
    {
        NewGameFromTheMenu();
        ChooseHome(EMapSpot.home_center);
        Dress();
        var register = (UICharRegister)UIManager.get.currentScreen;
        Frames(5, () => Get<TMPro.TMP_InputField>(register, "inputName").onEndEdit.Invoke("Ana"));
        Frames(5, () => Get<TMPro.TMP_InputField>(register, "inputChannel").onEndEdit.Invoke("Ana Plays"));
        Frames(5, () => Press(InputManager.inputs.UI.TapClick));
        ToTheNextMorning();
    }

    public static InteractiveMultipleContextualPositionAnchor Computer() => UnityEngine.Object.FindObjectsOfType<InteractiveMultipleContextualPositionAnchor>().Single();

    public static T Desk<T>() where T : WorkbenchEditProgress => UnityEngine.Object.FindObjectsOfType<T>().Single();

    // The player walks up to a workbench (into the engine's trigger).
    public static void AtTheWorkbench(Component workbench) => Frames(10, () => PlayerManager.get.Player.transform.position = workbench.transform.position + new Vector3(0f, 0f, -0.5f));

    // The player walks up to a workbench and clicks one of its shortcuts on the shortcut popup.
    public static void Use(InteractiveMultipleContextual workbench, int action, int frames = 60)
    {
        AtTheWorkbench(workbench);
        var popup = (UIShortcutsPopup)UIManager.get.popups.GetPopup(PopupType.UIShortcutButtons);
        Click(popup._buttons[InputManager.GetInputAction(workbench._actions[action].ButtonId)].GetComponent<UIButtonBase>(), frames);
    }

    // The game bought at the games shop, then home.
    public static void BuyTheGame()
    {
        Travel(SceneType.Shop_Games_Play);
        Reach(UnityEngine.Object.FindObjectOfType<InteractiveBuyItem>());
        Frames(2, () => Press(InputManager.inputs.Walking.Interact));
        RunUntil(() => UIManager.get.currentScreen is UITalking);
        Talk(0); // yes
        Travel(SceneType.Home_Basic);
    }

    // A video recorded at the computer with the game bought at the games shop (first bought there, unless bought before): the recording
    // opens the storage, where the game is picked and its record action taken; the gameplay screenplay is chosen, each situation answered
    // with a card of the hand, and the project kept.
    public static Video Record(bool buy = true)
    {
        if (buy) BuyTheGame();
        Use(Computer(), 0);
        var game = Assert.IsType<UIStorage>(UIManager.get.currentScreen).slots.Single(s => s.Item?.itemType == InventoryItemType.VideoGame);
        Frames(2, () => game.button.OnPointerEnter(new UnityEngine.EventSystems.PointerEventData(null)));
        Assert.DoesNotContain(new[] { "healthyIcon", "notHealthyIcon" }, f => Get<GameObject>(Get<UIItemInfoPanel>(UIManager.get.currentScreen, "infoPanel"), f).activeInHierarchy); // no food: neither
        Click(game.button, 40);
        var record = game.GetComponentsInChildren<UICommonContextualMenuButton>().Single(b => Get<TMPro.TextMeshProUGUI>(b, "m_nameText").text == LocaleManager.getLiteral("_ui_shortcuts_place_object"));
        Click(Get<UIButtonBase>(record, "m_button"), 40);
        var screen = Assert.IsType<UICaptureVideo>(UIManager.get.currentScreen);
        var about = Get<UIItemInfoPanel>(screen.m_preparationPanel, "UIItemInfoPanel"); // the game's info beside the screenplays: no food, no health marks
        Assert.Equal((true, false, false), (about.gameObject.activeInHierarchy, Get<GameObject>(about, "healthyIcon").activeInHierarchy, Get<GameObject>(about, "notHealthyIcon").activeInHierarchy));
        Click(Get<List<UIScreenplayInfoPanel>>(screen.m_preparationPanel, "menuItemsList").Single().GetComponent<UIButtonBase>());
        Assert.Equal("GameStateCaptureVideoPoses", State);
        float clipSince = Time.time;
        for (int n = 0; n < 600 && State == "GameStateCaptureVideoPoses"; n++)
        {
            var card = Get<UIReaction[]>(Get<UIReactionOptions>(((UICaptureVideo)UIManager.get.currentScreen).m_vodGamePanel, "UIReactionOptions"), "reactions")
                .FirstOrDefault(r => r.gameObject.activeSelf && r.ReactionState != null && Get<UIButtonBase>(r, "bttn").enabled);
            var countdown = Get<UIReactionEvent>(((UICaptureVideo)UIManager.get.currentScreen).m_vodGamePanel, "UIReactionEvent"); // the situation's time bar, in hundredths of its time
            if (card != null) Frames(2, () => card.GetComponent<UIButtonBase>().OnPointerEnter(new UnityEngine.EventSystems.PointerEventData(null)));
            if (card != null) Assert.Contains(Get<UIEmojiScore[]>(Get<UIEmojisScore>(((UICaptureVideo)UIManager.get.currentScreen).m_vodGamePanel, "UIEmojisScore"), "UIEmojiScores"),
                s => Get<UnityEngine.UI.Image>(Get<UIEmojiScoreAlert>(s, "iconAlert"), "iconAlert").enabled); // the mouse over the card: the emoji it plays shows its gain
            if (card != null) Assert.Contains(Get<UIEmojiScore[]>(Get<UIEmojisScore>(((UICaptureVideo)UIManager.get.currentScreen).m_vodGamePanel, "UIEmojisScore"), "UIEmojiScores"),
                s => Get<UnityEngine.UI.Image>(Get<UIEmojiScoreAlert>(s, "iconAlert"), "iconAlert") is var mark && mark.enabled && ((RectTransform)mark.transform).sizeDelta.x > 0f
                    && mark.color.a > 0f && mark.color.g > mark.color.r); // that gain seen: sized by the gain, in a gain's green
            if (card != null) Assert.False(Get<GameObject>(card, "posBuffEffect").activeSelf); // before the choice, a card with no buff shows no buff mark
            if (card != null) Assert.False(Get<GameObject>(card, "posEffect").activeSelf); // nor, dealt again in a later situation, the mark of its last choice
            if (card != null) Assert.True(new[] { "labelResultGood", "labelResultMedium", "labelResultBad" }.Count(l => Get<GameObject>(Get<UIVideoClipGeneration>(((UICaptureVideo)UIManager.get.currentScreen).m_vodGamePanel, "UIVideoClipGeneration"), l).activeInHierarchy) <= 1); // the last clip's label alone, if any
            if (card != null) Click(card.GetComponent<UIButtonBase>(), 60);
            if (card != null) Assert.True(Get<GameObject>(card, "posEffect").activeSelf); // chosen, it shows its mark
            if (card != null) Assert.Equal(100f * countdown.GetTimeLeft() / Get<int>(VODGame.get, "reactionTime"), Get<UnityEngine.UI.Slider>(countdown, "countdownSlider").value, 1); // partly run down
            Frames(1, dt: 0.05f);
            if (!Get<UICommonClip>(Get<UIVideoClipGeneration>(((UICaptureVideo)UIManager.get.currentScreen).m_vodGamePanel, "UIVideoClipGeneration"), "UICommonClipGen").gameObject.activeSelf) clipSince = Time.time;
            Assert.InRange(Time.time - clipSince, 0f, 4f); // a clip made flies to the pile and goes in its 2.5 s, its flash too (the next may follow at once)
        }
        Assert.Equal("GameStateCaptureVideoResults", State);
        Frames(20);
        Frames(10, () => Press(InputManager.inputs.UI.Submit)); // keep the project
        var video = Db.Video.FillData(v => v.state == VideoPublishState.Project).MaxBy(v => v.id);
        video.LoadClips(Db);
        return video;
    }

    // A project edited at the video desk in game time and applied there: the desk publishes it.
    public static void PublishAtTheVideoDesk(Video video)
    {
        var desk = Desk<WorkbenchEditVideoProgress>().GetComponent<InteractiveMultipleContextualCustom>();
        Use(desk, 0);
        var selection = Assert.IsType<UIEditProjectSelection>(UIManager.get.currentScreen);
        Click(Get<UIButtonBase>(Get<List<GameObject>>(Get<UIDronMemorySelection>(selection, "UIMemory"), "UIProjects").Single().GetComponent<UICommonProject>(), "openButton"));
        Yes(Get<UIAlertPopup>(selection, "confirmPopUp"));
        Frames(300);
        Assert.Equal(VideoPublishState.EditingVideo, video.state);
        RunUntil(() => video.state == VideoPublishState.EditVideoEnd, 100, 10f); // its hours of work, in frames of 10 seconds
        Use(desk, 0, 35); // the click, then the publish
        Assert.Equal("GameStatePublishVideo", State);
    }
}
