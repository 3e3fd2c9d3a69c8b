// The people of a new game as the project's prefabs and assets hold them: story NPCs (what the player does with them, where they
// stand, their tastes), talent NPCs and their visits, random passers-by and their spots, happenings, the city talents' handle and
// plan, the relations config, its key items and their store, the talking screen and the shortcuts popup, heart scenes, the cutscene,
// the home's welcome logic, companion's room and package point, the kiss state and their dialogues.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using MelroTia.Dialogues;
using MelroTia.HeartScenes;
using MelroTia.Paths;
using MelroTia.UI;
using DB;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Playables;
using UnityEngine.Timeline;

public static partial class BootAssets
{
    // The random passers-by's look, the talking screen of dialogues (the heart scenes' and cutscenes' too), the cutscene, the drone's
    // theft dialogue, the heart scenes of each scene and the kiss state's animations.
    static void People()
    {
        EngineHost.RegisterResource("RandomNPCCosmetics", RandomNPCCosmetic());
        var talking = Talking();
        Resources.Load<GameStateDialogue>("GameStates/GameStateUIDialogue").LaunchScreen = talking;
        Set(Resources.Load<GameStateHeartScene>("GameStates/GameStateHeartScene"), "LaunchTalkingScreen", talking);
        Cutscene(talking);
        Set(Resources.Load<GameStateIdle>("GameStates/GameStateIdle"), "dialogueTheft", Dialogue("DroneTheft", YoutuberID.Drone)); // the drone's word, the morning after a night's theft
        heartScenes = new Dictionary<SceneType, HeartSceneGraph[]> { [SceneType.Home_Basic] = new[] { BlairFriendScene() } };
        welcome = WelcomeLogic();
        blairVisit = Happening("BlairVisit", new Vector3(2f, 0f, 3f), MelroTia.NPCSpawn.NPCSpawner.NPCType.Story, YoutuberID.Blair, Dialogue("BlairVisit"), At(SceneType.Home_Basic, EDayOfWeek.Wednesday));
        // A package's note (its reading state's screen): who sent it and the message; its accept shortcut closes it.
        var note = Prefab<UIMessage>(nameof(UIMessage));
        note.gameObject.AddComponent<Canvas>();
        note.gameObject.AddComponent<RectTransform>().sizeDelta = new Vector2(1920f, 1080f);
        Shortcuts(note, "shorcuts");
        Resources.Load<GameStateUIGeneric>("GameStates/GameStateReadItem").LaunchScreen = Events(Parts(note));
        var kiss = Resources.Load<GameStateKiss>("GameStates/GameStateKiss");
        Set(kiss, "_lookAtWeightCurve", new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.5f, 1f), new Keyframe(1f, 0f)));
        foreach (var (field, anim) in new[] { ("_animPlayerPositiveKiss", "KissPositive"), ("_animPlayerNegativeKiss", "KissNegative"), ("_animYoutuberPositiveKiss", "KissedPositive"), ("_animYoutuberNegativeKiss", "KissedNegative") })
            Set(kiss, field, anim);
    }

    static Dictionary<SceneType, HeartSceneGraph[]> heartScenes;

    // Blair's heart scene on becoming a friend, at home where the player wakes up: she stands by and talks; the cutscene of their day
    // follows.
    static HeartSceneGraph BlairFriendScene()
    {
        var scene = Asset<HeartSceneGraph>("BlairFriendScene");
        (scene.NPCHeartScene, scene.NPCHeartSceneRelationLevel, scene.exitGameState) = (YoutuberID.Blair, SocialRelationLevel.Friend, nameof(GameStateCutscene));
        var entry = scene.AddNode<HeartSceneNodeEntry>();
        var talk = scene.AddNode<HeartSceneNodeStepDialogue>();
        talk.dialogue = Dialogue("BlairFriend", YoutuberID.Blair);
        var blair = scene.AddNode<HeartSceneNodeCharacterStoryNPC>();
        blair.character = YoutuberID.Blair;
        var spot = scene.AddNode<HeartSceneNodePosition>();
        spot.charPosition = new Vector3(1f, 0f, 2f);
        entry.GetOutputPort("next").Connect(talk.GetInputPort("prev"));
        spot.GetOutputPort("output").Connect(blair.GetInputPort("characterPosition"));
        blair.GetOutputPort("output").Connect(talk.GetInputPort("characters"));
        return scene;
    }

    static VisualLogic welcome;
    static CysaniaConfig blairVisit;
    static DialogueGraph passersByTalk;

    // Passers-by: up to two at the scene's two spots for them, away from where the player arrives, the point where they leave the street,
    // and what they say.
    static void RandomNPCSpots(SceneConfig config)
    {
        (config.startingRandomNPCs, config.maxRandomNPCs) = (2, 2);
        config.dialogueRandomNPC = passersByTalk;
        foreach (var (name, position) in new[] { ("NPCSpot1", new Vector3(-8f, 0f, -10f)), ("NPCSpot2", new Vector3(-12f, 0f, -10f)) })
        {
            var spot = new GameObject(name);
            spot.transform.position = position;
            spot.AddComponent<PositionAnchor>().stayTime = new Vector2(1f, 2f);
            var point = spot.AddComponent<WalkPoint>();
            point.wpName.Set(name);
            (point.isForNPC, point.isFreeForNPC, point.eSeasonOfYear) = (true, true, ESeasonOfYear.ALL);
        }
        var exit = new GameObject("NPCExit").AddComponent<WalkPoint>(); // a passer-by whose stay ends walks to a free spot or here, and leaves
        exit.transform.position = new Vector3(-10f, 0f, -16f);
        exit.wpName.Set(exit.name);
        (exit.isForNPC, exit.isEnterExit, exit.eSeasonOfYear) = (true, true, ESeasonOfYear.ALL);
    }

    // Home's welcome: its logic counts the player's arrivals home (a local variable the save keeps) and shows the note left at home on
    // the first arrival only.
    static VisualLogic WelcomeLogic()
    {
        var logic = Asset<VisualLogic>("HomeWelcome");
        logic._visualLogicID = logic.name;
        logic.defaultLocalVariables.Add("arrivals", 0f);
        logic.Init(); // as the asset loads, with its default variables
        var arrivals = logic.AddNode<LocalVariableNode>();
        arrivals.varName = "arrivals";
        var one = logic.AddNode<IntValueNode>();
        one.value = 1;
        var plus = logic.AddNode<ArithmeticOpNode>();
        var count = logic.AddNode<SetLocalVariableNode>();
        count.varName = "arrivals";
        var first = logic.AddNode<NumericCondition>();
        first.b = 1;
        var (show, hide) = (logic.AddNode<SetActiveObjectAction>(), logic.AddNode<SetActiveObjectAction>());
        (show.gameObjectBindKey, show.active, hide.gameObjectBindKey) = ("note", true, "note");
        logic.AddNode<EntryInitLogicNode>().GetOutputPort("next").Connect(count.GetInputPort("Previous"));
        arrivals.GetOutputPort("value").Connect(plus.GetInputPort("inputAInt"));
        one.GetOutputPort("value").Connect(plus.GetInputPort("inputBInt"));
        plus.GetOutputPort("outputInt").Connect(count.GetInputPort("value"));
        count.GetOutputPort("next").Connect(first.GetInputPort("Previous"));
        arrivals.GetOutputPort("value").Connect(first.GetInputPort("a"));
        first.GetOutputPort("A_Equals_B").Connect(show.GetInputPort("Previous"));
        first.GetOutputPort("A_Greater_Than_B").Connect(hide.GetInputPort("Previous"));
        return logic;
    }

    // The cutscene state: a director playing its timeline (a prop shown for two seconds) and the talking screen of its dialogues.
    static void Cutscene(UITalking talking)
    {
        var prefab = EngineHost.CreatePrefab("Cutscene");
        var director = prefab.AddComponent<PlayableDirector>();
        director.playOnAwake = false;
        var timeline = Asset<TimelineAsset>("Cutscene");
        var clip = timeline.CreateTrack<ControlTrack>("Props").CreateClip<ControlPlayableAsset>();
        clip.duration = 2d;
        ((ControlPlayableAsset)clip.asset).sourceGameObject.exposedName = "Prop";
        director.SetReferenceValue("Prop", EngineHost.CreatePrefab("Prop", prefab.transform));
        director.playableAsset = timeline;
        prefab.AddComponent<PlayableDirectorController>().playableDirector = director;
        var cutscene = Resources.Load<GameStateCutscene>("GameStates/GameStateCutscene");
        Set(cutscene, "cutscenePrefab", prefab.GetComponent<PlayableDirectorController>());
        Set(cutscene, "LaunchTalkingScreen", talking);
    }

    // The talking screen: the speaker's name and icon, the message, the answers' anchor and the answer box it copies there (a button
    // whose click answers), all blank, in its content, which shows once a dialogue starts (a cutscene shows the screen before it talks).
    static UITalking Talking()
    {
        var talking = Screen<UITalking>();
        foreach (var part in new[] { "m_name", "m_icon", "m_message", "m_nextTextImage", "m_anchorAnswers" })
            Get<Component>(talking, part).transform.SetParent(Get<GameObject>(talking, "content").transform);
        var answer = Events(Get<UITalkingButton>(talking, "m_answerBox"));
        UnityEngine.Object.DestroyImmediate(Get<UIButtonBase>(answer, "button").gameObject, true);
        var button = Set(answer, "button", answer.gameObject.AddComponent<UIButtonBase>()); // the box is its button, which the screen selects for a pad
        Set(button, "_waitForAnimation", false); // an answer is given at once, its box hidden
        ((RectTransform)answer.transform).sizeDelta = new Vector2(800f, 100f);
        Get<Transform>(talking, "m_anchorAnswers").gameObject.AddComponent<UnityEngine.UI.VerticalLayoutGroup>(); // the answers in a column, as the stick moves
        UnityEditor.Events.UnityEventTools.AddPersistentListener(button.onClick, answer.OnClick_keyboard);
        return talking;
    }

    // A relation's hearts (where the phone's contacts and the shortcuts by a story NPC show it): a background and a heart for each level
    // from buddy to married.
    static UICommonRelationship Hearts(UICommonRelationship relation)
    {
        foreach (var field in new[] { "m_relationshipHeartsBG", "m_relationshipHearts" })
            Set(relation, field, Enumerable.Range(0, 7).Select(i => Child<UnityEngine.UI.Image>(relation, field + i).gameObject).ToArray());
        return relation;
    }

    // NPCManager's prefab slots: the story NPCs, the random passers-by's base and their dialogue, the talent NPCs and their visits.
    static void NPCs(NPCManager m)
    {
        m.storyNPCs = StoryNPCs();
        var random = EngineHost.CreatePrefab("RandomNPC");
        random.AddComponent<CharacterBase>();
        random.AddComponent<ThirdPersonCharacter>();
        random.GetComponent<NavMeshAgent>().stoppingDistance = 0.2f; // the agent its walking brings stops near enough to a spot, which steps of a walk never land on
        random.AddComponent<AICharacterControl>();
        random.AddComponent<PlayerVisibility>();
        var passerBy = Set(m.randomNPC, "RandomNPCBase", random.AddComponent<RandomCharacterController>());
        Approach(random, null, passerBy.OnInteractionEnter, passerBy.OnInteractionExit, passerBy.OnInteractionTalk);
        m.randomNPC.DefaultDialogue = passersByTalk = Dialogue("RandomNPC");
        Set(m.talentNPC, "_prefabs", new List<TalentNPCController> { TalentNPC(YoutuberID.Crainer) });
        Talents(Set(m.talentNPC, "_settings", Asset<MelroTia.TalentSettings>("TalentSettings")));
    }

    // A talent NPC's prefab: the character, its walking and what the player does with it (talk, give) on the root, the model as its first
    // child.
    static TalentNPCController TalentNPC(YoutuberID id)
    {
        var npc = EngineHost.CreatePrefab(id.ToString());
        npc.AddComponent<CharacterBase>().thirdPersonControllerAnimator = new RuntimeAnimatorController { name = "ThirdPerson" };
        npc.AddComponent<ThirdPersonCharacter>();
        npc.AddComponent<NavMeshAgent>();
        npc.AddComponent<AICharacterControl>();
        var talent = npc.AddComponent<TalentNPCController>();
        Set(talent, "_talentId", id);
        (talent.DialogueGiftNeutral, talent.DialogueHater) = (Dialogue(id + "GiftNeutral", id), Dialogue(id + "Hater", id));
        Approach(npc, typeof(MelroTia.TalentNPCInteractor), talent.OnInteractionEnter, talent.OnInteractionExit, talent.OnInteractionTalk, talent.OnInteractionGift);
        var model = EngineHost.CreatePrefab("Model", npc.transform);
        model.AddComponent<Animator>();
        model.AddComponent<IkControl>();
        Hooks(model);
        model.AddComponent<CharacterItemsPicker>();
        model.AddComponent<PlayerVisibility>();
        return talent;
    }

    // The talents' visits: one talent (Crainer) in the sequence, whose first visit comes on Thursdays while its intro mission is not
    // done: its launcher (a happening) brings it to where the player wakes up and its logic starts the mission, which his dialogue there
    // completes.
    static void Talents(MelroTia.TalentSettings settings)
    {
        var intro = Mission<TalentMissionLogic>("TalentCrainerIntro", MissionType.Friendship); // listed, with its texts, on the quests screen's friendship tab
        intro.youtuberGiver = YoutuberID.Crainer;
        var meet = Dialogue(intro.name, YoutuberID.Crainer);
        var complete = meet.AddNode<DialogueActionCompleteMission>();
        Set(complete, "mission", intro);
        meet.nodes.OfType<DialogueChatQuestion>().First().GetOutputPort("_next").Connect(complete.GetInputPort("_previous"));
        var launcher = Happening("TalentLauncher_C1", new Vector3(-2f, 0f, 3f), MelroTia.NPCSpawn.NPCSpawner.NPCType.Talent, YoutuberID.Crainer, meet);
        launcher.logic = Asset<VisualLogic>("TalentCrainerArrives");
        launcher.logic._visualLogicID = launcher.logic.name;
        var start = launcher.logic.AddNode<CreateMissionAction>();
        start.mission = intro;
        launcher.logic.AddNode<EntryInitLogicNode>().GetOutputPort("next").Connect(start.GetInputPort("Previous"));
        settings.Sequences = new[] { new MelroTia.TalentSettings.SequenceData { Sequence = new[] { ETalent.Crainer } } };
        settings.Calendars = new[] { new MelroTia.TalentSettings.TalentMissionCalendar { AvailableFrame = new TimeFrame { _specifiedDay = true, _days = new[] { EDayOfWeek.Thursday } } } };
        settings.TalentsData = new[] { new MelroTia.TalentSettings.TalentData { Id = ETalent.Crainer, Launcher = launcher, Missions = new TalentMissionLogic[] { intro } } };
        EngineHost.RegisterResource(settings.name, settings); // the same asset, where the cheats console's talents list loads it
    }

    // A happening's prefab: where it happens (its filters), and the spot of the NPC it brings there with the dialogue it is given.
    static CysaniaConfig Happening(string name, Vector3 spot, MelroTia.NPCSpawn.NPCSpawner.NPCType type, YoutuberID npc, DialogueGraph dialogue = null, params CustomFilter.CustomCondition[] filters)
    {
        var happening = EngineHost.CreatePrefab(name).AddComponent<CysaniaConfig>();
        Set(happening, "_filters", new CustomFilter { Filters = filters });
        var spawner = EngineHost.CreatePrefab("Spot", happening.transform).AddComponent<MelroTia.NPCSpawn.NPCSpawner>();
        spawner.transform.position = spot;
        (spawner.Type, spawner.TalentId) = (type, npc);
        if (dialogue != null) spawner.gameObject.AddComponent<MelroTia.NPCSpawn.SFDialogue>().Dialogue = dialogue;
        return happening;
    }

    static CustomFilter.CustomCondition[] At(SceneType scene, params EDayOfWeek[] days) => days.Length == 0 ? new CustomFilter.CustomCondition[] { new CustomFilter.CustomConditionScene { Scene = scene } }
        : new CustomFilter.CustomCondition[] { new CustomFilter.CustomConditionScene { Scene = scene }, new CustomFilter.CustomConditionTimeFrame { Time = new TimeFrame { _specifiedDay = true, _days = days } } };

    // A random passer-by's look (addressable under the key the random NPCs load): its definition on the model, and the handler that
    // passes its animator's root motion to the character, which walks by it.
    static GameObject RandomNPCCosmetic()
    {
        var model = EngineHost.CreatePrefab("RandomNPCCosmetics");
        model.AddComponent<RandomNPCDefinition>().eSex = ESex.Female;
        model.AddComponent<AnimatorCallbackHandler>();
        model.AddComponent<Animator>();
        model.AddComponent<IkControl>();
        Hooks(model);
        model.AddComponent<CharacterItemsPicker>();
        return model;
    }

    // CysaniaManager's happening handles: the city talents' one, found by its registered name; the city talents' weekly plan, whose one
    // spot is in the city centre (a happening whose city talent part brings the talent booked there, with what he says, named as the one
    // talent held).
    static void Happenings(CysaniaManager m)
    {
        var handle = EngineHost.CreatePrefab("HandleCityTalents");
        Set(handle.AddComponent<RegisterObject>(), "_nameToRegister", "HandleCityTalents");
        Set(m, "_prefabHappns", new List<CysaniaHandle> { handle.AddComponent<CysaniaHandle>() });
        var plan = Set(m.cityTalentsManager, "cityTalentsData", Asset<CityTalentsData>("CityTalentsData"));
        var spots = Array.CreateInstance(typeof(CityTalentsData).GetNestedType("CityTalentsDataSpawnPoint", BindingFlags.NonPublic), 1);
        var spot = Activator.CreateInstance(spots.GetType().GetElementType());
        Set(spot, "scene", SceneType.Street_CityCenter);
        var center = Happening("CityTalentCenter", new Vector3(4f, 0f, -4f), MelroTia.NPCSpawn.NPCSpawner.NPCType.Talent, YoutuberID.None, Dialogue("CityTalent", YoutuberID.Crainer), At(SceneType.Street_CityCenter));
        var spawner = center.GetComponentInChildren<MelroTia.NPCSpawn.NPCSpawner>();
        spawner.enabled = false; // until the city talent's part gives it the talent booked in the scene
        Set(center.gameObject.AddComponent<CityTalentCysania>(), "talentSpawner", spawner);
        Set(spot, "cysaniaConfigs", new List<CysaniaConfig> { center });
        spots.SetValue(spot, 0);
        Set(plan, "spawnPoints", spots);
    }

    // NPCManager.storyNPCs: one prefab per story character of the data (Xavier, the landlord, is the one the home choice portrays).
    static List<StoryNPCController> StoryNPCs() => new[] { YoutuberID.Blair, YoutuberID.Gigi, YoutuberID.Ziggy, YoutuberID.Xavier }.Select(StoryNPC).ToList();

    // The character, its walking and its relation parts on the root, the model (animator, customizer, hooks) as its first child.
    static StoryNPCController StoryNPC(YoutuberID id)
    {
        var npc = EngineHost.CreatePrefab(id.ToString());
        npc.AddComponent<CharacterBase>().thirdPersonControllerAnimator = new RuntimeAnimatorController { name = "ThirdPerson" };
        npc.AddComponent<ThirdPersonCharacter>();
        npc.AddComponent<NavMeshAgent>();
        npc.AddComponent<AICharacterControl>();
        npc.AddComponent<WalkManager>();
        var controller = npc.AddComponent<StoryNPCController>();
        npc.AddComponent<StoryNPCGift>();
        // Heart-scene rewards: an item on meeting well, a heart scene on becoming friends.
        npc.AddComponent<StoryNPCHeartScenes>().heartScenes = new List<StoryNPCHeartScenes.StoryNPCHeartSceneData>
        {
            new StoryNPCHeartScenes.StoryNPCHeartSceneData { level = SocialRelationLevel.Acquaintance, sceneType = HeartSceneType.ItemReward, rewardItem = new ItemID("food_pizza"), rewardItem_Masc = new ItemID("food_pizza") },
            new StoryNPCHeartScenes.StoryNPCHeartSceneData { level = SocialRelationLevel.Friend, sceneType = HeartSceneType.HeartScene },
        };
        controller.youtuberID = id;
        string name = id.ToString();
        (controller.dialogueMeet, controller.dialogueHater, controller.dialogueDelivery) = (id == YoutuberID.Blair ? CoffeeDialogue(name + "Meet") : Dialogue(name + "Meet"), Dialogue(name + "Hater"), Dialogue(name + "Delivery"));
        (controller.dialogueGiftAwesome, controller.dialogueGiftLike, controller.dialogueGiftNeutral, controller.dialogueGiftDislike, controller.dialogueGiftDetest) =
            (Dialogue(name + "GiftAwesome"), Dialogue(name + "GiftLike"), Dialogue(name + "GiftNeutral"), Dialogue(name + "GiftDislike"), Dialogue(name + "GiftDetest"));
        var calendar = Asset<StoryNPCPathCalendar>(name + "Calendar");
        calendar.Season = ESeasonOfYear.ALL;
        calendar.DefaultCalendar = new PathCalendar { CalendarId = name + "Default", Dialogue = Dialogue(name + "Talk"), WalkPoint = spots.TryGetValue(id, out var spot) ? Point(name + "_Spot", spot.scene) : null };
        var home = Asset<StoryNPCPathCalendar>(name + "CalendarHome"); // living with the player: at home, before the other
        (home.Season, home.IsLivingWithPlayer, home.Priority) = (ESeasonOfYear.ALL, TripleBool.True, 1);
        home.DefaultCalendar = new PathCalendar { CalendarId = name + "Home", Dialogue = calendar.DefaultCalendar.Dialogue, WalkPoint = Point("Companion_Spot", SceneType.Home_Basic) };
        Set(controller, "_pathCalendars", new List<StoryNPCPathCalendar> { calendar, home });
        Interactions(controller);
        var model = EngineHost.CreatePrefab("Model", npc.transform);
        model.AddComponent<Animator>();
        model.AddComponent<IkControl>();
        model.AddComponent<PlayerCustomizer>();
        Hooks(model);
        model.AddComponent<CharacterItemsPicker>();
        model.AddComponent<PlayerVisibility>(); // on the model, as the character portraits copy it with its animator and hooks
        return controller;
    }

    // Where story NPCs spend their days (their calendars' walk point): in the streets, away from where the player arrives.
    static readonly Dictionary<YoutuberID, (SceneType scene, Vector3 position)> spots = new Dictionary<YoutuberID, (SceneType, Vector3)>
    {
        [YoutuberID.Blair] = (SceneType.Street_CityCenter, new Vector3(8f, 0f, 8f)),
        [YoutuberID.Gigi] = (SceneType.Street_CityCenter, new Vector3(-4f, 0f, -8f)),
        [YoutuberID.Ziggy] = (SceneType.Street_CityPort, new Vector3(8f, 0f, 8f)),
        [YoutuberID.Xavier] = (SceneType.Street_CityHall, new Vector3(-8f, 0f, 8f)),
    };

    static WalkPointName Point(string name, SceneType scene)
    {
        var point = new WalkPointName();
        point.Set(name);
        Set(point, "scene", scene);
        return point;
    }

    // The people of a scene: the story NPCs' walk points, its heart scenes; in the streets, passers-by; in the city hall's, the key items'
    // store; at home, Blair's visit on Wednesdays and a new game's first night (happenings), the welcome note and its logic, the companion's
    // room and the package point.
    static void PeoplePlaces(SceneConfig config)
    {
        if (heartScenes.TryGetValue(config.sceneType, out var scenes)) config.heartScenes.AddRange(scenes);
        if (streets.Any(s => s.street == config.sceneType)) RandomNPCSpots(config);
        if (config.sceneType == SceneType.Street_CityHall) Store("StoreKeys", keysStore, new Vector3(10f, 0f, -8f), 4);
        if (config.sceneType == SceneType.Home_Basic)
        {
            config.cysaniaConfigs.AddRange(new[] { blairVisit, firstNight });
            CompanionRoom();
            PackagePoint();
            var home = new GameObject("Welcome");
            var note = new GameObject("Note");
            note.transform.SetParent(home.transform);
            note.SetActive(false);
            var listener = home.AddComponent<VisualLogicListener>();
            listener.gameObjectsBinding.Add("note", note);
            listener.logic = welcome;
        }
        foreach (var (id, spot) in spots)
            if (spot.scene == config.sceneType)
            {
                var point = new GameObject(id + "_Spot").AddComponent<WalkPoint>();
                point.wpName = Point(point.name, spot.scene);
                point.transform.position = spot.position;
            }
    }

    // What the player does with a story NPC once near it: talk with empty hands, give what the hands hold, kiss from friends on.
    // Its taste: a gift for each reaction, any other item is neutral.
    static void Interactions(StoryNPCController c)
    {
        var npc = c.gameObject;
        var interactive = Approach(npc, typeof(MelroTia.StoryNPCInteractor), c.OnInteractionEnter, c.OnInteractionExit, c.OnInteractionTalk, c.OnInteractionGift, c.OnInteractionKiss);
        (interactive._actions[2].youtuberID, interactive._actions[2].relationLevel) = (c.youtuberID, SocialRelationLevel.Friend | SocialRelationLevel.GoodFriend
            | SocialRelationLevel.BestFriend | SocialRelationLevel.Lover | SocialRelationLevel.Mate | SocialRelationLevel.Married);
        var gifts = Array.CreateInstance(typeof(StoryNPCGift).GetNestedType("GiftData", BindingFlags.NonPublic), 4);
        foreach (var (i, level, item) in new[] { (0, GiftLevel.Awesome, "spray_red"), (1, GiftLevel.Like, "food_pizza"), (2, GiftLevel.Dislike, "food_cola"), (3, GiftLevel.Detest, "cloth_pants_basic") })
        {
            var gift = Activator.CreateInstance(gifts.GetType().GetElementType());
            Set(gift, "Level", level);
            Set(gift, "ValidItems", new ValidItemsFilter()).AddValidID(new ItemID(item));
            gifts.SetValue(gift, i);
        }
        Set(npc.GetComponent<StoryNPCGift>(), "_gifts", gifts);
    }

    // An NPC the player comes near (a trigger around it): its actions (talk, give what the hands hold, kiss), as many as the calls
    // given, each joined to its call; the NPC turns to the player on entering and walks on after. Its interactor (a passer-by has none)
    // brings the player before it first.
    static InteractiveMultipleContextualCustom Approach(GameObject npc, Type interactor, UnityEngine.Events.UnityAction enter, UnityEngine.Events.UnityAction exit,
        params UnityEngine.Events.UnityAction[] calls)
    {
        npc.tag = "NPC";
        var trigger = npc.AddComponent<BoxCollider>();
        (trigger.isTrigger, trigger.size, trigger.center) = (true, new Vector3(2f, 2f, 2f), new Vector3(0f, 1f, 0f));
        if (interactor != null) npc.AddComponent(interactor);
        var interactive = npc.AddComponent<InteractiveMultipleContextualCustom>();
        JsonUtility.FromJsonOverwrite("""
            {"_actions": [{"ButtonId": {"Map": "Walking", "Action": "Interact"}, "Literal": {"key": "_ui_shortcuts_talk"}},
                          {"ButtonId": {"Map": "Walking", "Action": "InteractionWest"}, "Literal": {"key": "_ui_shortcuts_gift"}, "onlyEmptyHands": false, "requiresItem": true},
                          {"ButtonId": {"Map": "Walking", "Action": "InteractionNorth"}, "Literal": {"key": "_ui_shortcuts_kiss"}, "socialRelationRequired": true}]}
            """, interactive);
        interactive._actions = interactive._actions.Take(calls.Length).ToArray();
        for (int i = 0; i < calls.Length; i++)
            UnityEditor.Events.UnityEventTools.AddPersistentListener(interactive._actions[i].OnExecuteEvent, calls[i]);
        UnityEditor.Events.UnityEventTools.AddPersistentListener(Get<UnityEngine.Events.UnityEvent>(interactive, "OnEnterEvent"), enter);
        UnityEditor.Events.UnityEventTools.AddPersistentListener(Get<UnityEngine.Events.UnityEvent>(interactive, "OnExitEvent"), exit);
        return interactive;
    }

    // The player's animations: on the ground, standing or walking by his forward speed (the walk moves him forward; its turn steps twice, each step's event
    // played by his sound manager), and the gift's hand-over, whose event gives what the hands hold to the one receiving it.
    static AnimationClip[] PlayerClips()
    {
        static AnimationClip Ground(string name, string idle, string walk)
        {
            var tree = new UnityEditor.Animations.BlendTree { name = name, length = 1f, blendParameter = "Forward" };
            tree.AddChild(new AnimationClip { name = idle, length = 1f, isLooping = true }, 0f);
            tree.AddChild(new AnimationClip { name = walk, length = 1f, isLooping = true, averageSpeed = new Vector3(0f, 0f, 1.5f), // forward, a step a half turn
                events = new[] { 0.25f, 0.75f }.Select(t => new UnityEngine.AnimationEvent { functionName = nameof(PlayerSoundManager.Step), time = t }).ToArray() }, 0.5f);
            return tree;
        }
        return new[] { Ground("Grounded", "Idle", "Walk"), Ground("Tired", "IdleTired", "WalkTired"), // exhausted, he stands and walks tired
            new AnimationClip { name = "GiftItem", length = 1f, events = new[] { new UnityEngine.AnimationEvent { functionName = "GiftItem", time = 0.5f } } } };
    }

    static void Gifting(CharacterBase player) =>
        player.AnimGiftItem = new AnimationDefinition { animator = new RuntimeAnimatorController { name = "Player", animationClips = PlayerClips() }, animation = "GiftItem" };

    // DataManager.relations: who may be invited home, the key items a story NPC takes as an invitation home, a proposal, a notice to
    // leave home, a collaborator's badge or a delivered package (item prefabs of their own; invitation, ring and badge sold at their
    // store), and the answers to invitations, proposals and gifts.
    static void Relations(SocialRelationsManager r)
    {
        r.minLevelInviteHome = SocialRelationLevel.Lover;
        (r.key_item_invite_home, r.key_item_marriage, r.key_item_kickout_home, r.key_item_collaborator, r.key_item_delivery_mission) =
            (KeyItem("key_invite_home", 50), KeyItem("key_marriage_ring", 200), KeyItem("key_kickout_home"), KeyItem("key_collaborator_badge", 100), KeyItem("key_delivery_package"));
        KeysStore();
        (r.dialogueInviteHomeAccept, r.dialogueInviteHomeNotMe, r.dialogueInviteHomeNotEnoughRelation, r.dialogueInviteHomeAlreadyLiving) =
            (Dialogue("InviteHomeAccept"), Dialogue("InviteHomeNotMe"), Dialogue("InviteHomeNotEnoughRelation"), Dialogue("InviteHomeAlreadyLiving"));
        (r.dialogueInviteHomeAcceptMarriage, r.dialogueInviteHomeNotMarry, r.dialogueInviteHomeAlreadyLivingWithMe, r.dialogueInviteHomeAlreadyLivingWithMeMarried) =
            (Dialogue("InviteHomeAcceptMarriage"), Dialogue("InviteHomeNotMarry"), Dialogue("InviteHomeAlreadyLivingWithMe"), Dialogue("InviteHomeAlreadyLivingWithMeMarried"));
        (r.dialogueKickOutHome, r.dialogueEventGift, r.dialogueMissionGiftNotForMe) = (KickOutDialogue(), Dialogue("EventGift"), Dialogue("MissionGiftNotForMe"));
    }

    // The companion given the notice to leave home asks if the player means it: yes confirms it (she leaves, a hater), no takes it back.
    static DialogueGraph KickOutDialogue()
    {
        var graph = Dialogue("KickOutHome");
        var ask = graph.nodes.OfType<DialogueChatQuestion>().First();
        foreach (var answer in new[] { "Confirmed", "Discarded" })
        {
            var chat = Chat<DialogueChatAnswer>(graph, "_dialogue_kickouthome_" + answer.ToLowerInvariant());
            var raise = graph.AddNode<DialogueActionRaiseEvent>();
            Set(raise, "_gameEvent", Asset<GenericEvent>(EventName("eventKickoutHome" + answer, typeof(GameEvent))));
            ask.GetOutputPort("_next").Connect(chat.GetInputPort("_previous"));
            chat.GetOutputPort("_next").Connect(raise.GetInputPort("_previous"));
        }
        return graph;
    }

    static ItemID KeyItem(string id, int price = 0) => NewItem(id, InventoryItemType.Key, price).id;

    // The key items' store (its settings; its stands in the city hall's street): the invitation home, the ring, the notice to leave home
    // (free, as in the item data) and the collaborator's badge.
    static StoreSettings keysStore;

    static void KeysStore()
    {
        keysStore = Asset<StoreSettings>("StoreKeys");
        Set(keysStore, "validItemsFilter", Only("key_invite_home", "key_marriage_ring", "key_kickout_home", "key_collaborator_badge"));
    }

    // The companion's room at home: empty, or furnished while someone lives with the player (its initializer shows one), where the
    // companion stays (a walk point).
    static void CompanionRoom()
    {
        var spot = new GameObject("Companion_Spot").AddComponent<WalkPoint>();
        spot.wpName = Point(spot.name, SceneType.Home_Basic);
        spot.transform.position = new Vector3(-5f, 0f, -2f);
        var rooms = new GameObject("CompanionRoom");
        rooms.SetActive(false);
        var init = rooms.AddComponent<CompanionRoomInitializer>();
        foreach (var (field, name) in new[] { ("emptyCompanionRoom", "EmptyRoom"), ("companionRoom", "Room") })
        {
            var room = new GameObject(name);
            room.transform.SetParent(rooms.transform);
            Set(init, field, room);
        }
        rooms.SetActive(true);
    }

    // The point at home where what is sent to the player arrives: the box (its animator) and the item rising from it (its anchor and
    // animator), their sounds, and the interactive that opens it, shown while a package waits.
    static void PackagePoint()
    {
        var point = new GameObject("OpenPackagePoint");
        point.SetActive(false);
        var open = Events(point.AddComponent<OpenPackagePoint>());
        var interactive = Interactive<InteractiveContextualCustom>("Package", new Vector3(4f, 0f, -4f), "_ui_shortcuts_open_package");
        interactive.transform.SetParent(point.transform);
        UnityEditor.Events.UnityEventTools.AddPersistentListener(Get<UnityEngine.Events.UnityEvent>(interactive, "OnExecuteEvent"), open.OpenPackage);
        var box = new GameObject("Box");
        box.transform.SetParent(point.transform);
        box.transform.position = interactive.transform.position;
        var anchor = new GameObject("ItemAnchor");
        anchor.transform.SetParent(box.transform, false);
        var sounds = Sounds(point, "PackageSounds", 0f, Audio("received", 1f), Audio("open", 1f));
        Set(open, "interactive", interactive);
        Set(open, "packagePoint", box);
        Set(open, "soundManager", sounds);
        Set(open, "boxAnimator", box.AddComponent<Animator>());
        Set(open, "itemAnimator", anchor.AddComponent<Animator>());
        Set(open, "itemAnchor", anchor.transform);
        point.SetActive(true);
    }

    // A meeting that asks the player for a coffee: paying it (once, a variable keeps it; with money enough, else she asks again) spends the
    // money and thanks, a coffee paid before is remembered; leaving ends the talk.
    static DialogueGraph CoffeeDialogue(string name)
    {
        var graph = Dialogue(name);
        var key = "_dialogue_" + name.ToLowerInvariant();
        var offer = graph.nodes.OfType<DialogueChatQuestion>().First();
        var (pay, leave) = (Chat<DialogueChatAnswer>(graph, key + "_coffee"), Chat<DialogueChatAnswer>(graph, key + "_bye"));
        var (thanks, already) = (Chat<DialogueChatQuestion>(graph, key + "_thanks"), Chat<DialogueChatQuestion>(graph, key + "_already"));
        var paid = graph.AddNode<DialogueGetGlobalVariable>();
        var remember = graph.AddNode<DialogueActionSetGlobalVariable>();
        (paid.globalVar, remember.globalVar, remember.value) = (new GlobalVars(), new GlobalVars(), 1f);
        paid.globalVar.Set(name + "CoffeePaid");
        remember.globalVar.Set(name + "CoffeePaid");
        var gate = graph.AddNode<DialogueConditionNumeric>();
        gate.b = 1;
        var spend = graph.AddNode<DialogueActionSpendMoney>();
        spend.amount = 5;
        foreach (var answer in new DialogueNode[] { pay, leave }) offer.GetOutputPort("_next").Connect(answer.GetInputPort("_previous"));
        pay.GetOutputPort("_next").Connect(gate.GetInputPort("_previous"));
        paid.GetOutputPort("value").Connect(gate.GetInputPort("a"));
        var afford = graph.AddNode<DialogueConditionMoney>(); // with too little money, refused: she asks again
        Set(afford, "money", spend.amount);
        Set(afford, "enoughMoney", true);
        gate.GetOutputPort("A_Less_Than_B").Connect(afford.GetInputPort("_previous"));
        afford.GetOutputPort("_false").Connect(offer.GetInputPort("_previous"));
        foreach (var paying in new DialogueNode[] { spend, remember, thanks }) afford.GetOutputPort("_true").Connect(paying.GetInputPort("_previous"));
        gate.GetOutputPort("A_Equals_B").Connect(already.GetInputPort("_previous"));
        return graph;
    }

    static T Chat<T>(DialogueGraph graph, string key) where T : DialogueChat
    {
        var chat = graph.AddNode<T>();
        chat.Key = new LocaleKey { key = key };
        return chat;
    }

    // A dialogue asset: its entry and one line, keyed by its name, said by the speaker given (where no caller names one).
    static DialogueGraph Dialogue(string name, YoutuberID speaker = YoutuberID.None)
    {
        var graph = Asset<DialogueGraph>("Dialogue" + name);
        var entry = graph.AddNode<DialogueEntry>();
        var chat = graph.AddNode<DialogueChatQuestion>();
        (chat.Key, chat._sepeakerID) = (new LocaleKey { key = "_dialogue_" + name.ToLowerInvariant() }, speaker);
        entry.GetOutputPort("_next").Connect(chat.GetInputPort("_previous"));
        return graph;
    }
}
