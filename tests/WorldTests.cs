using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using MelroTia.UI;
using UnityEngine;
using Xunit;
using static Play;
using GameSceneManager = MelroTia.Manager.SceneManager;

// Game states, scenes and travel, the player, notifications and tooltips, sound: through the booted game's own entry points.
public class WorldTests : BootFixture
{
    public WorldTests() => Assert.Equal(0, Run(90)); // the loading screen hides

    // Runs the game's code within the next frame, as the engine would (async continuations come back to the frame loop).
    static void InFrame(Action action)
    {
        NorsatixController.Instance.StartCoroutine(Then(null, action));
        Frames(1);
    }

    static void Seconds(float s) => Frames((int)(s * 60f));

    static GameStateManager States => GameStateManager.get;

    [Fact]
    public void StatesAskedForByNameLoadAndEachChangeExitsEntersAndNotifies()
    {
        var root = Boot.FindRoot(AppContext.BaseDirectory);
        var names = Directory.GetFiles(Path.Combine(root, "src"), "*.cs", SearchOption.AllDirectories)
            .SelectMany(f => Regex.Matches(File.ReadAllText(f), @"(?:ChangeGameState|GetGameState(?:<\w+>)?)\(""(\w+)""\)").Select(m => m.Groups[1].Value)).Distinct().ToList();
        Assert.True(names.Count >= 60);
        Assert.All(names, n => Assert.NotNull(States.GetGameState(n)));

        int changes = 0;
        States.OnGameStateChanged += s => changes++;
        InFrame(() => States.ChangeGameState("GameStateUIMobile"));
        Assert.Equal("GameStateUIMobile", States.currentState.name);
        Assert.Equal("GameStateIdle", States.previousState.name);
        Assert.Equal("GameStateUIMobile", States.lastGameStateBeforePause);
        Assert.Equal("GameStateUIMobile", ((StringEventData)States.GameStateChangedEvent.data).Text);
        Assert.False(States.IsInIdleState);
        Assert.Equal(ETimeScale.X0, TimeManager.get.TimeScale);
        Assert.False(UIManager.get.uiHUD.gameObject.activeSelf);
        Seconds(0.2f);
        Assert.Equal(0, CameraManager.get.GetMainCamera().cullingMask); // a full-screen UI hides the world

        InFrame(() => States.ChangeGameState("GameStateUIMobile")); // the current state again: no exit, no entry
        Assert.Equal(1, changes);
        InFrame(() => States.ChangeGameState("GameStateIdle"));
        Assert.True(States.IsInIdleState);
        Assert.Equal(ETimeScale.X1, TimeManager.get.TimeScale);
        Assert.NotEqual(0, CameraManager.get.GetMainCamera().cullingMask);

        // A play-animation state disables walking for the animation's length, then goes back to free roam.
        InFrame(() => States.ChangeGameState("GameStatePlayAnimEat"));
        Assert.Equal("GameStatePlayAnimEat", States.currentState.name);
        Assert.False(PlayerManager.get.CustomThirdPersonUserControl.enabled);
        Seconds(2.2f);
        Assert.Equal("GameStateIdle", States.currentState.name);
        Assert.True(PlayerManager.get.CustomThirdPersonUserControl.enabled);
        Assert.Equal(4, changes);
    }

    // The player comes to a scene (the loading screen gone): its config, free roam, at the named point, the follow camera on him, the scene's music.
    static void Arrived(SceneType scene, string point)
    {
        RunUntil(() => GameSceneManager.get.currentScene == scene && States.currentState.name == "GameStateIdle" && !UILoading.Get.IsActive);
        Assert.Equal(scene, GameSceneManager.get.sceneConfig.sceneType);
        var player = SpawnerManager.get.Player;
        Assert.Same(player, PlayerManager.get.Player);
        Assert.Equal(GameObject.Find(point).transform.position, player.transform.position);
        Assert.Equal(CameraType.FollowCam, CameraManager.get.currentCamera);
        var follow = CameraManager.get.cameras[CameraType.FollowCam];
        Assert.Equal((player.transform, player.transform), (follow.Follow, follow.LookAt));
        Assert.Equal("theme_" + scene, SoundManager.currentMusic);
    }

