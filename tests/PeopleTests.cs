using System;
using System.Collections.Generic;
using System.Linq;
using MelroTia.UI;
using DB;
using UnityEngine;
using Xunit;
using static Play;

// People and stories: story NPCs and relations, heart scenes and cutscenes, visual logic, random and talent NPCs, happenings.
public class PeopleTests : BootFixture
{
    int bootExceptions;

    // A new game in the first scene, played on; Done checks that nothing threw since.
    void BootGame()
    {
        Assert.NotEqual(1, Run(30));
        bootExceptions = Boot.Exceptions;
    }

    void Done() => Assert.Equal(bootExceptions, Boot.Exceptions);

    static string Dialogue => ((UITalkingData)GameStateManager.get.GetGameState<GameStateDialogue>("GameStateUIDialogue").Data).DialogueGraph?.name;

    // A story NPC's answer to what the player does before her: talking with empty hands, or giving what he holds (saying yes to it).
    static string Answer(StoryNPCController npc, bool gift)
    {
        WalkUpTo(npc);
        Frames(1, () => Press(gift ? InputManager.inputs.Walking.InteractionWest : InputManager.inputs.Walking.Interact));
        RunUntil(() => UIManager.get.currentScreen is UITalking);
        if (gift) Talk(0); // yes, give it
        for (int n = 0; n < 300 && !(UIManager.get.currentScreen is UITalking); n++) Frames(1); // she takes it and answers
        string answer = Dialogue;
        if (answer != null) Talk(answer == "DialogueBlairMeet" ? new[] { 1 } : new int[0]);
        Walk(Vector3.zero);
        return answer;
    }

