/*
 * Colors a bonus row's name, description and icon with one of three inspector colors and sets only
 * the description text. Unlocked takes priority over available, so unlocked true with available
 * false still uses ownedColor, and neither flag gives lockedColor.
 */
using TMPro;
using MelroTia.UI;
using UnityEngine;
using UnityEngine.UI;

public class UIHorizontalBonusPanel : MonoBehaviour
{
    [SerializeField]
    private TextMeshProUGUI descriptionTxt;
    [SerializeField]
    private TextMeshProUGUI nameTxt;
    [SerializeField]
    private Image icon;
    [SerializeField]
    private Color lockedColor;
    [SerializeField]
    private Color availableColor;
    [SerializeField]
    private Color ownedColor;


    public void SetDescription(string description, bool unlocked, bool available)
    {
        if (unlocked)
        {
            nameTxt.color = ownedColor;
            descriptionTxt.color = ownedColor;
            icon.color = ownedColor;
        }
        else if(available)
        {
            nameTxt.color = availableColor;
            descriptionTxt.color = availableColor;
            icon.color = availableColor;
        }
        else
        {
            nameTxt.color = lockedColor;
            descriptionTxt.color = lockedColor;
            icon.color = lockedColor;
        }

        descriptionTxt.text = description;
    }
}