    // From home (where the first night ends) out by its door, once the intro opens it, to the street of the home's town; there the ticket
    // machine opens the train map, whose stop buttons take the player to another street's metro (the current stop can't be chosen, the
    // stop is marked on the map); that street holds no door into the home, but one into each of its shops, and each shop one back out.
    // Back by the metro, into the network agency and out; the world map shortcut opens its screen, Cancel returns; in through the home's door.
    [Fact]
    public void ThePlayerLeavesHomeByItsDoorRidesTheMetroAndComesBackIn()
    {
        ToTheNight();
        Reach("HomeExit");
        Assert.Equal(SceneType.Home_Basic, GameSceneManager.get.currentScene); // the intro keeps the door shut
        Reach(Constants.Home_Basic_Exit);
        Onboarded();
        Reach("HomeExit");
        Assert.Equal(Town.Port, DataManager.get.saveGame.current_town);
        Arrived(SceneType.Street_CityPort, "Home_StreetPort_Enter");
        Assert.Equal(SceneStyle.Outdoor, GameSceneManager.get.sceneConfig.sceneStyle);
        Assert.Equal("", SpawnerManager.get.PreferredAnchor);
        Assert.False(Get<UIButtonBase>(UIManager.get.uiHUD, "houseEditBttn_keyboard").gameObject.activeInHierarchy); // the mouse's home edit button stays home

        UITrainButton Stop(SceneType scene)
        {
            Reach("TicketMachine");
            var map = Assert.IsType<UITrainMap>(UIManager.get.currentScreen);
            Seconds(0.1f);
            return map.GetComponentsInChildren<UITrainButton>().Single(b => b.Scene == scene);
        }
        Click(Stop(SceneType.Street_CityPort).GetComponentInChildren<UIButtonBase>(), 2);
        Assert.Equal("GameStateUITrainMap", States.currentState.name); // the current stop's button refuses
        Click(Stop(SceneType.Street_CityCenter).GetComponentInChildren<UIButtonBase>(), 35);
        Assert.Equal("GameStateChangeScene", States.currentState.name);
        Assert.NotNull(DataManager.get.db.WorldMapData.GetByMap_Spot(EMapSpot.metro_center));
        Arrived(SceneType.Street_CityCenter, "Street_CityCenter_Metro");
        Assert.Null(GameObject.Find("HomeDoor"));
        void InAndOut(SceneType shop, SceneType street)
        {
            Reach(shop + "Door");
            Arrived(shop, shop + "_Enter");
            Reach("ShopExit");
            Arrived(street, shop + "_Exit");
        }
        foreach (var shop in new[] { SceneType.Shop_Games_Play, SceneType.Shop_Gym_FitGym, SceneType.Shop_Bar_Summoners }) InAndOut(shop, SceneType.Street_CityCenter);

        Click(Stop(SceneType.Street_CityPort).GetComponentInChildren<UIButtonBase>());
        Arrived(SceneType.Street_CityPort, "Street_CityPort_Metro");
        InAndOut(SceneType.Shop_Network, SceneType.Street_CityPort);
        Press(InputManager.inputs.Walking.ShowMap);
        Assert.Equal("GameStateUIWorldMap", States.currentState.name);
        Assert.NotNull(UIManager.get.currentScreen);
        Seconds(0.2f);
        Press(InputManager.inputs.UI.Cancel);
        Assert.Equal("GameStateIdle", States.currentState.name);
        Reach("HomeDoor");
        Arrived(SceneType.Home_Basic, Constants.Home_Basic_Exit);
        Assert.True(Get<UIButtonBase>(UIManager.get.uiHUD, "houseEditBttn_keyboard").gameObject.activeInHierarchy); // home again, its home edit button
        Assert.Equal(0, Boot.Exceptions);
    }