    // Blair and Gigi spend their days at their calendars' spots in the city centre. Day after day the player talks to both and gives Blair
    // a pizza from the food store there (she likes it, as the phone's contacts then show), Gigi a cola (she does not), and goes to bed at
    // home; known a while, Blair sends the acquaintance's reward home, which waits at the package point the next morning and goes into
    // the bag when opened. A key bought at the city hall's street invites her home, too early.
    [Fact]
    public void PlayerBefriendsStoryNPCsInTheStreetAndPicksUpTheRewardAtHome()
    {
        BootGame();
        Onboarded();
        StoryNPCController blair = NPCManager.get.GetStoryNPCByID(YoutuberID.Blair), gigi = NPCManager.get.GetStoryNPCByID(YoutuberID.Gigi);
        Youtuber youtuber = DataManager.get.db.Youtuber.GetByID(YoutuberID.Blair);
        var pizza = new ItemID("food_pizza");
        for (int day = 0; youtuber.relation_level == SocialRelationLevel.Unknown; day++)
        {
            Assert.True(day < 10);
            Travel(SceneType.Street_CityCenter);
            Assert.Equal((GameObject.Find("Blair_Spot").transform.position, GameObject.Find("Gigi_Spot").transform.position), (blair.transform.position, gigi.transform.position));
            Assert.Equal("DialogueBlairMeet", Answer(blair, false)); // till she knows the player
            if (day == 0) // the heart over her fills with the talk's points (20 of her level's 0 to 99)
                RunUntil(() => UnityEngine.Object.FindObjectsOfType<UIWorldTooltipsHeart>().Any(h => Get<GameObject>(h, "referenceGO") == blair.gameObject
                    && Get<UnityEngine.UI.Image>(h, "filledIcon").fillAmount >= 0.2f), 120);
            Assert.Equal("DialogueGigiMeet", Answer(gigi, false));
            Hold("food_pizza");
            Assert.Equal("DialogueBlairGiftLike", Answer(blair, true));
            Assert.Null(PlayerManager.get.EquippedItem); // handed over
            Hold("food_cola");
            Assert.Equal("DialogueGigiGiftDislike", Answer(gigi, true));
            if (youtuber.relation_level == SocialRelationLevel.Unknown) EndDay();
        }
        Assert.Equal(SocialRelationLevel.Acquaintance, youtuber.relation_level);
        Assert.NotNull(DataManager.get.inventory.GetItemInventory(pizza, InventorySpace.Ordered));
        Frames(30, () => Press(InputManager.inputs.Walking.ShowMobile)); // the phone's contacts: Blair, pointed at, shows the gift she liked
        var friends = App("GameStateUIFriendsList");
        Frames(3, () => friends.GetComponentsInChildren<UIFriendsListBox>().Single(b => b.youtuber.id == YoutuberID.Blair).GetComponent<UIButtonBase>().OnPointerEnter(new UnityEngine.EventSystems.PointerEventData(null)));
        Assert.Equal(1, Get<UIFriendListItemLike[]>(friends.GetComponentInChildren<UIFriendsListLikesPanel>(), "likeGifts").Count(b => !b.IsBoxEmpty()));
        var hearts = friends.GetComponentInChildren<UICommonRelationship>(); // of seven, none yet for an acquaintance
        Assert.Equal((7, 0), (Get<GameObject[]>(hearts, "m_relationshipHeartsBG").Count(h => h.activeSelf), Get<GameObject[]>(hearts, "m_relationshipHearts").Count(h => h.activeSelf)));
        for (int i = 0; i < 2; i++) Frames(30, () => Press(InputManager.inputs.UI.Cancel));

        Hold("key_invite_home");
        Assert.Equal("DialogueInviteHomeNotEnoughRelation", Answer(blair, true));
        EndDay();
        int sent = DataManager.get.inventory.GetItemInventory(pizza, InventorySpace.Ordered).amount;
        Reach("Package");
        Frames(2, () => Press(InputManager.inputs.Walking.Interact));
        Frames(400);
        Assert.NotNull(DataManager.get.inventory.GetItemInventory(pizza, InventorySpace.Bag));
        Assert.Equal(sent - 1, DataManager.get.inventory.GetItemInventory(pizza, InventorySpace.Ordered)?.amount ?? 0);

        // Known, on a day not yet talked to, Blair shows the icon of a talk to have today; talked to, it is gone.
        bool TalkToday() => UnityEngine.Object.FindObjectsOfType<UIWorldTooltipsStoryUnknown>().Any(t => t.isActiveAndEnabled && Get<GameObject>(t, "referenceGO") == blair.gameObject);
        Travel(SceneType.Street_CityCenter);
        Frames(10);
        Assert.True(TalkToday());
        Answer(blair, false);
        Frames(10);
        Assert.False(TalkToday());

        // A talk started a few steps from her turns him slowly as he walks up; taken hold of meanwhile (as a happening takes her, then
        // lets her go), the walk-up stops and his turn speeds are back to what they were.
        var character = PlayerManager.get.ThirdPersonCharacter;
        (float, float, float) TurnSpeeds() => (character.m_MovingTurnSpeed, character.NavMeshAgent.angularSpeed, character.m_StationaryTurnSpeed);
        var turnSpeeds = TurnSpeeds();
        PlayerManager.get.Player.transform.position = blair.transform.position + new Vector3(0f, 0f, -0.95f);
        Frames(3);
        Frames(10, () => Press(InputManager.inputs.Walking.Interact));
        Assert.NotEqual(turnSpeeds, TurnSpeeds());
        blair.LockStoryNPC(1);
        blair.UnlockStoryNPC(1);
        Frames(10);
        Assert.Equal(turnSpeeds, TurnSpeeds());
        Done();
    }

    // A new game's home choice portrays the landlord (Xavier, a story NPC) while he asks and welcomes, without a throw.
    [Fact]
    public void HomeChoicePortraysTheLandlord()
    {
        Assert.NotEqual(1, Run(60));
        Creator.NewGameFromTheMenu();
        var portrait = Get<UICharacterRawImage>(Assert.IsType<UISelectHome>(UIManager.get.currentScreen), "rawImage");
        int exceptions = Boot.Exceptions;
        Creator.ChooseHome(EMapSpot.home_port);
        Assert.NotNull(portrait.GetInstantiatedCharacter(YoutuberID.Xavier));
        Assert.Equal(exceptions, Boot.Exceptions);
    }

