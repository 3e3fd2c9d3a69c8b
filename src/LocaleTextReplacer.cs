/*
 * Connects the localisation base class to a UI Text: CheckConfig caches the Text on the same
 * GameObject and reports whether it exists, and SetReplaceString writes into it.
 */
using UnityEngine;
using UnityEngine.UI;
using DB;


/// <summary>
/// Replace normal texts by localizated
/// </summary>
[RequireComponent(typeof(Text))]
public class LocaleTextReplacer : LocaleTextReplacerBase {

    private Text t;
    
    protected override bool CheckConfig() {
        this.t = base.gameObject.GetComponent<Text>();
        return null != this.t;
    }

    protected override void SetReplaceString(string s) {
        this.t.text = s;
    }

}
