using System.Collections.Generic;
using System.Linq;
using MelroTia;
using UnityEngine;
using Xunit;
using static Play;

// Trends, live streaming, subscriber engagement and social posts, driven in a booted new game.
public class TrendsTests : BootFixture
{
    public TrendsTests() => Assert.NotEqual(1, Run(10));

    [Fact]
    public void RandomNpcTrendOfTheDayIsPostedAndCapturedTrendsAreCounted()
    {
        TrendManager trends = Data.trends;
        Set(trends, "randomNPCFrequency", 1);
        TimeManager.get.Time.Value = 1.3f; // a weekday
        int posts = Data.db.USocialPostDB.Fill().Count;
        trends.ResetDailyTrends();

        TrendName today = Data.saveGame.todayRandomNPCTrend;
        Assert.Contains(today, new[] { TrendName.Cats, TrendName.GalaxyDisco });
        Assert.Contains(Data.saveGame.todayRandomNPCScene, new[] { SceneType.Street_CityCenter, SceneType.Street_CityHall, SceneType.Street_CityPort });
        Assert.InRange(Data.db.TrendData.GetByTrend(today).GetPopularity(false), 1, 5); // its forced quality, before the running variation
        Assert.Equal(posts + 1, Data.db.USocialPostDB.Fill().Count);
        // The newest: the boot may have posted an earlier NPC trend already.
        DB.USocialPostDB post = Data.db.USocialPostDB.Fill().FindAll(p => p.text == "_instalife_randomnpc_trend").MaxBy(p => p.id);
        Assert.Equal(USocialContent.Selfie, post.content_type);
        var rival = Data.db.Channel.GetByOwner(YoutuberID.Random); // passers-by share their id with the rivals: the first rival's channel
        Assert.InRange(post.likes, (int)(rival.followers * 0.2f), (int)(rival.followers * 0.8f)); // estimated as a published post's: a share of the author's followers
        Assert.Equal("{trend:" + today + "}", post.param1);
        Assert.Contains(Data.db.USocialTrend.FillByPost(post.id), t => t.trend == today);

        // Capturing the trend today tells the HUD once: as in fashion, or grey where the running variation took its quality to nothing.
        // A used trend is not captured again.
        var captured = new Listener();
        Get<TrendEvent>(trends, DB.TrendData.GetPopularity(today) > 0 ? "dailyTrendCaptureEvent" : "dailyGrayTrendCaptureEvent").AddListener(captured);
        trends.AddDailyTrend(today, today);
        Assert.Equal(today, Assert.Single(captured.Heard).As<TrendEventData>().trend);
        trends.UsedDailyTrends(new List<TrendName> { today });
        Assert.Empty(trends.DailyTrends);
        Assert.True(trends.HasTrendBeenUsedToday(today));

        // Taking a photo of it ends the NPC's trend of the day.
        trends.AddPhotoUsedTrendToday(today);
        Assert.Equal(TrendName.None, Data.saveGame.todayRandomNPCTrend);

        // A new game investigates each game genre from scratch; videos raise its level by thresholds.
        DB.TrendInvestigation shooter = Data.db.TrendInvestigation.GetByTrend(TrendName.Shooter);
        Assert.Equal(TrendInvestigationLevel.Unkown, shooter.level);
        Assert.Null(Data.db.TrendInvestigation.GetByTrend(TrendName.Cats));
        shooter.AddScore(29);
        Assert.Equal(TrendInvestigationLevel.Newbie, shooter.level);
        shooter.AddScore(1);
        Assert.Equal(TrendInvestigationLevel.Intermediate, shooter.level);
    }

    // A discovered trend's point shows by the player only once the social app is installed (past the intro), once a day for a trend.
    [Fact]
    public void TrendPointWaitsForTheSocialApp()
    {
        Data.trends.ShowTrendActivePoint(TrendName.Cats);
        Assert.Empty(Object.FindObjectsOfType<TrendActivePoint>());
        Onboarded();
        Data.trends.ShowTrendActivePoint(TrendName.Cats);
        Data.trends.ShowTrendActivePoint(TrendName.Cats);
        Assert.Single(Object.FindObjectsOfType<TrendActivePoint>());
    }

