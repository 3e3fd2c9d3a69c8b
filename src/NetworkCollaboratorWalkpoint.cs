/*
 * Sends a network collaborator NPC from the shared source walk point to the upgrade walk point for
 * its collaborator ID. Non-collaborators, and collaborators without a slot, warp to the source
 * point instead.
 */
using System;
using UnityEngine;

public class NetworkCollaboratorWalkpoint : BaseVirtualWalkpoint
{
	[SerializeField]
	protected WalkPoint[] _upgradeWalkpoints = new WalkPoint[0];

	public override bool IsValidWalkPoint(YoutuberID id)
	{
		return ManagerSingleton<DataManager>.Get.network.IsCollaborator(id);
	}

	public override WalkPoint GetWalkPoint(YoutuberID id)
	{
		int collaboratorId = ManagerSingleton<DataManager>.Get.network.GetCollaboratorId(id);

		// Collaborator IDs are 1-based. With 3 entries, ID 3 maps to index 2, while IDs 0 and 4
		// log an error and return null.
		if (collaboratorId <= 0 || _upgradeWalkpoints.Length < collaboratorId)
		{
			Debug.LogError("Collaborator Id is not valid for \"" + id + "\" = " + collaboratorId);
			return null;
		}

		return _upgradeWalkpoints[collaboratorId - 1];
	}

	public override void MoveToWalkpoint(StoryNPCController npc, bool applyAnchorPosition, Action onFinish)
	{
		if (npc == null)
		{
			Debug.LogError("StoryNPCController cannot be null");
			onFinish?.Invoke();
			return;
		}

		if (!IsValidWalkPoint(npc.YoutuberId))
		{
			Debug.LogWarning(npc.YoutuberId + " is not collaborator");
			npc.WarpToWalkpoint(_walkpointSource, applyAnchorPosition, onFinish);
			return;
		}

		// The NPC stays locked under this instance ID for the walk and is unlocked before onFinish
		// runs.
		int walkId = this.GetInstanceID();
		npc.Walk.LockStoryNPC(walkId);

		WalkPoint collabWalkpoint = GetWalkPoint(npc.YoutuberId);

		if (collabWalkpoint == null)
		{
			Debug.LogWarning(npc.YoutuberId + " has no valid WalkPoint in network");
			npc.Walk.UnlockStoryNPC(walkId, false);
			npc.WarpToWalkpoint(_walkpointSource, applyAnchorPosition, onFinish);
			return;
		}

		npc.Walk.MoveNPC(walkId, _walkpointSource.wpName, collabWalkpoint.wpName, () => 
		{
			npc.Walk.UnlockStoryNPC(walkId, false);
			onFinish?.Invoke();
		});
	}
}
