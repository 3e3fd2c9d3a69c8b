/*
 * Plays named sounds through SoundManager when a UI element gains or loses focus, by pointer or by
 * selection, and when it is clicked or submitted. An empty name plays nothing, so losing focus is
 * silent by default. PlaySound and PlayClickSound share lastSoundTime, so any sound within 0.1
 * real seconds of the last one is dropped. For example, a pointer enter and a select arriving
 * together yield one sound.
 */
using UnityEngine;

using UnityEngine.EventSystems;

namespace MelroTia.UI
{
public class UISelectableAudio : MonoBehaviour, IPointerClickHandler, IEventSystemHandler, ISubmitHandler, IPointerEnterHandler, IPointerExitHandler, ISelectHandler, IDeselectHandler
{
    /// <summary>
    /// Measured in Time.realtimeSinceStartup, so a paused time scale doesn't affect it.
    /// </summary>
    private const float TIME_BETWEEN_SOUND_AGAIN = 0.1f;

	public string audioOnFocus = "onSelectableFocus";
	public string audioOnFocusLost = "";
	public string audioOnClick = "onSelectableClick";

	private float lastSoundTime = 0.0f;
	public void OnSelect(BaseEventData eventData)
	{
		PlaySound(audioOnFocus);
	}

	public void OnDeselect(BaseEventData eventData)
	{
		PlaySound(audioOnFocusLost);
	}

	public void OnSubmit(BaseEventData eventData)
	{
		PlaySound(audioOnClick);
	}

	public void OnPointerClick(PointerEventData eventData)
	{
		PlayClickSound(eventData, audioOnClick);
	}

	public void OnPointerEnter(PointerEventData eventData)
	{
		PlaySound(audioOnFocus);
	}

    public void OnPointerExit(PointerEventData eventData)
    {
        PlaySound(audioOnFocusLost);
    }

    void PlaySound(string sound)
    {
        if (!string.IsNullOrEmpty(sound))
        {
            if (Time.realtimeSinceStartup - lastSoundTime > TIME_BETWEEN_SOUND_AGAIN)
            {
                ManagerSingleton<SoundManager>.get.PlaySound(sound, 0f, 1f);
                lastSoundTime = Time.realtimeSinceStartup;
            }
        }
    }

    private void PlayClickSound(PointerEventData eventData, string sound)
    {
        // Without an active controller, only left mouse button clicks make a sound.
        if (!ManagerSingleton<InputManager>.get.ControllerActive && eventData.button != PointerEventData.InputButton.Left)
        {
            return;
        }

        if (!string.IsNullOrEmpty(sound))
        {
            if (Time.realtimeSinceStartup - lastSoundTime > TIME_BETWEEN_SOUND_AGAIN)
            {
                ManagerSingleton<SoundManager>.get.PlaySound(sound, 0f, 1f);
                lastSoundTime = Time.realtimeSinceStartup;
            }
        }
    }
}
}
