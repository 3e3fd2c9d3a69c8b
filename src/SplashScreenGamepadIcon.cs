/*
 * Shows a keyboard button sprite, or a controller sprite chosen from the current gamepad's display
 * name and manufacturer.
 */
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;
using MelroTia;

public class SplashScreenGamepadIcon : MonoBehaviour
{
	[SerializeField]
	private Image m_image;

	[SerializeField]
	private Sprite keyboardButton;

	[SerializeField]
	private Sprite xboxButton;

	[SerializeField]
	private Sprite playStationButton;

	[SerializeField]
	private Sprite playStationButtonSwap;

	[SerializeField]
	private Sprite switchButton;

	[SerializeField]
	private GameSettings gameSettings;

	private string prevControllerName;

	private void Start()
	{
		prevControllerName = string.Empty;
		SetIcon();
	}

	private void Update()
	{
		SetIcon();
	}

	private void SetIcon()
	{
		if (Gamepad.current != null && gameSettings.CurrentController == GameSettings.GameController.Controller)
		{
			Gamepad current = Gamepad.current;
			string lower = current.displayName.ToLower();
			// Comparing against the last seen name means the keyword checks run only when the
			// gamepad changes, not every frame.
			if (prevControllerName != lower)
			{
				prevControllerName = lower;
				string manufacturer = "";
				_ = current.description;
				// A null manufacturer becomes empty, so the Contains calls cannot throw.
				manufacturer = (current.description.manufacturer ?? "").ToLower();
				// Checks run in the order xboxButton, playStationButton, switchButton. Example: a
				// name with none of the keywords and a null manufacturer falls through to
				// xboxButton.
				if (lower.Contains("xbox") || manufacturer.Contains("microsoft"))
				{
					m_image.sprite = xboxButton;
				}
				else if (lower.Contains("dualshock") || manufacturer.Contains("sony"))
				{
					m_image.sprite = playStationButton;
				}
				else if (lower.Contains("joy con") || lower.Contains("switch") || manufacturer.Contains("nintendo"))
				{
					m_image.sprite = switchButton;
				}
				else
				{
					m_image.sprite = xboxButton;
				}
			}
		}
		else if (m_image.sprite != keyboardButton || prevControllerName != string.Empty)
		{
			// Clearing the name forces the gamepad check to run again when a gamepad is next in
			// use.
			prevControllerName = string.Empty;
			m_image.sprite = keyboardButton;
		}
	}
}
