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
public class JobsWorldTests : BootFixture
{
    public JobsWorldTests() => Assert.Equal(0, Run(90)); // the loading screen hides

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

    [Fact]
    public void WarpingOntoADoorTravelsToTheNextSceneAndSpawnsAtItsNamedAnchor()
    {
        UnityEngine.SceneManagement.SceneManager.sceneLoaded += (scene, mode) =>
        {
            if (scene.name == "Street_CityCenter") new GameObject("CityCenter_Metro").AddComponent<WalkPoint>().transform.position = new Vector3(5f, 0f, 5f);
        };
        var door = new GameObject("Door");
        door.transform.position = new Vector3(0f, 0f, 4f);
        door.AddComponent<BoxCollider>().isTrigger = true;
        JsonUtility.FromJsonOverwrite("{\"_preferredWalkPoint\": {\"val\": \"CityCenter_Metro\", \"scene\": \"Street_CityCenter\"}}", door.AddComponent<InteractiveScene>());
        var step = new GameObject("DoorStep").AddComponent<WalkPoint>();
        step.transform.position = door.transform.position;
        Seconds(0.1f);
        Assert.Equal(SceneType.GameStart, GameSceneManager.get.currentScene);

        InFrame(() => PlayerManager.get.WarpToWalkpoint(step, false));
        Seconds(2f);
        Assert.Equal(SceneType.Street_CityCenter, GameSceneManager.get.currentScene);
        Assert.Equal(SceneType.Street_CityCenter, GameSceneManager.get.sceneConfig.sceneType);
        Assert.Equal(SceneStyle.Outdoor, GameSceneManager.get.sceneConfig.sceneStyle);
        Assert.Equal("GameStateIdle", States.currentState.name);
        Assert.Equal(new Vector3(5f, 0f, 5f), SpawnerManager.get.Player.transform.position);
        Assert.Same(SpawnerManager.get.Player, PlayerManager.get.Player);
        Assert.Equal("", SpawnerManager.get.PreferredAnchor);
        Assert.Equal(CameraType.FollowCam, CameraManager.get.currentCamera);
        Assert.Equal("theme_Street_CityCenter", SoundManager.currentMusic);
    }

    [Fact]
    public void TheTrainMapTakesThePlayerToAnotherStreetAndMarksItsStop()
    {
        InFrame(() => States.ChangeGameState("GameStateUITrainMap"));
        var map = Assert.IsType<UITrainMap>(UIManager.get.currentScreen);
        var port = map.GetComponentsInChildren<UITrainButton>().Single(b => b.Scene == SceneType.Street_CityPort);
        InFrame(port.OnClick);
        Assert.Equal("GameStateChangeScene", States.currentState.name);
        Assert.NotNull(DataManager.get.db.WorldMapData.GetByMap_Spot(EMapSpot.metro_port));
        Seconds(2f);
        Assert.Equal(SceneType.Street_CityPort, GameSceneManager.get.currentScene);
        Assert.Equal("GameStateIdle", States.currentState.name);

        InFrame(() => States.ChangeGameState("GameStateUITrainMap"));
        map = Assert.IsType<UITrainMap>(UIManager.get.currentScreen);
        Seconds(0.1f);
        Assert.Equal(new[] { false, true, true }, map.GetComponentsInChildren<UITrainButton>().OrderBy(b => b.Scene != SceneType.Street_CityPort)
            .Select(b => b.GetComponentInChildren<UIButtonBase>().enabled));
    }

    [Fact]
    public void MapSpotsAreNewsUnlessSeenHereAndNotifyOnceTheMapAppIsInstalled()
    {
        var db = DataManager.get.db;
        var map = DataManager.get.worldMap;
        int news() => NotificationManager.get.GetNotifications(NotificationQueueType.NotificationApp).Count(n => n.param1 == "GameStateUIWorldmap");
        map.AddMapSpot(EMapSpot.metro_center);
        Assert.Equal(0, news()); // no map app yet
        db.Variable.SetVariable("intro_phone_app_map_installed", 1);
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
        move.Trigger(Vector2.zero);
        Item pizza = null;
        DB.Inventory.LoadItemPrefab("food_pizza", i => pizza = i);
        Seconds(0.1f);
        InFrame(() => PlayerManager.get.EquipItem(pizza));
        Assert.Same(pizza, PlayerManager.get.EquippedItem);
        var held = PlayerManager.get.HooksManager.itemEquippedTransform.GetChild(0).GetChild(0).GetComponent<Item>();
        Assert.Equal(pizza.id, held.id);

        InFrame(() => Press(InputManager.inputs.Walking.Unequip));
        Seconds(0.1f);
        Assert.Null(PlayerManager.get.EquippedItem);
        Assert.Equal(0, PlayerManager.get.HooksManager.itemEquippedTransform.GetChild(0).childCount);

        InFrame(() => Press(InputManager.inputs.Walking.ShowInventory));
        Assert.Equal("GameStateIdle", States.currentState.name);
        DataManager.get.db.Variable.SetVariable("intro_shortcuts_inventory_active", 1);
        InFrame(() => Press(InputManager.inputs.Walking.ShowInventory));
        Assert.Equal("GameStateUIInventory", States.currentState.name);
        Assert.Equal(InventorySpace.Storage, ((UIInventoryData)((GameStateUIStorage)States.currentState).Data).space);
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

    [Fact]
    public void SceneMusicPlaysEffectsAndStepsPlayOnceAndVolumesPersist()
    {
        var sound = SoundManager.get;
        Assert.Equal("theme_GameStart", SoundManager.currentMusic);
        Assert.True(sound.IsMusicPlaying());
        Assert.True(sound.audioSourceAmbient.isPlaying);

        sound.PlaySound("pop_up_item");
        var effect = GameObject.Find("TempAudio").GetComponent<AudioSource>();
        Assert.True(effect.isPlaying);
        Seconds(3f);
        Assert.False(effect);

        var steps = PlayerManager.get.CharacterBase.soundManager;
        steps.Step();
        Assert.Single(steps.GetComponentsInChildren<AudioSource>(), s => s.isPlaying && s.name.StartsWith("AudioSource_step"));

        sound.MusicVolume = 0f;
        Assert.False(sound.MusicEnabled);
        Assert.False(sound.IsMusicPlaying());
        sound.SoundVolume = 0.5f;
        sound.SaveState();
        sound.SoundVolume = 1f;
        sound.LoadState();
        Assert.Equal(0.5f, sound.SoundVolume);
        Assert.False(sound.MusicEnabled);
    }
}
