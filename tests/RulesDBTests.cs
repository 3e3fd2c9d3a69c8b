using System.Linq;
using DB;
using Xunit;
using static Play;

// Rules of the game's tables (src/DB), through the booted game: relations raised for the next day and rival streamers.
public class RulesDBTests : BootFixture
{
    // A relation raised with its heart scene held for the next day keeps today's level and reaches
    // the raised one when the day ends.
    [Fact]
    public void RelationRaisedForTheNextDayIsAppliedAtTheDayEnd()
    {
        Assert.Equal(0, Run(10));
        DataManager data = DataManager.get;
        Youtuber blair = data.db.Youtuber.GetByID(YoutuberID.Blair);
        Assert.Equal(SocialRelationLevel.Unknown, blair.relation_level);

        data.relations.ModifyRelation(YoutuberID.Blair, true, activateHSNextDay: true);
        Assert.Equal(SocialRelationLevel.Unknown, blair.relation_level);

        EndDay();
        Assert.Equal(SocialRelationLevel.Acquaintance, blair.relation_level);
    }

    // A rival streamer of level A streams the one trend in fashion and one more: the table's
    // FillData trims to a limit of 1 (a rival's score counts only its two trends).
    [Fact]
    public void RivalStreamerWithOneTrendInFashionTakesOneMore()
    {
        Assert.Equal(0, Run(10));
        DataManager data = DataManager.get;
        foreach (TrendVariation v in data.db.TrendVariation.Fill())
            v.current_quality = v.increased_quality = 0;
        data.db.TrendVariation.Fill()[0].current_quality = 3;

        data.streaming.CheckStreamersUpdate();
        Assert.Contains(data.streaming.GetStreamers(), r => data.db.Channel.GetByID(r.channel_id).AI_level == "A");
        foreach (GlitchStreamers rival in data.streaming.GetStreamers())
        {
            int score = data.db.YoutuberLevelBalance.GetByLevel(data.db.Channel.GetByID(rival.channel_id).youtuber_level).youtuber_value;
            foreach (TrendName trend in new[] { rival.trend_0, rival.trend_1 })
                score += data.db.TrendRating.GetByID((TrendPopularity)UnityEngine.Mathf.Clamp(data.db.TrendData.GetByTrend(trend).GetPopularity(true), 1, 6)).value + 1;
            Assert.Equal(score, rival.score);
        }
    }

    // While the player streams, a rival whose stream closes is replaced by a channel not streaming yet: no rival streams twice.
    [Fact]
    public void RivalsReplacedWhileThePlayerStreamsAreEachStreamingOnce()
    {
        Assert.Equal(0, Run(10));
        DataManager data = DataManager.get;
        data.streaming.CheckStreamersUpdate();
        for (int i = 0; i < 40; i++)
            data.streaming.UpdateStreamersWhileStreaming(); // each half hour of the stream
        var channels = data.streaming.GetStreamers().ConvertAll(r => r.channel_id);
        Assert.Equal(channels.Distinct(), channels);
    }
}
