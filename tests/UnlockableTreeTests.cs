using System;
using UnityEngine;
using UnlockableTrees;
using Xunit;
using static Play;

public class UnlockableTreeTests : IDisposable
{
    readonly DataManager data = LoadedGame.Start();

    public void Dispose() => LoadedGame.Stop();

    [Fact]
    public void ScreenplayNodeIsBoughtWithTalentPointsAndRefusedWhenShort()
    {
        Screenplay screenplay = ScriptableObject.CreateInstance<Screenplay>();
        screenplay.name = "TestTreeScreenplay";
        screenplay.discoveryType = ScreenplayDiscoveryType.NeedsLearning;
        ScreenplayEffectData level = ScriptableObject.CreateInstance<ScreenplayEffectData>();
        Set(level, "talentPointsCost", 2);
        ScreenplayNodeData node = ScriptableObject.CreateInstance<ScreenplayNodeData>();
        Set(node, "screenplayUnlock", screenplay);
        Set(node, "talentPointsCost", 3);
        Set(node, "bonusEffectsPerLvl", new BaseUnlockEffectData[] { level });
        ScreenplayTreeData tree = ScriptableObject.CreateInstance<ScreenplayTreeData>();
        Set(tree, "rootNodes", new NodeData[] { node });
        Set(tree, "onNodesChange", ScriptableObject.CreateInstance<GenericEvent>());
        tree.Init();
        TalentPointsDataManager points = data.talentPoints;

        points.SetTalentPoints(2);
        Assert.True(node.CanPurchase);
        Assert.Equal(ResultCanBuySmth.NoTalenPoints, node.CanAffortNextPurchase());
        node.Purchase();
        Assert.False(node.IsUnlocked);
        Assert.Equal(2f, points.GetTalentPoints());
        Assert.False(data.db.ScreenplayDiscovery.IsDiscovered(screenplay.name));

        points.SetTalentPoints(4);
        Assert.Equal(ResultCanBuySmth.CanBuyIt, node.CanAffortNextPurchase());
        node.Purchase();
        Assert.True(node.IsUnlocked);
        Assert.Equal(1f, points.GetTalentPoints());
        Assert.True(data.db.ScreenplayDiscovery.IsDiscovered(screenplay.name));

        // Then its bonus level, which costs 2.
        Assert.True(node.CanPurchase);
        Assert.Equal(ResultCanBuySmth.NoTalenPoints, node.CanAffortNextPurchase());
        points.AddTalentPoints(1);
        node.Purchase();
        Assert.Equal(0f, points.GetTalentPoints());
        Assert.Equal(2, node.CurrentLvl);
        Assert.False(node.CanPurchase);
    }
}
