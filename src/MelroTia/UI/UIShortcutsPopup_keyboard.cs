/*
 * Shows keyboard shortcut prompts in one of two layouts chosen by InitMode. With exactly one
 * action, a single button (buttonOpen) on the init panel carries that action. Otherwise the
 * shortcuts panel is shown and each call falls through to the base popup. OneActionMode_keyboard
 * is the state every override checks, so InitMode must run before shortcuts are shown, hidden,
 * renamed or cleared.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.InputSystem;
using UnityEngine.UI;
using TMPro;
using static UnityEngine.UI.Image;
using XNode;
using static UIUnlockablePanel;

namespace MelroTia.UI
{
    public class UIShortcutsPopup_keyboard : MelroTia.UI.UIShortcutsPopup
    {
        [Header("REFERENCES FOR KEYBOARD")]
        [SerializeField]
        private GameObject shortcutsPanel;
        [SerializeField]
        private GameObject initActionPanel;
        [SerializeField]
        private UICommonShortcutsButton buttonOpen;
        [SerializeField]
        private LocaleKey openOptionsKey;
        public bool OneActionMode_keyboard { get; protected set; }

        /// <summary>
        /// Example: numActions 1 shows initActionPanel, hides shortcutsPanel and returns true. 3,
        /// or 0, does the reverse and returns false.
        /// </summary>
        public bool InitMode(int numActions)
        {
            OneActionMode_keyboard = numActions == 1;
            OpenOptions(!OneActionMode_keyboard);

            return OneActionMode_keyboard;
        }
        public override void ShowShortcut(InputAction inputAction, string text, System.Action onClick, bool addInputAction = true)
        {

            // In one-action mode the four directional interaction actions collapse to Interact,
            // and Submit or Click become TapClick, so the single button is bound to one generic
            // action. The button always gets addInputAction true, while the base call below always
            // gets false, whatever the caller passed.
            if (OneActionMode_keyboard)
            {
                if(inputAction == InputManager.inputs.Walking.InteractionNorth || inputAction == InputManager.inputs.Walking.InteractionSouth || inputAction == InputManager.inputs.Walking.InteractionWest || inputAction == InputManager.inputs.Walking.InteractionEast )
                {
                    inputAction = InputManager.inputs.Walking.Interact;
                }
                else if(inputAction == InputManager.inputs.UI.Submit || inputAction == InputManager.inputs.UI.Click)
                {
                    inputAction = InputManager.inputs.UI.TapClick;
                }
                buttonOpen.Init(text, inputAction, onClick, invertButtonSprites: false, addInputAction: true);
            }
            else
            {
                base.ShowShortcut(inputAction, text, onClick, addInputAction: false);
            }
        }
        private void OpenOptions(bool open)
        {
            initActionPanel.SetActive(!open);
            shortcutsPanel.SetActive(open);
        }

        public override void HideShortcut(InputAction inputAction)
        {
            // The action argument is ignored here: with only one button, hiding any shortcut hides
            // both panels.
            if (OneActionMode_keyboard)
            {
                initActionPanel.SetActive(false);
                shortcutsPanel.SetActive(false);
            }
            else
            {
                base.HideShortcut(inputAction);
            }
        }
        public override void ClearAll()
        {
            // Both panels are hidden in either mode; the base shortcut list is only cleared when
            // it was the one in use.
            initActionPanel.SetActive(false);
            shortcutsPanel.SetActive(false);
            if (!OneActionMode_keyboard)
            {
                base.ClearAll();
            }
        }

        public override void ChangeShortcutTxt(InputAction inputAction, string text)
        {
            if (OneActionMode_keyboard)
            {
                buttonOpen.ChangeTxt(text); 
            }
            else
            {
                base.ChangeShortcutTxt(inputAction, text);
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
        }

        /// <summary>
        /// An active buttonOpen counts as a shown shortcut even when the base popup has nothing
        /// visible.
        /// </summary>
        public override bool IsAnyShortcutShowing()
        {
            if (buttonOpen.gameObject.activeSelf) return true;
            return base.IsAnyShortcutShowing();
        }
    }
}