    // A pad player (the pad counts once the saved game is continued with it): at the agency's upgrades terminal the stick moves down its
    // boxes and A orders one it can pay for, not one too dear; at the port's ticket machine the stick passes over the port's own stop to the
    // city hall's, which A takes.
    [Fact]
    public void APadPlayerPicksAnUpgradeAndRidesTheMetroWithTheStick()
    {
        ToTheNight();
        var pad = Plug();
        try
        {
            ContinueOnThePad();
            Travel(SceneType.Shop_Network);
            Money(1500f); // one upgrade's price (1000), not two
            Reach("NetworkUpgrades");
            Seconds(0.5f);
            var boxes = UIManager.get.currentScreen.GetComponentsInChildren<UINetworkUpgradesBox>();
            Assert.Same(boxes[0].gameObject, Selected());
            Stick(0f, -1f);
            Assert.Same(boxes[1].gameObject, Selected());
            Button("buttonSouth"); // A orders the upgrade: its price paid
            Assert.Equal((500f, true), (Data.money.GetMoney(), Data.network.HasBeenUpgraded(boxes[1].Id)));
            Stick(0f, -1f);
            var dear = Selected().GetComponent<UINetworkUpgradesBox>();
            Button("buttonSouth"); // on one too dear now, A is refused: the money kept
            Assert.Equal((500f, false), (Data.money.GetMoney(), Data.network.HasBeenUpgraded(dear.Id)));
            Button("buttonEast");
            Travel(SceneType.Street_CityPort);
            Reach("TicketMachine");
            Seconds(0.2f);
            Stick(1f, 0f);
            Button("buttonSouth");
            Arrived(SceneType.Street_CityHall, "Street_CityHall_Metro");
        }
        finally { UnityEngine.InputSystem.InputSystem.RemoveDevice(pad); }
    }

    [Fact]
    public void MapSpotsAreNewsUnlessSeenHereAndNotifyOnceTheMapAppIsInstalled()
    {
        var db = DataManager.get.db;
        var map = DataManager.get.worldMap;
        int news() => NotificationManager.get.GetNotifications(NotificationQueueType.NotificationApp).Count(n => n.param1 == "GameStateUIWorldmap");
        map.AddMapSpot(EMapSpot.metro_center);
        Assert.Equal(0, news()); // no map app yet
        Onboarded();
        map.AddMapSpot(EMapSpot.metro_port);
        Assert.Equal(1, news());
        map.AddMapSpot(EMapSpot.metro_port);
        Assert.Equal(1, news());
        GameSceneManager.get.sceneConfig.mapSpot = EMapSpot.metro_hall;
        map.AddMapSpot(EMapSpot.metro_hall); // the spot of the scene the player is in is seen already
        Assert.Equal(1, news());
        map.AddMapSpot(EMapSpot.center_scooter_n);
        Assert.Equal(new[] { EMapSpot.metro_center, EMapSpot.metro_port }, map.GetAllMapData(true, false).Select(d => d.map_spot).OrderBy(s => s));
        Assert.Equal(new[] { EMapSpot.metro_center, EMapSpot.metro_port, EMapSpot.metro_hall }, map.GetAllMapData(false, false).Select(d => d.map_spot).OrderBy(s => s)); // the news asked before take nothing off
        Assert.Equal(2, news());
        Press(InputManager.inputs.Walking.ShowMap); // the map opened by its key takes its news off
        Assert.Equal("GameStateUIWorldMap", State);
        Assert.Equal(0, news());
    }

