/*
 * Sets up one snap option: the normal and selected sprites go to their two images, and a locale
 * key is resolved to text through LocaleManager, while a null key leaves the label empty.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace MelroTia.UI
{
    public class UIHousingDecorationSnap : MonoBehaviour
    {

        [SerializeField]
        private Image m_iconNormal;
        [SerializeField]
        private Image m_iconSelected;
        [SerializeField]
        private TextMeshProUGUI m_text;

        public void Init(Sprite normal, Sprite selected, string locale)
        {
            m_iconNormal.sprite = normal;
            m_iconSelected.sprite = selected;

            m_text.text = locale != null ? LocaleManager.getLiteral(locale) : string.Empty;
        }
    }
}
