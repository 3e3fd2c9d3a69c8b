/*
 * Declares a ChallengeLogic asset type that adds no members of its own.
 */
using UnityEngine;

[System.Serializable]
[CreateAssetMenu(menuName = "Logic/Challenge/ChangeGameState")]
public class ChangeGameStateChallengeLogic : ChallengeLogic
{
}
