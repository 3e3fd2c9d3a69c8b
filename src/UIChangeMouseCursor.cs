/*
 * Sets the hardware cursor to the chosen texture, hotspot and mode once at Start.
 */
using UnityEngine;

public class UIChangeMouseCursor : MonoBehaviour
{
	[SerializeField]
	private Texture2D cursorTexture;

	[SerializeField]
	private CursorMode cursorMode;

	[SerializeField]
	private Vector2 hotSpot;

	private void Start()
	{
		Cursor.SetCursor(cursorTexture, hotSpot, cursorMode);
	}
}
