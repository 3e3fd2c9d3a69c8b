/*
 * Keeps one shortcut button per InputAction in _buttons, creating it the first time ShowShortcut
 * sees that action and re-initializing it with the given text and callback on every call. With
 * exactly four anchors, each button is instantiated under its direction's anchor. Otherwise
 * buttons go under this transform and UpdateButtonOrder rearranges their sibling order. GetButton
 * uses the keyboard prefab whenever an InputManager exists and no controller is active. Hiding
 * only deactivates buttons and keeps them cached for reuse; OnDestroy destroys the stored button
 * components and empties the dictionary.
 */
using System.Collections.Generic;
using System;
using UnityEngine.InputSystem;
using UnityEngine.UI;
using UnityEngine;
using Sirenix.Utilities;

namespace MelroTia.UI
{
	public class UICommonShortcuts : MonoBehaviour
	{
        /// <summary>
        /// Passed to each button's Init as its addInputAction flag; the keyboard button variant
        /// uses it to decide whether to register the action and show its icon.
        /// </summary>
        [SerializeField]
        bool enableInputActions_keyboard = true;

        /// <summary>
        /// The button prefab to use to instantiate new buttons.
        /// </summary>
        [SerializeField]
        UICommonShortcutsButton buttonPrefab;

        /// <summary>
        /// The button prefab to use on keyboards to instantiate new buttons.
        /// </summary>
        [SerializeField]
        UICommonShortcutsButton buttonPrefab_keyboard;

        /// <summary>
        /// The button prefab to use to instantiate new buttons on the left side.
        /// </summary>
        [SerializeField]
        UICommonShortcutsButton buttonPrefabLeft;

        /// <summary>
        /// The parent transforms to use for buttons. If four are set, new buttons are placed in them by interaction direction (South, East, North, West).
        /// </summary>
        [SerializeField]
        Transform[] anchors;

        Canvas canvas;

		/// <summary>
		/// An entry stays after hiding, so a later ShowShortcut reuses the button instead of
		/// instantiating again.
		/// </summary>
		public Dictionary<InputAction, UICommonShortcutsButton> _buttons = new Dictionary<InputAction, UICommonShortcutsButton>();

		public Canvas Canvas
        {
            get
            {
                if (!canvas)
                {
                    canvas = gameObject.GetComponent<Canvas>();
                }

                return canvas;
            }
        }

		/// <summary>
		/// Shows the given shortcut. If it does not exist, it will create it.
		/// </summary>
		/// <param name="inputAction"></param>
		/// <param name="text"></param>
		/// <param name="onClick"></param>
		public void ShowShortcut(InputAction inputAction, string text, Action onClick = null, bool updateButtonOrder = true)
        {
			// A button is created only for a non-null action not yet in the dictionary; repeat
			// calls go straight to Init.
			if (_buttons != null && inputAction != null && !_buttons.ContainsKey(inputAction))
            {
                UICommonShortcutsButton shortcut = null;

                // With four anchors, an action that is none of the four Walking interactions
                // leaves shortcut null, and that null entry makes this and later calls skip Init.
                if (anchors == null || anchors.Length != 4)
                {
                 	shortcut = GetButton(buttonPrefab, transform);
                }
                else if ((inputAction == InputManager.inputs.Walking.InteractionSouth))
                {
                    shortcut = GetButton(buttonPrefab, (anchors[0]) );
                }
                else if ((inputAction == InputManager.inputs.Walking.InteractionEast))
                {
                    shortcut = GetButton(buttonPrefab, anchors[1]);
                }
                else if ((inputAction == InputManager.inputs.Walking.InteractionNorth))
                {
                    // North and West use the left prefab only while a controller is active, since
                    // GetButton swaps in the keyboard prefab otherwise.
                    shortcut = GetButton(buttonPrefabLeft, anchors[2]);
                }
                else if ((inputAction == InputManager.inputs.Walking.InteractionWest))
                {
                    shortcut = GetButton(buttonPrefabLeft, anchors[3]);
                }

                // Init below activates the button again, so it only shows once it has its text and
                // callback.
                if (shortcut != null && shortcut.gameObject != null)
                    shortcut.gameObject.SetActive(false); //Set to false by default, we'll activate it down there

                _buttons.Add(inputAction, shortcut);
            }

			// Runs for new and reused buttons alike, replacing text and callback each time;
			// sprites are never inverted here.
			if (_buttons != null && inputAction != null && _buttons[inputAction] != null)
                _buttons[inputAction].Init(text, inputAction, onClick, false, enableInputActions_keyboard);

            if (updateButtonOrder)
                UpdateButtonOrder();
		}

        /// <summary>
        /// Gets the GameObject of an existing button with a given inputaction. If it does not exists, returns null
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        public GameObject GetExistingShortcutButton(InputAction input)
        {
            if (_buttons == null || !_buttons.ContainsKey(input) || _buttons[input] == null)
                return null;

            return _buttons[input].gameObject;
        }

