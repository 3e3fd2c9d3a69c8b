/*
 * Shows a localized label; Initialize looks up the given key and uses an empty key when it is
 * null.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace MelroTia.UI
{
    public class UIUSocialEditorFilter : MonoBehaviour
    {
        [SerializeField] private TextMeshProUGUI _text = null;

        public void Initialize(string locale)
        {
            _text.text = LocaleManager.getLiteral(locale ?? string.Empty);
        }
    }
}
