/*
 * Sets up one selectable clickbait option: its localised text, a thermometer for its view bonus
 * and star icons for its subscriber effect. Its Toggle reports selection and deselection with the
 * displayed text.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UIPublishVideoClickbaitBox : MonoBehaviour
{
    [SerializeField] TextMeshProUGUI text;
    [SerializeField] List<Image> subsIcons;
    [SerializeField] UICommonTermometer termo;
    [SerializeField] Color disabledIconColor;

    public void Init(DB.ClickbaitEffects effect, string screenplay, string itemName, string trend, Action<DB.ClickbaitEffects, string> onSelect, Action<string> onDeselect)
    {
        if (onSelect != null)
        {
            Toggle t = GetComponent<Toggle>();
            if (t != null)
            {
                // Clears earlier listeners so that reusing the box with a new effect does not fire
                // old callbacks too.
                t.onValueChanged.RemoveAllListeners();
                t.onValueChanged.AddListener((on) =>
                {
                    if (on)
                    {
                        if (onSelect != null)
                        {
                            // The localised text, not the effect key, identifies the choice to the
                            // listener.
                            onSelect(effect, text.text);
                        }
                    }
                });
                t.onValueChanged.AddListener((on) =>
                {
                    if (!on)
                    {
                        // Deselection is wired only when onSelect was given. It assumes onDeselect
                        // is non-null then.
                        onDeselect(text.text);
                    }
                });
            }
        }

        text.text = LocaleManager.getLiteral(effect.key, screenplay, itemName, trend);
        termo.SetTemperature(effect.views_bonus, -1);

        int numStars = 0;
        // Hard gives 3 stars, Mid 2, Soft 1, and any other engagement 0.
        switch (effect.subs_engagement)
        {
            case EngagementAction.VideoClickbaitHard:
                numStars = 3;
                break;
            case EngagementAction.VideoClickbaitMid:
                numStars = 2;
                break;
            case EngagementAction.VideoClickbaitSoft:
                numStars = 1;
                break;
        }

        // The first numStars icons are lit and the rest dimmed. For example, Mid with three icons
        // gives two white and one disabled.
        for (int i = 0; i < subsIcons.Count; i++)
        {
            if (i < numStars)
            {
                subsIcons[i].color = Color.white;
            }
            else
            {
                subsIcons[i].color = disabledIconColor;
            }
        }
    }

    public void selectToggleState(bool ison)
    {
        Toggle t = GetComponent<Toggle>();
        if (t != null)
        {
            t.isOn = ison;
        }
    }
}
