/*
 * One screenplay tier row. An unlocked tier shows the given name and icon in the unlocked color
 * with the available panel on; a locked tier shows the lock sprite and a localized "blocked" text
 * in the locked color, with the panel off.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UIScreenplayInfoPanelTier : MonoBehaviour
{
    [SerializeField] private GameObject availablePanel = default;
    [SerializeField] private TextMeshProUGUI description = default;
    [SerializeField] private Image icon = default;

    [SerializeField] private Sprite _lockSprite = default;
    [SerializeField] private Color32 lockedColor = default;
    [SerializeField] private Color32 UnlockedColor = default;

    public void Init(bool isUnlocked, string name, Sprite _icon = null)
    {
        availablePanel.SetActive(isUnlocked);
        if (isUnlocked)
        {
            icon.color = UnlockedColor;
            description.color = UnlockedColor;
            description.text = name;
            // _icon defaults to null, so calling without it clears the icon.
            icon.sprite = _icon;
        }
        else
        {
            icon.color = lockedColor;
            description.color = lockedColor;
            icon.sprite = _lockSprite;
            description.text = LocaleManager.getLiteral("_ui_screenplay_tier_blocked");
        }
    }
}
