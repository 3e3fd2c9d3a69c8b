/*
 * Invokes OnDisableAlert the next time this component is disabled, then clears it, so each
 * assigned callback fires at most once; UIMobileMenuPanel uses it to finish an app install.
 */
using System;
using UnityEngine;

namespace MelroTia.UI
{
    public class UIMobileInstallAppCompleteDetector : MonoBehaviour
    {
        public Action OnDisableAlert;

        private void OnDisable()
        {
            if(OnDisableAlert != null)
            {
                OnDisableAlert.Invoke();
                OnDisableAlert = null;
            }
        }
    }
}
