/*
 * Serializable reference to a localised string, made of a key and optional parameter keys that
 * LocaleManager resolves each time the text is read.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class LocaleKey
{
    #region VARS
    [SerializeField]
    string excel;
    [SerializeField]
    public string key;
    [SerializeField]
    public List<string> parameters;
    #endregion

    #region PROPS
    public string locale
    {
        // Each parameter is itself resolved as a key before being passed as an argument, so
        // parameters hold keys, not literal values.
        get { return LocaleManager.getLiteral(key, parameters == null ? null : parameters.ConvertAll(a => (LocaleManager.getLiteral(a))).ToArray()); }
    }
    #endregion

    #region METHODS
    public override string ToString()
    {
        return locale;
    }
    #endregion

    #region SETTERS_AND_GETTERS
    public void SetExcel(string _excel)
    {
        excel = _excel;
    }
    public string GetExcel()
    {
        return excel;
    }
    public void SetKey(string _key)
    {
        // Changing the key clears any parameters meant for the previous key.
        key = _key;
        parameters = new List<string>();
    }
    #endregion
}
