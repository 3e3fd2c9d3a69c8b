/*
 * Sets the title label to the localized text for the given key.
 */
using TMPro;
using UnityEngine;

public class UITubiticketsCosmeticTitleBlock : MonoBehaviour
{
    [SerializeField]
    private TextMeshProUGUI title;

    public void SetTitle(string title_key)
    {
        title.text = LocaleManager.getLiteral(title_key);
    }
}
