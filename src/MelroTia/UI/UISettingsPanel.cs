/*
 * Base for the settings pages. Init gives each page the shared UISettings and a fresh UIRevisable,
 * then waits for PlayerPrefsCustom to finish initializing before it calls the page's
 * InitRevisables and the completion callback. Enabling a page picks the first selected control for
 * controller navigation.
 */
using System;
using Cinemachine;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace MelroTia.UI
{
    public abstract class UISettingsPanel : MonoBehaviour
    {
        [SerializeField] private Selectable m_firstSelected;

        protected UIRevisable _revisable;
        protected UISettings _uiSettings;

        public abstract void InitRevisables();
        public abstract void SaveChanges();
        public abstract void DiscardChanges();

        /// <summary>
        /// Subclass handlers use _revisable and _uiSettings, which stay null until this runs.
        /// </summary>
        public virtual void Init(UISettings uiSettings, Action onComplete)
        {
            _uiSettings = uiSettings;
            _revisable = new UIRevisable();

            PlayerPrefsCustom.Initialize(() =>
            {
                InitRevisables();
                onComplete?.Invoke();
            });
        }

        protected virtual void OnEnable()
        {
            SetFirstSelected();
        }

        /// <summary>
        /// When an InputManager exists and no controller is active, nothing is selected; otherwise
        /// m_firstSelected is selected if it is assigned.
        /// </summary>
        public void SetFirstSelected()
        {
            if (InputManager.get != null && !InputManager.get.ControllerActive)
            {
                _uiSettings.SetFirstSelected(null);
                return;
            }

            if (m_firstSelected != null)
            {
                _uiSettings.SetFirstSelected(m_firstSelected.gameObject);
            }
        }

        /// <summary>
        /// Called from the Action Binding.
        /// </summary>
        public void OnPCControllerLostFound()
        {
            SetFirstSelected();
        }

        protected virtual void OnDisable()
        {
        }
    }
}
