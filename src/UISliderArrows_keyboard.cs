/*
 * Slider option that is stepped by two arrow buttons with a keyboard and driven by the slider
 * itself with a gamepad. Start applies CheckKeyboard once, which wires or unwires both buttons.
 */
using UnityEngine;
using UnityEngine.UI;
using MelroTia.UI;
using static MelroTia.UI.UISlider;

public class UISliderArrows_keyboard : UISettingsOption_keyborard
{
    [SerializeField] private Button buttonLeft;
    [SerializeField] private Button buttonRight;
	[SerializeField] private UISlider UISlider;

	[Header("Mobile")]
	[SerializeField] private bool disableSliderInteractability;

	/// <summary>
	/// In the editor, fills UISlider from this GameObject when it is unset.
	/// </summary>
	protected override void OnValidate()
	{
		base.OnValidate();
		if(UISlider == null)
        {
			UISlider = GetComponent<UISlider>();
		}
	}
	private void Start()
    {
		CheckKeyboard();
	}

	public override void DisableInteract()
	{
		base.DisableInteract();
		buttonLeft.enabled = false;
		buttonRight.enabled = false;
	}

	public override void CheckKeyboard()
	{
		base.CheckKeyboard();
		if (ManagerSingleton<InputManager>.get != null && !ManagerSingleton<InputManager>.get.ControllerActive && buttonLeft != null && buttonRight != null && slider != null)
		{
			// Clearing before adding keeps one listener per button each time CheckKeyboard runs
			// again.
			buttonRight.onClick.RemoveAllListeners();
			buttonRight.onClick.AddListener(OnClickRight);
			buttonRight.enabled = true;
			
			buttonLeft.onClick.RemoveAllListeners();
			buttonLeft.onClick.AddListener(OnClickLeft);
			buttonLeft.enabled = true;
		}
		else
		{
			if (buttonRight != null)
			{
				buttonRight.enabled = false;
				buttonRight.onClick.RemoveAllListeners();
			}
			if (buttonLeft != null)
			{
				buttonLeft.enabled = false;
				buttonLeft.onClick.RemoveAllListeners();
			}
		}
	}



	/// <summary>
	/// Steps down from UISlider.LastSliderValue rather than from the Slider's own value: a last
	/// value of 3 gives 2, which the Slider clamps to its range. The current screen's first
	/// selection is then set to null.
	/// </summary>
	public void OnClickLeft()
	{
		slider.value = UISlider.LastSliderValue-1;
		if (UIManager.get != null && UIManager.get.currentScreen != null)
		{
			UIManager.get.currentScreen.SetFirstSelected(null);
		}
	}

	public void OnClickRight()
	{
		slider.value = UISlider.LastSliderValue+1;
		if (UIManager.get != null && UIManager.get.currentScreen != null)
		{
			UIManager.get.currentScreen.SetFirstSelected(null);
		}
	}
}
