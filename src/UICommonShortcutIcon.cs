/*
 * Shows the gamepad sprite that IconsManager returns for an input action, and leaves the image
 * unchanged when no IconsManager exists.
 */
using UnityEngine;
using UnityEngine.UI;

public class UICommonShortcutIcon : MonoBehaviour
{
	public Image shortcutIcon;

	public void SetShortcutImage(UnityEngine.InputSystem.InputAction action)
	{
		if (ManagerSingleton<IconsManager>.get != null)
		{
			shortcutIcon.sprite = ManagerSingleton<IconsManager>.get.GetGamepadIcon(action, false);
		}
	}
}
