/*
 * Loads translated strings from tab-separated locale tables into one shared static dictionary, and
 * formats numbers, times and file names for display. loadCurrentLocale chooses a language from the
 * saved LANGUAGE preference or the system language and calls loadLocale. For any code other than
 * "en", loadLocale first loads the "en" table and then overlays the chosen language on top of it.
 * loadCurrentLocale then reads the number separators from the loaded literals and expands
 * {number:...} placeholders once. getLiteral triggers loading when needed and fills positional {0}
 * arguments. It then resolves {name:...}, {trend:...} and {male/female} placeholders on every
 * call. The number formatters read the static separators set during loading, so their output
 * depends on a locale having been loaded first.
 */
using System;
using System.IO;
using System.Text;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using DB;
using MelroTia.SavedataSystem.Internal;

public class LocaleManager
{

    /// <summary>
    /// Thousands separator that the formatNumber overloads insert before every third integer digit.
    /// loadCurrentLocale sets it from the Thousands_separator literal and resets it to a space
    /// whenever the result is longer than one character.
    /// </summary>
    private static string mile_separator = ",";
    /// <summary>
    /// Joins the integer and fractional parts in formatNumber(float, int). It is reset to "."
    /// together with the thousands separator.
    /// </summary>
    private static string decimal_separator = ".";

    /// <summary>
    /// True only when the Symbolic_language literal is exactly "Y". It is forced back to false
    /// whenever the separators fall back to their defaults.
    /// </summary>
    public static bool isSimbolic = false;

    /// <summary>
    /// Lower-cased code of the last table that loadTSVLocale parsed successfully. When the language
    /// came from the system language, it is saved back as the LANGUAGE preference.
    /// </summary>
    public static string currentLanguage = "";
    /// <summary>
    /// Guard that makes loadCurrentLocale run once; only ChangeLocaleLanguege clears it.
    /// </summary>
    public static bool localLanguageLoaded = false;
    public static bool isTestMode = false;

    /// <summary>
    /// Set by loadLocale only after a table has parsed. While it is false, getLiteral and
    /// existsLiteral call loadCurrentLocale.
    /// </summary>
    public static bool isInitialized = false;

    /// <summary>
    /// The language list is read once per process and is not reset when the language changes.
    /// </summary>
    static bool availableLanguagesLoaded = false;
    /// <summary>
    /// Maps each column header (language code) to the display name found in the _language_name row
    /// of locales_LANGS.txt.
    /// </summary>
    public static Dictionary<string, string> available_languages = new Dictionary<string, string>();
    public static Dictionary<string, string> temp_languages;
    /// <summary>
    /// Active key-to-text table. It is null until the first load, replaced when "en" loads and
    /// merged into for other languages.
    /// </summary>
    static Dictionary<string, string> locale = null;
    /// <summary>
    /// Values for {name:...} placeholders, filled through SetGameVar.
    /// </summary>
    static Dictionary<string, string> game_variables = new Dictionary<string, string>();

    /// <summary>
    /// Matches any angle-bracket tag; used by StripTags.
    /// </summary>
    static Regex regHtml = new Regex("<[^>]*>");
    /// <summary>
    /// Matches {male/female} with no braces inside. Group M is the text before the slash and F the
    /// text after it, so "{he/she}" gives M "he" and F "she".
    /// </summary>
    static Regex Pattern = new Regex("{((?<M>[^{^}]+?)/(?<F>[^{^}]+?))}", RegexOptions.Compiled);

    private const string default_locale = "en";
    private const string language_name = "_language_name";

    /// <summary>
    /// Returns a new dictionary built from the active table, so callers cannot change the live
    /// table through it. It returns an empty dictionary when nothing is loaded.
    /// </summary>
    public static Dictionary<string, string> GetCopiedLocales {

        get {
            if(locale == null) {
                return new Dictionary<string, string>();
            } else {
                return new Dictionary<string, string>(locale);
            }
        }

    }

    /// <summary>
    /// Clearing both flags forces loadCurrentLocale to reload with the newly saved code.
    /// Afterwards, {var:...} placeholders are expanded from the game balance table;
    /// loadCurrentLocale on its own leaves them in place.
    /// </summary>
    public static void ChangeLocaleLanguege(string lang) {

        localLanguageLoaded = false;
        isInitialized = false;
        PlayerPrefsCustom.SetString("LANGUAGE", lang);
        loadCurrentLocale();
        resolveCustomVarsBalance();

    }

