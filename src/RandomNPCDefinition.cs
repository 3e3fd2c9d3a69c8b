/*
 * Pooled NPC descriptor holding age, dressing and sex, with checks against a walk point's flag
 * masks for those three values.
 */
using DG.Tweening;
using MelroTia.NPCSpawn;
using UnityEngine;


public class RandomNPCDefinition : ObjectsPools.PoolMember
{
    public RandomNPCAge randomNPCAge;
    public RandomNPCDressing randomNPCDressing;
    public ESex eSex;

    // Start is called before the first frame update
    void Start()
    {
    }

    public bool CanUseWalkPoint(WalkPoint walkPoint)
    {
        // Each mask passes when it contains the NPC's flag or is 0, which means that walk point
        // has no restriction on that value.
        return (walkPoint.randomNPCAge.HasFlag(randomNPCAge) || walkPoint.randomNPCAge == 0)
               && (walkPoint.randomNPCDressing.HasFlag(randomNPCDressing) || walkPoint.randomNPCDressing == 0)
               && (walkPoint.eSex.HasFlag(eSex) || walkPoint.eSex == 0);
    }

    public bool HasToChangeDressOnWalkPoint(WalkPoint walkPoint)
    {
        // True only when the walk point restricts dressing and its mask excludes this NPC's
        // dressing.
        return !walkPoint.randomNPCDressing.HasFlag(randomNPCDressing) && walkPoint.randomNPCDressing != 0;
    }
}
