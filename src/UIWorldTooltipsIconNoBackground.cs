/*
 * Shows a tinted sprite over a target and, by default, hides itself three seconds later.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIWorldTooltipsIconNoBackground : UIWorldTooltipsBase
{
    [SerializeField]
    private Image iconImage;

    public void SetTooltipIcon(GameObject reference, Sprite icon, bool autoHide = true)
    {
        SetTooltipIcon(reference, icon, Color.white, autoHide);
    }

    public void SetTooltipIcon(GameObject reference, Sprite icon, Color tintColor, bool autoHide = true) {
        SetTooltip(reference);

        iconImage.sprite = icon;
        iconImage.color = tintColor;
        // Stopping coroutines first keeps an earlier auto-hide from closing the newly set icon
        // early.
        StopAllCoroutines();
        if (autoHide) {
            StartCoroutine(Utils.DelayedFunction(() => { Hide(); }, 3));
        }
    }
}