    public static void loadCurrentLocale() {

        // Repeat calls do nothing until ChangeLocaleLanguege clears the flag.
        if (localLanguageLoaded == true) {
            return;
        }
        // The flag is set before loading. getLiteral calls loadCurrentLocale while isInitialized
        // is false, so a nested call from the getLiteral lines below returns here at once instead
        // of recursing.
        localLanguageLoaded = true;

        temp_languages = new Dictionary<string, string>();

        // An empty string means no language has been saved yet.
        string lang = PlayerPrefsCustom.GetString("LANGUAGE", string.Empty);

        if(lang == "") {            

            // Defaults that stay in effect when no table can be loaded.
            mile_separator = " ";
            decimal_separator = ".";
            isSimbolic = false;

            // Maps the system language to a table code; any language not listed falls back to
            // "en".
            if (Application.systemLanguage == SystemLanguage.English) {
                LocaleManager.loadLocale(default_locale);
            } else if (Application.systemLanguage == SystemLanguage.Spanish || Application.systemLanguage == SystemLanguage.Catalan || Application.systemLanguage == SystemLanguage.Basque) {
                LocaleManager.loadLocale("es");
            } else if (Application.systemLanguage == SystemLanguage.Portuguese) {
                LocaleManager.loadLocale("pt-br");
            } else if (Application.systemLanguage == SystemLanguage.German) {
                LocaleManager.loadLocale("de");
            } else if (Application.systemLanguage == SystemLanguage.French) {
                LocaleManager.loadLocale("fr");
            } else if (Application.systemLanguage == SystemLanguage.Italian) {
                LocaleManager.loadLocale("it");
            } else if (Application.systemLanguage == SystemLanguage.Russian) {
                LocaleManager.loadLocale("ru");
            } else if (Application.systemLanguage == SystemLanguage.Turkish) {
                LocaleManager.loadLocale("tr");
            } else if (Application.systemLanguage == SystemLanguage.Chinese || Application.systemLanguage == SystemLanguage.ChineseSimplified || Application.systemLanguage == SystemLanguage.ChineseTraditional) {
                LocaleManager.loadLocale("zh");
            } else if (Application.systemLanguage == SystemLanguage.Polish) {
                LocaleManager.loadLocale("pl");
            } else if (Application.systemLanguage == SystemLanguage.Korean) {
                LocaleManager.loadLocale("ko");
            } else if (Application.systemLanguage == SystemLanguage.Japanese) {
                LocaleManager.loadLocale("ja");
            } else if (Application.systemLanguage == SystemLanguage.Catalan) {
                LocaleManager.loadLocale("es");
            } else {
                LocaleManager.loadLocale(default_locale);
            }

            // Separators are read only if a table actually loaded. Saving currentLanguage means
            // the next launch takes the saved-language branch.
            if(locale != null && locale.Count > 0) {
                mile_separator = LocaleManager.getLiteral("Thousands_separator");
                decimal_separator = LocaleManager.getLiteral("Decimal_separator");
                isSimbolic = LocaleManager.getLiteral("Symbolic_language") == "Y";
                PlayerPrefsCustom.SetString("LANGUAGE", currentLanguage);
            }
                        
        } else {

            mile_separator = " ";
            decimal_separator = ".";
            isSimbolic = false;
            LocaleManager.loadLocale(lang);

            // If the key is missing, getLiteral returns the key name itself. That name is longer
            // than one character, so the length check below restores the defaults.
            mile_separator = LocaleManager.getLiteral("Thousands_separator");
            decimal_separator = LocaleManager.getLiteral("Decimal_separator");
            isSimbolic = LocaleManager.getLiteral("Symbolic_language") == "Y";
        }

        // getLiteral returns the key when a value is blank. A table value of " " therefore comes
        // back as "Thousands_separator", so the raw value is read directly to keep a space
        // separator.
        if(mile_separator == "Thousands_separator" && locale != null && locale.ContainsKey("Thousands_separator")) {
            mile_separator = locale["Thousands_separator"];
        }

        // Any separator longer than one character, including a key name returned for a missing
        // literal, resets all three settings together.
        if(mile_separator.Length > 1) {
            mile_separator = " ";
            decimal_separator = ".";
            isSimbolic = false;
        }

        // {number:...} placeholders depend only on the literal text, so they are expanded once, at
        // load time.
        resolveCustomVars();

    }
    /// <summary>
    /// Inserts or overwrites the value shown for {name:varname}, recreating the dictionary if it is
    /// null.
    /// </summary>
    public static void SetGameVar(string varname, string vardata) {
        if (game_variables == null) {
            game_variables = new Dictionary<string, string>();
        }

        if (game_variables.ContainsKey(varname)) {
            game_variables[varname] = vardata;
        } else {
            game_variables.Add(varname, vardata);
        }
    }


    /// <summary>
    /// Expands {var:...} placeholders in every literal using the game balance table. It assumes
    /// locale is non-null.
    /// </summary>
    public static void resolveCustomVarsBalance() {

        // Changes are collected first because a Dictionary cannot be modified while it is being
        // enumerated.
        Dictionary<string, string> changeddict = new Dictionary<string, string>();

        foreach (KeyValuePair<string, string> l in LocaleManager.locale) {

            string newtext = resolveCustomVarsBalanceNumber(l.Value);
            if (newtext != l.Value) {

                changeddict.Add(l.Key, newtext);

            }

        }

        foreach (KeyValuePair<string, string> change in changeddict) {

            locale[change.Key] = change.Value;
        }


    }

    /// <summary>
    /// Same two-pass pattern as resolveCustomVarsBalance, but for {number:...} placeholders, and it
    /// returns early when no table is loaded.
    /// </summary>
    static void resolveCustomVars() {
        if (locale == null) {
            Debug.LogWarning("resolveCustomVars cannot be completed because locale is null");
            return;
        }

        Dictionary<string, string> changeddict = new Dictionary<string, string>();

        foreach (KeyValuePair<string, string> l in LocaleManager.locale) {

            string newtext = resolveCustomVarsValueNumber(l.Value);
            if (newtext != l.Value) {

                changeddict.Add(l.Key, newtext);

            }
        }

        foreach (KeyValuePair<string, string> change in changeddict) {

            locale[change.Key] = change.Value;
        }
        
    }

