/*
 * Every frame, turns this object toward target, using world right as up.
 */
using UnityEngine;

public class LookAt_LOW_2 : MonoBehaviour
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
		_transform.LookAt(target, Vector3.right);
	}
}
