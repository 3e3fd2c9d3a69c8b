/*
 * Builds the colour picker for graffiti painting. SetColors creates one toggle per colour inside a
 * toggle group and switches the first one on. SetSelectedIndex switches another toggle on by its
 * index. When no controller is active, Start hides the gamepad icons and hides and confines the
 * cursor, and OnDisable shows the cursor again and frees it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using MelroTia.UI;

public class UIGrafiti : UIScreen
{
	[SerializeField] private UIGrafitiToggle grafitiTogglePrefab;
	[SerializeField] private ToggleGroup toggleContainer;
	[SerializeField] private GameObject [] gamepadIcons;

	List<UIGrafitiToggle> toggles;

    void Start()
    {
        if(ManagerSingleton<InputManager>.get != null && !ManagerSingleton<InputManager>.get.ControllerActive)
        {
			for (int i = 0; i < gamepadIcons.Length; i++)
			{
				gamepadIcons[i].SetActive(false);
			}
			Cursor.visible = false;
			Cursor.lockState = CursorLockMode.Confined;
		}
    }

    public void SetColors(Color[] colors)
	{
		toggles = new List<UIGrafitiToggle>();
		for (int i = 0; i < colors.Length; i++)
		{
			UIGrafitiToggle t = GameObject.Instantiate<UIGrafitiToggle>(grafitiTogglePrefab, toggleContainer.transform);
			t.Init(colors[i], i);
			t.toggle.group = toggleContainer;
            toggles.Add(t);
		}
		// Requires a non-empty colour array, because the first toggle is switched on here.
		toggles[0].toggle.isOn = true;

	}

	public void SetSelectedIndex(int index)
	{
		// Turning a grouped toggle on switches the others off through the ToggleGroup.
		toggles[index].toggle.isOn = true;
	}

    protected override void OnDisable()
    {
        base.OnDisable();
		if (ManagerSingleton<InputManager>.get != null &&!ManagerSingleton<InputManager>.get.ControllerActive)
		{
			Cursor.visible = true;
			Cursor.lockState = CursorLockMode.None;
		}
	}
}
