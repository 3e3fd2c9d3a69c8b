/*
 * Exposes four arrow buttons and lets callers attach click handlers to each one; every Set call
 * adds a listener through AddListener, so calling it again stacks another handler instead of
 * replacing the previous one.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace MelroTia.UI
{

    public class DirectionalArrows : MonoBehaviour
    {

        public UIButtonBase upArrow;
        public UIButtonBase downArrow;
        public UIButtonBase leftArrow;
        public UIButtonBase rigthArrow;

        public void SetUpArrowCallback(UnityAction action)
        {
            upArrow.onClick.AddListener(action);
        }

        public void SetDownArrowCallback(UnityAction action)
        {
            downArrow.onClick.AddListener(action);
        }

        public void SetLeftArrowCallback(UnityAction action)
        {
            leftArrow.onClick.AddListener(action);
        }

        /// <summary>
        /// Attaches to rigthArrow, the right-pointing button field.
        /// </summary>
        public void SetRightArrowCallback(UnityAction action)
        {
            rigthArrow.onClick.AddListener(action);
        }

    }
}
