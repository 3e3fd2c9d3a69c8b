/*
 * Message screen that reads its title, text and optional after-closing action from the Data of the
 * "GameStateReadItem" state, cast to UIMessageData. The Submit shortcut returns to the previous
 * game state, and the stored action runs when the screen is disabled.
 */
using UnityEngine;
using UnityEngine.UI;
using MelroTia.Manager;
using TMPro;
using UnityEngine.Events;

namespace MelroTia.UI
{
    public class UIMessage : UIScreen
    {
        public TextMeshProUGUI title;
        public TextMeshProUGUI message;
        public UICommonShortcuts shorcuts;

        /// <summary>
        /// Reassigned on each enable, so an action from an earlier message is not reused.
        /// </summary>
        UnityAction endUpAction;

        protected override void OnEnable()
        {
            base.OnEnable();
            Init();
            shorcuts.ShowShortcut(InputManager.inputs.UI.Submit, "_ui_shortcuts_accept", OnClick);
        }

        public void OnClick()
        {
            InputManager.get.RestoreInputs();
            GameStateManager.get.ChangeGameState(GameStateManager.get.previousState.name);
        }

        private void Init()
        {
            UIMessageData data = ((GameStateManager.get.GetGameState("GameStateReadItem") as GameStateUIGeneric).Data as UIMessageData);
            title.text = data.title.locale;
            message.text = data.message.locale;
            if (data.afterClosing != null)
            {
                endUpAction = data.afterClosing;
            }
            else
            {
                endUpAction = null;
            }
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            shorcuts.HideShortcut(InputManager.inputs.UI.Submit);

            // Runs on every disable, including the one caused by OnClick changing state.
            if (endUpAction != null)
                endUpAction.Invoke();
        }
    }
}
