/*
 * Shows a localized alert message and replays its animation by firing the animator's first
 * parameter as a trigger. The trigger's hash is cached in Awake.
 */
using TMPro;
using UnityEngine;

namespace MelroTia.UI
{
    /// <summary>
    /// Monobehaviour for the editor video clip alert in the UI.
    /// </summary>
    public class UIEditorVideoAlert : MonoBehaviour
    {
        #region Inspector Variables

        [SerializeField] private Animator _animator;
        [SerializeField] private TextMeshProUGUI _text;

        #endregion
    
        private int _triggerHash;

        #region Methods

        public void ShowAlert(string content)
        {
            _text.text = LocaleManager.getLiteral(content);
            _animator.SetTrigger(_triggerHash);
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Caches the hash of parameter 0, so ShowAlert expects the animator's first parameter to
        /// be a trigger and Awake to have run before any call.
        /// </summary>
        private void Awake() => _triggerHash = _animator.GetParameter(0).nameHash;

        #endregion
    }
}
