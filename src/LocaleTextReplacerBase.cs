/*
 * Builds a display string from a prefix, the localized text of a locale key and a suffix, applies
 * a letter-case style and an optional length limit, and hands the result to a subclass that writes
 * it into a text component. The text is rebuilt on the first Start, on inspector edits, when
 * SetLocale changes the key, and on enable when the language differs from the one last recorded.
 * Subclasses supply CheckConfig, which must find the target before any text is written, and
 * SetReplaceString.
 */
using System.Text;
using System.Globalization;
using UnityEngine;

public abstract class LocaleTextReplacerBase : MonoBehaviour {
    [SerializeField] string prefix = "";

    [SerializeField] string sufix = "";

    bool parsed;

    public TextFormat format;

    public enum TextFormat {
        Normal,
        UpperCase,
        LowerCase,
        Capitalize,
        UpperCaseFirst
    }

    /// <summary>
    /// One builder is shared by every instance, so its contents only mean something within a single
    /// ReplaceLiteral call.
    /// </summary>
    static readonly StringBuilder _sb = new StringBuilder();
    [SerializeField] LocaleKey locale;
    [SerializeField] private int truncate;

    string lastLanguage;

    protected abstract bool CheckConfig();

    string _localeText;
    protected abstract void SetReplaceString(string t);

    void OnValidate() {
        ReplaceLiteral();
    }

    void Start() {
        if (parsed) {
            return;
        }
        parsed = true;
        ReplaceLiteral();
    }

    void OnEnable() {

        // The first enable only records the language, because Start builds the text right after
        // it; later enables rebuild only when the language has changed in between.
        if (lastLanguage != null) {

            if (lastLanguage.CompareTo(LocaleManager.currentLanguage) != 0) {
                ReplaceLiteral();
                lastLanguage = LocaleManager.currentLanguage;

            }

        }
        else {
            lastLanguage = LocaleManager.currentLanguage;
        }
    }

    /// <summary>
    /// Sets the replaced text to blank.
    /// </summary>
    public void Clear() {
        SetReplaceString("");
    }

    public void SetLocale(string _new_locale) {
        locale.key = _new_locale;
        ReplaceLiteral();
    }

    void ReplaceLiteral() {
        if (CheckConfig()) {

            if (string.IsNullOrEmpty(locale.key)) {
                SetReplaceString("<color=red>LOCALE KEY MISSING " + name + "</color>");
                return;
            }

            _sb.Clear();
            _sb.Append(prefix);
            _sb.Append(locale.locale);
            _sb.Append(sufix);

            switch (format) {
                case TextFormat.UpperCase:
                    BuilderToUpper();
                    _localeText = _sb.ToString();
                    break;

                case TextFormat.LowerCase:
                    BuilderToLower();
                    _localeText = _sb.ToString();
                    break;

                case TextFormat.Capitalize:
                    BuilderToLower();
                    _localeText = _sb.ToString();
                    // ToTitleCase leaves all-caps words alone, so the text is lowercased first;
                    // for example "GAME OVER" becomes "game over" and then "Game Over".
                    _localeText = CultureInfo.CurrentCulture.TextInfo.ToTitleCase(_sb.ToString());
                    break;

                case TextFormat.UpperCaseFirst:
                    // Only the first character is raised and the rest lowered; for example "hello
                    // WORLD" becomes "Hello world".
                    BuilderToUpperFirst();
                    _localeText = _sb.ToString();
                    break;

                default:
                    _localeText = _sb.ToString();
                    break;
            }
            // A truncate of zero or below keeps the text at full length.
            if (truncate > 0) {
                _localeText = LocaleManager.Truncate(_localeText, truncate, ".");
            }
            SetReplaceString(_localeText);
        }
    }

    static void BuilderToUpper() {
        for (var index = 0; index < _sb.Length; index++) {
            _sb[index] = char.ToUpper(_sb[index]);
        }
    }
    static void BuilderToLower() {
        for (var index = 0; index < _sb.Length; index++) {
            _sb[index] = char.ToLower(_sb[index]);
        }
    }
    static void BuilderToUpperFirst() {

        if (_sb.Length > 0) {
            _sb[0] = char.ToUpper(_sb[0]);

            //convert other to lower case
            for (var index = 1; index < _sb.Length; index++) {
                _sb[index] = char.ToLower(_sb[index]);
            }
        }
    }

    /// <summary>
    /// Walks up through the parents, putting each name in front; an object "Label" under "Panel"
    /// under the root "Canvas" gives "/Canvas/Panel/Label".
    /// </summary>
    public static string GetGameObjectPath(GameObject obj) {
        var path = "/" + obj.name;
        while (obj.transform.parent != null) {
            obj = obj.transform.parent.gameObject;
            path = "/" + obj.name + path;
        }
        return path;
    }
}