    /// <summary>
    /// Receives a placeholder without braces, such as "number:1500:i", splits it on colons and
    /// dispatches on the first field. The result replaces the whole {...} text in findLabelInText.
    /// Kinds that are not recognised, or are missing fields, resolve to an empty string.
    /// </summary>
    static string resolveCustomVar(string var)  {

        string[] vars = var.Split(":".ToCharArray());

        string resolved = "";

        // key:Other wraps another literal's text in the "bold" custom tag. A key that does not
        // exist resolves to "".
        if(vars[0] == "key") {
            //key has 2 member variables
            if (vars.Length > 1) {
                if (locale.ContainsKey(vars[1])) {
                    LocaleConfigData.CustomTag customTag = LocaleConfigData.GetConfig().GetCustomTag("bold");
                    resolved = customTag.startTag + locale[vars[1]] + customTag.endTag;
                }
            }
        } else if(vars[0] == "var") {
            //key variable has 2 or 3 member variables
            if (vars.Length == 2) {
                // Without a loaded database, the placeholder is returned with its braces, so the
                // text stays unchanged and can be resolved on a later pass.
                if (ManagerSingleton<DataManager>.get != null && ManagerSingleton<DataManager>.get.db != null) {
                    // var:name formats the balance value with thousands separators only.
                    resolved = formatNumber(getBalanceValue(vars[1]));
                } else {
                    return "{"+var+"}";
                }

            } else if (vars.Length > 2) {

                if (ManagerSingleton<DataManager>.get != null && ManagerSingleton<DataManager>.get.db != null) {
                    // var:name:fmt applies the format code, for example "m" for money.
                    resolved = formatCustomVarNumber(getBalanceValue(vars[1]), vars[2]);
                } else {
                    return "{" + var + "}";
                }

            }

        } else if (vars[0] == "number") {          
            // number:value:fmt. For example, "number:1500:i" gives formatNumber(1500, 0), which is
            // "1,500" with a "," separator. A value that is not numeric resolves to "".
            if (vars.Length == 3) {
                long number = 0;
                if(long.TryParse(vars[1], out number) == true) {
                    resolved = formatCustomVarNumber(number, vars[2]);
                }            
            }
        } else if (vars[0] == "name") {
            if (vars.Length > 1 && game_variables != null) {
                if (game_variables.ContainsKey(vars[1]) == true) {
                    resolved = game_variables[vars[1]];
                } else {
                    // An unset game variable shows as "[name:x]", because var still carries the
                    // "name:" prefix.
                    resolved = "["+var+"]";
                }
            }
        } else if (vars[0] == "trend") {

            // trend:Name yields "" for TrendName.None. It yields "#Name" when the database or
            // trend row is missing or the name does not parse. Otherwise it yields the trend's
            // literal wrapped in the tag "quality" + popularity, so popularity 3 selects
            // "quality3", with "#" + literal as the fallback when no such tag exists.
            TrendName trend;
            if (Enum.TryParse(vars[1], out trend) == true) {

                if (trend == TrendName.None) {
                    return "";
                }

                if (ManagerSingleton<DataManager>.get == null || ManagerSingleton<DataManager>.get.db == null) {
                    return "#" + vars[1];
                }

                DB.TrendData db_trend = ManagerSingleton<DataManager>.get.db.TrendData.GetByTrend(trend);

                if(db_trend == null) {
                    return "#" + vars[1];
                }

                int pop = db_trend.GetPopularity(true);

                LocaleConfigData.CustomTag customTag = LocaleConfigData.GetConfig().GetCustomTag("quality" + pop);
                if (customTag != null ) {
                    return customTag.startTag + db_trend.GetTrendLiteral() + customTag.endTag;
                }
                return "#" + db_trend.GetTrendLiteral();

            } else {
                return "#" + vars[1];
            }

        
        }


        return resolved;
    }

    /// <summary>
    /// Only the first slash-separated field is used: "i" means integer, "f" two decimals, "m" money
    /// and "t" the hour string. Other codes give "".
    /// </summary>
    static string formatCustomVarNumber(long value, string formatstring) {
        string[] varstrings = formatstring.Split("/".ToCharArray());

        string resolved = "";

        if(varstrings[0] == "i") {
            resolved = formatNumber(value, 0);
        } else if (varstrings[0] == "f") {
            resolved = formatNumber(value, 2);
        } else if (varstrings[0] == "m") {
            resolved = formatMoney(value);
        } else if (varstrings[0] == "d") {
            resolved = "**decide how to format dates**";
        } else if (varstrings[0] == "t") {
            resolved = GameDateTime.GetHourString(value, 1);
        }



        return resolved;
    }

    /// <summary>
    /// Returns 0 when the database is missing or the ID is unknown, so a missing balance entry
    /// displays as "0".
    /// </summary>
    static long getBalanceValue(string name) {

        if (ManagerSingleton<DataManager>.get != null && ManagerSingleton<DataManager>.get.db != null) {
            var varBalan = ManagerSingleton<DataManager>.get.db.GameBalance.GetByID(name);
            if(varBalan != null) {
                return varBalan.value;
            }
        }
        
        return 0;
    }

    /// <summary>
    /// Each wrapper limits findLabelInText to one placeholder kind. This is how each kind is
    /// expanded at its own time: number at load, var on language change, and name and trend on each
    /// getLiteral call.
    /// </summary>
    static string resolveCustomVarsKey(string newtext) {
        return findLabelInText(newtext, "key:");
    }

    static string resolveCustomVarsName(string newtext) {
        return findLabelInText(newtext, "name:");
    }

    static string resolveCustomVarsBalanceNumber(string newtext) {
        return findLabelInText(newtext, "var:");
    }