    [Fact]
    public void PlayerEquipsUnequipsAndOpensTheInventoryByShortcutOnlyOnceUnlocked()
    {
        var player = SpawnerManager.get.Player;
        Assert.Equal(UnityEngine.Object.FindObjectsOfType<WalkPoint>().Single(w => w.defaultAnchor).transform.position, player.transform.position);
        var move = InputManager.inputs.Walking.Move;
        move.Trigger(new Vector2(1f, 0f)); // walking right of the camera: the player turns that way and steps forward
        Seconds(0.5f);
        Assert.True(PlayerManager.get.animator.GetFloat("Forward") > 0.1f);
        Assert.True(player.transform.rotation.eulerAngles.y > 10f);
        Assert.True(Vector3.Distance(UnityEngine.Object.FindObjectsOfType<WalkPoint>().Single(w => w.defaultAnchor).transform.position, player.transform.position) > 0.2f); // walked off
        move.Trigger(Vector2.zero);

        InFrame(() => Press(InputManager.inputs.Walking.ShowInventory));
        Assert.Equal("GameStateIdle", States.currentState.name);
        Onboarded();
        InFrame(() => Press(InputManager.inputs.Walking.ShowInventory));
        Assert.Equal("GameStateUIInventory", States.currentState.name);
        Assert.Equal(InventorySpace.Storage, ((UIInventoryData)((GameStateUIStorage)States.currentState).Data).space);
        Frames(30); // the screen takes input
        Frames(30, () => Press(InputManager.inputs.UI.Cancel));

        Travel(SceneType.Home_Basic);
        Frames(60, () => Press(InputManager.inputs.Walking.ChangeHouseLights)); // at home, the lights' key turns its lights to night, and that is kept
        Assert.Equal((1, 1f), (DataManager.get.db.Variable.GetVariable("home_lights_night"), Shader.GetGlobalFloat("dayToNight"))); // what its shaders read
        Hold("food_pizza"); // bought at the food stand, taken from the bag
        var held = PlayerManager.get.HooksManager.itemEquippedTransform.GetChild(0).GetChild(0).GetComponent<Item>();
        Assert.Equal(PlayerManager.get.EquippedItem.id, held.id);
        var unequip = Get<GameObject>(UIManager.get.uiHUD, "_buttonUnequipItem"); // the HUD's button to put it away, shown while held
        Assert.True(unequip.activeSelf);
        InFrame(() => Press(InputManager.inputs.Walking.Unequip));
        Seconds(0.1f);
        Assert.Null(PlayerManager.get.EquippedItem);
        Assert.False(unequip.activeSelf);
        Assert.False(Get<UIButtonBase>(UIManager.get.uiHUD, "unequipBttn_keyboard").gameObject.activeInHierarchy); // so is the mouse's button for it
        Assert.Equal(0, PlayerManager.get.HooksManager.itemEquippedTransform.GetChild(0).childCount);
        RunUntil(() => !TimeManager.get.IsDayLight(), 100, 10f); // 8pm at home: night falls (its music), the home's light as its key left it
        Assert.Equal((SceneType.Home_Basic, "night", 1f), (GameSceneManager.get.currentScene, SoundManager.currentMusic, Shader.GetGlobalFloat("dayToNight")));
    }

