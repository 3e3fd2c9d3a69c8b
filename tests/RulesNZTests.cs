using System.Collections.Generic;
using DB;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem.UI;
using Xunit;
using static Play;

// Rules of top-level game scripts, through the booted game: trend quality changes, recipes, delayed heart scenes, heart-scene
// rewards, view milestones of videos and the mouse pointer of the UI.
public class RulesNZTests : BootFixture
{
    void BootGame() => Assert.NotEqual(1, Run(2));

    // A quality change "from tomorrow" starts at the next day; one "from now" at the start of today.
    [Fact]
    public void TrendQualityStartsTodayOrTomorrow()
    {
        BootGame();
        TrendData trend = Db.TrendData.GetByTrend(TrendName.Cats);
        float today = Mathf.Floor(TimeManager.get.Time.Value);
        new TrendQuality { trend = TrendName.Cats, qualityLevel = 5, startTime = TrendQuality.StartQualityChange.Tomorrow, duration = 1 }.ApplyQuality();
        Assert.Equal(today + 1, trend.GetVariation().forced_start_day);
        Assert.Equal(today + 2, trend.GetVariation().forced_last_day);
        new TrendQuality { trend = TrendName.Cats, qualityLevel = 5, startTime = TrendQuality.StartQualityChange.Now, duration = 1 }.ApplyQuality();
        Assert.Equal(today, trend.GetVariation().forced_start_day);
        Assert.Equal(5, trend.GetPopularity(false));
    }

    static CookingItem Food(params TrendName[] trends)
    {
        var go = new GameObject("food");
        new GameObject("Cosmetic").transform.SetParent(go.transform);
        go.AddComponent<Item>().Trends = new List<TrendName>(trends);
        return go.AddComponent<CookingItem>();
    }

    // Each ingredient scores the best item for it (1 for its ideal trend, 0.5 for its valid one) and takes that item; an item with
    // none of its trends is never taken for it.
    [Fact]
    public void RecipeIngredientTakesItsBestItem()
    {
        var ingredient = new Ingredient();
        Set(ingredient, "idealTrend", TrendName.Cats);
        Set(ingredient, "validTrend", TrendName.GalaxyDisco);
        var recipe = new Recipe { ingredients = new[] { ingredient } };

        CookingItem valid = Food(TrendName.GalaxyDisco), other = Food(TrendName.Home, TrendName.ArmoredNucleus);
        var items = new List<CookingItem> { valid, other };
        Assert.Equal(0.5f, recipe.EvaluateIngredients(items));
        Assert.Equal(new[] { other }, items);

        CookingItem both = Food(TrendName.Cats, TrendName.GalaxyDisco);
        Assert.Equal(1f, recipe.EvaluateIngredients(new List<CookingItem> { both }));
        Assert.Equal(0f, recipe.EvaluateIngredients(new List<CookingItem> { Food(TrendName.Home) }));
    }

    // A heart scene held back to the next day comes on that night once: later nights neither bring its level back nor announce it
    // again. Two held back for different characters each announce their own character and levels.
    [Fact]
    public void DelayedHeartSceneComesOnOnce()
    {
        BootGame();
        SocialRelationsManager relations = DataManager.get.relations;
        var reached = ScriptableObject.CreateInstance<SocialRelationEvent>();
        reached.name = "RulesNZHeartSceneReached";
        var counter = new Listener();
        reached.AddListener(counter);
        Set(relations, "eventHeartSceneReached", reached);
        Youtuber adam = Db.Youtuber.GetByID(YoutuberID.Adam), ziggy = Db.Youtuber.GetByID(YoutuberID.Ziggy);
        SocialRelationLevel adamBefore = adam.relation_level, ziggyBefore = ziggy.relation_level;

        relations.DelayHeartSceneActiation(YoutuberID.Adam, SocialRelationLevel.Buddy);
        relations.DelayHeartSceneActiation(YoutuberID.Ziggy, SocialRelationLevel.BestFriend);
        relations.ActivateDelayedHeartScenes();
        Assert.Equal(SocialRelationLevel.Buddy, adam.relation_level);
        Assert.Equal(SocialRelationLevel.BestFriend, ziggy.relation_level);
        Assert.Equal(2, counter.Heard.Count);
        var heard = counter.Heard.ConvertAll(d => d.As<SocialRelationEventData>());
        Assert.Equal((YoutuberID.Adam, adamBefore, SocialRelationLevel.Buddy), (heard[0].youtuber, heard[0].previousRelation, heard[0].newRelation));
        Assert.Equal((YoutuberID.Ziggy, ziggyBefore, SocialRelationLevel.BestFriend), (heard[1].youtuber, heard[1].previousRelation, heard[1].newRelation));

        adam.ModifyRelationLevel(SocialRelationLevel.Friend);
        relations.ActivateDelayedHeartScenes();
        Assert.Equal(SocialRelationLevel.Friend, adam.relation_level);
        Assert.Equal(2, counter.Heard.Count);
    }