    // Out to the port (the story's social app, phone and drone given): the street's trend and its beach's, shown over the beach as
    // the player arrives beside it, are in the frame of a photo; published, it captures them, gets its likes (the least, a share of the
    // followers, a bonus for the beach in fashion, the port being out), engages the subscribers, and its picture fills their boxes in
    // the album's tab of locations.
    [Fact]
    public void StreetTrendsShowAtTheirPlaceAndAPhotoOfThemFillsTheAlbum()
    {
        Onboarded();
        BuyDrone();
        Frames(60);
        Travel(SceneType.Street_CityPort);
        var beach = Object.FindObjectsOfType<InterestObject>().Single(o => o.trends.Contains(TrendName.Beach));
        Reach(beach);
        var shown = Object.FindObjectsOfType<UIWorldTooltipsTrend>().Single(t => t.isActiveAndEnabled);
        Assert.Equal((TrendName.Beach, beach.transform.position), (Get<MelroTia.UI.UICommonTrendingPanelTrend>(shown, "trend").GetTrend(), shown.Position.PivotWorldPoint));

        Frames(60); // the loading screen goes
        Data.db.TrendData.GetByTrend(TrendName.Beach).SetPopularityProgress(3, 0f, 10f);
        Data.db.TrendData.GetByTrend(TrendName.Port).SetPopularityProgress(0, 0f, 10f);
        Data.db.TrendData.GetByTrend(TrendName.Port).GetVariation().increased_quality = 0;
        Data.saveGame.subs_engagement = 50;
        Press(InputManager.inputs.Walking.TakePhoto);
        Frames(30);
        var frame = Get<MelroTia.UI.UICommonTrendingPanel>(UIManager.get.currentScreen, "_trendsPanel");
        Assert.Equal(new[] { TrendName.Port, TrendName.Beach }, frame.GetTrends().OrderBy(t => t != TrendName.Port));
        Press(InputManager.inputs.UI.Submit);
        Frames(90);
        DB.USocialPostDB post = Resources.Load<GameStateUIUSocialEditor>("GameStates/GameStateUIUSocialEditor").Data.As<MelroTia.UI.UIUSocialData>().SelectedPost;
        Press(InputManager.inputs.UI.TapClick);
        Frames(10);
        Assert.Equal(new[] { TrendName.Port, TrendName.Beach }, Data.trends.DailyTrends);
        Assert.Equal((5 + Data.utubeChannel.followers * 10 / 100 + 10, false), (post.likes, post.show_gray_trends));
        Assert.Equal(52, Data.subs.SubsEngagement);
        Assert.True(Data.trends.IsUsedTrendToday(TrendName.Beach));
        Frames(30, () => Press(InputManager.inputs.UI.CancelClick));
        Frames(30, () => Press(InputManager.inputs.Walking.ShowMobile));
        var deck = App("GameStateUIReactionsDeck");
        Frames(30, () => Get<List<UnityEngine.UI.Toggle>>(Get<MelroTia.UI.UICommonTopNavigation>(deck, "topNavigation"), "m_optionToggles")[1].isOn = true);
        var boxes = deck.GetComponentsInChildren<UIAlbumTrend>().Where(b => b.trendData != null).ToList();
        Assert.Equal(Data.db.TrendData.FillData(t => t.type == TrendType.Location).Count, boxes.Count);
        var photos = boxes.Where(b => b.image.sprite != null).ToList(); // the trends photographed show the photo
        Assert.Equal(new[] { TrendName.Port, TrendName.Beach }, photos.Select(b => b.trendData.trend).OrderBy(t => t != TrendName.Port));
        Assert.All(photos, b => Assert.Equal("image_" + post.id, b.trendVariation.image_id));
        Click(photos[0].GetComponent<MelroTia.UI.UIButtonBase>()); // a photo clicked shows large, till Escape
        var large = Get<UIAlbumTrend>(deck, "photoView");
        Assert.Equal((true, photos[0].image.sprite), (large.gameObject.activeSelf, large.image.sprite));
        Frames(30, () => Press(InputManager.inputs.UI.Cancel));
        Assert.Equal((false, "GameStateUIReactionsDeck"), (large.gameObject.activeSelf, State));
        Assert.Equal(0, Boot.Exceptions);
    }