    // Who may move in and marry: the configured level, one companion at a time; the move happens at the day's end, and the companion
    // stays at home, in the room furnished for her.
    [Fact]
    public void InvitingHomeMarryingDivorceAndKickingOut()
    {
        BootGame();
        YoutuberDAO db = DataManager.get.db.Youtuber;
        Youtuber blair = db.GetByID(YoutuberID.Blair), gigi = db.GetByID(YoutuberID.Gigi);
        blair.ModifyRelationLevel(SocialRelationLevel.BestFriend);
        Assert.Equal(YoutuberDAO.InviteHomeResponse.NotEnoughRelation, db.InviteHome(YoutuberID.Blair));
        Assert.Equal(YoutuberDAO.InviteHomeResponse.NotMe, db.InviteHome(YoutuberID.you));
        blair.ModifyRelationLevel(SocialRelationLevel.Lover);
        Assert.Equal(YoutuberDAO.InviteHomeResponse.OrderAccepted, db.InviteHome(YoutuberID.Blair));
        Assert.Equal(YoutuberDAO.InviteHomeResponse.AldreadyLivingWithMe, db.InviteHome(YoutuberID.Blair));
        gigi.ModifyRelationLevel(SocialRelationLevel.Mate);
        Assert.Equal(YoutuberDAO.InviteHomeResponse.AlreadyLivingWithSomeone, db.InviteHome(YoutuberID.Gigi));
        Assert.Equal(YoutuberDAO.InviteHomeResponse.AlreadyLivingWithSomeone, db.MarryYoutuber(YoutuberID.Gigi));
        Assert.False(NPCManager.get.GetStoryNPCByID(YoutuberID.Blair).IsLivingWithPlayer());
        DataManager.get.ProcessYoutubersNPC(TimeManager.get.Time);
        Assert.True(NPCManager.get.GetStoryNPCByID(YoutuberID.Blair).IsLivingWithPlayer());
        Travel(SceneType.Home_Basic); // she stays at home, in her room
        Assert.Equal(GameObject.Find("Companion_Spot").transform.position, NPCManager.get.GetStoryNPCByID(YoutuberID.Blair).transform.position);
        Assert.True(GameObject.Find("CompanionRoom").transform.Find("Room").gameObject.activeSelf);

        Assert.Equal(YoutuberDAO.InviteHomeResponse.NotEnoughRelation, db.MarryYoutuber(YoutuberID.Blair));
        blair.ModifyRelationLevel(SocialRelationLevel.Mate);
        Assert.Equal(YoutuberDAO.InviteHomeResponse.OrderAccepted, db.MarryYoutuber(YoutuberID.Blair));
        Assert.Equal((SocialRelationLevel.Married, MaritalStatus.Married), (blair.relation_level, blair.marital_status));
        Assert.Equal(YoutuberDAO.InviteHomeResponse.AldreadyLivingWithMe, db.MarryYoutuber(YoutuberID.Blair));

        // Divorce: back to mates, moved out by the next day.
        db.Divorce();
        Assert.Equal((SocialRelationLevel.Mate, MaritalStatus.Single, false), (blair.relation_level, blair.marital_status, blair.living_with_player));
        DataManager.get.ProcessYoutubersNPC(TimeManager.get.Time);
        Assert.Equal(YoutuberID.None, DataManager.get.saveGame.home_companion);

        // Kicked out once moved in: given the notice to leave home (free at the key store), the companion asks if the player means it; yes,
        // and she becomes a hater and leaves.
        Assert.Equal(YoutuberDAO.InviteHomeResponse.OrderAccepted, db.InviteHome(YoutuberID.Gigi));
        DataManager.get.ProcessYoutubersNPC(TimeManager.get.Time);
        Walk(Vector3.zero);
        Hold("key_kickout_home");
        WalkUpTo(NPCManager.get.GetStoryNPCByID(YoutuberID.Gigi));
        Frames(1, () => Press(InputManager.inputs.Walking.InteractionWest));
        RunUntil(() => UIManager.get.currentScreen is UITalking);
        Talk(0); // yes, give it
        RunUntil(() => UIManager.get.currentScreen is UITalking);
        Assert.Equal("DialogueKickOutHome", Dialogue);
        Talk(0); // yes, leave
        Assert.Equal((SocialRelationLevel.Hater, false), (gigi.relation_level, gigi.living_with_player));
        Done();
    }

