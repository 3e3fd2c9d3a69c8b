/*
 * Event handlers that only write an error-level log line when called.
 */
using UnityEngine;
using UnityEngine.UI;

public class TestLogic : MonoBehaviour
{
	void Start ()
	{
	}
	
	void Update ()
	{
		
	}

	public void Lost(GameEventData data)
	{
		Debug.LogError("DEVICELOST");
	}
	
	public void Regained(GameEventData data)
	{
		Debug.LogError("DEVICEREGAINED");
	}
}
