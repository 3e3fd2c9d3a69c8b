/*
 * Sets the title and message text through the locale replacers, then activates the tooltip. Any
 * disable, including a parent's, runs Hide.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIWorldTooltipsMessage : UIWorldTooltipsBase
{
    [SerializeField]
    private LocaleTextReplacerTMP title;
    [SerializeField]
    private LocaleTextReplacerTMP message;

    public void ShowMessage(string t, string m)
    {
        title.SetLocale(t);
        message.SetLocale(m);
        gameObject.SetActive(true);
    }

    protected override void OnDisable()
    {
        Hide();
        base.OnDisable();
    }
}
