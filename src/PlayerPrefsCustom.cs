/*
 * Static front for Unity PlayerPrefs that tracks whether anything was written, so Save flushes to
 * disk only after a set or delete made through this class. Bools are stored as the strings "1" and
 * "0".
 */
using UnityEngine;
using UnityEngine.Events;

public class PlayerPrefsCustom
{
    public static string playerPrefsFileName = "PlayerPrefs";
    public static string playerprefsExt = ".ppr";

    /// <summary>
    /// Set by every setter and delete and cleared by Save; writes made directly to PlayerPrefs do
    /// not set it.
    /// </summary>
    static bool has_changes = false;
	
    /// <summary>
    /// Calls the callback synchronously, when one is given, and always reports true.
    /// </summary>
    public static bool Initialize(UnityEngine.Events.UnityAction OnPlayerPrefsLoaded)
    {
        if (OnPlayerPrefsLoaded != null){OnPlayerPrefsLoaded();}
        return true;
    }
    
    public static string GetString(string key, string default_value = "") 
    {
        return PlayerPrefs.GetString(key, default_value);
    }
    
    public static void SetString(string key, string value) 
    {
        PlayerPrefs.SetString(key, value);
        has_changes = true;
    }

    public static int GetInt(string key, int default_value = 0) 
    {
        return PlayerPrefs.GetInt(key, default_value);
    }
    
    public static void SetInt(string key, int value) 
    {
        PlayerPrefs.SetInt(key,value);
        has_changes = true;
    }

    public static float GetFloat(string key, float default_value = 0.0f) 
    {
        return PlayerPrefs.GetFloat(key, default_value);
    }
    
    public static void SetFloat(string key, float value) 
    {
        PlayerPrefs.SetFloat(key,value);
        has_changes = true;
    }

    public static bool GetBool(string key, bool default_value)
    {
        // The default goes through the same "1"/"0" encoding; only a value starting with "1" reads
        // as true.
        string valor = GetString(key, (default_value ? 1 : 0).ToString());

        if(valor.Substring(0,1) == "1")return true;
            else return false;
    }

    public static void SetBool(string key, bool value)
    {
        SetString(key, (value ? 1 : 0).ToString());
    }

    static string dump()
    {
        string result = "";

        return result;
    }

    static void parse(string data)
    {     

    }

    public static void Save()
    {
        // Skipped when nothing has changed since the last Save.
        if (!has_changes)
            return;
		
        has_changes = false;
        PlayerPrefs.Save();
    }

    public static void DeleteKey(string key)
    {
        PlayerPrefs.DeleteKey(key);	
        has_changes = true;		
    }

    public static void DeleteAll()
    {
        PlayerPrefs.DeleteAll();	
        has_changes = true;
    }
}
