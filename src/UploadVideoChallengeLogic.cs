/*
 * Empty ChallengeLogic subtype listed in Unity's asset creation menu; it adds no members.
 */
using System;
using UnityEngine;

[Serializable]
[CreateAssetMenu(menuName = "Logic/Challenge/UploadVideo")]
public class UploadVideoChallengeLogic : ChallengeLogic
{
}
