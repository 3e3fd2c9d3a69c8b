/*
 * Base for slider settings options that adapt to keyboard or gamepad. With a keyboard,
 * CheckKeyboard detaches the handle and fill rects so the Slider no longer drives them; otherwise
 * it reattaches the serialized ones. DisableInteract turns off the Slider component.
 */
using UnityEngine;
using UnityEngine.UI;
using MelroTia.UI;

[RequireComponent(typeof(Slider))]
public class UISettingsOption_keyborard : MonoBehaviour
{
	[SerializeField] protected Slider slider;
	[SerializeField] protected RectTransform handleRect;
	[SerializeField] protected RectTransform fillRect;

	protected virtual void OnValidate() {}

	public virtual void DisableInteract()
	{
		slider.enabled = false;
	}

	public virtual void CheckKeyboard()
    {
		if (ManagerSingleton<InputManager>.get != null && !ManagerSingleton<InputManager>.get.ControllerActive && slider != null)
        {
			slider.handleRect = null;
			slider.fillRect = null;
        }
        else
        {
			if(handleRect != null)
				slider.handleRect = handleRect;
			if (fillRect != null)
				slider.fillRect = fillRect;
		}
    }
}
