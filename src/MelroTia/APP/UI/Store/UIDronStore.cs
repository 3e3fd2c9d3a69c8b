using System;
using System.Collections.Generic;
using UnityEngine;
using MelroTia.UI;

namespace MelroTia.APP.UI.Store
{
    [Serializable]
    public class DroneStoreSection
    {
        public EDroneStoreSection Section;
        public UIDronSection Behaviour;
    }

    // The drone store: opens on the sections its state's data names, in store mode, with a back shortcut.
    public class UIDronStore : UIScreen
    {
        [SerializeField] private UICommonShortcuts _shortcuts;
        [SerializeField] protected List<DroneStoreSection> _storeSections;

        public UICommonShortcuts Shortcuts => _shortcuts;

        private void Start()
        {
            Init();
        }

        protected virtual void Init()
        {
            Shortcuts.ShowShortcut(InputManager.inputs.UI.CancelClick, "_ui_shortcuts_back", OnCancel_Keyboard);
            GameStateUIGeneric state = ManagerSingleton<GameStateManager>.get.currentState as GameStateUIGeneric;
            if (state != null && state.Data is UIDronStoreData data && _storeSections != null)
            {
                foreach (DroneStoreSection section in _storeSections)
                {
                    section.Behaviour.SetActive((data.StoreSection & section.Section) != 0, true);
                }
            }
        }

        // The back shortcut: with the mouse and keyboard it leaves the store (a pad's cancel goes through OnCancel).
        protected virtual void OnCancel_Keyboard()
        {
            if (ManagerSingleton<InputManager>.get != null && !ManagerSingleton<InputManager>.get.ControllerActive)
            {
                OnDoCancelAction();
            }
        }
    }
}