    // A story NPC's relation as the developers' console raises it, click by click, to the level: past a level that waits for its heart scene
    // by the console's skip, or up to that wait.
    static void Raise(YoutuberID id, SocialRelationLevel level, bool skip = true)
    {
        Youtuber youtuber = DataManager.get.db.Youtuber.GetByID(id);
        var cheats = Cheats();
        Click(cheats, "TabRelations");
        var box = cheats.GetComponentsInChildren<UICheatsBoxRelation>().First(b => b.textName.text == LocaleManager.getLiteral(youtuber.name));
        for (int n = 0; n < 50 && youtuber.relation_level < level && (skip || youtuber.next_relation_level < level); n++)
            Click(box.GetComponentsInChildren<UnityEngine.UI.Button>().First(b => b.name == (youtuber.next_relation_level == SocialRelationLevel.Unknown ? "IncreaseRelationship" : "SkipMission")));
        Frames(30, () => Press(InputManager.inputs.UI.Cancel));
    }

    // Raised to lover by the developers' console (the friends' heart scene it skipped still plays the next morning), Blair takes the
    // invitation home bought at the city hall's street's key store and moves in at the day's end, into the room furnished for her; raised
    // to mate, she takes the ring bought there too and marries the player, who kisses her at home.
    [Fact]
    public void PlayerInvitesBlairHomeMarriesAndKissesHer()
    {
        BootGame();
        StoryNPCController blair = NPCManager.get.GetStoryNPCByID(YoutuberID.Blair);
        Youtuber youtuber = DataManager.get.db.Youtuber.GetByID(YoutuberID.Blair);
        Raise(YoutuberID.Blair, SocialRelationLevel.Lover);
        Assert.Equal(SocialRelationLevel.Lover, youtuber.relation_level);
        NextDayAtHome();
        RunUntil(() => UIManager.get.currentScreen is UITalking);
        Talk();
        RunUntil(() => State == "GameStateIdle", 300);
        Travel(SceneType.Street_CityCenter);
        Hold("key_invite_home");
        Assert.Equal("DialogueInviteHomeAccept", Answer(blair, true));
        EndDay();
        Assert.True(blair.IsLivingWithPlayer() && blair.IsInscene(SceneType.Home_Basic)); // on a Wednesday, at her visit's spot
        Assert.True(GameObject.Find("CompanionRoom").transform.Find("Room").gameObject.activeSelf);

        Raise(YoutuberID.Blair, SocialRelationLevel.Mate);
        Hold("key_marriage_ring");
        Assert.Equal("DialogueInviteHomeAcceptMarriage", Answer(blair, true));
        Assert.Equal((SocialRelationLevel.Married, MaritalStatus.Married), (youtuber.relation_level, youtuber.marital_status));
        WalkUpTo(blair); // the shortcuts by her show all seven hearts
        Assert.Equal(7, Get<GameObject[]>(UnityEngine.Object.FindObjectOfType<UIShortcutsPopup>().GetComponentInChildren<UICommonRelationship>(), "m_relationshipHearts").Count(h => h.activeSelf));
        Frames(1, () => Press(InputManager.inputs.Walking.InteractionNorth));
        RunUntil(() => State == "GameStateKiss");
        RunUntil(() => State == "GameStateIdle");
        Done();
    }

    // The day ends as the evening comes (the player faints), and the player goes on from the day's summary: the next day starts at home.
    static void NextDayAtHome()
    {
        RunUntil(() => State == "GameStatePlayAnimFaint", 100, 10f); // the day's hours, in frames of 10 seconds
        RunUntil(() => State == "GameStateDayEnds" && UIManager.get.currentScreen is UIDailySummary, 3000, 0.1f);
        for (int n = 0; n < 100 && State == "GameStateDayEnds"; n++) Frames(10, () => Press(InputManager.inputs.UI.Submit), 0.1f);
        RunUntil(() => MelroTia.Manager.SceneManager.get.currentScene == SceneType.Home_Basic && NorsatixController.Instance.IsInitialized, 3000, 0.1f);
    }

