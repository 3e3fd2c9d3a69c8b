/*
 * Serializable SuperEnum subtype that declares no members of its own.
 */
using UnityEngine;

[System.Serializable]
public class GlobalVars : SuperEnum
{
}
