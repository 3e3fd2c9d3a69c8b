/*
 * Extends MissionLogic with challenge settings: a ticket reward scaled by a badge bonus, a channel
 * type, a challenge type and an optional trend. LoadChallenge writes that trend into every trend
 * value node of the logic graph.
 */
using UnityEngine;
using System.Collections.Generic;
using MelroTia;

public class ChallengeLogic : MissionLogic
{
    [SerializeField] private int tubiTicketsReward = 1;
    [SerializeField]
    public ChannelChallengeType channelType = ChannelChallengeType.Influencer;
    [SerializeField]
    public ChallengeType challengeType;
    [SerializeField] private TrendName trend;

    protected override List<string> GetParametersTitle()
    {
        return new List<string> { GetGoal().ToString() };
    }

    protected override List<string> GetParametersDescription()
    {
        return new List<string> { GetGoal().ToString() };
    }

    public int GetTubiTicketsReward()
    {
        // Example: a badge value of 0.25 gives a multiplier of 1.25, so a reward of 4 becomes 5.
        // The cast truncates, so a reward of 1 stays 1.
        float badgeBonus = 1 + DataManager.get.db.Badges.GetBadgeValueAsDecimal(BadgeType.MissionImposible);
        return (int)(tubiTicketsReward * badgeBonus);
    }

    public void LoadChallenge()
    {
        FillChallengeTrend();
    }

    public List<TrendName> GetChallengeTrends()
    {
        // The list always has one element, even when trend is None.
        List<TrendName> result = new()
        {
            trend
        };
        return result;
    }

    public void FillChallengeTrend()
    {
        // With no trend set, the nodes keep the values they already hold.
        if (trend == TrendName.None)
        {
            return;
        }
        // nodes is the inherited node list; only TrendValueNode entries are overwritten.
        List<TrendValueNode> valueNodes = nodes.FindAll(x => x is TrendValueNode).ConvertAll(n => n as TrendValueNode);
        for (int i = 0; i < valueNodes.Count; ++i)
        {
            valueNodes[i].value = trend;
        }
    }
}
