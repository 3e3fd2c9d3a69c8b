using System;
using System.IO;
using DB;
using UnityEngine;
using Xunit;

// Rules of the game's tables (src/DB), through the booted game: faults found there, mended.
public class RulesDBTests : IDisposable
{
    const float dt = 1f / 60f;
    readonly string folder = Path.Combine(Path.GetTempPath(), "rules-db-tests-" + Guid.NewGuid().ToString("N"));

    public void Dispose()
    {
        EngineHost.Reset();
        if (Directory.Exists(folder)) Directory.Delete(folder, true);
    }

    // A relation raised with its heart scene held for the next day keeps today's level and reaches
    // the raised one when the day ends.
    [Fact]
    public void RelationRaisedForTheNextDayIsAppliedAtTheDayEnd()
    {
        Assert.Equal(0, Boot.Run(Boot.FindRoot(AppContext.BaseDirectory), folder, 10, dt, quit: false));
        DataManager data = DataManager.get;
        Youtuber blair = data.db.Youtuber.GetByID(YoutuberID.Blair);
        Assert.Equal(SocialRelationLevel.Unknown, blair.relation_level);

        data.relations.ModifyRelation(YoutuberID.Blair, true, activateHSNextDay: true);
        Assert.Equal(SocialRelationLevel.Unknown, blair.relation_level);

        bool ended = false;
        Boot.Frames(300, dt, () => data.ProcessEndDay(() => ended = true));
        Assert.True(ended);
        Assert.Equal(SocialRelationLevel.Acquaintance, blair.relation_level);
    }
}
