/*
 * Animates a displayed integer toward new values with a reusable DOTween tweener, spawns a
 * floating +/- popup for each change and plays a gain or loss sound. SetStartValue shows a value
 * at once; UpdateValue called before any start value behaves like SetStartValue.
 */
using UnityEngine;
using DG.Tweening;
using TMPro;

namespace MelroTia.UI
{
    public class UICommonNumberUpdater : MonoBehaviour
    {
        private const float maxDuration = 1.2f;
        public TextMeshProUGUI numberText;
        public UICommonNumberUpdaterPrefab incrementValueShowPrefab;

        private int currentValue;
        private int currentValueShown;

        public string audio_gain;
        public string audio_lose;

        public float updateSpeed = 2.0f;

        private Tweener valueLerp;

        private bool started = false;

        public void SetStartValue(int value)
        {
            started = true;
            currentValue = value;
            // int.MinValue differs from any real value, forcing ApplyValueFormatted to write the
            // text.
            currentValueShown = int.MinValue;
            ApplyValueFormatted();
        }

        /// <summary>
        /// Called on every tween update; it rewrites the label only when the integer actually
        /// changed.
        /// </summary>
        private void ApplyValueFormatted()
        {
            if(currentValue != currentValueShown)
            {
                currentValueShown = currentValue;
                if (numberText != null)
                {
                    numberText.text = LocaleManager.formatNumber(currentValueShown);
                }
            }
        }

        public void UpdateValue(int newVal)
        {
            if (!started)
            {
                SetStartValue(newVal);
                return;
            }

            int change = newVal - currentValue;
            if (change != 0)
            {
                // Half a second per unit, capped at 1.2; e.g. a change of 2 takes 1.0 s, while 3
                // would be 1.5 and is cut to 1.2, so every change of 3 or more takes the cap.
                float duration = Mathf.Abs(change) * 0.5f;
                if (duration > maxDuration)
                {
                    duration = maxDuration;
                }

                if (valueLerp == null)
                {
                    // Created once with auto-kill off so the same tweener can be retargeted;
                    // ChangeValues starts from currentValue, which mid-animation is the value
                    // currently shown.
                    valueLerp = DOTween.To(() => currentValue, (x) => currentValue = x, newVal, duration).SetEase(Ease.OutSine).OnUpdate(ApplyValueFormatted).SetAutoKill(false);
                }

                valueLerp.ChangeValues(currentValue, newVal, duration);
                valueLerp.Restart();

                // The popup is parented under the text when there is one, otherwise under this
                // object, and destroyed after 1.5 seconds.
                UICommonNumberUpdaterPrefab number = Instantiate(incrementValueShowPrefab, numberText != null ? numberText.transform : this.transform);
                if (number != null)
                {
                    number.Init(change);
                    Destroy(number.gameObject, 1.5f);
                }

                if (change > 0 && !string.IsNullOrEmpty( audio_gain ) )
                {
                    SoundManager.get.PlaySound(audio_gain);
                }else if( change < 0 && !string.IsNullOrEmpty( audio_lose ) )
                {
                    SoundManager.get.PlaySound( audio_lose, 0 );
                }
            }
        }
    }
}
