/*
 * Wraps Unity's JsonUtility so parse and serialize failures are logged instead of thrown,
 * returning default(T), an empty string or an empty array. Arrays and enumerables go through a
 * wrapper object, so their JSON is an object with an "Items" array rather than a bare array.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class JsonHelper
{
    public static T FromJson<T>(string json)
    {
        try
        {
            return JsonUtility.FromJson<T>(json);
        }
        catch (Exception e)
        {
            Debug.LogError("FromJson( " + (json ?? "null") + " ) :: " + e);
            return default(T);
        }
    }

    public static string ToJson<T>(T data)
    {
        try
        {
            return JsonUtility.ToJson(data);
        }
        catch (Exception e)
        {
            Debug.LogError("ToJson( " + (data == null ? "null" : data.ToString() ?? "data-null") + " ) :: " + e.Message);
            return string.Empty;
        }
    }
    
    #region ARRAYS
    /// <summary>
    /// JsonUtility handles only objects at the top level, so arrays are carried in this field;
    /// array JSON must look like {"Items":[...]}.
    /// </summary>
    [Serializable]
    private class JsonWrapper<T>
    {
        public T[] Items;
    }
    
    public static T[] FromJsonArray<T>(string json)
    {
        // Null, empty or whitespace input returns an empty array without logging.
        if (string.IsNullOrEmpty(json) || string.IsNullOrWhiteSpace(json))
        {
            return new T[]{};
        }
        
        try
        {
            return JsonUtility.FromJson<JsonWrapper<T>>(json).Items;
        }
        catch (Exception e)
        {
            Debug.LogError("FromJsonArray( " + (json ?? "null") + " ) :: " + e);
            return new T[]{};
        }
    }

    public static string ToJsonArray<T>(T[] dataArray)
    {
        try
        {
            return JsonUtility.ToJson(new JsonWrapper<T>
            {
                Items = dataArray
            });
        }
        catch (Exception e)
        {
            string t = string.Empty;
            if (dataArray != null)
            {
                for (int i = 0; i < dataArray.Length; i++)
                {
                    t += "\n[" + i + "] = " + (dataArray[i] == null ? "null" : dataArray[i].ToString() ?? "data-null");
                }
            }
            Debug.LogError("ToJsonArray( " + (dataArray != null ? dataArray.Length.ToString() : "null") + " )" + t);
            Debug.LogError(e);
            return string.Empty;
        }
    }
    
    #endregion
    
    #region ENUMERABLES
    
    /// <summary>
    /// Same format as the array methods; the returned sequence is the parsed array itself.
    /// </summary>
    public static IEnumerable<T> FromJsonEnumerable<T>(string json)
    {
        return FromJsonArray<T>(json);
    }
    
    /// <summary>
    /// Materializes the sequence and writes it in the "Items" wrapper format.
    /// </summary>
    public static string ToJsonEnumerable<T>(IEnumerable<T> dataEnumerable)
    {
        return ToJsonArray(dataEnumerable.ToArray());
    }
    
    #endregion
}