    // A story NPC's computer part sent home as a heart-scene reward wears out like a bought one.
    [Fact]
    public void HeartSceneRewardPartGetsItsObsolescence()
    {
        BootGame();
        var reward = new StoryNPCHeartScenes.StoryNPCHeartSceneData
        {
            level = SocialRelationLevel.Married, sceneType = HeartSceneType.ItemReward,
            rewardItem = new ItemID("hw_cpu_basic"), rewardItem_Masc = new ItemID("hw_cpu_basic")
        };
        reward.SceneReached(YoutuberID.Adam);
        Frames(2);
        Inventory sent = Db.Inventory.GetData(i => i.space == InventorySpace.Ordered && i.id_item == "hw_cpu_basic");
        Assert.NotNull(sent);
        Assert.True(sent.obsolescence_date >= sent.purchase_date + 20, $"obsolescence {sent.obsolescence_date}, bought {sent.purchase_date}");
    }

    // A video's views are announced at each milestone they pass: 1000, then 10000; the notice reads its count.
    [Fact]
    public void VideoAnnouncesTheViewMilestonesItPasses()
    {
        BootGame();
        float now = TimeManager.get.Time.Value;
        var video = new Video { id_channel = DataManager.get.utubeChannel.id, title = "milestones", state = VideoPublishState.Published,
            publish_time = now, endvideo_time = now + 2, views_organic = 20000, curve = -1 };
        Db.Video.Save(video, true);
        VideosQueueManager queue = DataManager.get.videosQueue;
        queue.videosInProgress.Add(video);
        List<Notification> progress = NotificationManager.get.GetNotifications(NotificationQueueType.VideoProgress);
        progress.Clear();

        queue.UpdateVideos(now + 0.11f);
        Assert.InRange(video.views, 1000, 1200);
        Assert.Equal(new[] { "1000" }, progress.ConvertAll(n => n.param2));
        Assert.Equal("1000 viewers", LocaleManager.getLiteral(progress[0].text, progress[0].param1, progress[0].param2)); // as the HUD reads it
        queue.UpdateVideos(now + 1.01f);
        Assert.InRange(video.views, 10000, 10200);
        Assert.Equal(new[] { "1000", "10000" }, progress.ConvertAll(n => n.param2));
    }

    // Back on mouse and keyboard while walking, the UI's pointer follows the walking map, as when the map changes.
    [Fact]
    public void MouseWhileWalkingPointsWithTheWalkingMap()
    {
        BootGame();
        var module = (InputSystemUIInputModule)EventSystem.current.currentInputModule; // the start's EventSystem
        UIManager.get.DisableMouse();
        Assert.True(InputManager.get.ControllerActive);
        Assert.DoesNotContain("UI", InputManager.get.ActiveMap.name);

        UIManager.get.EnableMouse();
        Assert.False(InputManager.get.ControllerActive);
        Assert.Same(InputManager.inputs.Walking.Point, module.point.action);
    }
}
