/*
 * Declares a ChallengeLogic asset type that adds no members of its own.
 */
using UnityEngine;

[System.Serializable]
[CreateAssetMenu(menuName = "Logic/Challenge/Do Streaming")]
public class DoStreamingChallengeLogic : ChallengeLogic
{
}