    static string resolveCustomVarsValueNumber(string newtext) {
        return findLabelInText(newtext, "number:");
    }

    static string resolveCustomVarsTrends(string newtext) {
        return findLabelInText(newtext, "trend:");
    }


    /// <summary>
    /// Scans for "{" + label and takes everything up to the next "}" as the variable. For example,
    /// in "Cost {number:2000:m}" with label "number:", the variable is "2000:m" and
    /// resolveCustomVar("number:2000:m") formats it as money. Placeholders cannot nest, because the
    /// first "}" ends the variable. The prefix must be followed by at least one more character.
    /// </summary>
    static string findLabelInText(string text, string label) {

        char inizio = '{';
        char fin = '}';

        string separador = "{" + label;
        int longitudseparador = label.Length + 1;

        int longitud = text.Length;
        for (int i = 0; i < longitud; i++) {
            if (text[i] == inizio && i + longitudseparador < longitud && text.Substring(i, longitudseparador) == separador) {
                int posFinal = text.IndexOf(fin, i);
                if (posFinal >= 0) {
                    string variable = text.Substring(i + longitudseparador, (posFinal - i - longitudseparador));
                    string resolved = LocaleManager.resolveCustomVar(label + variable);
                    // Replace swaps every identical placeholder at once. longitud is refreshed
                    // because the text length changes, and scanning continues from the same index.
                    text = text.Replace(separador + variable + fin, resolved);
                    longitud = text.Length;
                }
            }
        }

        return text;
    }

    /// <summary>
    /// time is in days. Multiplying by 24 gives hours, rounded to one decimal, so 0.1 becomes "2.4"
    /// followed by the short hour literal.
    /// </summary>
    public static string formatTime(float time) {
        return (Mathf.Round(time * 24 * 10) / 10.0f).ToString() + " " + LocaleManager.getLiteral("_hora_short");
    }

    /// <summary>
    /// Whole hours with the short hour literal lower-cased, so 0.5 days gives "12".
    /// </summary>
    public static string formatTimeNoDecimal(float time) {
        return (Mathf.Round(time * 24)).ToString() + " " + LocaleManager.getLiteral("_hora_short").ToLower();
    }

    /// <summary>
    /// Splits fractional days into whole days and hours; for example, 1.25 gives 1 day and 6 hours.
    /// Minutes and seconds do not reach the output.
    /// </summary>
    public static string formatTimeLeft(float time) {
        float days = Mathf.FloorToInt(time);
        time -= days;
        time *= 24f;
        float hours = Mathf.FloorToInt(time);
        time -= hours;
        time *= 60f;
        float minutes = Mathf.FloorToInt(time);
        time -= minutes;
        time *= 60f;
        float seconds = Mathf.FloorToInt(time);

        StringBuilder sb = new StringBuilder();

        if (days > 0) {
            if (days == 1) {
                sb.Append(days).Append(" ").Append(LocaleManager.getLiteral("_dia_short").ToLower());
            } else if (days > 1) {
                sb.Append(days).Append(" ").Append(LocaleManager.getLiteral("_dias_short").ToLower());
            }
        }

        // Hours are shown only up to five days. Zero days and zero hours print "0" followed by the
        // hour suffix.
        if (days <= 5) {
            if (hours > 0) {
                sb.Append(" ").Append(hours).Append(LocaleManager.getLiteral("_hora_short").ToLower()); ;
            } else if (days == 0 && hours == 0) {
                sb.Append(hours).Append(LocaleManager.getLiteral("_hora_short").ToLower()); ;
            }
        }

        return sb.ToString();
    }

    /// <summary>
    /// Converts days to hh:mm:ss and leaves out the hours field when it is zero. For example,
    /// 0.0625 days is 1.5 hours, giving "01:30:00". Hours above 99 print in full.
    /// </summary>
    public static string formatTimeLeftSecs(float time) {

        float allhours = time * 24f;
        int hours = Mathf.FloorToInt(allhours);
        int minutes = Mathf.FloorToInt((allhours - hours)* 60f);
        int seconds = Mathf.FloorToInt(((allhours - hours) * 60f - minutes) * 60f);

        // Minutes and seconds are never printed below zero.
        if(minutes < 0) {
            minutes = 0;
        }

        if(seconds < 0) {
            seconds = 0;
        }

        StringBuilder sb = new StringBuilder();

        if (hours > 0) {
            if (hours <= 9) {
                sb.Append("0");
            }
            sb.Append(hours).Append(":");
        }

        if (minutes <= 9) {
            sb.Append("0");
        }
        sb.Append(minutes).Append(":");

        // seconds
        if (seconds <= 9) {
            sb.Append("0");
        }
        sb.Append(seconds);

        return sb.ToString();
    }

    /// <summary>
    /// Same output as formatNumber; no currency symbol is added.
    /// </summary>
    public static string formatMoney(float number, int decimals = 0) {
        return formatNumber(number, decimals);
    }

    /// <summary>
    /// These three wrappers pass straight through to the short formatters under money names.
    /// </summary>
    public static string formatMoneyShort(float number, int decimals = 0) {
        return formatNumberShort(number, decimals);
    }


    public static string formatMoneyShortDecimals(float number, int decimals) {
        return formatNumberShort(number, decimals);
    }


    public static string formatMoneyShortDigits(float number, int decimals, int digits) {
        return formatNumberShortDigits(number, decimals, digits);
    }