    // Becoming Blair's friend waits for its heart scene, which the start holds at home: the player faints at the day's end and wakes up
    // at home, where the scene plays with the world paused (Blair talks on the talking screen) and commits the level; the cutscene of
    // their day plays its timeline, then the player is given back.
    [Fact]
    public void HeartSceneAtHomeCommitsTheWaitingLevelThenTheCutscenePlays()
    {
        BootGame();
        Youtuber youtuber = DataManager.get.db.Youtuber.GetByID(YoutuberID.Blair);
        Raise(YoutuberID.Blair, SocialRelationLevel.Friend, false); // known a while
        Assert.Equal((SocialRelationLevel.Buddy, SocialRelationLevel.Friend), (youtuber.relation_level, youtuber.next_relation_level));

        NextDayAtHome();
        RunUntil(() => State == "GameStateHeartScene");
        Assert.Equal(ETimeScale.X0, TimeManager.get.TimeScale);
        RunUntil(() => UIManager.get.currentScreen is UITalking);
        Assert.Equal(new Vector3(1f, 0f, 2f), NPCManager.get.GetStoryNPCByID(YoutuberID.Blair).transform.position);
        var talking = UIManager.get.currentScreen;
        RunUntil(() => Get<TMPro.TextMeshProUGUI>(talking, "m_message").text != ""); // she speaks, named
        Assert.Equal(LocaleManager.getLiteral(youtuber.name), Get<TMPro.TextMeshProUGUI>(talking, "m_name").text);
        Assert.Contains(LocaleManager.getLiteral("_dialogue_blairfriend"), Talk());
        Assert.Equal("GameStateCutscene", State);
        var box = UIManager.get.currentScreen; // no talking box, nor its arrow to go on, till the cutscene talks
        Assert.False(Get<TMPro.TextMeshProUGUI>(box, "m_message").gameObject.activeInHierarchy || Get<UnityEngine.UI.Image>(box, "m_nextTextImage").gameObject.activeInHierarchy);
        Assert.Equal(SocialRelationLevel.Friend, youtuber.relation_level);
        Assert.NotNull(UnityEngine.Object.FindObjectOfType<PlayableDirectorController>());
        RunUntil(() => State == "GameStateIdle" && PlayerManager.get.playerVisibility.gameObject.activeSelf, 300); // shown again
        Assert.Equal(ETimeScale.X1, TimeManager.get.TimeScale);
        Assert.Null(UnityEngine.Object.FindObjectOfType<PlayableDirectorController>());
        Done();
    }

    // The home's welcome logic runs from its listener each time the player arrives home: it counts the arrivals in a local variable the
    // save keeps, and its condition shows the note on the first arrival only.
    [Fact]
    public void HomeLogicCountsArrivalsAndShowsTheNoteOnTheFirstOnly()
    {
        BootGame();
        GameObject Note()
        {
            NextDayAtHome();
            Frames(2);
            return GameObject.Find("Welcome").transform.Find("Note").gameObject;
        }
        Assert.True(Note().activeSelf);
        Assert.Equal(1, DataManager.get.db.Variable.GetVariable("HomeWelcome_arrivals"));
        Assert.False(Note().activeSelf);
        Assert.Equal(2, DataManager.get.db.Variable.GetVariable("HomeWelcome_arrivals"));
        Done();
    }

