/*
 * Fills one per-level bonus row of a screenplay tree node from a ScreenplayEffectData, or hides
 * the row when there is no effect. The unlock state is passed to the inherited SetUnlockState
 * together with whether the player can pay the effect's talent-point cost. Text colors follow the
 * same owned, available, locked priority using the base panel's colors.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UIScreenplayNodeBonusPanel : UIUnlockablePanel
{
    [SerializeField]
    private TextMeshProUGUI bonusName;
    [SerializeField]
    private TextMeshProUGUI bonusDescription;
    [SerializeField]
    private TextMeshProUGUI bonusCost;
    [SerializeField]
    private TextMeshProUGUI requiredText;

    [SerializeField]
    private bool isBonus;
    public void Setup(UnlockableTrees.ScreenplayEffectData bonusEffect, string required, bool unlocked, bool available, Image iconToChange, int currentPoints)
    {
        // When bonusEffect converts to false the row is hidden through Unsetup instead.
        if (bonusEffect)
        {
            gameObject.SetActive(true);

            SetUnlockState(unlocked, available, ManagerSingleton<DataManager>.get.talentPoints.CanSpendTalentPoints(bonusEffect.TalentPointsCost));
            if (unlocked)
            {
                bonusName.color = ownedColor;
                bonusDescription.color = ownedColor;
            }
            else if (available)
            {
                bonusName.color = availableColor;
                bonusDescription.color = availableColor;
            }
            else
            {
                bonusName.color = lockedColor;
                bonusDescription.color = lockedColor;
            }
            bonusName.text = bonusEffect.Title;
            bonusDescription.text = bonusEffect.Description;
            bonusCost.text = bonusEffect.TalentPointsCost.ToString();

            // The icon is first copied from the tree button's effect icon; rows marked isBonus
            // then replace it with the effect's own sprite, so for them the copy does not last.
            if (iconToChange != null && Icon != null) { Icon.sprite = iconToChange.sprite; }

            if (isBonus) { Icon.sprite = bonusEffect.Icons; }
            requiredText.text = required;

            // The cost turns red whenever the current talent points cannot cover it, independent
            // of the unlocked or available state.
            if (!ManagerSingleton<DataManager>.get.talentPoints.CanSpendTalentPoints(bonusEffect.TalentPointsCost))
            {
                bonusCost.color = new Color32(255, 81, 69, 255); // Red costum color for costs lock
            }
            else
            {
                bonusCost.color = Color.white;
            }
        }
        else
        {
            Unsetup();
        }
    }

    public void Unsetup()
    {
        gameObject.SetActive(false);
    }
}