    [Fact]
    public void EndOfDayMovesTrendsAlongTheirCurvesAndPostsTheirNews()
    {
        EndDay(); // the first night (out of the first scene) brings the launch day of the calendar game; the player sleeps the second

        DB.TrendData launch = Data.db.TrendData.GetByTrend(TrendName.ArmoredNucleus);
        DB.TrendVariation variation = launch.GetVariation();
        Assert.Equal("launch", variation.current_curve_setup);
        Assert.Equal((1, 4), (variation.days_offset, variation.current_quality)); // launched on the week's second day, now on the second day of its curve
        DB.USocialPostDB news = Data.db.USocialPostDB.GetData(p => p.text == "_instalife_armorednucleus_launch");
        Assert.Equal(YoutuberID.Blair, news.youtuber);
        Assert.Contains(Data.db.USocialTrend.FillByPost(news.id), t => t.trend == TrendName.ArmoredNucleus);
        Assert.Contains(launch, Data.trends.GetActiveTrends());

        // From the third day on every trend moves: random ones may start a run, calendar ones follow their week.
        Data.trends.CheckDailyVariations(4);
        Assert.Equal(3, variation.current_quality); // day 4 is the fourth of its week
        Assert.DoesNotContain(Data.db.TrendData.GetByTrend(TrendName.Home), Data.trends.GetActiveTrends());
    }

    [Fact]
    public void SubscriberEngagementFollowsTheDaysActionsWithinTheirLimits()
    {
        SubsManager subs = Data.subs;
        Data.saveGame.subs_engagement = 50;
        Assert.Equal(3, subs.LeftDailyActions(EngagementAction.InstaLifePost));
        for (int i = 0; i < 3; i++) Assert.True(subs.RegisterAction(EngagementAction.InstaLifePost));
        Assert.False(subs.RegisterAction(EngagementAction.InstaLifePost)); // three posts a day count
        Assert.Equal(56, subs.SubsEngagement);
        Assert.True(subs.RegisterAction(EngagementAction.StreamingNotDone, 2f)); // no daily limit
        Assert.Equal(46, subs.SubsEngagement);
        Assert.False(subs.RegisterAction(EngagementAction.VideoHighQuality)); // no row: nothing changes
        Assert.Equal(46, subs.SubsEngagement);

        // The day ends: actions were done, so only a comment on one of them arrives; the next day starts afresh.
        int messages = Data.db.USocialPostDB.FillData(p => p.content_type == USocialContent.PrivateMessage).Count;
        subs.ProcessEndDay();
        Assert.Equal(46, subs.SubsEngagement);
        Assert.Equal(messages + 1, Data.db.USocialPostDB.FillData(p => p.content_type == USocialContent.PrivateMessage).Count);
        Assert.Equal(0, subs.DailyActionsAmount);

        // A day without actions costs engagement, down to zero at most.
        Data.saveGame.subs_engagement = 2;
        subs.ProcessEndDay();
        Assert.Equal(0, subs.SubsEngagement);
        Assert.NotNull(Data.db.USocialPostDB.GetData(p => p.text == "_subsengagement_comment_nodailyaction_1" && p.youtuber == YoutuberID.Random && p.param2 == Data.youtuber.name));
    }

    // A video recorded and published at home (a new game's, made from the main menu): its game's genre is investigated by it; the
    // subscribers take it in, and after the night in bed they comment on it.
    [Fact]
    public void PublishedVideoEngagesTheSubscribersWhoCommentOnItAtNight()
    {
        Frames(50);
        Creator.NewGameAtHome();
        BuyDrone();
        ReadOnTheHUD(Data.db.USocialPostDB.GetData(p => p.text.StartsWith("_subsengagement_comment_nodailyaction"))); // the first night's message (no action done that day)
        var video = Creator.Record();
        Assert.Equal(video.score_recording, Data.db.TrendInvestigation.GetByTrend(TrendName.Shooter).current_value); // the game's genre, investigated by its video
        int engagement = Data.subs.SubsEngagement;
        Creator.PublishAtTheVideoDesk(video);
        Assert.Equal(engagement + Data.db.SubsEngagement.GetByID(EngagementAction.VideoPublish).value, Data.subs.SubsEngagement);
        Frames(300);
        Frames(10, () => Press(InputManager.inputs.UI.TapClick)); // the result read
        EndDay();
        var comment = Data.db.USocialPostDB.GetData(p => p.text.StartsWith("_subsengagement_comment_video"));
        Assert.NotNull(comment);
        // The night's notices (the network's, the subscriber's message) wait in their queues while the HUD is hidden for the summary; in the
        // morning, the player free again, the HUD's notices panel reveals each.
        Assert.Contains(ReadOnTheHUD(comment), n => n.sender == Data.db.Youtuber.GetYoutuberName(YoutuberID.Xavier, 0));
        Assert.DoesNotContain(NotificationManager.get.GetNotifications(NotificationQueueType.USocialPrivateMessage), n => n.extra_data == comment.id.ToString());
        // The player opens the social app from the phone: the message is listed there, and read.
        Frames(30, () => Press(InputManager.inputs.Walking.ShowMobile));
        var feed = App("GameStateUIUSocial").GetComponentsInChildren<MelroTia.UI.UIUSocialPostBox>();
        Assert.Contains(Shown(comment), feed.Select(b => (Get<TMPro.TextMeshProUGUI>(b, "_text").text, Get<TMPro.TextMeshProUGUI>(b, "_author").text)));
        Assert.True(comment.viewed);
    }

