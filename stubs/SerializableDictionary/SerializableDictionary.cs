// Stand-in for the serializable-dictionary package: a dictionary whose entries are kept as serialized key and value lists, so Instantiate copies them.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class SerializableDictionary<TKey, TValue> : IEnumerable<KeyValuePair<TKey, TValue>>
{
    [SerializeField] private List<TKey> keys = new List<TKey>();
    [SerializeField] private List<TValue> values = new List<TValue>();
    [NonSerialized] private Dictionary<TKey, TValue> map;

    private Dictionary<TKey, TValue> Map
    {
        get
        {
            if (map != null) return map;
            map = new Dictionary<TKey, TValue>();
            for (int i = 0; i < keys.Count && i < values.Count; i++) if (keys[i] != null) map[keys[i]] = values[i];
            return map;
        }
    }

    public int Count => Map.Count;
    public Dictionary<TKey, TValue>.KeyCollection Keys => Map.Keys;
    public Dictionary<TKey, TValue>.ValueCollection Values => Map.Values;

    public TValue this[TKey key]
    {
        get => Map[key];
        set
        {
            if (Map.ContainsKey(key)) values[keys.IndexOf(key)] = value;
            else { keys.Add(key); values.Add(value); }
            Map[key] = value;
        }
    }

    public bool ContainsKey(TKey key) => Map.ContainsKey(key);
    public bool Contains(TKey key) => Map.ContainsKey(key);
    public bool TryGetValue(TKey key, out TValue value) => Map.TryGetValue(key, out value);

    public void Add(TKey key, TValue value)
    {
        Map.Add(key, value);
        keys.Add(key);
        values.Add(value);
    }

    public bool Remove(TKey key)
    {
        if (!Map.Remove(key)) return false;
        int i = keys.IndexOf(key);
        keys.RemoveAt(i);
        values.RemoveAt(i);
        return true;
    }

    public void Clear()
    {
        Map.Clear();
        keys.Clear();
        values.Clear();
    }

    public void CopyFrom(IEnumerable<KeyValuePair<TKey, TValue>> source)
    {
        Clear();
        foreach (var pair in source) this[pair.Key] = pair.Value;
    }

    public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator() => Map.GetEnumerator();
    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
}
