/*
 * One row of the ranking list. Init copies a channel's name, ranking and counts into its labels,
 * optionally loads the owner and tier icons, and records whether the row is the player's own
 * channel. Rows start hidden in Awake and are shown through SetVisible.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UINewtubeRank : MonoBehaviour
{
    public int Rank { get; private set; }
    public RectTransform RectTransform { get; private set; }

    [SerializeField]
    private TextMeshProUGUI name;
    [SerializeField]
    private TextMeshProUGUI subs;
    [SerializeField]
    private TextMeshProUGUI rank;
    [SerializeField]
    private TextMeshProUGUI views;
    [SerializeField]
    private TextMeshProUGUI videos;
    [SerializeField]
    private Image Icon;
    [SerializeField]
    private Image iconTier;
    [SerializeField]
    private GameObject m_anchor;

    private bool isPlayeRank = false;

    /// <summary>
    /// With setupIcons false only the texts refresh and the icons stay as they were. The tier icon
    /// comes from the level that DB.Channel derives from the follower count.
    /// </summary>
    public void Init(DB.Channel channel, bool setupIcons = true)
    {
        isPlayeRank = channel.id == ManagerSingleton<DataManager>.get.utubeChannel.id;
        Rank = channel.ranking;
        this.name.text = channel.name;
        this.subs.text = LocaleManager.formatNumber(channel.followers);
        this.rank.text = LocaleManager.formatNumber(channel.ranking);
        this.views.text = LocaleManager.formatNumber(channel.views);
        this.videos.text = LocaleManager.formatNumber(channel.num_videos);
        if (setupIcons)
        {
            ManagerSingleton<IconsManager>.get.GetYoutuberIcon(channel.owner, Icon, channel.id);
            YoutuberLevel level = DB.Channel.GetYoutuberLevel(channel.followers);
            iconTier.sprite = ManagerSingleton<IconsManager>.get.GetYoutuberLevelIcon(level, true);
        }

        SetVisible(true);
    }

    public bool IsPlayerRank()
    {
        return isPlayeRank;
    }

    /// <summary>
    /// SetVisible toggles only the anchor child, so the row object and its RectTransform stay in
    /// the layout that the list's visibility check measures.
    /// </summary>
    private void Awake()
    {
        RectTransform = GetComponent<RectTransform>();
        SetVisible(false);
    }


    public void SetVisible(bool visible)
    {
        m_anchor.SetActive(visible);
    }
}
