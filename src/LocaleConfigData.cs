/*
 * Stores localisation settings as a Unity asset and reads and writes encrypted locale text files
 * in a folder under the streaming-assets path. One instance is loaded from Resources on first
 * request and cached in a static field. Each file method builds its path from
 * FileManager.StreamingAssetsPath plus LocalesFolder and creates that folder if it is missing. It
 * then uses the FileManagerBase singleton when one exists, and otherwise logs a warning and falls
 * back to System.IO. Text is encrypted with EncDec before writing and decrypted after reading with
 * the same key string, so only files written here can be read back by the matching getters.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;
using MelroTia.SavedataSystem;
using MelroTia.SavedataSystem.Internal;

[CreateAssetMenu(fileName = "New Translation Config", menuName = "New Translation Config")]
public class LocaleConfigData : ScriptableObject
{
    #region CONFIG_DATA
    /// <summary>
    /// One translation source entry, serialized so it can be edited as an element of the
    /// TranslationUrls list in the inspector.
    /// </summary>
    [Serializable]
    public class LocaleData
    {
        public string version;
        public List<string> urls;
        public string reference_lang;
        public string forced_lang;
        public bool strict;
        public int skip_lines;
    }
    #endregion

    #region EDITOR
    public List<string> ValidLanguages;
    public List<LocaleData> TranslationUrls;
    public List<CustomTag> CustomTags;
    public List<CustomSingleTag> CustomSingleTags;
    public string LocalesFolder;
    public string LocalesEditorFolder;
    #endregion

    #region CUSTOM_TAG_CLASS
    /// <summary>
    /// Named tag defined by an opening and a closing string; GetCustomTag looks these up by
    /// TagName.
    /// </summary>
    [Serializable]
    public class CustomTag
    {
        public string TagName;
        public string startTag;
        public string endTag;
    }
    /// <summary>
    /// Named tag that is swapped for a single replacement string rather than a start/end pair.
    /// </summary>
    [Serializable]
    public class CustomSingleTag
    {
        public string TagName;
        public string replaceTag;
    }
    #endregion


    #region STATIC_METHODS
    /// <summary>
    /// Cache for GetConfig; it stays null if the asset is absent, so each later call tries the load
    /// again.
    /// </summary>
    static LocaleConfigData configData;
    public static LocaleConfigData GetConfig()
    {
        if (configData == null)
        {
            // The asset must sit at Resources/Locales/LocaleConfig for this to find it.
            configData = Resources.Load<LocaleConfigData>("Locales/LocaleConfig");
        }
        return configData;
    }
    #endregion

    #region LOCALE_FUNCTIONS
    public string GetLocaleTextData()
    {
        return GetLocaleTextData("locales.txt");
    }
    /// <summary>
    /// On the FileManagerBase path a failed read returns an empty string. On the fallback path a
    /// missing file makes File.ReadAllText throw, and this method does not catch it.
    /// </summary>
    public string GetLocaleTextData(string filename)
    {
        DirectoryInfo dir = new DirectoryInfo(FileManager.StreamingAssetsPath + LocalesFolder);
        if (!dir.Exists)
        {
            dir.Create();
        }

        if (ManagerSingleton<FileManagerBase>.get != null)
        {
            string textData;

            if (ManagerSingleton<FileManagerBase>.get.ReadFileWithoutEncrypt(FileManager.StreamingAssetsPath + LocalesFolder + "/" + filename, out textData) == true)
            {
                textData = EncDec.DecryptString(textData, "YOUR_LOCALE_ENCRYPTION_KEY", false);
                return textData;
            }
            else
            {
                return string.Empty;
            }
        }
        else
        {
            Debug.LogWarning("FileManager cannot be loaded because it has not been initialized");

            return EncDec.DecryptString(File.ReadAllText(FileManager.StreamingAssetsPath + LocalesFolder + "/" + filename), "YOUR_LOCALE_ENCRYPTION_KEY", false);
        }
    }
    public void SetLocaleTextData(string text)
    {
        SetLocaleTextData(text, "locales.txt");
    }
    /// <summary>
    /// Encrypts the text and stores it under filename, overwriting any existing file;
    /// GetLocaleTextData with the same filename reverses this.
    /// </summary>
    public void SetLocaleTextData(string text, string filename)
    {
        string textToSave = text;
        textToSave = EncDec.EncryptString(text, "YOUR_LOCALE_ENCRYPTION_KEY");

        DirectoryInfo dir = new DirectoryInfo(FileManager.StreamingAssetsPath + LocalesFolder);
        if (!dir.Exists)
        {
            dir.Create();
        }

        if (ManagerSingleton<FileManagerBase>.get != null)
        {
            if (ManagerSingleton<FileManagerBase>.get.WriteFileWithoutEncrypt(FileManager.StreamingAssetsPath + LocalesFolder + "/" + filename, textToSave) == false)
            {
                // The logged value is the encrypted text, not the caller's input.
                Debug.LogWarning("No locale can be saved :: SetLocaleTextData( " + (textToSave ?? "null") + " )");
                return;
            }
        }
        else
        {
            Debug.LogWarning("FileManager cannot be loaded because it has not been initialized");
            File.WriteAllText(FileManager.StreamingAssetsPath + LocalesFolder + "/" + filename, textToSave);
        }
    }
    /// <summary>
    /// Saves one sheet's key list to excel + ".txt", so "Menu" is written to "Menu.txt". The keys
    /// are expected to be line-separated because GetLocaleExcelKeys splits on line breaks.
    /// </summary>
    public void SetLocaleExcelKeyData(string excel, string keys)
    {
        string encryptedKeys = EncDec.EncryptString(keys, "YOUR_LOCALE_ENCRYPTION_KEY");

        DirectoryInfo dir = new DirectoryInfo(FileManager.StreamingAssetsPath + LocalesFolder);
        if (!dir.Exists)
        {
            dir.Create();
        }

        if (ManagerSingleton<FileManagerBase>.get != null)
        {
            if (ManagerSingleton<FileManagerBase>.get.WriteFileWithoutEncrypt(FileManager.StreamingAssetsPath + LocalesFolder + "/" + excel + ".txt", encryptedKeys) == false)
            {
                Debug.LogWarning("No locale key data can be saved :: SetLocaleExcelKeyData( excel:" + (excel ?? "null") + ", keys:" + (keys ?? "null") + " )");
                return;
            }
        }
        else
        {
            Debug.LogWarning("FileManager cannot be loaded because it has not been initialized");
            File.WriteAllText(FileManager.StreamingAssetsPath + LocalesFolder + "/" + excel + ".txt", encryptedKeys);
        }
    }
    /// <summary>
    /// Returns null when the file is absent or cannot be read, so callers must check for null
    /// separately from an empty list.
    /// </summary>
    public List<string> GetLocaleExcelKeys(string excel)
    {
        DirectoryInfo dir = new DirectoryInfo(FileManager.StreamingAssetsPath + LocalesFolder);
        if (!dir.Exists)
        {
            dir.Create();
        }

        if (ManagerSingleton<FileManagerBase>.get != null)
        {
            if (ManagerSingleton<FileManagerBase>.get.ExistsFile(FileManager.StreamingAssetsPath + LocalesFolder + "/" + excel + ".txt"))
            {
                string textData;
                if (ManagerSingleton<FileManagerBase>.get.ReadFileWithoutEncrypt(FileManager.StreamingAssetsPath + LocalesFolder + "/" + excel + ".txt", out textData) == true)
                {
                    textData = EncDec.DecryptString(textData, "YOUR_LOCALE_ENCRYPTION_KEY", false);

                    // Splits the decrypted text into one entry per line.
                    return new List<string>(Regex.Split(textData, "\n|\r|\r\n"));
                }

                return null;
            }

            return null;
        }
        else
        {
            Debug.LogWarning("FileManager cannot be loaded because it has not been initialized");
            if (File.Exists(FileManager.StreamingAssetsPath + LocalesFolder + "/" + excel + ".txt"))
            {
                return new List<string>(Regex.Split(EncDec.DecryptString(File.ReadAllText(FileManager.StreamingAssetsPath + LocalesFolder + "/" + excel + ".txt"), "YOUR_LOCALE_ENCRYPTION_KEY", false), "\n|\r|\r\n"));
            }

            return null;
        }
    }
    /// <summary>
    /// Gives the sheet names by dropping ".txt" from every .txt file except those whose name ends
    /// in "locales.txt", so "Menu.txt" yields "Menu".
    /// </summary>
    public List<string> GetLocaleExcels()
    {
        List<string> result = new List<string>();

        foreach (var file in Directory.GetFiles(FileManager.StreamingAssetsPath + "/" + LocalesFolder))
        {
            if (file.EndsWith(".txt") && !file.EndsWith("locales.txt"))
            {
                result.Add(Path.GetFileName(file).Replace(".txt", ""));
            }
        }

        return result;
    }
    /// <summary>
    /// With null, every file in the folder is deleted, including locales.txt and files that are not
    /// .txt. With a name, only the files whose name minus ".txt" equals it are deleted.
    /// </summary>
    public void ClearLocaleExcels(string onlyThisExcel = null)
    {
        foreach (var file in Directory.GetFiles(FileManager.StreamingAssetsPath + "/" + LocalesFolder))
        {
            if (onlyThisExcel == null || Path.GetFileName(file).Replace(".txt", "") == onlyThisExcel)
            {
                File.Delete(file);
            }
        }
    }
    public CustomTag GetCustomTag(string tag)
    {
        // Returns the first tag whose TagName matches, or null if there is none.
        return CustomTags.Find(c => c.TagName == tag);
    }
    #endregion
}
