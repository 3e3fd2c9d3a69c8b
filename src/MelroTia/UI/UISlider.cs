/*
 * Drives a Unity Slider in integer steps and shows the chosen step. Numerable mode recolors and
 * pulses one of _textValues by index. Procedural mode writes _values[step] to a single text and
 * animates left and right arrows. Non-procedural sliders fill _values in Awake from non-blank
 * label texts; procedural ones fill it through AddValue, which also sets the slider range. Slider
 * changes arrive through the onValueChanged listener held while enabled, are rounded, and are
 * reported by OnSliderChanged. SetIndex sets a step without the slider event and notifies only
 * when asked.
 */
using System.Collections.Generic;
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace MelroTia.UI
{
[RequireComponent(typeof(Slider))]
public class UISlider : MonoBehaviour
{
    [SerializeField]
    private List<TextMeshProUGUI> _textValues = new();

    private readonly List<string> _values = new();

    private Slider _thisSlider;
    /// <summary>
    /// Lazily caches the Slider that RequireComponent places on this object.
    /// </summary>
    public Slider Slider => _thisSlider != null ? _thisSlider : _thisSlider = GetComponent<Slider>();

    public Action<int> OnSliderChanged;

    [SerializeField]
    private ESliderType _type;

    [SerializeField]
    private Color _defaultColor;
    [SerializeField]
    private Color _selectedColor;

    [SerializeField]
    private RectTransform _arrowLeft;
    [SerializeField]
    private RectTransform _arrowRight;
    [SerializeField]
    private TextMeshProUGUI _textValue;

    /// <summary>
    /// Last step shown in Procedural mode; arrow visibility is derived from it.
    /// </summary>
    private int _lastSliderValue;
    public int LastSliderValue => _lastSliderValue;

    private void Awake()
    {
        if (_type != ESliderType.Procedural)
        {
            _values.Clear();

            for (int i = 0; i < _textValues.Count; i++)
            {
                if (_textValues[i] != null && !string.IsNullOrEmpty(_textValues[i].text) &&
                    !string.IsNullOrWhiteSpace(_textValues[i].text))
                {
                    _values.Add(_textValues[i].text);
                }
            }
        }
    }


    private void OnEnable()
    {
        Slider.onValueChanged.AddListener(OnSliderValue);
    }

    private void OnDisable()
    {
        Slider.onValueChanged.RemoveListener(OnSliderValue);
    }

    private void OnSliderValue(float sliderValue)
    {
        ChangeSliderValue(sliderValue, true);
    }

    private void ChangeSliderValue(float sliderValue, bool notify)
    {
        int value = Mathf.RoundToInt(sliderValue);

        switch (_type)
        {
            case ESliderType.Numerable:
                UpdateNumerableSliderUI(value);
                break;
            case ESliderType.Procedural:
                UpdateProceduralSliderUI(value);
                break;
            default:
                Debug.LogError(new NotImplementedException("OnSliderValue") + " with type = " + _type);
                break;
        }

        // Listeners are told even when the Procedural update ignored an out-of-range value.
        if (notify)
        {
            OnSliderChanged?.Invoke(value);
        }
    }

    private void UpdateNumerableSliderUI(int value)
    {
        // Indexes _textValues directly, blank entries included, unlike _values. Unselected labels
        // fade to the default color over 0.1 s. The selected label takes the selected color and
        // scales to 1.1 and back, since two yoyo loops play forward and then in reverse.
        for (int i = 0; i < _textValues.Count; ++i)
        {
            if (i != value)
            {
                _textValues[i].DOColor(_defaultColor, 0.1f);
            }
            else
            {
                _textValues[i].DOColor(_selectedColor, 0.1f);
                _textValues[i].rectTransform.DOScale(1.1f, 0.1f).SetLoops(2, LoopType.Yoyo);
            }
        }

        ManagerSingleton<SoundManager>.get.PlaySound("onSelectableFocus", 0f, 1f);
    }

    private void UpdateProceduralSliderUI(int value)
    {
        if (value < 0 || value >= _values.Count)
        {
            return;
        }

        // Moving up re-enables the left arrow and pulses the right one, which stays visible
        // afterwards only if more steps remain. Example with 3 values, moving from 1 to 2:
        // _lastSliderValue is 2 by the time the tween completes, 2 < 2 is false, so the right
        // arrow hides.
        if (_lastSliderValue < value)
        {
            _arrowLeft.GetComponent<Image>().enabled = true;
            var imgRightArrow = _arrowRight.GetComponent<Image>();

            DOTween.Sequence()
                .Append(_arrowRight.DOScale(2f, 0.1f))
                .Join(imgRightArrow.DOColor(_selectedColor, 0.1f))
                .SetLoops(2, LoopType.Yoyo)
                .OnComplete(() => { imgRightArrow.enabled = _lastSliderValue < _values.Count - 1; });

            _textValue.rectTransform.DOScale(1.1f, 0.1f).SetLoops(2, LoopType.Yoyo);
        }
        else if (value < _lastSliderValue)
        {
            _arrowRight.GetComponent<Image>().enabled = true;
            var imgLeftArrow = _arrowLeft.GetComponent<Image>();

            // The negative x keeps the left arrow mirrored while it scales.
            DOTween.Sequence().Append(_arrowLeft.DOScale(new Vector3(-2f, 2f, 2f), 0.1f))
                .Join(imgLeftArrow.DOColor(_selectedColor, 0.1f))
                .SetLoops(2, LoopType.Yoyo)
                .OnComplete(() => { imgLeftArrow.enabled = _lastSliderValue > 0; });

            _textValue.rectTransform.DOScale(1.1f, 0.1f).SetLoops(2, LoopType.Yoyo);
        }
        else
        {
            // The same step again, such as SetIndex on the current step, only refreshes arrow
            // visibility.
            _arrowLeft.GetComponent<Image>().enabled = _lastSliderValue > 0;
            _arrowRight.GetComponent<Image>().enabled = _lastSliderValue < _values.Count - 1;
        }

        _textValue.text = _values[value];
        _lastSliderValue = value;

        ManagerSingleton<SoundManager>.get.PlaySound("onSelectableFocus", 0f, 1f);
    }

    public void AddValues(IEnumerable<string> values)
    {
        if (values is not null)
        {
            foreach (var value in values)
            {
                AddValue(value);
            }
        }
    }

    public void AddValue(string newValue)
    {
        if (!string.IsNullOrEmpty(newValue) && !string.IsNullOrWhiteSpace(newValue))
        {
            _values.Add(newValue);
        }

        Slider.minValue = 0;
        // The range becomes 0 to count minus 1, never below 0: 4 values give maxValue 3, and none
        // give 0. A blank value is skipped, but the range is still recomputed.
        Slider.maxValue = Mathf.Clamp(_values.Count - 1,0,_values.Count);
    }

    public void ClearValues()
    {
        _values.Clear();
        Slider.minValue = 0;
        Slider.maxValue = 0;
    }

    public void SetIndex(int indexValue,bool upfateSlider = true)
    {
        // SetValueWithoutNotify keeps onValueChanged from running OnSliderValue a second time.
        // ChangeSliderValue receives the index as given, not the slider's clamped value.
        Slider.SetValueWithoutNotify(indexValue);
        ChangeSliderValue(indexValue, upfateSlider);
    }
}
}
