/*
 * Writes the built locale text into the TextMeshProUGUI on the same object; CheckConfig fetches
 * that component on every rebuild, so SetColor needs a rebuild to have run first.
 */
using UnityEngine;
using TMPro;
/// <summary>
/// Script: parses prefix + locale text + sufix string into 
/// the TextMeshProUGUI component
/// </summary>
[RequireComponent(typeof(TextMeshProUGUI))]
public class LocaleTextReplacerTMP : LocaleTextReplacerBase {

    TextMeshProUGUI t;

    public void SetColor(Color c) {
        t.color = c;
    }

    protected override bool CheckConfig() {
        t = gameObject.GetComponent<TextMeshProUGUI>();
        return t != null;
    }

    protected override void SetReplaceString(string s) {
        if (t != null) {
            t.text = s;
        }
    }
}
