/*
 * Another empty ChallengeLogic subtype; only its type and asset menu entry differ.
 */
using System;
using UnityEngine;

[Serializable]
[CreateAssetMenu(menuName = "Logic/Challenge/UploadVideoWithTrend")]
public class UploadVideoTrendChallengeLogic : ChallengeLogic
{
}
