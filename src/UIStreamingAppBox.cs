/*
 * Fills a streamer info card from the channel record and the current audience: follower count,
 * ranking, live viewers, two trends, name and channel icon.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using MelroTia.UI;

public class UIStreamingAppBox : MonoBehaviour
{
    public Image streamerImage;
    public TextMeshProUGUI streamerName;
    public TextMeshProUGUI subscribersText;
    public TextMeshProUGUI rankingPosition;
    public TextMeshProUGUI currentViewers;
    public UICommonTrendingPanel trendsPanel;

    public void Initialize(DB.GlitchStreamers streamer)
    {
        // The channel record, looked up by the streamer's channel_id, provides name, followers,
        // ranking and owner.
        DB.Channel channel = ManagerSingleton<DataManager>.instance.db.Channel.GetByID(streamer.channel_id);

        subscribersText.text = LocaleManager.formatNumberShort(channel.followers, 0);
        rankingPosition.text = LocaleManager.formatNumber(channel.ranking);

        int viewers = ManagerSingleton<DataManager>.instance.streaming.GetStreamerAudience(streamer);
        currentViewers.text = LocaleManager.formatNumber(viewers);

        trendsPanel.AddTrend(streamer.trend_0);
        trendsPanel.AddTrend(streamer.trend_1);
        streamerName.text = channel.name;

        // The icon is chosen from the channel owner and channel id.
        ManagerSingleton<IconsManager>.instance.GetYoutuberIcon(channel.owner, streamerImage, channel.id);
    }
}
