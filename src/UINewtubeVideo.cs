/*
 * Fills one video row in the video list or in the daily summary. BaseInit sets what both uses
 * share: title, time label, thumbnail, overlay, screenplay icon and info panel. InitNewTube writes
 * fixed totals and lets clicks toggle the info panel. InitDailySummary instead tweens money, views
 * and followers from their last-day values to their current ones, then calls back. The list keeps
 * a reference so opening one panel can close the others.
 */
using DG.Tweening;
using System;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using MelroTia.UI;

public class UINewtubeVideo : MonoBehaviour
{
    /// <summary>
    /// Static buffers shared by every row and reused on each BaseInit to avoid allocations. Their
    /// contents are valid only until the next row is initialised.
    /// </summary>
    private static readonly StringBuilder _sbInit = new StringBuilder();
    private static readonly GameDateTime _gdtInit = new GameDateTime(0f);

    /// <summary>
    /// Prefix of the locale key for unpublished states. The lowercased state name is appended to
    /// it.
    /// </summary>
    private const string KEY_VIDEO_PUBLISH = "_video_publish_state_";

    [SerializeField] TextMeshProUGUI title;
    [SerializeField] TextMeshProUGUI money;
    [SerializeField] TextMeshProUGUI followers;
    [SerializeField] TextMeshProUGUI views;
    [SerializeField] TextMeshProUGUI likes;
    [SerializeField] TextMeshProUGUI dislikes;
    [SerializeField] TextMeshProUGUI time;
    [SerializeField] Image icon;
    [SerializeField] Image icon_overlay;
    [SerializeField] Image type;
    [SerializeField] GameObject selected;
    [SerializeField] UINewtubeVideoInfo infoPanel;
    [SerializeField] Slider m_sliderFinalScore;

    DB.Video video;
    UINewtubeVideoList _videoList;

    /// <summary>
    /// Tween endpoints for the daily summary. The start fields are overwritten during the tween and
    /// hold the displayed value.
    /// </summary>
    int startMoney, endMoney, startViews, endViews, startSubs, endSubs;
    Action onAccumAnimEnds;

    /// <summary>
    /// False for summary rows, so clicks and exits there never touch the info panel.
    /// </summary>
    bool showInfoOnClick = true;
    /// <summary>
    /// Set only once the async thumbnail callback has assigned a sprite, so OnDestroy leaves prefab
    /// or default sprites alone.
    /// </summary>
    bool _spriteUpdated;

    [SerializeField] private float animDuration = 2f;

    /// <summary>
    /// Destroys the thumbnail sprite made for this row, but not the shared hacked-miniature sprite,
    /// which other rows and miniatures also use.
    /// </summary>
    private void OnDestroy()
    {
        if (_spriteUpdated && icon != null && icon.sprite != null)
        {
            if (ManagerSingleton<IconsManager>.instance == null || icon.sprite != ManagerSingleton<IconsManager>.instance.hackedMiniature)
            {
                Destroy(icon.sprite);
            }
        }
    }

    public void InitNewTube(DB.Video video, UINewtubeVideoList list, bool allVideos = false)
    {
        BaseInit(video, allVideos);
        money.text = LocaleManager.formatMoneyShort(video.money, 0);
        followers.text = LocaleManager.formatNumberShort(video.followers, 0);
        views.text = LocaleManager.formatNumberShort(video.views, 0);
        likes.text = LocaleManager.formatNumberShort(video.likes, 0);
        dislikes.text = LocaleManager.formatNumberShort(video.dislikes, 0);

        if (m_sliderFinalScore != null)
        {
            m_sliderFinalScore.value = video.score;
        }

        showInfoOnClick = true;
        _videoList = list;
    }

    public void InitDailySummary(DB.Video video, Action onAccumAnimEnds)
    {
        BaseInit(video);
        this.onAccumAnimEnds = onAccumAnimEnds;

        // Values are floored to ints for the tween. For example lastDay_money 120.7 and money
        // 250.2 animate from 120 to 250.
        startMoney = Mathf.FloorToInt(video.lastDay_money);
        endMoney = Mathf.FloorToInt(video.money);

        startViews = Mathf.FloorToInt(video.lastDay_views);
        endViews = Mathf.FloorToInt(video.views);

        startSubs = Mathf.FloorToInt(video.lastDay_followers);
        endSubs = Mathf.FloorToInt(video.followers);

        likes.text = LocaleManager.formatNumberShort(video.likes, 0);
        dislikes.text = LocaleManager.formatNumberShort(video.dislikes, 0);

        showInfoOnClick = false;

        PlayAnimation();
    }

