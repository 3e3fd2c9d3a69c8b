/*
 * Pairs a target walk point name with the speed for reaching it.
 */
using UnityEngine;

public enum EWalkSpeed
{
	Walking,
	Running,
	Sprint,
	SlowWalking

}

[System.Serializable]
public class NextWalkpoint 
{
	public WalkPointName nextPoint;
	public EWalkSpeed walkSpeed;
}
