/*
 * Holds a list of extra poses for this object.
 */
using System.Collections.Generic;
using UnityEngine;

public class ItemPoses : MonoBehaviour
{
	public List<Pose> extraPoses;
}