    private void BaseInit(DB.Video video, bool allVideos = false)
    {
        this.video = video;
        title.text = video.title;

        // The time label has three cases: full date for the all-videos list, age since publishing
        // for published videos, or a localised state name otherwise.
        if (allVideos)
        {
            _gdtInit.Value = video.publish_time;
            time.text = _gdtInit.GetDateSeasonYearString();
        }
        else if (video.state == VideoPublishState.Published)
        {
            time.text = LocaleManager.formatTimeLeft(ManagerSingleton<TimeManager>.instance.Time.Value - video.publish_time);
        }
        else
        {
            _sbInit.Clear();
            _sbInit.Append(KEY_VIDEO_PUBLISH);

            if (video.copyright && (video.state == VideoPublishState.CopyrightTakedown || video.state == VideoPublishState.Ended))
                _sbInit.Append(VideoPublishState.CopyrightTakedown.ToString().ToLower());
            else
                _sbInit.Append(video.state.ToString().ToLower());

            time.text = LocaleManager.getLiteral(_sbInit.ToString());
        }

        if (icon != null)
        {
            video.GetClipPrevisualization(sprite =>
            {
                icon.sprite = sprite;
                _spriteUpdated = true;
            });

            if (icon_overlay != null)
            {
                icon_overlay.sprite = ManagerSingleton<IconsManager>.instance.GetOverlay(video.miniature_overlay_id);

                // Hides the overlay when the video's overlay id gives no sprite.
                if (icon_overlay.sprite == null)
                {
                    icon_overlay.gameObject.SetActive(false);
                }
            }
        }

        // The screenplay asset is looked up by name under Resources/Screenplays, and only its icon
        // is used.
        Screenplay _screenplay = Resources.Load<Screenplay>("Screenplays/" + video.screenplay);
        type.sprite = _screenplay.icon;
        
        if (infoPanel != null)
        {
            infoPanel.Init(video);
            // The info panel starts hidden and is opened only by OnClicked.
            infoPanel.gameObject.SetActive(false);
        }
    }

    public void OnClicked()
    {
        // With a controller only this row's panel toggles. With a pointer, other rows' panels
        // close first.
        if (ManagerSingleton<InputManager>.instance != null && ManagerSingleton<InputManager>.instance.ControllerActive)
        {
            if (showInfoOnClick && infoPanel != null)
            {
                infoPanel.gameObject.SetActive(!infoPanel.gameObject.activeSelf);
            }
        }
        else
        {
            if (showInfoOnClick && infoPanel != null)
            {
                // Read before HideAllVideoInfo, which also closes this row's panel. Otherwise a
                // second click would reopen it instead of closing it.
                bool current = infoPanel.gameObject.activeSelf;
                if (_videoList != null)
                {
                    _videoList.HideAllVideoInfo();
                }

                infoPanel.gameObject.SetActive(!current);
            }
        }
    }

    public void OnExited()
    {
        if (showInfoOnClick && infoPanel != null)
        {
            infoPanel.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// The three tweens are joined, so they run in parallel over animDuration. The callback fires
    /// once all three have finished.
    /// </summary>
    private void PlayAnimation()
    {
        Sequence seq = DOTween.Sequence();

        seq.Join(DOTween.To(() => startMoney, x => startMoney = x, endMoney, animDuration).OnUpdate(UpdateMoney));
        seq.Join(DOTween.To(() => startViews, x => startViews = x, endViews, animDuration).OnUpdate(UpdateViews));
        seq.Join(DOTween.To(() => startSubs, x => startSubs = x, endSubs, animDuration).OnUpdate(UpdateSubs));
        seq.OnComplete(OnAnimationsEnd);
    }

    private void UpdateMoney()
    {
        money.text = LocaleManager.formatMoneyShort(startMoney, 0);
    }

    private void UpdateSubs()
    {
        followers.text = LocaleManager.formatNumberShort(startSubs, 0);
    }

    private void UpdateViews()
    {
        views.text = LocaleManager.formatNumberShort(startViews, 0);
    }

    /// <summary>
    /// Called by the sequence's OnComplete. It assumes InitDailySummary was given a callback.
    /// </summary>
    private void OnAnimationsEnd()
    {
        onAccumAnimEnds();
    }
}
