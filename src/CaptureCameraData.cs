/*
 * Inspector-set pan and height limits, read through CameraMove's capture point.
 */
using UnityEngine;

public class CaptureCameraData : MonoBehaviour
{
	public float panRadius;

	public float panInnerRadius;
	
	public float panSpeed;

	public float targetMaxHeight;

	public float targetMinHeight;
}
