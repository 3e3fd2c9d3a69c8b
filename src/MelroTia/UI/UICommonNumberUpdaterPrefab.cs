/*
 * Floating number popup for a value change: Init writes the formatted value, with a leading "+"
 * only when it is positive.
 */
using UnityEngine;
using UnityEngine.Events;

namespace MelroTia.UI
{
    using TMPro;
    public class UICommonNumberUpdaterPrefab : MonoBehaviour
    {
        public TextMeshProUGUI numberText;
        public Animator anim;
        private string animName = "Fade";

        public void Init(int value)
        {
            numberText.text = ( value > 0 ? "+" : "" ) + LocaleManager.formatNumber(value);
        }

        private void OnDisable()
        {
            gameObject.SetActive(false);
        }
    }
}
