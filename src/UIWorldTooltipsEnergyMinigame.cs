/*
 * Drives a world-space tooltip for the energy minigame. It has three sliders: completed exercises
 * (energySlider), progress of the current exercise from 0 to 1 (timeSlider), and missed exercises
 * (m_missingSlider). A coroutine moves the tooltip to follow a reference object until HideTooltip
 * stops it. Animator triggers play the pulse and add effects.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using MelroTia;

public class UIWorldTooltipsEnergyMinigame : MonoBehaviour
{
    [SerializeField] private Slider energySlider;
    [SerializeField] private Slider timeSlider;
    [SerializeField] private Vector3 offset;
    [SerializeField] private UIWorldPosition position;

    [SerializeField] private Animator anim;

    [SerializeField] private Image m_iconPad;
    [SerializeField] private GameObject m_badEffectGO;
    [SerializeField] private Slider m_missingSlider;

    private GameObject referenceGO;

    Coroutine coroutine;

    private void Awake()
    {
        m_badEffectGO.SetActive(false);
    }

    //Getters
    public UIWorldPosition Position
    {
        get { return position; }
    }
    /// <summary>
    /// The energy slider's value, truncated to an int, counts the completed exercises.
    /// </summary>
    public int GetCompletedExercises { get => ((int)energySlider.value); }

    //Functions
    public void Initialize(float currentValue, float minValue, float maxValue, bool showButton)
    {
        // Resets all three sliders. The missed slider gets the range 0 to 0 until
        // InitializeExercises is called again.
        energySlider.minValue = minValue;
        energySlider.maxValue = maxValue;
        energySlider.value = currentValue;
        timeSlider.minValue = 0;
        timeSlider.maxValue = 1;
        timeSlider.value = 0;

        m_iconPad.gameObject.SetActive(showButton);

        m_badEffectGO.SetActive(false);


        InitializeExercises(0, 0, 0);
    }

    public void SetExerciseValue(float newValue)
    {
        // Clamped to the 0–1 range: 1.4 shows as 1.
        timeSlider.value = Mathf.Clamp(newValue, 0, 1.0f);
    }

    public void AddCompletedExercise()
    {
        // Adds one, but stops at the maximum: with a maximum of 5, a value of 5 stays 5.
        energySlider.value = Mathf.Clamp(energySlider.value + 1, energySlider.minValue, energySlider.maxValue);
    }

    public void ActivePulse()
    {
        anim.SetTrigger("pulse");
    }

    public void ActiveAdd()
    {
        anim.SetTrigger("add");
    }
    public void SetTooltipEnergyMinigame(GameObject reference)
    {
        referenceGO = reference;

        // Any earlier follow coroutine is stopped first, so only one coroutine moves the tooltip.
        if (coroutine != null)
        {
            StopCoroutine(coroutine);
            coroutine = null;
        }

        coroutine = StartCoroutine(ShowTooltip());
    }

    private IEnumerator ShowTooltip()
    {
        while (true)
        {
            if (referenceGO != null)
            {
                // When the reference is null, the pivot keeps its last position.
                position.PivotWorldPoint = referenceGO.transform.position + offset;
            }
            yield return Yielder.EndOfFrame;
        }
    }

    public void HideTooltip()
    {
        // The coroutine is stopped before the object is deactivated, and the handle is cleared so
        // a later SetTooltipEnergyMinigame starts fresh.
        if (coroutine != null)
        {
            StopCoroutine(coroutine);
            coroutine = null;
        }

        this.gameObject.SetActive(false);
    }

    public void ActiveBadEffect()
    {
        m_badEffectGO.SetActive(true);
    }

    public void SetExercisesMissed(float newValue)
    {
        m_missingSlider.value = newValue;
    }

    public void InitializeExercises(float startValue, float minValue, float maxValue)
    {
        m_missingSlider.minValue = minValue;
        m_missingSlider.maxValue = maxValue;
        SetExercisesMissed(startValue);
    }
}
