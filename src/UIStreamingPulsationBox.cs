/*
 * Displays one combo prompt as gamepad icons and records whether it was answered. SetCombo stores
 * the action list, hides all icons, then lights the base icon at the given index and, for combos
 * longer than one, a second icon showing the button for the combo's second action. Correct and
 * wrong answers both mark the prompt as responded and hide the icons; IsResponded reports that
 * flag. GetCombo returns the stored list for checking input.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;
using TMPro;

using UnityEngine.InputSystem;

public class UIStreamingPulsationBox : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI donationText;
    [SerializeField] private GameObject donationObject;

    [Header("GamepadIcons")]
    [SerializeField] List<Image> gamepadIcons;
    [SerializeField] List<Sprite> gamepadSprites;

    List<UnityEngine.InputSystem.InputAction> Combo;
    bool commentResponded = false;

    public int donationAmount;
    public int emojiIndex;
    public int emojiIndex2;
    public bool patternInput;

	/// <summary>
	/// Shared by the correct and wrong paths, so either answer ends the prompt the same way.
	/// </summary>
	private void RespondComment()
	{
		commentResponded = true;
		HideComboImages();
	}

	public void CorrectCombo()
	{
		RespondComment();
	}

	public void WrongCombo()
	{
		RespondComment();
	}

	public void SetCombo(List<UnityEngine.InputSystem.InputAction> combo, int index, int donationAmount,Color color, bool _isPatternInput = false)
    {
        Combo = combo;
        bool ps4 = false; 
        patternInput = _isPatternInput;
        HideComboImages();
        this.donationAmount = donationAmount;

        if(this.donationAmount > 0)
        {
            donationObject.SetActive(true);
            donationText.text = LocaleManager.formatNumber(this.donationAmount); 
        }            
        else
            donationObject.SetActive(false);

        donationObject.SetActive(false);

        emojiIndex = index;
        // An empty combo lights no icon and leaves emojiIndex2 unchanged.
        if (combo.Count == 1)
        {
            gamepadIcons[index].sprite = gamepadSprites[index];
            gamepadIcons[index].enabled = true;
            gamepadIcons[index].color = color;
            emojiIndex2 = -1;
        }
        else if(combo.Count>1)
        {
            //PINTAR BASE
            gamepadIcons[index].sprite = gamepadSprites[index];
            gamepadIcons[index].enabled = true;
            gamepadIcons[index].color = color;

            // The second icon goes in the next slot, wrapping back two when past the end: with 4
            // slots, index 3 becomes 2.
            index++;
            if (index >= gamepadIcons.Count)
                index -= 2;

            emojiIndex2 = index;
            //PINTAR ACTIVOS
            gamepadIcons[index].sprite = ManagerSingleton<IconsManager>.instance.GetGamepadIcon(Combo[1], ps4);
            gamepadIcons[index].enabled = true;
        }

    }

    /// <summary>
    /// Only logs when the list is empty and still returns it.
    /// </summary>
    public List<UnityEngine.InputSystem.InputAction> GetCombo()
    {
        if (Combo.Count == 0)
            Debug.LogWarning("COMBO WAS NULL");

        return Combo;
    }
    private void HideComboImages()
    {
        gamepadIcons.ForEach(im=> { im.enabled = false; });
    }

    public bool IsResponded()
    {
        return commentResponded;
    }

}
