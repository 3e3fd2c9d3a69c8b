/*
 * Spawns one store button per catalogue listed in the inspector when the screen starts, and
 * selects the first one. When input is enabled, it sets up the back shortcut and, depending on the
 * controller state, a select hint.
 */
using System.Collections.Generic;
using UnityEngine;
namespace MelroTia.UI
{
    public class UIOnlineStoreSelection : UIScreen
    {
        [SerializeField] UIOnlineStoreBttn storeBttnPrefab;
        [SerializeField] Transform buttonContainer;
        [SerializeField] List<StoreCatalogue> storeCatalogues;

        [SerializeField] private UICommonShortcuts shortcuts;

        void Start()
        {
            GameObject bttn = null;
            for (int i = 0; i < storeCatalogues.Count; i++)
            {
                StoreCatalogue setCatalogue = storeCatalogues[i];
                // Each button's Init also calls GetInstance on the catalogue it receives.
                StoreCatalogue catalogue = DataManager.instance.storeCatalogues.GetInstance(setCatalogue);
                UIOnlineStoreBttn tempBttn = Instantiate(storeBttnPrefab, buttonContainer);
                tempBttn.Init(catalogue);
                // Only the first spawned button is kept, as the initial selection; with an empty
                // list, null is passed.
                if (bttn == null)
                {
                    bttn = tempBttn.gameObject;
                }
            }
            SetFirstSelected(bttn);
        }

        protected override void OnStartingInputEnabled()
        {
            // The back action runs only when an InputManager exists and no controller is active.
            this.shortcuts.ShowShortcut(InputManager.inputs.UI.CancelClick, "_ui_shortcuts_back", () =>
            {
                if (InputManager.instance != null && !InputManager.instance.ControllerActive)
                {
                    OnDoCancelAction();
                }
            });

            // The select hint is skipped when a non-controller input is active; it is shown when a
            // controller is active or when there is no InputManager.
            if (InputManager.instance != null && !InputManager.instance.ControllerActive)
                return;

            this.shortcuts.ShowShortcut(InputManager.inputs.UI.TapClick, "_ui_shortcuts_select", () =>
            {
            });
        }
    }
}
