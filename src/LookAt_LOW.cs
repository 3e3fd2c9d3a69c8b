/*
 * Every frame, turns this object toward target; the second LookAt, with world left as up, decides
 * the final rotation.
 */
using UnityEngine;

public class LookAt_LOW : MonoBehaviour
{
	public Transform target;

	private Transform _transform;

	void Start()
	{
		_transform = transform;
	}

	// Update is called once per frame
	void Update()
	{
		_transform.LookAt(target);
		_transform.LookAt(target, Vector3.left);
	}
}
