/*
 * Sets up the phone's app buttons and plays the install animation for an app being installed.
 * SetActivePanel(true) sets up each button with its data, the select and focus callbacks and the
 * "current_install_mobile_app" variable. It reports the first button for selection and returns
 * whether any button's Setup returned true. When one did, the install icon and "install" trigger
 * are shown, the selection is cleared, and a detector callback later finishes the install and
 * repeats the setup. SetActivePanel(false) undoes every button's setup.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using MelroTia.Manager;
using TMPro;

namespace MelroTia.UI
{
    public class UIMobileMenuPanel : MonoBehaviour
    {
        [SerializeField] private MobileButtonData[] _buttons;

        [SerializeField] private TextMeshProUGUI textTitle;

        [SerializeField] private Animator installAnimator;
        [SerializeField] private Image installIcon;
        [SerializeField] private UIMobileInstallAppCompleteDetector detector;
        [SerializeField] private UIMobile mobileScreen;
        public bool SetActivePanel(bool activePanel, Action<GameObject> onSetFirstSelected = null, Action<string> onSelect = null)
        {
            if (activePanel)
            {
                var isAppInstalling = false;
                var currentInstallApp = DataManager.get.db.VariableString.GetVariable("current_install_mobile_app");
                var firstSelected = false;
                UIMobileButton installAppButton = null;
                
                for (int i = 0; i < _buttons.Length; i++)
                {
                    var data = _buttons[i];
                    var bttn = data.UIMobileButton;
                    if (bttn.Setup(data, onSelect, OnFocus, currentInstallApp))
                    {
                        isAppInstalling = true;
                        installAppButton = bttn;
                    }

                    // firstSelected becomes true on the first pass, so onSetFirstSelected only
                    // ever receives the first button in _buttons.
                    if (!firstSelected)
                    {
                        firstSelected = true;
                        onSetFirstSelected?.Invoke(bttn.gameObject);
                    }
                }
                if (installAppButton != null)
                {
                    installIcon.sprite = installAppButton.GetIcon();
                    installAnimator.SetTrigger("install");
                    mobileScreen.SetFirstSelected(null);
                    // The lambda reuses currentInstallApp as read at activation, along with the
                    // captured locals. It triggers "show" on the installed button, calls
                    // InstalledOK, then repeats the setup loop and the first-button report.
                    detector.OnDisableAlert = () =>
                    {
                        installAppButton.installAnimator.SetTrigger("show");
                        installAppButton.InstalledOK();
                        firstSelected = false;
                        
                        for (int i = 0; i < _buttons.Length; i++)
                        {
                            var data = _buttons[i];
                            var bttn = data.UIMobileButton;
                            if (bttn.Setup(data, onSelect, OnFocus, currentInstallApp))
                            {
                                installAppButton = bttn;
                            }

                            if (!firstSelected)
                            {
                                firstSelected = true;
                                onSetFirstSelected?.Invoke(bttn.gameObject);
                            }
                        }
                    };
                }
                return isAppInstalling;
            }

            for (int i = 0; i < _buttons.Length; i++)
            {
                _buttons[i].UIMobileButton.Unsetup();
            }

            return false;
        }

        /// <summary>
        /// Focus callback given to every button; it shows the focused button's title.
        /// </summary>
        private void OnFocus(string title)
        {
            textTitle.text = title;
        }
    }
}