    /// <summary>
    /// Walks the digits from right to left and inserts the separator before every third digit. A
    /// minus sign never gets one, so -123456 becomes "-123,456".
    /// </summary>
    public static string formatNumber(long number) {
        string numstr = number.ToString();

        StringBuilder sb = new StringBuilder();

        int longitud = numstr.Length;
        for (int i = longitud - 1; i >= 0; i--) {

            if ((longitud - i - 1) % 3 == 0 && longitud-i-1 > 0 ) {
                if(numstr[i] != '-') {
                    sb.Insert(0, mile_separator);
                }
            }
            sb.Insert(0, numstr[i]);
        }        

        return sb.ToString();
    }

    /// <summary>
    /// Applies the same grouping to a string without parsing it, so whatever characters it holds
    /// are grouped.
    /// </summary>
    public static string formatNumber(string num) {

        StringBuilder sb = new StringBuilder();

        int longitud = num.Length;
        for (int i = longitud - 1; i >= 0; i--) {

            if ((longitud - i - 1) % 3 == 0 && longitud - i - 1 > 0) {
                if (num[i] != '-') {
                    sb.Insert(0, mile_separator);
                }
            }
            sb.Insert(0, num[i]);
        }

        return sb.ToString();

    }

    /// <summary>
    /// decimals 0 truncates toward zero through the long overload, so 1234.9 gives "1,234".
    /// Otherwise a format such as "0.00" is built and the result is split on '.' or ',', which
    /// makes the culture's decimal mark irrelevant. The integer part is then grouped and
    /// decimal_separator rejoins the parts: 1234.5 with 2 decimals gives "1,234.50".
    /// </summary>
    public static string formatNumber(float number, int decimals = 0) {

        if(decimals == 0) {
            return formatNumber((long)number);
        }

        string decimalsstr = "0";

        // Builds "0.0" for one decimal, and appends one more "0" for each further decimal.
        for (int i = 0; i < decimals; i++) {

            if(i == 0) {
                decimalsstr = "0.0";
            } else {
                decimalsstr += "0";
            }
        }

        string[] finalstr;
        if (decimals == 0) {
            finalstr = Mathf.Floor(number).ToString().Split(".,".ToCharArray());
        } else {
            finalstr = number.ToString(decimalsstr).Split(".,".ToCharArray());
        }

        string beforePt = finalstr[0];

        StringBuilder sb = new StringBuilder();

        int longitud = beforePt.Length;
        for (int i = longitud - 1; i >= 0; i--) {

            if ((longitud - i - 1) % 3 == 0 && longitud - i - 1 > 0 ) {

                if(beforePt[i] != '-') {
                    sb.Insert(0, mile_separator);

                }
            }           
            sb.Insert(0, beforePt[i]);
        }

        if (finalstr.Length > 1) {
            sb.Append(decimal_separator).Append(finalstr[1]);
        }

        return sb.ToString();
    }

    /// <summary>
    /// Scales to B, M or K and drops decimals once the scaled value reaches 100. For example,
    /// 2,500,000 with 1 decimal gives "2.5M", and 150,000 gives "150K". K requires more than 1000,
    /// so exactly 1000 stays "1,000". Negative values are never scaled.
    /// </summary>
    public static string formatNumberShort(float num, int decimals = 0) {
        if (num >= 1000000000) {
            return formatNumber(num / 1000000000, (num / 1000000000) >= 100 ? 0 : decimals) + "B";
        }
        if (num >= 1000000) {
            return formatNumber(num / 1000000, (num / 1000000) >= 100 ? 0 : decimals) + "M";
        }
        if (num > 1000) {
            return formatNumber(num / 1000, (num / 1000) >= 100 ? 0 : decimals) + "K";
        }

        return formatNumber(num, num >= 100 ? 0 : decimals);
    }

    /// <summary>
    /// Like formatNumberShort, but floors the scaled value. Requested decimals are still printed,
    /// so 2.9M with 1 decimal gives "2.0M".
    /// </summary>
    public static string formatNumberShort_Floor(float num, int decimals = 0) {
        if (num >= 1000000000) {
            return formatNumber(Mathf.Floor(num / 1000000000), (num / 1000000000) >= 100 ? 0 : decimals) + "B";
        }
        if (num >= 1000000) {
            return formatNumber(Mathf.Floor(num / 1000000), (num / 1000000) >= 100 ? 0 : decimals) + "M";
        }
        if (num > 1000) {
            return formatNumber(Mathf.Floor(num / 1000), (num / 1000) >= 100 ? 0 : decimals) + "K";
        }

        return formatNumber(Mathf.Floor(num), num >= 100 ? 0 : decimals);
    }
    

    /// <summary>
    /// Strips the sign, scales, and forces at least one decimal once a suffix applies. It then
    /// removes decimals until the digit count is at most digits. For example, 1,234,567 with digits
    /// 3 gives "1.23M", and with digits 2 gives "1.2M". Decimals stop at zero, so the integer part
    /// alone may still exceed digits.
    /// </summary>
    public static string formatNumberShortDigits(float num, int decimals, int digits) {

        float fcalc = 0;
        string suffix = "";

        bool negative = false;
        if(num < 0) {
            negative = true;
            num = Mathf.Abs(num);
        }

        if (num >= 1000000000) {
            fcalc = num / 1000000000;
            suffix = "B";
            if(decimals <1) {
                decimals = 1;
            }
        } else if (num >= 1000000) {
            fcalc = num / 1000000;
            suffix = "M";
            if (decimals < 1) {
                decimals = 1;
            }
        } else if (num > 1000) {
            fcalc = num / 1000;
            suffix = "K";
            if (decimals < 1) {
                decimals = 1;
            }
        } else {
            fcalc = num;
            suffix = "";
        }

        string finalnumstr = formatNumber(fcalc, decimals);

        int count = CountDigits(finalnumstr);
        while (count > digits && decimals > 0) {

            decimals--;
            finalnumstr = formatNumber(fcalc, decimals);
            count = CountDigits(finalnumstr);
        }

        if (negative == true) {
            return "-" + finalnumstr + suffix;
        } else {
            return finalnumstr + suffix;
        }

    }



