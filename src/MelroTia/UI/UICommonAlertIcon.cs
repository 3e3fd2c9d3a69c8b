/*
 * Hides the alert icon on the first enable after each disable, unless ShowAlert has already marked
 * it as shown.
 */
using UnityEngine;

namespace MelroTia.UI
{
    public class UICommonAlertIcon : MonoBehaviour
    {
        [SerializeField] private GameObject _alertIcon;

        private bool                        hasBeenEnabled = false;

        private void OnEnable()
        {
            if (hasBeenEnabled == false)
            {
                _alertIcon.SetActive(false);
                hasBeenEnabled = true;
            }

        }

        private void OnDisable()
        {
            hasBeenEnabled = false;
        }


        public void ShowAlert(DB.Notification message)
        {
            // Setting the flag here stops a later OnEnable from hiding an alert shown while the
            // object was inactive.
            hasBeenEnabled = true;
            _alertIcon.SetActive(true);
        }
    }
}
