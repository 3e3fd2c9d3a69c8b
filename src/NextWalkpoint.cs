using UnityEngine;

public enum EWalkSpeed
{
	Walk,
	Run,
	Sprint

}

[System.Serializable]
public class NextWalkpoint 
{
	public WalkPointName nextPoint;
	public EWalkSpeed walkSpeed;
}