    [Fact]
    public void NotificationsQueueExpireAndShowOnTheHudAndTooltipsFollowThePlayer()
    {
        var notifications = NotificationManager.get;
        var error = new DB.Notification { notification_queue = NotificationQueueType.GameError, text = "_drone_dialogue_unicycle_broken", expiry_date = TimeManager.get.Time.Value + 1f };
        Assert.True(notifications.AddNotification(error));
        Assert.False(notifications.AddNotification(error));
        Seconds(0.1f);
        var errors = UIManager.get.uiHUD.GetComponentInChildren<UICommonErrorMessage>();
        Assert.Equal(LocaleManager.getLiteral(error.text), errors.ErrorMessage); // the HUD shows it and takes it off the queue
        Assert.Empty(notifications.GetNotifications(NotificationQueueType.GameError));
        Assert.DoesNotContain(DataManager.get.db.Notification.Fill(), n => n.id == error.id);

        var old = new DB.Notification { notification_queue = NotificationQueueType.NotificationApp, param1 = "GameStateUIQuests", expiry_date = TimeManager.get.Time.Value + 0.001f };
        notifications.AddNotification(old);
        Assert.Single(DataManager.get.db.Notification.Fill(), n => n.id == old.id);
        Seconds(3f);
        Assert.DoesNotContain(old, notifications.GetNotifications(NotificationQueueType.NotificationApp));
        Assert.DoesNotContain(DataManager.get.db.Notification.Fill(), n => n.id == old.id);

        var player = SpawnerManager.get.Player;
        var icon = UIManager.get.WorldTooltips.GetWorldIcon(player.GetInstanceID(), player.transform.position);
        icon.SetTooltipIcon(player, IconsManager.get.iconSleepTooltip, Color.white);
        player.transform.position = new Vector3(1f, 2f, 3f);
        Seconds(0.1f);
        Assert.Equal(new Vector3(1f, 2f, 3f), icon.Position.PivotWorldPoint);
        Assert.True(icon.gameObject.activeSelf);
        Seconds(3f);
        Assert.False(icon.gameObject.activeSelf);
    }