    /// <summary>
    /// Returns only the fractional part of the scaled value, so 2,500,000 gives 0.5. There is no
    /// billions step, and 1000 itself is not scaled.
    /// </summary>
    public static float formatNumberShortDecimals(float num) {
        if(num >= 1000000) {
            return (num / 1000000) - Mathf.Floor(num / 1000000);
        }
        if (num > 1000) {
            return (num / 1000)-Mathf.Floor(num / 1000);
        }
        return num-Mathf.Floor(num);
    }


    /// <summary>
    /// Values of 1000 or more are shown as GHz divided by 1000; for example, 2400 gives "2 GHz"
    /// with 0 decimals.
    /// </summary>
    public static string formatNumberShortMHz(float num, int decimals = 0) {        
        if (num >= 1000) {
            return formatNumber(num / 1000, decimals) + " GHz";
        }
        return formatNumber(num, decimals) + " MHz";
    }

    /// <summary>
    /// Counts digit characters only, so separators, signs and suffixes are ignored.
    /// </summary>
    static int CountDigits(string s) {
        int count = 0;
        for (int i = 0; i < s.Length; i++)
            if (char.IsDigit(s[i]))
                count++;
        return count;
    }

    /// <summary>
    /// Returns "en" for any input.
    /// </summary>
    static string unsuportedLocale(string locale_name) {
        return default_locale;
    }

    /// <summary>
    /// Finds the "key" column, then the row whose key is "_language_name". It adds each later
    /// column with a non-blank value as a header-to-name pair. If the column or row is missing, the
    /// flag stays false, so a later call tries again. A duplicate header makes Add throw.
    /// </summary>
    static void LoadAvailableLangs(string text) {

        if (availableLanguagesLoaded == true) {
            return;
        }

        string[] lines = text.Split("\n".ToCharArray());
        int i = 0;
        // Tabs are trimmed from the header as well, so a trailing tab does not create an extra
        // empty column.
        string[] headers = lines[i].Trim("\r\t\n".ToCharArray()).Split('\t');
        int keyPosition = -1;

        for (int j = 0; j < headers.Length; j++) {
            if (headers[j].ToLower() == "key") {
                keyPosition = j;
            }            
        }

        if (keyPosition == -1) {
            return;
        }

        i = 1;
        for (; i < lines.Length; i++) {
            string[] entries = lines[i].Trim("\r\n".ToCharArray()).Split('\t');

            //locate a language
            if (availableLanguagesLoaded != true) {
                //match key
                if (entries[keyPosition].CompareTo(LocaleManager.language_name) == 0) {
                    available_languages = new Dictionary<string, string>();
                    for (int j = keyPosition + 1; j < headers.Length; j++) {
                        if(string.IsNullOrEmpty(entries[j]) == false && string.IsNullOrWhiteSpace(entries[j]) == false) {
                            available_languages.Add(headers[j], entries[j]);

                        }
                    }

                    availableLanguagesLoaded = true;
                    return;
                }

            }
        }
    }

    static void loadCustomLocale(string locale_name) {
        if (locale_name != default_locale) {
            loadLocale(default_locale);
        }
    }

    /// <summary>
    /// Reads the file through the FileManagerBase singleton, falling back to System.IO when that
    /// singleton is missing. It returns column 1 of the first data row whose column 0 is
    /// "Language_name", and null when there is no file or no such row. It uses fixed columns rather
    /// than the header.
    /// </summary>
    static string loadTSVLocaleHeader(string path) {

        string contents = null;

        if (ManagerSingleton<FileManagerBase>.get != null) {
            if (ManagerSingleton<FileManagerBase>.get.ExistsFile(path)) {
                ManagerSingleton<FileManagerBase>.get.ReadFileWithoutEncrypt(path, out contents);
            }
        } else {
            Debug.LogWarning("FileManager cannot be loaded because it has not been initialized");
            if (File.Exists(path)) {
                contents = File.ReadAllText(path);
            }
        }


        if(contents != null) {
            string[] lines = contents.Split("\n".ToCharArray());
            int i = 0;
            int keyPosition = 0;
            int valuePosition = 1;
            //find header data
            i = 1;
            for (; i < lines.Length; i++) {
                string[] entries = lines[i].Trim("\r\n".ToCharArray()).Split('\t');
                if (entries.Length >= 2 && string.IsNullOrEmpty(entries[keyPosition]) == false && string.IsNullOrEmpty(entries[valuePosition]) == false) {
                    if (entries[keyPosition] == "Language_name") {
                        return entries[valuePosition];
                    }
                }
            }


        }

        return null;
    }