    // A private message as the social app shows it: its text with its parameters, and its sender's name.
    static (string text, string sender) Shown(DB.USocialPostDB message) =>
        (LocaleManager.getLiteral(message.text, message.param1, message.param2, message.param3), Data.db.Youtuber.GetYoutuberName(message.youtuber, message.id));

    // The notices the HUD's notices panel reveals (text and sender) until the message is among them, read as in the social app.
    static HashSet<(string text, string sender)> ReadOnTheHUD(DB.USocialPostDB message)
    {
        var read = new HashSet<(string text, string sender)>();
        RunUntil(() =>
        {
            foreach (var box in UIManager.get.uiHUD.GetComponentsInChildren<MelroTia.UI.UIHUDNotificationsBox>().Where(b => Get<GameObject>(b, "messageObj").activeSelf))
                read.Add((Get<TMPro.TextMeshProUGUI>(box, "_text").text, Get<TMPro.TextMeshProUGUI>(box, "_name").text));
            return read.Contains(Shown(message));
        }, 1200);
        return read;
    }

    [Fact]
    public void StreamingRequestsGrowHourlyAndRivalsShareTheAudience()
    {
        StreamingManager streaming = Data.streaming;
        var failed = new Listener();
        streaming.streamingRequestFailed.AddListener(failed);
        Data.saveGame.subs_engagement = 50;
        streaming.hourlyEvent.Broadcast();
        Assert.Equal(0f, Data.saveGame.streaming_request); // the app is not installed yet

        Onboarded();
        int hours = 0;
        while (failed.Heard.Count == 0 && hours++ < 1000)
        {
            float before = Data.saveGame.streaming_request;
            streaming.hourlyEvent.Broadcast();
            Assert.True(failed.Heard.Count > 0 || Data.saveGame.streaming_request > before);
        }
        Assert.Equal(7 * (TimeManager.get.HourDayEnds - TimeManager.get.HourDayStarts), hours); // a channel without followers waits the longest
        Assert.Equal(0f, Data.saveGame.streaming_request);
        Assert.Equal(45, Data.subs.SubsEngagement);

        // Rival streamers: the other channels, each with a share of the audience.
        streaming.CheckStreamersUpdate();
        var rivals = streaming.GetStreamers();
        Assert.Equal(Data.db.Channel.FillData(c => c.owner != YoutuberID.you).Count, rivals.Count);
        Assert.All(rivals, r => Assert.InRange(streaming.GetStreamerAudience(r), 0, streaming.GetTotalAudience()));
        Assert.Same(rivals, streaming.GetStreamers());
    }

    [Fact]
    public void PostsArePublishedWithTheirTrendsAndLikes()
    {
        var published = new Listener();
        Data.PostPublishedEvent.AddListener(published);
        int posts = Data.db.USocialPostDB.Fill().Count;
        new USocialPost { Locale = new LocaleKey(), Author = YoutuberID.Gigi, Trends = new[] { TrendName.Cats } }.Publish(TimeManager.get.Time);
        Assert.Equal(posts, Data.db.USocialPostDB.Fill().Count); // no text: nothing is posted
        Assert.Empty(published.Heard);

        int followers = Data.db.Channel.GetByOwner(YoutuberID.Gigi).followers;
        new USocialPost { Locale = new LocaleKey { key = "_trend_cats" }, Author = YoutuberID.Gigi, Trends = new[] { TrendName.Cats } }.Publish(TimeManager.get.Time);
        DB.USocialPostDB gigi = Assert.IsType<USocialPostPublishedEventData>(Assert.Single(published.Heard)).PostDB;
        Assert.Same(gigi, Data.db.USocialPostDB.GetData(p => p.text == "_trend_cats"));
        Assert.InRange(gigi.likes, followers > 0 ? (int)(followers * 0.2f) : 50, followers > 0 ? (int)(followers * 0.8f) : 500);
        Assert.Contains(Data.db.USocialTrend.FillByPost(gigi.id), t => t.trend == TrendName.Cats);
        Assert.Contains(NotificationManager.get.GetNotifications(NotificationQueueType.NotificationApp), n => n.extra_data == gigi.id.ToString());
    }
}
