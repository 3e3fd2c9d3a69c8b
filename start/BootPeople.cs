// The people of a new game as the project's prefabs and assets hold them: story NPCs, random passers-by, the city talents' handle,
// the relations config, the kiss state and their dialogues.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using MelroTia.Dialogues;
using MelroTia.Paths;
using UnityEngine;
using UnityEngine.AI;

public static partial class BootAssets
{
    // The random passers-by's look, and the kiss state's animations.
    static void People()
    {
        EngineHost.RegisterResource("RandomNPCCosmetics", RandomNPCCosmetic());
        var kiss = Resources.Load<GameStateKiss>("GameStates/GameStateKiss");
        Set(kiss, "_lookAtWeightCurve", new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.5f, 1f), new Keyframe(1f, 0f)));
        foreach (var (field, anim) in new[] { ("_animPlayerPositiveKiss", "KissPositive"), ("_animPlayerNegativeKiss", "KissNegative"), ("_animYoutuberPositiveKiss", "KissedPositive"), ("_animYoutuberNegativeKiss", "KissedNegative") })
            Set(kiss, field, anim);
    }

    // NPCManager's prefab slots: the story NPCs, the random passers-by's base and their dialogue.
    static void NPCs(NPCManager m)
    {
        m.storyNPCs = StoryNPCs();
        var random = EngineHost.CreatePrefab("RandomNPC");
        random.AddComponent<CharacterBase>();
        random.AddComponent<ThirdPersonCharacter>();
        random.AddComponent<NavMeshAgent>();
        random.AddComponent<AICharacterControl>();
        random.AddComponent<PlayerVisibility>();
        Set(m.randomNPC, "RandomNPCBase", random.AddComponent<RandomCharacterController>());
        m.randomNPC.DefaultDialogue = Dialogue("RandomNPC");
        Set(m.talentNPC, "_settings", Asset<MelroTia.TalentSettings>("TalentSettings"));
    }

    // A random passer-by's look (addressable under the key the random NPCs load): its definition on the model.
    static GameObject RandomNPCCosmetic()
    {
        var model = EngineHost.CreatePrefab("RandomNPCCosmetics");
        model.AddComponent<RandomNPCDefinition>().eSex = ESex.Female;
        model.AddComponent<Animator>();
        model.AddComponent<IkControl>();
        Hooks(model);
        model.AddComponent<CharacterItemsPicker>();
        return model;
    }

    // CysaniaManager's happening handles: the city talents' one, found by its registered name; the city talents' weekly plan,
    // whose spots (scenes and their happenings) are content the repository does not hold.
    static void Happenings(CysaniaManager m)
    {
        var handle = EngineHost.CreatePrefab("HandleCityTalents");
        Set(handle.AddComponent<RegisterObject>(), "_nameToRegister", "HandleCityTalents");
        Set(m, "_prefabHappns", new List<CysaniaHandle> { handle.AddComponent<CysaniaHandle>() });
        var plan = Set(m.cityTalentsManager, "cityTalentsData", Asset<CityTalentsData>("CityTalentsData"));
        Set(plan, "spawnPoints", Array.CreateInstance(typeof(CityTalentsData).GetNestedType("CityTalentsDataSpawnPoint", BindingFlags.NonPublic), 0));
    }

    // NPCManager.storyNPCs: one prefab per story character of the data.
    static List<StoryNPCController> StoryNPCs() => new[] { YoutuberID.Blair, YoutuberID.Gigi, YoutuberID.Ziggy }.Select(StoryNPC).ToList();

    // The character, its walking and its relation parts on the root, the model (animator, customizer, hooks) as its first child.
    static StoryNPCController StoryNPC(YoutuberID id)
    {
        var npc = EngineHost.CreatePrefab(id.ToString());
        npc.AddComponent<CharacterBase>().thirdPersonControllerAnimator = new RuntimeAnimatorController { name = "ThirdPerson" };
        npc.AddComponent<ThirdPersonCharacter>();
        npc.AddComponent<NavMeshAgent>();
        npc.AddComponent<AICharacterControl>();
        npc.AddComponent<WalkManager>();
        var c = npc.AddComponent<StoryNPCController>();
        npc.AddComponent<StoryNPCGift>();
        // Heart-scene rewards: an item on meeting well, a heart scene on becoming friends.
        npc.AddComponent<StoryNPCHeartScenes>().heartScenes = new List<StoryNPCHeartScenes.StoryNPCHeartSceneData>
        {
            new StoryNPCHeartScenes.StoryNPCHeartSceneData { level = SocialRelationLevel.Acquaintance, sceneType = HeartSceneType.ItemReward, rewardItem = new ItemID("food_pizza"), rewardItem_Masc = new ItemID("food_pizza") },
            new StoryNPCHeartScenes.StoryNPCHeartSceneData { level = SocialRelationLevel.Friend, sceneType = HeartSceneType.HeartScene },
        };
        c.youtuberID = id;
        string n = id.ToString();
        (c.dialogueMeet, c.dialogueHater, c.dialogueDelivery) = (Dialogue(n + "Meet"), Dialogue(n + "Hater"), Dialogue(n + "Delivery"));
        (c.dialogueGiftAwesome, c.dialogueGiftLike, c.dialogueGiftNeutral, c.dialogueGiftDislike, c.dialogueGiftDetest) =
            (Dialogue(n + "GiftAwesome"), Dialogue(n + "GiftLike"), Dialogue(n + "GiftNeutral"), Dialogue(n + "GiftDislike"), Dialogue(n + "GiftDetest"));
        var calendar = Asset<StoryNPCPathCalendar>(n + "Calendar");
        calendar.Season = ESeasonOfYear.ALL;
        calendar.DefaultCalendar = new PathCalendar { CalendarId = n + "Default", Dialogue = Dialogue(n + "Talk") };
        Set(c, "_pathCalendars", new List<StoryNPCPathCalendar> { calendar });
        var model = EngineHost.CreatePrefab("Model", npc.transform);
        model.AddComponent<Animator>();
        model.AddComponent<IkControl>();
        model.AddComponent<PlayerCustomizer>();
        Hooks(model);
        model.AddComponent<CharacterItemsPicker>();
        model.AddComponent<PlayerVisibility>(); // on the model, as the character portraits copy it with its animator and hooks
        return c;
    }

    // DataManager.relations: who may be invited home, and the answers to invitations, proposals and gifts.
    static void Relations(SocialRelationsManager r)
    {
        r.minLevelInviteHome = SocialRelationLevel.Lover;
        (r.dialogueInviteHomeAccept, r.dialogueInviteHomeNotMe, r.dialogueInviteHomeNotEnoughRelation, r.dialogueInviteHomeAlreadyLiving) =
            (Dialogue("InviteHomeAccept"), Dialogue("InviteHomeNotMe"), Dialogue("InviteHomeNotEnoughRelation"), Dialogue("InviteHomeAlreadyLiving"));
        (r.dialogueInviteHomeAcceptMarriage, r.dialogueInviteHomeNotMarry, r.dialogueInviteHomeAlreadyLivingWithMe, r.dialogueInviteHomeAlreadyLivingWithMeMarried) =
            (Dialogue("InviteHomeAcceptMarriage"), Dialogue("InviteHomeNotMarry"), Dialogue("InviteHomeAlreadyLivingWithMe"), Dialogue("InviteHomeAlreadyLivingWithMeMarried"));
        (r.dialogueKickOutHome, r.dialogueEventGift, r.dialogueMissionGiftNotForMe) = (Dialogue("KickOutHome"), Dialogue("EventGift"), Dialogue("MissionGiftNotForMe"));
    }

    // A dialogue asset: its entry and one line, keyed by its name.
    static DialogueGraph Dialogue(string name)
    {
        var graph = Asset<DialogueGraph>("Dialogue" + name);
        var entry = graph.AddNode<DialogueEntry>();
        var chat = graph.AddNode<DialogueChatQuestion>();
        chat.Key = new LocaleKey { key = "_dialogue_" + name.ToLowerInvariant() };
        entry.GetOutputPort("_next").Connect(chat.GetInputPort("_previous"));
        return graph;
    }
}
