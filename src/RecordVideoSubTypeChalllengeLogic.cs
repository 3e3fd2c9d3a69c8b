/*
 * Declares a ChallengeLogic asset type that adds no members of its own.
 */
using UnityEngine;

[System.Serializable]
[CreateAssetMenu(menuName = "Logic/Challenge/RecordVideoWithSubtype")]
public class RecordVideoSubTypeChalllengeLogic : ChallengeLogic
{
}
