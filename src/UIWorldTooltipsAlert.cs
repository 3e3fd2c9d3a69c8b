/*
 * Shows or hides the alert by toggling its own GameObject's active state.
 */
using UnityEngine;

public class UIWorldTooltipsAlert : MonoBehaviour
{
    public void ShowAlert()
    {
        gameObject.SetActive(true);
    }

    public void HideAlert()
    {
        gameObject.SetActive(false);
    }
}
