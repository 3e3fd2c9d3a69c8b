/*
 * Empty serializable type that marks execution-flow fields such as next and Previous.
 */
using XNode;
using UnityEngine;

[System.Serializable]
public class SentencePort
{
}
