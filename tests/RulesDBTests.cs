using DB;
using Xunit;
using static Play;

// Rules of the game's tables (src/DB), through the booted game: faults found there, mended.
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
}
