/*
 * Shows one badge with up to two tiers. ShowPanel stores the tier definitions, the player's
 * progress and the icon, and UpdatePanel fills in the name and level and hands each tier to a
 * UITubiticketsBadgePanelTier row. A null current badge means no progress: the level shows 0 and
 * the name comes from the first tier.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UITubiticketsBadgePanel : MonoBehaviour
{
    [SerializeField]
    private TextMeshProUGUI badgeName;
    [SerializeField]
    private TextMeshProUGUI badgeLevel;
    [SerializeField]
    private Image badgeIcon;
    [SerializeField]
    private UITubiticketsBadgePanelTier firstTier;
    [SerializeField]
    private UITubiticketsBadgePanelTier secondTier;
    [SerializeField]
    private GameObject secondTierConnection;
    private DB.CurrentBadges currentbadge;
    private DB.Badges firstTierBadge;
    private DB.Badges secondTierBadge;

    public void ShowPanel(DB.Badges _firstTierBadge, DB.Badges _secondTierBadge, DB.CurrentBadges _currentbadge, Sprite CurrentBadgeSprite)
    {
        currentbadge = _currentbadge;
        firstTierBadge = _firstTierBadge;
        secondTierBadge = _secondTierBadge;
        badgeIcon.sprite = CurrentBadgeSprite;
        UpdatePanel();
    }

    public void UpdatePanel()
    {
        // maxTier is 2 when a second tier exists and 1 otherwise; it is passed to every tier row.
        int maxTier = 1;
        if (secondTierBadge != null)
            maxTier = 2;
        if(currentbadge == null)
        {
            badgeName.text = LocaleManager.getLiteral(firstTierBadge.badge_name);
            badgeLevel.text = "0";
        }
        else
        {
            badgeName.text = LocaleManager.getLiteral(currentbadge.current_badge_id);
            badgeLevel.text = currentbadge.current_tier.ToString();
        }
        //Ya completada, se recomprueba porque se completo del todo
        if (currentbadge != null && secondTierBadge!=null && currentbadge.current_tier >= secondTierBadge.tier)
        {
            // Once progress reaches the second tier, the first row shows that tier and both the
            // second row and its connector are hidden.
            firstTier.UpdateTier(secondTierBadge, currentbadge, maxTier);
            secondTier.gameObject.SetActive(false);
            secondTierConnection.SetActive(false);
            return;
        }
        // Otherwise the first row shows the first tier, and the second row and connector appear
        // only when a second tier exists.
        firstTier.UpdateTier(firstTierBadge, currentbadge, maxTier);
        if(secondTierBadge !=null)
        {
            secondTier.gameObject.SetActive(true);
            secondTier.UpdateTier(secondTierBadge, currentbadge, maxTier);
            secondTierConnection.SetActive(true);
        }
        else
        {
            secondTier.gameObject.SetActive(false);
            secondTierConnection.SetActive(false);
        }
    }
}