        UICommonShortcutsButton GetButton(UICommonShortcutsButton buttonPrefab, Transform transform)
        {
            //Keyboard button for keyboards
            if (ManagerSingleton<InputManager>.get != null && !ManagerSingleton<InputManager>.get.ControllerActive)
            {
                return GameObject.Instantiate(buttonPrefab_keyboard, transform);
            }
            else
                return GameObject.Instantiate(buttonPrefab, transform);
        }

        public void HideShortcut(InputAction inputAction)
	    {
		    if (_buttons.ContainsKey(inputAction) && _buttons[inputAction] != null && _buttons[inputAction].gameObject != null)
                _buttons[inputAction].gameObject.SetActive(false);
	    }

        /// <summary>
        /// With no excluded actions every cached button is hidden; otherwise keys equal to an
        /// excluded action are left as they are.
        /// </summary>
        public void ClearAll(params InputAction[] excludeActions)
        {
            if (_buttons != null)
                _buttons.Keys.ForEach(acc =>
                {
                    var canClear = excludeActions == null || excludeActions.Length == 0;
                    for (int i = 0; excludeActions != null && i < excludeActions.Length; i++)
                    {
                        if (acc == excludeActions[i])
                            canClear = false;
                    }
                    if (canClear)
                        HideShortcut(acc);
                });
        }

        /// <summary>
        /// Checks activeSelf, so a button counts even when a parent in the hierarchy is hidden.
        /// </summary>
        public bool HasActiveShortcuts()
        {
            foreach (KeyValuePair<InputAction, UICommonShortcutsButton> item in _buttons)
            {
                if (item.Value != null && item.Value.gameObject != null && item.Value.gameObject.activeSelf)
                    return true;
            }

            return false;
        }

        public void ChangeShortcutTxt(InputAction inputAction, string text)
        {
            if (_buttons.ContainsKey(inputAction) && _buttons[inputAction] != null)
                _buttons[inputAction].ChangeTxt(text);
        }

        private void OnDestroy()
        {
            foreach(KeyValuePair<InputAction, UICommonShortcutsButton> item in _buttons)
            {
                   Destroy(item.Value);
            }

            _buttons.Clear();
        }


        void UpdateButtonOrder()
        {
            // The anchor layout places buttons by direction, so no reordering is done there.
            if (anchors != null && anchors.Length == 4)
                return;

            // GetComponentsInChildren without includeInactive returns only active buttons, so
            // Count is the number shown, while sibling indices also count hidden children.
            List<UICommonShortcutsButton> buttons = new List<UICommonShortcutsButton>(GetComponentsInChildren<UICommonShortcutsButton>());
            // Collects at most one transform per group, in priority order Cancel, Click/Submit,
            // AlternateButton1, AlternateButton2.
            List<Transform> buttonsOrder = new List<Transform>();

            // Add button in specific order
            Transform elem = GetByInputAction(buttons, new List<InputAction>() {
                InputManager.inputs.UI.Cancel,
                InputManager.inputs.UI.CancelClick
            });
            if (elem != null) buttonsOrder.Add(elem);

            elem = GetByInputAction(buttons, new List<InputAction>() {
                InputManager.inputs.UI.Click,
                InputManager.inputs.UI.TapClick,
                InputManager.inputs.UI.Submit
            });
            if (elem != null) buttonsOrder.Add(elem);

            elem = GetByInputAction(buttons, new List<InputAction>() {
                InputManager.inputs.UI.AlternateButton1
            });
            if (elem != null) buttonsOrder.Add(elem);

            elem = GetByInputAction(buttons, new List<InputAction>() {
                InputManager.inputs.UI.AlternateButton2
            });
            if (elem != null) buttonsOrder.Add(elem);

            // Set new order
            for (int i = 0; i < buttonsOrder.Count; i++)
            {
                // With 4 active buttons and Cancel and Click found, Cancel goes to index 3 and
                // Click to 2, so Cancel ends last.
                buttonsOrder[i].SetSiblingIndex(buttons.Count - 1 - i);
            }

            // Fix buttons that were at the top
            for (int i = 0; i < buttons.Count; i++)
            {
                var keep = false;
                for (int j = 0; j < buttonsOrder.Count; j++)
                {
                    if (buttons[i].transform == buttonsOrder[j])
                {
                        keep = true;
                        break;
                    }
                }

                // Hidden siblings can push an unordered button past the active range, for example
                // to index 4 with 3 active buttons; it is moved to index 0.
                if (!keep && buttons[i].transform.GetSiblingIndex() > buttons.Count - 1)
                    buttons[i].transform.SetSiblingIndex(0);
            }
        }

        /// <summary>
        /// Gets the button in a given list by assigned input action.
        /// </summary>
        /// <param name="list"></param>
        /// <param name="actions"></param>
        /// <returns></returns>
        private static Transform GetByInputAction(List<UICommonShortcutsButton> list, List<InputAction> actions)
        {
            // Exists and Find share this predicate, so the result is the first button in list
            // order whose action is in actions, or null when none match.
            Predicate<UICommonShortcutsButton> predicate = x => actions.Contains(x.InputAction);

            if (list.Exists(predicate))
                return list.Find(predicate).transform;

            return null;
        }
	}
}
