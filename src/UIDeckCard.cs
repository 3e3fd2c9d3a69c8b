/*
 * Shows one reaction as a deck card. Setup checks whether the reaction is unlocked. An unlocked
 * card gets its name, icon, background, trend badge, effect marker and a "new" badge if not yet
 * viewed, and it keeps the click handler. A locked card blanks the name and icon, drops the click
 * handler and shows either the subscriber threshold or a missions message, adding the giving
 * youtuber when one exists. The Enter, Exit and Click methods forward to the stored handlers;
 * entering a card with the "new" badge marks it viewed and removes one app notification, and
 * exiting hides the badge.
 */
using System;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using MelroTia.UI;

public class UIDeckCard : MonoBehaviour
{
    [SerializeField] private Image icon = default;
    [SerializeField] private Image background = default;
    [SerializeField] private Image qualityImage = default;
    [SerializeField] private Image themeIcon = default;
    [SerializeField] private Image typeIcon = default;
    [SerializeField] private GameObject newCardGO = default;
    [SerializeField] private GameObject effectRoot = default;

    [SerializeField] private TextMeshProUGUI name = default;
    [SerializeField] private TextMeshProUGUI requeriments = default;

    [SerializeField] private UICommonTrendingPanelTrend trendTrend = default;

    private const string KEY_ALBUM_CARD_SUBS = "_ui_album_card_needs_subs";
    private const string KEY_ALBUM_CARD_MISSIONS = "_ui_album_card_found_missions";
    /// <summary>
    /// The builder is cleared and reused on each locked-card Setup.
    /// </summary>
    private StringBuilder _sb = new StringBuilder();

    public Reaction Reaction { get; private set; }
    private event Action onCardSelected;
    private event Action onCardExited;
    private event Action onClickCard;

    public void Setup(Reaction reaction, System.Action onClick = null, System.Action onCardEntered = null,
        System.Action onCardExitted = null)
    {
        Reaction = reaction;
        onCardSelected = onCardEntered;
        onCardExited = onCardExitted;
        // The tier frame is set for locked and unlocked cards alike.
        qualityImage.sprite = ManagerSingleton<IconsManager>.get.GetCardFrameIcons(Reaction.reactionTier.tier);
        if (ManagerSingleton<DataManager>.get.db.ReactionUnlocked.IsUnlocked(reaction.name))
        {
            onClickCard = onClick;

            if (!ManagerSingleton<DataManager>.get.db.ReactionUnlocked.GetByReaction_Name(reaction.name).viewed)
            {
                newCardGO.SetActive(true);
            }

            if (Reaction.effect != null)
            {
                if (effectRoot != null)
                {
                    effectRoot.SetActive(true);
                }
            }
            else if (effectRoot != null)
            {
                effectRoot.SetActive(false);
            }

            name.text = Reaction.reactionName.locale;
            icon.sprite = Reaction.icon;
            background.sprite = Reaction.reactionTier.backgroundImage;

            if (reaction.TrendName != TrendName.None)
            {
                trendTrend.gameObject.SetActive(true);
                trendTrend.SetTrend(reaction.TrendName);
            }
            else
            {
                trendTrend.gameObject.SetActive(false);
            }

            requeriments.gameObject.SetActive(false);
        }
        else
        {
            requeriments.gameObject.SetActive(true);
            onClickCard = null;

            name.text = string.Empty;
            icon.sprite = null;
            trendTrend.gameObject.SetActive(false);

            // A subscriber requirement takes precedence; the missions text is used only when
            // unlockSubs is 0 or less.
            if (reaction.unlockSubs > 0)
            {
                requeriments.text = LocaleManager.getLiteral(KEY_ALBUM_CARD_SUBS,
                    LocaleManager.formatNumber(reaction.unlockSubs));
            }
            else
            {
                _sb.Clear();
                _sb.Append(LocaleManager.getLiteral(KEY_ALBUM_CARD_MISSIONS));

                // A giver ID of 0 means no youtuber is named.
                if (reaction.youtuberGiver != 0)
                {
                    DB.Youtuber youtuber = ManagerSingleton<DataManager>.get.db.Youtuber.GetByID(reaction.youtuberGiver);
                    // An ID that is not found adds nothing, leaving just the missions literal.
                    if (youtuber != null)
                    {
                        _sb.Append("\n(");
                        _sb.Append(LocaleManager.getLiteral(youtuber.initial_name));
                        _sb.Append(")");
                    }
                }

                requeriments.text = _sb.ToString();
            }
        }

        gameObject.SetActive(true);
    }

    public void Unsetup()
    {
        Reaction = null;
        onCardSelected = null;
        gameObject.SetActive(false);
    }

    public void OnCardEnter()
    {
        onCardSelected?.Invoke();

        // activeInHierarchy means a hidden badge does not count, so marking viewed happens only
        // while the badge is visible.
        if (newCardGO.activeInHierarchy)
        {
            // The reaction is marked viewed on enter, but the badge stays up until OnCardExit, so
            // the player still sees it while hovering.
            ManagerSingleton<DataManager>.get.db.ReactionUnlocked.GetByReaction_Name(Reaction.name).viewed = true;
            // Removes only one app notification, and only one whose param1 names the reactions
            // deck state.
            ManagerSingleton<NotificationManager>.get.RemoveOneNotificationOfType(
                NotificationQueueType.NotificationApp,
                notification => notification.param1 == "GameStateUIReactionsDeck");
        }
    }

    public void OnCardExit()
    {
        onCardExited?.Invoke();

        if (newCardGO.activeInHierarchy)
        {
            newCardGO.SetActive(false);
        }
    }

    public void OnClickCard()
    {
        onClickCard?.Invoke();
    }
}
