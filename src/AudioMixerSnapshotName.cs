/*
 * Serializable SuperEnum subtype that adds no members of its own.
 */
using UnityEngine;

[System.Serializable]
public class AudioMixerSnapshotName : SuperEnum
{

}
