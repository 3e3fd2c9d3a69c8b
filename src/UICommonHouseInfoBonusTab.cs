/*
 * Shows one bonus: its localized name, its value with a percent sign when flagged, and an icon
 * rotated 180 degrees about X to flip it.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UICommonHouseInfoBonusTab:MonoBehaviour
{
    [SerializeField]
    private Image bonusImage;
    [SerializeField]
    private TextMeshProUGUI bonusNameText;
    [SerializeField]
    private TextMeshProUGUI bonusValueText;

    public void Init(string bonusNameKey, int bonusValue, bool isPercentage)
    {
        bonusNameText.text = LocaleManager.getLiteral(bonusNameKey);
        if(isPercentage)
        {
            bonusValueText.text = LocaleManager.formatNumber(bonusValue) + "%";
        }
        else
        {
            bonusValueText.text = LocaleManager.formatNumber(bonusValue);
        }

        Vector3 sign = new Vector3();
        // Zero falls in the else branch, so a bonus of 0 shows the flipped icon.
        if(bonusValue > 0)
        {
            sign.x = 0;
        }
        else
        {
            sign.x = 180;
        }

        bonusImage.transform.localEulerAngles = sign;
    }
}
