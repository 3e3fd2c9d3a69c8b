/*
 * Defines the data entry for a streamer row and the row that shows it inside the live-sorted
 * leaderboard. ShowData looks up the channel by the entry's channel id to set name and icon,
 * overwrites the entry's value with the streamer's current audience, and marks the player's row.
 * SetIndex extends the base placement by writing the 1-based rank, and GetOwner resolves the
 * channel owner on each call so the leaderboard can find a given owner's rank.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// Pairs a streamer record with the numeric value the list sorts by.
/// </summary>
public class UIStreamerData : UICommonLifeSortItemData
{
    public DB.GlitchStreamers currentStreamer;
}

public class UIStreamingSliderBox : UICommonLiveSortItem
{
    [SerializeField] private Image streamerImage;
    [SerializeField] private TextMeshProUGUI streamerName;
    [SerializeField] private TextMeshProUGUI vierwersText;
    [SerializeField] private TextMeshProUGUI rankText;
    [SerializeField] private GameObject playerImage;

    public override void ShowData()
    {
        UpdateStreamerInfo();
    }

    public override void ShowDataValue()
    {
        UpdateViewersText(data.value);
    }

    /// <summary>
    /// Does nothing when data is not a UIStreamerData.
    /// </summary>
    void UpdateStreamerInfo()
    {
        UIStreamerData uidata = data as UIStreamerData;
        if (uidata != null)
        {
            DB.Channel channel = ManagerSingleton<DataManager>.instance.db.Channel.GetByID(uidata.currentStreamer.channel_id);
            // Cleared here; during Init the base SetIndex runs right after ShowData and writes the
            // rank.
            rankText.text = "";
            streamerName.text = channel.name;
            ManagerSingleton<IconsManager>.instance.GetYoutuberIcon(channel.owner, streamerImage, channel.id);

            // The value is replaced by the live audience, so the value the entry was created with
            // is discarded.
            uidata.value = ManagerSingleton<DataManager>.instance.streaming.GetStreamerAudience(uidata.currentStreamer);
            UpdateViewersText(uidata.value);

            // Only rows whose channel belongs to the player show the player marker.
            playerImage.SetActive(channel.owner == YoutuberID.you);
        }
    }

    public override void SetIndex(int _index)
    {
        base.SetIndex(_index);
        // Rank text is index + 1, so row 0 shows 1.
        rankText.text = LocaleManager.formatNumber(index + 1);
    }

    public void UpdateViewersText(int newViewers)
    {
        vierwersText.text = LocaleManager.formatNumber(newViewers);
    }

    /// <summary>
    /// Looks the channel up each time; returns YoutuberID.None for non-streamer data.
    /// </summary>
    public YoutuberID GetOwner()
    {
        UIStreamerData uidata = data as UIStreamerData;
        if (uidata != null)
        {
            DB.Channel channel = ManagerSingleton<DataManager>.instance.db.Channel.GetByID(uidata.currentStreamer.channel_id);
            return channel.owner;
        }
        return YoutuberID.None;
    }

    public int GetViewers()
    {
        return data.value;
    }
}