    // Passers-by stand at a street's two spots for them; the player walks up to one and talks to it. He walks off and time passes: the
    // first whose stay ends finds the other spot taken, walks to the street's exit and leaves.
    [Fact]
    public void PassersByStandAtTheSpotsOfAStreetAndTalk()
    {
        BootGame();
        Travel(SceneType.Street_CityPort);
        var spots = new[] { "NPCSpot1", "NPCSpot2" }.Select(n => GameObject.Find(n).transform.position).ToArray();
        RunUntil(() => UnityEngine.Object.FindObjectsOfType<RandomCharacterController>().Length == 2);
        Assert.All(UnityEngine.Object.FindObjectsOfType<RandomCharacterController>(), npc => Assert.Contains(npc.transform.position, spots));
        WalkUpTo(UnityEngine.Object.FindObjectsOfType<RandomCharacterController>()[0]);
        Frames(1, () => Press(InputManager.inputs.Walking.Interact));
        RunUntil(() => UIManager.get.currentScreen is UITalking);
        Assert.Equal("DialogueRandomNPC", Dialogue);
        Talk();
        Walk(Vector3.zero);
        var exit = GameObject.Find("NPCExit").transform.position;
        RunUntil(() => UnityEngine.Object.FindObjectsOfType<RandomCharacterController>().Any(npc => Vector3.Distance(npc.transform.position, exit) < 0.5f), 1500, 0.1f);
        RunUntil(() => UnityEngine.Object.FindObjectsOfType<RandomCharacterController>().Length < 2, 100, 0.1f);
        Done();
    }

    // Days at home, from a new game made in the main menu (its first morning a Tuesday): on Wednesday Blair comes by (a happening of the
    // home scene brings her to its spot, with its dialogue); back at her spot in the street after, she shows her icon, as Gigi does; on
    // Thursday she is gone, and the talent's first visit comes (its launcher brings the talent and starts its intro mission); one visit only.
    [Fact]
    public void BlairComesByOnWednesdaysAndTheTalentOnItsFirstThursday()
    {
        Assert.NotEqual(1, Run(60));
        Creator.NewGameAtHome();
        bootExceptions = Boot.Exceptions;
        Assert.Equal(EDayOfWeek.Tuesday, (EDayOfWeek)TimeManager.get.Time.DayOfWeek);
        StoryNPCController blair = NPCManager.get.GetStoryNPCByID(YoutuberID.Blair);
        Vector3 visit = new Vector3(2f, 0f, 3f);
        Assert.NotEqual(visit, blair.transform.position);
        NextDayAtHome();
        Assert.Equal(EDayOfWeek.Wednesday, (EDayOfWeek)TimeManager.get.Time.DayOfWeek);
        RunUntil(() => blair.transform.position.Equals(visit));
        WalkUpTo(blair);
        Frames(1, () => Press(InputManager.inputs.Walking.Interact));
        RunUntil(() => UIManager.get.currentScreen is UITalking);
        Assert.Equal("DialogueBlairVisit", Dialogue);
        Talk();
        Travel(SceneType.Street_CityCenter);
        Frames(10);
        Assert.All(new[] { blair, NPCManager.get.GetStoryNPCByID(YoutuberID.Gigi) },
            npc => Assert.Contains(UnityEngine.Object.FindObjectsOfType<UIWorldTooltipsBase>(), t => t.isActiveAndEnabled && Get<GameObject>(t, "referenceGO") == npc.gameObject));

        NextDayAtHome();
        RunUntil(() => UnityEngine.Object.FindObjectOfType<TalentNPCController>() != null);
        Assert.Equal(new Vector3(-2f, 0f, 3f), NPCManager.get.GetTalentNPCByID(YoutuberID.Crainer).transform.position);
        Assert.True(MissionManager.get.IsActiveMission("TalentCrainerIntro"));
        Assert.False(blair.IsInscene(SceneType.Home_Basic)); // gone
        Assert.False(blair.CharBase.playerVisibility.gameObject.activeSelf);
        Assert.False(NPCManager.get.talentNPC.IsTalentUnlocked(YoutuberID.Crainer));
        Done();
    }

