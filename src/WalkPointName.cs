/*
 * Named reference to a scene point. FindWalkPoint looks up a scene object by the stored name and
 * caches its WalkPoint. It returns null when none is found and retries on the next call.
 */
using UnityEngine;

[System.Serializable]
public class WalkPointName : SuperEnum
{
	[SerializeField] private SceneType scene;
	public SceneType WalkPointScene => scene;

	private WalkPoint realWalkpoint;
	public WalkPoint FindWalkPoint()
	{
		if (realWalkpoint != null)
			return realWalkpoint;

		GameObject go = GameObject.Find(ToString());
		if (go != null)
		{
			WalkPoint point = go.GetComponent<WalkPoint>();
			if (point != null)
			{
				realWalkpoint = point;
				return point;
			}
		}

		return null;
	}
}
