/*
 * Looks up one channel in the game database and exposes its statistics and owner details on
 * separate output ports. GetValue picks the channel through GetChannel, whose strategy comes from
 * the serialized getBy mode, then maps the requested port name to a channel field. Owner sex comes
 * from GetSexChannel, which asks the random-name generator for randomly owned channels and the
 * youtuber table otherwise. Null is returned when the controller instance is absent, no channel is
 * found or the port name is unknown.
 */
using UnityEngine;
using XNode;

[CreateNodeMenu("Variables/NewTube/Get Channel Status")]
[NodeWidth(250)]

public class ChannelStatusNode : BaseVariableNode
{
    /// <summary>
    /// Selection mode: by the youtuber input, by the highest-sorted channel with a random owner, or
    /// by a position in the sorted channel list.
    /// </summary>
    private enum ChannelCondition { Ownwer, FirstTopRand, Rank }
    [SerializeField]
    private ChannelCondition getBy;
    public YoutuberID youtuber;
    public float channelRank;
    
    public int followers;
    public int views;
    public int money;
    public int ranking;
    public int num_videos;

    public int sexOwner;
    public string ownerName;

    public override object GetValue(NodePort port)
    {
        

        // Without the controller instance no lookup is tried and null is returned.
        if (port.IsOutput && NorsatixController.Instance != null)
        {
            DB.Channel channel = GetChannel();

            if (channel == null)
                return null;

            switch (port.fieldName)
            {
                case "followers":
                    return channel.followers;

                case "views":
                    return channel.views;

                case "money":
                    return channel.money;

                case "ranking":
                    return channel.ranking;

                case "num_videos":
                    return channel.num_videos;

                case "sexOwner":
                    return GetSexChannel(channel);

                case "ownerName":
                    return channel.name;
            }
        } 

        return null;
    }

    /// <summary>
    /// Returns the owner's sex as an int; any value other than Male collapses to Female, which is
    /// also the result when channel is null.
    /// </summary>
    int GetSexChannel(DB.Channel channel)
    {
        ESex eSex = ESex.Female;

        if (channel != null)
        {
            if (channel.owner == YoutuberID.Random)
            {
                eSex = ManagerSingleton<DataManager>.Get.db.RandomNameGenerator.GetRandomNameSex(channel.name);
            }
            else
            {
                eSex = ManagerSingleton<DataManager>.Get.db.Youtuber.GetByID(channel.owner).sex;
            }
        }

        return eSex == ESex.Male ? (int)ESex.Male : (int)ESex.Female;
    }

    DB.Channel GetChannel()
    {
        DB.Channel channel = null;

        switch(getBy)
        {
            // Ownwer has no case of its own and falls through to this default, which looks up the
            // channel owned by the youtuber input or the inspector field.
            default:
                channel = ManagerSingleton<DataManager>.Get.db.Channel.GetByOwner( GetInputValue<YoutuberID>("youtuber", youtuber) );
                break;
            case ChannelCondition.FirstTopRand:
                var channels = ManagerSingleton<DataManager>.Get.db.Channel.GetSortChannels();
                
                foreach (var data in channels)
                {
                    if (data.owner == YoutuberID.Random )
                    {
                        channel = data;
                        break;
                    }
                    
                }
                break;
            case ChannelCondition.Rank:
                var channelsData = ManagerSingleton<DataManager>.Get.db.Channel.GetSortChannels();
                // The float input is truncated to an index, so 2.7 picks element 2 of the sorted
                // list.
                var rank = (int)GetInputValue<float>("channelRank", channelRank);
                
                channel = channelsData[rank];
                break;
        }

        return channel;
    }


}
