/*
 * Non-generic, Serializable SerializableDictionary subclass mapping strings to Unity objects.
 */
using UnityEngine;
using System;

[Serializable]
public class StringObjectDictionary : SerializableDictionary<string, UnityEngine.Object>
{
}
