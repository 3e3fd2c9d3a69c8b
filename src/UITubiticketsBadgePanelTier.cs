/*
 * Renders one badge tier row: its name, its description filled with the tier's formatted value,
 * its price, and which of the owned or available markers is shown. The choice depends on how the
 * player's current tier compares with this row's tier.
 */
using TMPro;
using UnityEngine;

public class UITubiticketsBadgePanelTier : MonoBehaviour
{
    [SerializeField]
    private TextMeshProUGUI tierName;
    [SerializeField]
    private TextMeshProUGUI tierDescription;
    [SerializeField]
    private TextMeshProUGUI priceText;
    [SerializeField]
    private GameObject availableGO;
    [SerializeField]
    private GameObject ownedGO;

    public void UpdateTier(DB.Badges badgeTier, DB.CurrentBadges current, int maxTier)
    {
        // A null tier hides the whole row and leaves its texts as they were.
        if (badgeTier == null)
        {
            gameObject.SetActive(false);
            return;
        }
        gameObject.SetActive(true);
        tierName.text = LocaleManager.getLiteral(badgeTier.badge_name);
        tierDescription.text = LocaleManager.getLiteral(badgeTier.description,LocaleManager.formatNumber(badgeTier.value));
        // The price number is passed to LocaleManager as a lookup key.
        priceText.text = LocaleManager.getLiteral(badgeTier.price.ToString());
        // With progress, a current tier at or above this tier shows the row as owned, and a
        // current tier exactly one below shows it as available with its price. For example,
        // current tier 1 makes tier 1 owned and tier 2 available. Two or more tiers below matches
        // neither case and leaves the markers as they were.
        if (current != null)
        {
            //Comprado
            if (current.current_tier >= badgeTier.tier)
            {
                priceText.gameObject.SetActive(false);
                ownedGO.SetActive(true);
                availableGO.SetActive(false);
                tierDescription.color = new Color32(17, 40, 60, 255);
            }
            //Disponible
            else if (current.current_tier == badgeTier.tier - 1)
            {
                priceText.gameObject.SetActive(true);
                ownedGO.SetActive(false);
                availableGO.SetActive(true);
                tierDescription.color = new Color32(255, 255, 255, 255);
            }
        }
        else
        {
            // Without progress only tier 1 is offered for purchase; higher tiers are greyed out
            // with no price and no markers.
            if (badgeTier.tier == 1)
            {
                priceText.gameObject.SetActive(true);
                ownedGO.SetActive(false);
                availableGO.SetActive(true);
                tierDescription.color = new Color32(255, 255, 255, 255);
            }
            else
            {
                tierDescription.color = new Color32(110, 125, 156, 255);
                priceText.gameObject.SetActive(false);
                ownedGO.SetActive(false);
                availableGO.SetActive(false);
            }
        }
    }
}
