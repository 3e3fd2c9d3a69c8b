/*
 * Shows a progress slider over a target, reset to zero within the given range, and reports its
 * current value.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIWorldTooltipsSlider : UIWorldTooltipsBase
{
    [SerializeField]
    private Slider slider;

    public float GetProgress => slider?.value ?? 0;

    public void ShowProgress(float minValue = 0, float maxValue = 100f)
    {
        slider.minValue = minValue;
        slider.maxValue = maxValue;
        // The value is reset before activation, so a reused slider starts empty.
        slider.value = 0;
        slider.gameObject.SetActive(true);
    }

    public void UpdateProgress(float newValue)
    {
        slider.value = newValue;
    }
}
