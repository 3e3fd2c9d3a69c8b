/*
 * Slider option with a click-catching button that is shown only with a keyboard. A click picks the
 * option under the mouse and uses that option's index as the slider value.
 */
using UnityEngine;
using UnityEngine.UI;
using MelroTia.UI;

public class UISlider_keyboard : UISettingsOption_keyborard
{
    [SerializeField] RectTransform[] options;
    [SerializeField] Button button;

    protected override void OnValidate()
	{
		base.OnValidate();
	}

	public override void DisableInteract()
	{
		base.DisableInteract();
		button.enabled = false;
	}

	private void GetOptions()
    {
    }

	private void Start()
	{
		CheckKeyboard();
	}

	public override void CheckKeyboard()
	{
		base.CheckKeyboard();
		// Otherwise the button is hidden, leaving the slider to gamepad input.
		if (ManagerSingleton<InputManager>.get != null && !ManagerSingleton<InputManager>.get.ControllerActive && button != null && slider != null)
		{
			button.gameObject.SetActive(true);
			button.onClick.RemoveAllListeners();
			button.onClick.AddListener(OnClick);
		}
		else
		{
			if (button != null)
			{
				button.gameObject.SetActive(false);
			}
		}
	}

	
    public void OnClick()
	{
		// check if the last input was by keyboard
		if (ManagerSingleton<InputManager>.get != null && !ManagerSingleton<InputManager>.get.ControllerActive) 
		{

			if(options != null && options.Length != 0)
            {
				for (int i=0; i<options.Length; i++)
				{
					// Tests the legacy mouse position against each option through UIManager's UI
					// camera. If several options contain the point, the last index wins: hits on
					// options 1 and 2 give 2.
					if (RectTransformUtility.RectangleContainsScreenPoint(options[i],Input.mousePosition, UIManager.get.uiCamera))
					{
                        slider.value = i;
                    }
				}
            }
		}
	}
}
