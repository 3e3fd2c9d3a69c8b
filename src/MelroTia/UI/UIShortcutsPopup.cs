/*
 * Popup that shows up to four on-screen shortcut prompts, one per face-button slot, plus an
 * optional relationship panel for a youtuber. ShowShortcut maps an InputAction to a slot button
 * the first time it sees that action and caches the pair in _buttons. Later calls reuse the cached
 * button and re-initialize it with the new text and callback. Hiding, clearing, retexting and the
 * visibility check all work through that cache, so actions never passed to ShowShortcut are
 * ignored by them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.InputSystem;
using TMPro;
using UnityEngine.UI;

namespace MelroTia.UI
{
    public class UIShortcutsPopup : UIPopup
    {
        [SerializeField] private UICommonShortcutsButton buttonSouth;
        [SerializeField] private UICommonShortcutsButton buttonEast;
        [SerializeField] private UICommonShortcutsButton buttonNorth;
        [SerializeField] private UICommonShortcutsButton buttonWest;
        [SerializeField] private UICommonRelationship relationship;
        [SerializeField] private GameObject relationshipBox;
        [SerializeField] private TextMeshProUGUI relationshipName;
        [SerializeField] private Image relationshipIcon;
        [SerializeField] private GameObject alreadyTalked;
        [SerializeField] private GameObject alreadyGifted;
        [SerializeField] private GameObject alreadyPhoto;

        /// <summary>
        /// Cache from each action to its slot button. Two actions can share one button
        /// (InteractionSouth and UI.Click both use buttonSouth), so hiding either one hides the
        /// shared button.
        /// </summary>
        public Dictionary<InputAction, UICommonShortcutsButton> _buttons = new Dictionary<InputAction, UICommonShortcutsButton>();

        #region MonoBehaviour

        /// <summary>
        /// All four slot buttons and the relationship box start hidden.
        /// </summary>
        private void Awake()
        {
            buttonSouth.gameObject.SetActive(false);
            buttonEast.gameObject.SetActive(false);
            buttonNorth.gameObject.SetActive(false);
            buttonWest.gameObject.SetActive(false);
            relationshipBox.SetActive(false);
        }
        /// <summary>
        /// Because the box is hidden on disable, a reopened popup shows no relationship until
        /// ShowRelation is called again.
        /// </summary>
        void OnDisable()
        {
            relationshipBox.SetActive(false);
        }
        #endregion

        /// <summary>
        /// Does nothing when the id isn't found in the database. Each "already" marker is shown
        /// when its interaction is in any availability state other than Available.
        /// </summary>
        public void ShowRelation(YoutuberID youtuber)
        {
            DB.Youtuber youtuberDB = DataManager.get.db.Youtuber.GetByID(youtuber);
            if (youtuberDB != null)
            {
                relationship.Setup(youtuberDB);
                relationshipIcon.sprite = IconsManager.get.GetYoutuberIcon(youtuber, null, 0);
                relationshipName.text = LocaleManager.getLiteral(youtuberDB.initial_name);
                relationshipBox.SetActive(true);
                alreadyTalked.SetActive(youtuberDB.CanInteract(SocialInteraction.Talk) != DB.Youtuber.InteractionAvailability.Available);
                alreadyGifted.SetActive(youtuberDB.CanInteract(SocialInteraction.GiftAction) != DB.Youtuber.InteractionAvailability.Available);
                alreadyPhoto.SetActive(youtuberDB.CanInteract(SocialInteraction.TagOnSnapLife) != DB.Youtuber.InteractionAvailability.Available);
            }
        }

        public virtual void ShowShortcut(InputAction inputAction, string text, Action onClick, bool addInputAction = true)
        {
            if (!_buttons.ContainsKey(inputAction))
            {
                UICommonShortcutsButton buttonScript = null;
                // Slot choice: south for InteractionSouth or UI.Click, east for InteractionEast or
                // UI.Cancel, north and west for their own interactions, and south for any other
                // action.
                if (inputAction == InputManager.inputs.Walking.InteractionSouth || inputAction == InputManager.inputs.UI.Click)
                {
                    buttonScript = buttonSouth;
                }
                else if (inputAction == InputManager.inputs.Walking.InteractionEast || inputAction == InputManager.inputs.UI.Cancel)
                {
                    buttonScript = buttonEast;
                }
                else if (inputAction == InputManager.inputs.Walking.InteractionNorth)
                {
                    buttonScript = buttonNorth;
                }
                else if (inputAction == InputManager.inputs.Walking.InteractionWest)
                {
                    buttonScript = buttonWest;
                }
                else
                {
                    buttonScript = buttonSouth;
                }
                if (buttonScript != null)
                {
                    // A newly mapped button is hidden before Init is called below.
                    buttonScript.gameObject.SetActive(false);
                    _buttons.Add(inputAction, buttonScript);
                }
            }

            // Runs on every call, so the text, callback and binding are refreshed even for an
            // action that is already cached.
            _buttons[inputAction].Init(text, inputAction, onClick, false, addInputAction);

        }


        public virtual void HideShortcut(InputAction inputAction)
        {
            if (_buttons.ContainsKey(inputAction) && _buttons[inputAction] != null && _buttons[inputAction].gameObject != null)
            {
                _buttons[inputAction].gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Hides every cached button but keeps the mappings, so later ShowShortcut calls reuse
        /// them.
        /// </summary>
        public virtual void ClearAll()
        {
            if (_buttons != null)
            {
                foreach (var inputAction in _buttons.Keys)
                {
                    HideShortcut(inputAction);
                }
            }
        }

        /// <summary>
        /// CHANGE TEXT OF A SPECIFIC BUTTON
        /// </summary>
        public virtual void ChangeShortcutTxt(InputAction inputAction, string text)
        {
            if (_buttons.ContainsKey(inputAction))
            {
                _buttons[inputAction].ChangeTxt(text);
            }
        }

        /// <summary>
        /// Empties the mapping cache when the popup is destroyed.
        /// </summary>
        protected virtual void OnDestroy()
        {
            _buttons.Clear();
        }

        /// <summary>
        /// Checks each button's own active flag (activeSelf), so a button counts as showing even if
        /// one of its parents is inactive.
        /// </summary>
        public virtual bool IsAnyShortcutShowing()
        {
            foreach (var item in _buttons)
            {
                if (item.Value.gameObject.activeSelf)
                {
                    return true;
                }
            }

            return false;
        }
    }
}
