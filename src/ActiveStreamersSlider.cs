/*
 * Builds a ranked leaderboard of live streamers with the player's own channel added as one more
 * entry, and hands it to the shared sorting base for display. The other streamers come from the
 * streaming data, capped so that with the player the list holds at most maxStreamers entries. The
 * player's entry is kept in a field, so later viewer updates change the same object the boxes
 * display; the list is then re-sorted with animated moves. GenerateStreamerBoxes has to run before
 * the update or position methods, because it creates the list that they read.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;
using TMPro;


public class ActiveStreamersSlider : UICommonLiveSort
{
    /// <summary>
    /// Total cap including the player; with 7, six other streamers are kept.
    /// </summary>
    public int maxStreamers = 7;

    List<UIStreamerData> dataStreamers;
    UIStreamerData streamerDataPlayer;

    public void GenerateStreamerBoxes()
    {
        List<DB.GlitchStreamers> streamers = ManagerSingleton<DataManager>.instance.streaming.GetStreamers();
        dataStreamers = new List<UIStreamerData>();

        for (int i = 0; i < streamers.Count; i++)
        {
            // The check keeps one slot free for the player, so the list never grows past
            // maxStreamers - 1 before the player is appended.
            if (dataStreamers.Count < maxStreamers - 1)
            {
                UIStreamerData newCreator = new UIStreamerData
                {
                    currentStreamer = streamers[i],
                    value = 0,
                };

                dataStreamers.Add(newCreator);
            }
        }

        // Built from the player's channel id with id 0 rather than taken from the streaming list,
        // so the player always has a row.
        streamerDataPlayer = new UIStreamerData
        {
            currentStreamer=new DB.GlitchStreamers
            {
                channel_id= ManagerSingleton<DataManager>.instance.utubeChannel.id,
                id=0
            },
            value = 0
        };

        dataStreamers.Add(streamerDataPlayer);

        // All values are 0 when Init sorts, so the first order ignores audiences; each box's
        // ShowData then fills its real value, and the next UpdatePositions orders by it.
        Init(dataStreamers);
    }

    public void UpdatePlayerViewers(int viewers)
    {
        // The shared data object is changed in place, so the box holding it reads the new number
        // in UpdateNumbers.
        streamerDataPlayer.value = viewers;
        UpdateNumbers();

        // Any non-zero argument makes the items slide to their new rows instead of jumping.
        UpdatePositions(1);
    }

    public void UpdateStreamers()
    {
        UpdatePositions(1);
    }

    /// <summary>
    /// Returns a 1-based rank in the current sorted order of the boxes, or 999 when no box belongs
    /// to the given owner.
    /// </summary>
    public int GetPosition(YoutuberID owner)
    {
        int pos = 1;
        foreach (UICommonLiveSortItem item in instaces)
        {
            UIStreamingSliderBox sliderbox = item as UIStreamingSliderBox;
            if (sliderbox != null && sliderbox.GetOwner()==owner)
                return pos;
            pos++;
        }
        return 999;
    }
}
