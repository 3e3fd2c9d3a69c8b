/*
 * Shows a localized speech line over a target and hides it after a time set by the tag-stripped
 * text length. That time is scaled by the text multiplier setting and clamped between
 * minimumTextTime and maxTextTime. The hide is a delayed Invoke of ReallyHide. Disabling the
 * object cancels it and stores the time left, and enabling schedules it again for that remainder.
 * With no target, the text stays at the pivot captured when it was set, plus offset.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UIWorldTooltipsText : UIWorldTooltipsBase
{
    [SerializeField] private float textSpeed = 0.15f;
    [SerializeField] private float minimumTextTime = 4f;
    [SerializeField] private float maxTextTime = 15f;

    [SerializeField]
    private TextMeshProUGUI text;
    [SerializeField]
    private LocaleTextReplacerTMP localeReplacer;

    float textTime;
    float initialTime;
    float timeLeft;
    Vector3 startPosition;
    System.Action hideTooltipCallback;

    public void SetTooltipText(YoutuberID id, GameObject reference, string localeKey, System.Action _hideTooltipCallback = null)
    {
        hideTooltipCallback = _hideTooltipCallback;
        if (id == YoutuberID.Drone)
        {
            offset.y = 0.4f;
        }

        localeReplacer.SetLocale(localeKey);
        timeLeft = 0;
        textTime = GetTextTime(text.text);
        initialTime = Time.time;
        // Needs PivotWorldPoint already set, because the value is read before SetTooltip below
        // updates it.
        startPosition = Position.PivotWorldPoint.Value;
        ManagerSingleton<SoundManager>.get.PlaySound("dialogue_open", 0f, 1f);
        SetUpInvoke(textTime);
        SetTooltip(reference);
    }

    public float GetTextTime(string text)
    {
        float multiplier = SettingsManager.GameSettings.TextMultiplier;
        // For example, 40 visible characters at 0.15 with multiplier 1 give 6 seconds, while 10
        // characters give 1.5, raised to 4.
        return Mathf.Clamp(LocaleManager.StripTags(text).Length * textSpeed * multiplier, minimumTextTime, maxTextTime);
    }

    /// <summary>
    /// Left empty so that positioning runs from LateUpdate instead.
    /// </summary>
    protected override void Update()
    {

    }

    public void LateUpdate()
    {
        base.Update();
        if (referenceGO == null)
        {
            Position.PivotWorldPoint = startPosition + offset;
        }
    }

    void OnEnable()
    {
        if (timeLeft > 0)
        {
            SetUpInvoke(timeLeft);
            initialTime = Time.time;
            textTime = timeLeft;
            timeLeft = 0;
        }
    }
    protected override void OnDisable()
    {
        base.OnDisable();
        CancelInvoke(nameof(ReallyHide));
        if (textTime > 0 && initialTime > 0)
        {
            // For example, textTime 6 with a disable 2 seconds after start leaves 4 seconds for
            // OnEnable.
            timeLeft = textTime - (Time.time - initialTime);
        }
    }

    public void ReallyHide()
    {
        // Zeroing the timers stops OnDisable saving a remainder and OnEnable scheduling the hide
        // again. The callback is cleared after use so it runs only once.
        textTime = initialTime = timeLeft = 0;
        Hide();
        if (hideTooltipCallback != null)
        {
            hideTooltipCallback();
            hideTooltipCallback = null;
        }
    }

    void SetUpInvoke(float time)
    {
        CancelInvoke(nameof(ReallyHide));
        Invoke(nameof(ReallyHide), time);
    }
}
