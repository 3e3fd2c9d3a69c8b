/*
 * Logs a fixed message each time its GameObject is enabled.
 */
using UnityEngine;

public class FreePlayConTicketsTest : MonoBehaviour
{
	private void OnEnable()
	{
		Debug.Log("TODAY IS FREE TICKET DAY");
	}
}