    /// <summary>
    /// Uses the header to find the "key" column and the column whose name matches locale_name
    /// case-insensitively. If either is missing it returns false and leaves locale untouched.
    /// Two-character "\n" sequences in values become real line breaks.
    /// </summary>
    static bool loadTSVLocale(string locale_name, string text, bool additive = false) {
        string[] lines = text.Split("\n".ToCharArray());

        Debug.Log("Loading locale "+locale_name+" additive = " +additive);

        int i = 0;
        string[] headers = lines[i].Trim("\r\t\n".ToCharArray()).Split('\t');
        int keyPosition = -1;
        int valuePosition = -1;

        for (int j = 0; j < headers.Length; j++) {
            if (headers[j].ToLower() == "key") {
                keyPosition = j;
            } else if (headers[j].ToLower() == locale_name.ToLower()) {
                valuePosition = j;
            }
        }


        if (keyPosition == -1 || valuePosition == -1) {
            return false;
        }

        // A non-additive load starts a fresh table; there the first occurrence of a key wins and
        // empty values are kept.
        if (additive == false) {
            locale = new Dictionary<string, string>();
        }

        i = 1;
        for (; i < lines.Length; i++) {
            string[] entries = lines[i].Trim("\r\n".ToCharArray()).Split('\t');
            if (string.IsNullOrEmpty(entries[keyPosition]) == false ) {
                //match key
                if (additive == false) {
                    if (locale.ContainsKey(entries[keyPosition]) == false) {
                        locale.Add(entries[keyPosition], entries[valuePosition].Replace("\\n", "\n"));
                    }
                } else if (additive == true && string.IsNullOrEmpty(entries[valuePosition]) == false) {
                    if (locale.ContainsKey(entries[keyPosition]) == true) {
                        locale[entries[keyPosition]] = entries[valuePosition].Replace("\\n", "\n");
                    } else {
                        locale.Add(entries[keyPosition], entries[valuePosition].Replace("\\n", "\n"));
                    }                       
                }                    
            }
        }

        return true;
    }

    /// <summary>
    /// Fetches "locales_" + the upper-cased code + ".txt", so "pt-br" becomes "locales_PT-BR.txt".
    /// When that text is empty it returns and leaves the previous table and flags as they were.
    /// </summary>
    public static void loadLocale(string locale_name) {

        Debug.Log("Loading locale " + locale_name);

        LocaleConfigData locales_data = LocaleConfigData.GetConfig();
        string locales_text = null;

        if (locales_data != null) {
            locales_text = locales_data.GetLocaleTextData("locales_"+ locale_name.ToUpper()+".txt");
        }

        if (string.IsNullOrEmpty(locales_text) || string.IsNullOrWhiteSpace(locales_text)) {
            Debug.Log("LoadLocales failed");
            return;
        }

        // A recursive call replaces the table with English so the overlay below can fill gaps.
        if (locale_name != default_locale) {
            loadLocale(default_locale);
        }

        if (loadTSVLocale(locale_name, locales_text, locale_name != default_locale)) {
            currentLanguage = locale_name.ToLower();
            isInitialized = true;
        } else {
            Debug.Log("loadTSVLocale failed");
            // On a parse failure, English is reloaded for any non-English code, while
            // currentLanguage keeps its previous value.
            loadCustomLocale(locale_name);
        }

        // Reaching this line means locales_data was non-null, because a null config leaves the
        // text empty and returns early.
        LoadAvailableLangs(locales_data.GetLocaleTextData("locales_LANGS.txt"));
    }

    /// <summary>
    /// Builds one "credit (language name)" line per language column. It skips the key, DESCRIPTION
    /// and VERSION columns and returns "" when the key column, the Language_name row or the Credits
    /// row is missing.
    /// </summary>
    public static string GetLocalesCredits() {
        string locales_text = null;
        locales_text = LocaleConfigData.GetConfig().GetLocaleTextData();



        string[] lines = locales_text.Split("\n".ToCharArray());
        int i = 0;
        string[] headers = lines[i].Trim("\r\t\n".ToCharArray()).Split('\t');
        int keyPosition = -1;


        for (int j = 0; j < headers.Length; j++) {
            if (headers[j].ToLower() == "key") {
                keyPosition = j;
            }
        }

        if (keyPosition == -1) {
            return "";
        }

        int language_namePosition = -1;
        int creditsPosition = -1;

        i = 1;
        for (; i < lines.Length; i++) {
            string[] entries = lines[i].Trim("\r\n".ToCharArray()).Split('\t');
            if (string.IsNullOrEmpty(entries[keyPosition]) == false) {
                //match key
                if (entries[keyPosition] == "Language_name") {
                    language_namePosition = i;
                } else if (entries[keyPosition] == "Credits") {
                    creditsPosition = i;
                }

                // The scan stops as soon as both rows have been found.
                if(language_namePosition != -1 && creditsPosition != -1) {
                    break;
                }
            }
        }

        if(language_namePosition == -1 || creditsPosition == -1) {
            return "";
        }

        string cs = "";

        string[] comps = lines[language_namePosition].Trim("\r\n".ToCharArray()).Split('\t');
        string[] credits = lines[creditsPosition].Trim("\r\n".ToCharArray()).Split('\t');

        for (int j = 0; j < headers.Length; j++) {
            if (j != keyPosition && headers[j] != "DESCRIPTION" && headers[j] != "VERSION") {
                cs += credits[j]+" ("+comps[j]+")" + "\n";
            }            
        }

        return cs;
    }

    public static bool existsLiteral(string key) {
        if (!isInitialized) {
            loadCurrentLocale();
        }
        // Loads on first use, then checks the key directly without resolving any placeholders.
        return locale.ContainsKey(key);
    }


