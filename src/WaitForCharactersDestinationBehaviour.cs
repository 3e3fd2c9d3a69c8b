/*
 * Timeline behaviour that, on its first processed frame at play time, places each listed character
 * at a start walk point and sends it to a final one. The player is warped and then walks after
 * waitDelay. Story NPCs are locked to this controller, warped and moved. Each arrival sends a
 * resume request to the bound PlayableDirectorController, and so does a player entry with no final
 * point. pauseCompleted makes the setup run once per graph start.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;

[System.Serializable]
public class WaitForCharactersDestinationBehaviour : PlayableBehaviour
{
	public WaitForNPCDestinationInfo[] waitForNPCDestinations;
	private PlayableDirectorController playableDirectorController;
	private bool pauseCompleted;
	/// <summary>
	/// Instance ID of the controller's game object, used as the lock owner when NPCs are locked,
	/// moved and unlocked.
	/// </summary>
	private int idController;

	public override void ProcessFrame(Playable playable, FrameData info, object playerData)
	{
		if (!pauseCompleted)
		{
			if (!Application.isPlaying)
			{
				return;
			}

			this.playableDirectorController = playerData as PlayableDirectorController;
			if (!this.playableDirectorController)
			{
				return;
			}

			idController = this.playableDirectorController.gameObject.GetInstanceID();

			// Every NPC in this clip is locked with the value int.MaxValue.
			int lockPriority = int.MaxValue;
			foreach (WaitForNPCDestinationInfo waitInfo in this.waitForNPCDestinations)
			{

				if (waitInfo.storyNPC == YoutuberID.you)
				{
					WalkPoint initialWalkpoint = SpawnerManager.get.GetAnchor(waitInfo.initialWalkpoint.ToString());
					WalkPoint finalWalkpoint = SpawnerManager.get.GetAnchor(waitInfo.finalWalkpoint.ToString());
					if (initialWalkpoint != null)
					{
						PlayerManager.get.ThirdPersonCharacter.Warp(initialWalkpoint.transform);							
					}
					if (finalWalkpoint != null)
					{
						PlayerManager.get.EnableWalking();
						PlayerManager.get.CustomThirdPersonUserControl.StartCoroutine(cPlayerStartMoving(finalWalkpoint, waitInfo));
					}
					else
					{
						// With no final point, the player counts as arrived at once.
						this.playableDirectorController.RequestResumeTimeline();
					}
				}
				else
				{
					StoryNPCController storyNPCController = NPCManager.get.GetStoryNPCByID(waitInfo.storyNPC);
					storyNPCController.LockStoryNPC(this.idController, lockPriority);
					storyNPCController.WarpToWalkpoint(ScenePaths.get.GetWalkPoint(waitInfo.initialWalkpoint), true, () =>
					{
						// An NPC whose final point equals its start, or whose final name is empty,
						// is warped but not moved, so OnNPCArrives is never called for it.
						if (waitInfo.initialWalkpoint != waitInfo.finalWalkpoint && !string.IsNullOrEmpty(waitInfo.finalWalkpoint.ToString()))
						{
							storyNPCController.RestorePositionAnchor(() =>
							{
								storyNPCController.MoveNPC(this.idController, waitInfo.initialWalkpoint, waitInfo.finalWalkpoint, OnNPCArrives);
							});
						}
					});
				}
			}

			this.pauseCompleted = true;
		}
	}

	IEnumerator cPlayerStartMoving(WalkPoint destination, WaitForNPCDestinationInfo waitInfo)
    {
		// Only player entries wait for waitDelay; NPC entries do not read it here.
		yield return MelroTia.Yielder.Seconds(waitInfo.waitDelay, "WaitForCharactersDestinationBehaviour");
		PlayerManager.get.CustomThirdPersonUserControl.SetTarget(destination.transform, () =>
		{
			this.playableDirectorController.RequestResumeTimeline();
		}, waitInfo.walkSpeed);		
	}

	private void OnNPCArrives(YoutuberID storyNPC)
	{
		this.playableDirectorController.RequestResumeTimeline();
		for (int i = 0; i < this.waitForNPCDestinations.Length; i++)
		{
			// Only entries with continueCalendarOnArrive are unlocked, and every matching entry
			// for the arrived NPC is handled.
			if (this.waitForNPCDestinations[i].storyNPC == storyNPC && this.waitForNPCDestinations[i].continueCalendarOnArrive)
			{
				NPCManager.get.GetStoryNPCByID(this.waitForNPCDestinations[i].storyNPC).UnlockStoryNPC(this.idController, this.waitForNPCDestinations[i].restorePosition, true);
			}
		}
	}

    public override void OnGraphStart(Playable playable)
	{
		base.OnGraphStart(playable);
		// Cleared on each graph start, so replaying the timeline runs the setup again.
		this.pauseCompleted = false;
	}
}
