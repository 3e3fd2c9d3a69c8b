/*
 * One colour choice in the graffiti picker. Init sets the swatch colour and the index. When the
 * toggle turns on and no controller is active, the index goes to the current graffiti paint state.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIGrafitiToggle : MonoBehaviour {

    public Toggle toggle;
    public Image grafitiColorImage;
    private int index;
    
    void Start()
    {
        
    }

    public void Init(Color c, int _index)
    {
        grafitiColorImage.color = c;
        index = _index;
    }

    public void OnValueChanged(bool isOn)
    {
		// Only selections made without a controller are forwarded from here, and only while the
		// current state is the graffiti paint state.
		if (isOn && ManagerSingleton<InputManager>.get != null && !ManagerSingleton<InputManager>.get.ControllerActive)
		{
			var gameStateGrafitis = ManagerSingleton<GameStateManager>.get.currentState as GameStateGraffitiPaint;
			if (gameStateGrafitis != null)
			{
				gameStateGrafitis.SetSelectedColor(index);
			}
        }
    }
}
