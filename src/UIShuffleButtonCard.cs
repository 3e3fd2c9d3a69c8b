/*
 * Marks a card as used when it is clicked: it clears the picture, tints the card with the used
 * color and disables the button so it cannot be clicked again.
 */
using UnityEngine;
using UnityEngine.UI;
using MelroTia.UI;

public class UIShuffleButtonCard : MonoBehaviour
{
    [SerializeField] private Image cardImage = null;
    [SerializeField] private Color usedColor = default;
    [SerializeField] private UIButtonBase button = null;

    public void CardClicked()
    {
        cardImage.sprite = null;
        cardImage.color = usedColor;
        button.interactable = false;
    }
}
