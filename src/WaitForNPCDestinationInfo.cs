/*
 * Serializable setup for one character in a destination wait clip: who moves, from which walk
 * point to which, how fast and after what delay, and whether the NPC is unlocked with its position
 * restored on arrival.
 */
using UnityEngine;

[System.Serializable]
public class WaitForNPCDestinationInfo
{
	[Space]
	public YoutuberID storyNPC;
	public bool continueCalendarOnArrive;
	public bool restorePosition;
	[Space]
	public WalkPointName initialWalkpoint;
	public float waitDelay;
	[Space]
	public WalkPointName finalWalkpoint;
	public EWalkSpeed walkSpeed;

	public WaitForNPCDestinationInfo(YoutuberID storyNPC, WalkPointName initialWalkpoint, WalkPointName finalWalkpoint, bool continueCalendarOnArrive,bool restorePosition, float waitDelay, EWalkSpeed walkSpeed)
	{
		this.storyNPC = storyNPC;
		this.initialWalkpoint = initialWalkpoint;
		this.finalWalkpoint = finalWalkpoint;
		this.continueCalendarOnArrive = continueCalendarOnArrive;
		this.restorePosition = restorePosition;
		this.waitDelay = waitDelay;
		this.walkSpeed = walkSpeed;
	}
}
