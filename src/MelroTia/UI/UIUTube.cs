/*
 * Hosts the video-channel screen and its profile panel. Start instantiates the panel under the
 * anchor only if none exists, gives it a back-reference it uses to toggle this screen's cancel
 * callback, and calls OnSelectedPanel.
 */
using UnityEngine;

namespace MelroTia.UI
{
    public class UIUTube : UIScreen 
    {
        [Header("Anchor Panels")]
        [SerializeField] private Transform m_achorPanels = null;

        [Header("Profile Panel")]
        [SerializeField] private UIUTubePlayerPanel m_profilePanel = null;
        private UIUTubePlayerPanel _profileInstance = null;

        private void Start()
        {
            if(_profileInstance == null || _profileInstance.gameObject == null)
            {
                _profileInstance = Instantiate(m_profilePanel, m_achorPanels);
            }
            _profileInstance.uiUTube = this;
            OnSelectedPanel(0);
        }

        protected override void OnEnable()
        {
            base.OnEnable();
        }

        protected override void OnDisable()
        {
            base.OnDisable();
        }

        private void OnSelectedPanel(int index)
        {
            // Deactivating and then reactivating reruns the panel's OnDisable and OnEnable, which
            // reselects its last video item; the index is unused.
            _profileInstance.gameObject.SetActive(false);
            _profileInstance.gameObject.SetActive(true);
        }
    }
}
