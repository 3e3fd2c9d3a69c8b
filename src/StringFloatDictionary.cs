/*
 * Closed, serializable string-to-float dictionary; the graph keeps its local variables in it.
 */
using UnityEngine;

[System.Serializable]
public class StringFloatDictionary : SerializableDictionary<string, float> { }