    // The scene's music plays through the music group, its ambience and the player's steps through the effects group; at nightfall the
    // scene's night music; the main menu's music in its scene, and a new game's home choice has its own.
    [Fact]
    public void SceneMusicPlaysEffectsAndStepsPlayOnceAndVolumesPersist()
    {
        var sound = SoundManager.get;
        Assert.Equal("theme_GameStart", SoundManager.currentMusic);
        Assert.True(sound.IsMusicPlaying());
        Assert.Equal((sound.mixerGroupMusic, sound.mixerGroupMusic), (sound.audioSource1.outputAudioMixerGroup, sound.audioSource2.outputAudioMixerGroup));
        Assert.True(sound.audioSourceAmbient.isPlaying);
        Assert.Equal(sound.mixerGroupFX, sound.audioSourceAmbient.outputAudioMixerGroup);
        RunUntil(() => TimeManager.get.Time.Value >= 12.5f / 24f, 100, 10f); // 8:30pm
        Assert.Equal("night", SoundManager.currentMusic);

        sound.PlaySound("pop_up_item");
        var effect = GameObject.Find("TempAudio").GetComponent<AudioSource>();
        Assert.True(effect.isPlaying);
        Seconds(3f);
        Assert.False(effect);

        var steps = PlayerManager.get.CharacterBase.soundManager;
        InputManager.inputs.Walking.Move.Trigger(new Vector2(0f, 1f)); // he walks: his walk's steps, each through the effects group from its first
        var heard = new System.Collections.Generic.HashSet<AudioSource>();
        RunUntil(() =>
        {
            foreach (var s in steps.GetComponentsInChildren<AudioSource>().Where(s => s.isPlaying && heard.Add(s)))
                Assert.Equal(("AudioSource_step", sound.mixerGroupFX), (s.name[..^1], s.outputAudioMixerGroup));
            return heard.Count >= 3;
        }, 300);
        InputManager.inputs.Walking.Move.Trigger(Vector2.zero); // standing, none
        Seconds(1f);
        Assert.DoesNotContain(steps.GetComponentsInChildren<AudioSource>(), s => s.isPlaying);

        sound.MusicVolume = 0f;
        Assert.False(sound.MusicEnabled);
        Assert.False(sound.IsMusicPlaying());
        sound.SoundVolume = 0.5f;
        sound.SaveState();
        sound.SoundVolume = 1f;
        sound.LoadState();
        Assert.Equal(0.5f, sound.SoundVolume);
        Assert.False(sound.MusicEnabled);
        sound.MusicVolume = 1f; // music on again (off, a song ends at once and the scene's next follows)
        sound.SaveState();

        Frames(30, () => Press(InputManager.inputs.Walking.ShowPause)); // out to the main menu, whose scene has its own music
        Frames(60, () => Get<UIButtonBase>(UIManager.get.currentScreen, "m_buttonExitGame").OnPointerClick(new UnityEngine.EventSystems.PointerEventData(null)));
        Yes(UnityEngine.Object.FindObjectOfType<UIAlertPopup>(), 600);
        Assert.Equal("GameStateUIMainMenu", States.currentState.name);
        Assert.Equal("menu", SoundManager.currentMusic);
        var menu = UnityEngine.Object.FindObjectOfType<UIMainMenu>(); // a new game's home choice: its theme, the landlord's words typed to blips
        if (menu.newUpdateInfoGO.gameObject.activeSelf) Frames(30, () => Press(InputManager.inputs.UI.CancelClick));
        Click(menu.but_settings); // the music turned off in the settings and left unsaved: the menu's music plays on
        Frames(2, () => Get<UnityEngine.UI.Slider>(UIManager.get.currentScreen.GetComponentInChildren<UISettingsSounds>(true), "m_sliderMusic").value = 0f);
        Frames(30, () => Press(InputManager.inputs.UI.Cancel));
        Assert.True(SoundManager.get.IsMusicPlaying());
        menu = Assert.IsType<UIMainMenu>(UIManager.get.currentScreen); // the menu shown anew
        var keyboard = UnityEngine.InputSystem.InputSystem.AddDevice<UnityEngine.InputSystem.Keyboard>(); // on the keyboard, a key offers to skip the intro's film, the mouse's right button skips it
        try
        {
            Click(menu.but_newgame, 1);
            RunUntil(() => UIManager.get.currentScreen is UISelectHome);
            var key = (UnityEngine.InputSystem.Controls.ButtonControl)keyboard.TryGetChildControl("space");
            Frames(1, () => key.SetValue(1f));
            Frames(5, () => key.SetValue(0f));
            Frames(5, () => Press(InputManager.inputs.UI.CancelClick));
            Assert.True(Get<GameObject>(UIManager.get.currentScreen, "showHomePanel").activeSelf); // the film (3 s) skipped
            RunUntil(() => UnityEngine.Object.FindObjectsOfType<AudioSource>().Any(s => s.isPlaying && s.clip?.name == "morse"), 900);
            Assert.Equal(("GameStateUISelectHome", "maintheme"), (State, SoundManager.currentMusic));
            var landlord = Get<UISelectHomePanelDialogue>(UIManager.get.currentScreen, "PanelDialogue"); // answered yes at once: the question opens no more, past the film's 3 s
            RunUntil(() => Get<GameObject>(landlord, "buttonsPanel").activeSelf, 900);
            var errors = 0;
            Application.LogCallback error = (text, stack, type) => errors += type == LogType.Error ? 1 : 0;
            Application.logMessageReceived += error;
            Click(Get<UIButtonBase>(landlord, "m_firstButton"), 240);
            Application.logMessageReceived -= error;
            Assert.Equal((0, true, false), (errors, Get<GameObject>(UIManager.get.currentScreen, "PanelSelectHome").activeSelf, landlord.gameObject.activeSelf));
        }
        finally { UnityEngine.InputSystem.InputSystem.RemoveDevice(keyboard); }
    }

    // Walking diagonally (right and back: the stick's two axes cancel in a sum) is walking: past the idle break's wait no idle break
    // plays while he walks.
    [Fact]
    public void PlayerWalkingDiagonallyGetsNoIdleBreak()
    {
        InputManager.inputs.Walking.Move.Trigger(new Vector2(0.7f, -0.7f));
        bool idleBreak = false;
        for (int n = 0; n < 400; n++)
        {
            Frames(1);
            idleBreak |= PlayerManager.get.animator.GetCurrentAnimatorStateInfo(0).IsName("IdleBreak");
        }
        Assert.False(idleBreak);
        InputManager.inputs.Walking.Move.Trigger(Vector2.zero);
        Assert.Equal(0, Boot.Exceptions);
    }
}