    // City talents: on his first Thursday visit the talent's intro mission starts (the HUD opens it on the quests screen) and he talks
    // to the player, which completes it and unlocks him; he launches no more visits. When a Saturday ends he is booked for a day of the next week, and on that day the city talents' handle holds
    // the happening of his spot in the city, which brings him there.
    [Fact]
    public void UnlockedTalentIsBookedWhenASaturdayEndsAndComesOnItsDay()
    {
        BootGame();
        while ((EDayOfWeek)TimeManager.get.Time.DayOfWeek != EDayOfWeek.Thursday) NextDayAtHome();
        RunUntil(() => NPCManager.get.GetTalentNPCByID(YoutuberID.Crainer) != null);
        Onboarded(); // the HUD's quests, past the intro
        var box = Assert.Single(UIManager.get.uiHUD.GetComponentsInChildren<UIHUDQuestsBox>()); // his intro mission, tracked, opens on the friendship tab
        Click(Get<UIButtonBase>(box, "openMissionBttn_keyboard"));
        var quest = Assert.Single(Assert.IsType<UIQuests>(UIManager.get.currentScreen).GetComponentsInChildren<UIQuestsItem>());
        Assert.Equal((MissionType.Friendship, "_mission_talentcrainerintro_goal"), (MissionManager.get.GetOpenMissionByName("TalentCrainerIntro").missionType, Get<TMPro.TextMeshProUGUI>(quest, "_questTitle").text));
        Frames(30, () => Press(InputManager.inputs.UI.Cancel));
        WalkUpTo(NPCManager.get.GetTalentNPCByID(YoutuberID.Crainer));
        Frames(1, () => Press(InputManager.inputs.Walking.Interact));
        RunUntil(() => UIManager.get.currentScreen is UITalking);
        Assert.Equal("DialogueTalentCrainerIntro", Dialogue);
        Assert.Equal(LocaleManager.getLiteral("_youtuber_crainer"), Get<TMPro.TextMeshProUGUI>(UIManager.get.currentScreen, "m_name").text); // he speaks, named
        Talk();
        Assert.True(NPCManager.get.talentNPC.IsTalentUnlocked(YoutuberID.Crainer));
        do
        {
            NextDayAtHome();
            Frames(10);
            Assert.Null(UnityEngine.Object.FindObjectOfType<TalentNPCController>()); // no visit, on Thursday either
        }
        while ((EDayOfWeek)TimeManager.get.Time.DayOfWeek != EDayOfWeek.Sunday);
        DB.CityTalents booked = Assert.Single(DataManager.get.db.CityTalents.Fill());
        Assert.Equal((YoutuberID.Crainer, SceneType.Street_CityCenter), (booked.talent_id, booked.scene));
        CysaniaHandle handle = ReferencesManager.GetObject("HandleCityTalents").GetComponent<CysaniaHandle>();
        while ((EDayOfWeek)TimeManager.get.Time.DayOfWeek != booked.day) NextDayAtHome(); // a booking for Sunday comes this very morning
        RunUntil(() => handle.Happns.Count > 0);
        Assert.Equal(new[] { "CityTalentCenter" }, handle.Happns.Select(h => h.name));

        // In the city centre he stands at the happening's spot; the player walks up to him, talks, gives him a pizza bought there (he
        // answers as to any gift) and a collaborator's badge bought at the city hall's street (he is never one).
        Travel(SceneType.Street_CityCenter);
        var spot = Get<MelroTia.NPCSpawn.NPCSpawner>(UnityEngine.Object.FindObjectOfType<CityTalentCysania>(), "talentSpawner");
        RunUntil(() => spot.GetNPCSpawnedCharacterBase() != null);
        var talent = spot.GetNPCSpawnedCharacterBase().GetComponent<TalentNPCController>();
        Assert.Equal((YoutuberID.Crainer, spot.transform.position), (talent.Id, talent.transform.position));
        foreach (var (item, answer) in new[] { (null, "DialogueCityTalent"), ("food_pizza", "DialogueCrainerGiftNeutral"), ("key_collaborator_badge", "DialogueNeverBeCollaborator") })
        {
            if (item != null) Hold(item);
            WalkUpTo(talent);
            Frames(1, () => Press(item == null ? InputManager.inputs.Walking.Interact : InputManager.inputs.Walking.InteractionWest));
            RunUntil(() => UIManager.get.currentScreen is UITalking);
            Assert.Equal(answer, Dialogue);
            if (item == null) Assert.Equal(LocaleManager.getLiteral("_youtuber_crainer"), Get<TMPro.TextMeshProUGUI>(UIManager.get.currentScreen, "m_name").text); // his own words, named
            Talk();
            Walk(Vector3.zero);
        }
        Done();
    }
}
