/*
 * Defines an abstract component that picks a walk point for an NPC's ID and moves that NPC there.
 */
using System;
using UnityEngine;

public abstract class BaseVirtualWalkpoint : MonoBehaviour
{
	[SerializeField]
	protected WalkPoint _walkpointSource;

	public abstract bool IsValidWalkPoint(YoutuberID id);
	public abstract WalkPoint GetWalkPoint(YoutuberID id);
	public abstract void MoveToWalkpoint(StoryNPCController npc, bool applyAnchorPosition, Action onFinish);
}
