/*
 * Keeps one shared ScriptableObject per asset name in a static dictionary.
 * AddScriptableObjectToPool returns the entry already registered under that name, or registers
 * one: GameEvent types get a runtime copy, and other types are stored as given.
 * GetScriptableObjectFromPool only looks up and returns null if nothing is registered. Purge
 * clears the listeners of the stored GameEvents but keeps their entries.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.ResourceManagement.AsyncOperations;
using UnityEngine.SceneManagement;
using UnityEngine.ResourceManagement.ResourceProviders;
using System;

public class ScriptableObjectsPool
{
    static readonly Dictionary<string, ScriptableObject> scriptableObjectPool = new Dictionary<string, ScriptableObject>();

    public static T AddScriptableObjectToPool<T>(T scriptable) where T : ScriptableObject
    {     
        if(scriptable == null) {
            return scriptable;
        }

        // Distinct assets that share a name also share one entry.
        string key = scriptable.name;
        if (!scriptableObjectPool.ContainsKey(key))
        {
            scriptableObjectPool.Add(key, null);
        }

        // Unity's null check is also true for a destroyed object, so an entry that has been
        // destroyed is registered again.
        if (scriptableObjectPool[key] == null)
        {
            return GetInstance(scriptable);
        }
        else
        {
            return (T)scriptableObjectPool[key];
        }
    }

    public static T GetScriptableObjectFromPool<T>(T scriptable) where T : ScriptableObject
    {
        ScriptableObject so = null;
        if (scriptable != null)
        {
            scriptableObjectPool.TryGetValue(scriptable.name, out so);
        }

        if (so != null)
        {
            return (T)so;
        }
        return default(T);
    }

    public static void Purge()
    {
        foreach (KeyValuePair<string, ScriptableObject> kvp in scriptableObjectPool)
        {
            GameEvent ge = kvp.Value as GameEvent;
            if (ge != null)
            {
                ge.RemoveAllListeners();
            }
        }
    }

    static bool NeedsCopy(ScriptableObject so)
    {
        Type soType = so.GetType();

        // Check if the instance is a derivative of the GameEvent class.
        return(typeof(GameEvent).IsAssignableFrom(soType));
    }

    static T GetInstance<T>(T scriptable) where T : ScriptableObject
    {
        T result;
        string key = scriptable.name;
        if (NeedsCopy(scriptable))
        {
            result = UnityEngine.Object.Instantiate(scriptable);
            // Instantiate adds a clone suffix to the name; restoring the name keeps later lookups
            // by name pointing at this copy.
            result.name = key;
            scriptableObjectPool[key] = result;
            return result;
        }
        else
        {
            scriptableObjectPool[key] = scriptable;
            return scriptable;
        }

    }
}