    /// <summary>
    /// Uses the sex of the DataManager's youtuber when the database is loaded, and Male otherwise.
    /// </summary>
    public static string getLiteral(string key, params string[] labels) {

        ESex sex = ESex.Male;
        if (ManagerSingleton<DataManager>.get != null && ManagerSingleton<DataManager>.get.db != null) {
            sex = ManagerSingleton<DataManager>.get.youtuber.sex;
        }

        return getLiteral(key, sex, labels);
    }



    /// <summary>
    /// Returns the key itself when there is no table or the key is missing, so the key's name is
    /// what appears on screen.
    /// </summary>
    public static string getLiteral(string key, ESex sex = ESex.Male, params string[] labels) {
        if (!isInitialized) {
            loadCurrentLocale();
        }

        // Covers an empty table even when isInitialized is true. loadCurrentLocale is guarded, so
        // this does nothing unless its flag was cleared.
        if(locale == null || locale.Count < 1) {
            loadCurrentLocale();
        }

        if (locale == null || key == null || locale.ContainsKey(key)==false) {
            return key;
        }

        string res = locale[key].ToString();

        if(res == null) {
            res = key;
            Debug.LogError("Literal es null: " + (key ?? "null"));
        }


        // {0}, {1} and so on are replaced by position, so "{0} views" with "12" gives "12 views".
        // Extra labels are ignored, and a placeholder without a label stays as it is.
        if(labels != null) {
            for (int i = 0; i < labels.Length; i++) {
                res = res.Replace("{" + i + "}", labels[i]);
            }
        }

        res = resolveCustomVarsName(res);
        res = resolveCustomVarsTrends(res);
        res = resolvePlayerGender(res, sex);

        // A blank result falls back to the key, which is why loadCurrentLocale reads the raw
        // separator when it is a space.
        if (string.IsNullOrEmpty(res) || string.IsNullOrWhiteSpace(res)) {
            res = key;
            Debug.LogError("Literal en blanco: " + (key ?? "null"));
        }

        return res;
    }

    /// <summary>
    /// Removes everything between angle brackets, so "&lt;b&gt;Hi&lt;/b&gt;" becomes "Hi".
    /// </summary>
    public static string StripTags(string InputString) {
        return LocaleManager.regHtml.Replace(InputString, "");
    }

    /// <summary>
    /// Each {a/b} becomes a for any sex other than Female and b for Female, so "{Mr/Ms}" gives "Ms"
    /// for Female. The inner Replace reduces the single match to its group text. Any exception is
    /// logged and the input is returned unchanged.
    /// </summary>
    public static string resolvePlayerGender(string input, ESex sex) {

        
        try {
            if (sex == ESex.Female) {
                return Pattern.Replace(input, delegate (Match match) {
                    return Pattern.Replace(match.Value, "${F}");
                });
            } else {
                return Pattern.Replace(input, delegate (Match match) {
                    return Pattern.Replace(match.Value, "${M}");
                });
            }
        } catch (Exception ex) {
            Debug.LogError(ex);
            return input;
        }

    }

    /// <summary>
    /// Cuts text longer than maximumLength to maximumLength minus the suffix length, trims it and
    /// appends the suffix. For example, "Hello world" with 8 and "..." gives "Hello...". After
    /// trimming, the result can be shorter than maximumLength. Null and short strings are returned
    /// as they are.
    /// </summary>
    public static string Truncate(string s, int maximumLength, string suffix) {

        if (suffix == null) {
            throw new ArgumentNullException("suffix");
        }

        if (maximumLength <= 0) {
            throw new ArgumentException("Maximum length must be greater than zero.", "maximumLength");
        }

        int subStringLength = maximumLength - suffix.Length;

        if (subStringLength <= 0) {
            throw new ArgumentException("Length of suffix string is greater or equal to maximumLength");
        }

        if (s != null && s.Length > maximumLength) {
            var truncatedString = s.Substring(0, subStringLength);
            // incase the last character is a space
            truncatedString = truncatedString.Trim();
            truncatedString = truncatedString + suffix;
            return truncatedString;
        } else {
            return s;
        }
    }

    public static string getValidFilename(string name) {
        // Removes every character that the current platform forbids in file names or paths.
        string invalidRegStr = new string(Path.GetInvalidFileNameChars()) + new string(Path.GetInvalidPathChars());
        for(int i = 0; i < invalidRegStr.Length; i++) {
            char c = invalidRegStr[i];
            name = name.Replace(c.ToString(), "");
        }
        return name;
    }

    /// <summary>
    /// Cuts each part to 15 characters, joins them with underscores and lower-cases the result. It
    /// then keeps only letters, digits and underscores, so "My Save!", "A", "B" gives "mysave_a_b".
    /// </summary>
    public static string getValidFilenameSecure(string name1, string name2, string name3) {

        if(name1.Length > 15) {
            name1 = name1.Substring(0, 15);
        }

        if (name2.Length > 15) {
            name2 = name2.Substring(0, 15);
        }

        if (name3.Length > 15) {
            name3 = name3.Substring(0, 15);
        }

        string s = (name1 + "_" + name2 + "_" + name3).ToLower();
        string str = "";
        int i = 0;
        int length = s.Length;
        while (i < length) {
            char c = s[i];
            if (char.IsLetterOrDigit(c) || c == '_') {
                str += c.ToString();
            }
            i++;
        }
        return str;
    }

    /// <summary>
    /// Only space characters are trimmed; tabs and newlines stay.
    /// </summary>
    public static string TrimString(string text) {
        return text.Trim(' ');
    }

}
