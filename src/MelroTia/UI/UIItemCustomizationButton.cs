/*
 * Shows one colour variant of an ItemCustomizer. Init tints the swatch with that variant's colour,
 * remembers its index and makes the button visible. A click applies the variant to the customizer
 * and reports its index through onSelectVariant. With mouse input the selected marker appears at
 * once; with a controller only the highlight shows, and OnSelect applies the variant as soon as
 * focus lands on the swatch.
 */
using System;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;

namespace MelroTia.UI
{
    public class UIItemCustomizationButton : MonoBehaviour
    {
        [SerializeField]
        private Image       m_objectImage;
        private ItemCustomizer custom;
        [SerializeField]
        private GameObject  highLighted;
        [SerializeField]
        private GameObject  selected;
        private int index;
        private Action<int>                  onSelectVariant;

        public void Init(ItemCustomizer custom, int index, Action<int> onSelectVariant = null, bool selectedVariant = false)
        {
            m_objectImage.color = custom.GetColor(index);
            this.onSelectVariant = onSelectVariant;

            selected.gameObject.SetActive(selectedVariant);

            this.custom = custom;
            this.index = index;

            Show(true);
        }

        public void Hide()
        {
            Show(false);
        }

        public void OnClick()
        {
            highLighted.SetActive(true);
            custom.ApplyVariant(index);
            onSelectVariant?.Invoke(this.index);

            // We are pressing the button mouse and not a controller button
            if (ManagerSingleton<InputManager>.get != null && !ManagerSingleton<InputManager>.get.ControllerActive)
            {
                selected.gameObject.SetActive(true);
                highLighted.SetActive(false);
            }
        }
        
        /// <summary>
        /// With mouse input, focus alone changes nothing; with a controller, or when there is no
        /// InputManager, moving focus onto the swatch acts like a click.
        /// </summary>
        public void OnSelect()
        {
            if (ManagerSingleton<InputManager>.get != null && !ManagerSingleton<InputManager>.get.ControllerActive)
            {
                return;
            }

            OnClick();
        }

        /// <summary>
        /// With a controller, the selected marker stays on after release, so the choice remains
        /// visible until OnConfirmSkinVariant decides it.
        /// </summary>
        public void OnUnClick()
        {
            highLighted.SetActive(false);
            
            // We are pressing the button mouse and not a controller button
            if (ManagerSingleton<InputManager>.get != null && !ManagerSingleton<InputManager>.get.ControllerActive)
            {
                selected.gameObject.SetActive(false);
            }
        }
        
        void Show(bool b)
        {
            gameObject.SetActive(b);
        }

        /// <summary>
        /// A parent can call this on every swatch with the confirmed index: with selectIndex 2,
        /// only the swatch whose index is 2 keeps its marker on.
        /// </summary>
        public void OnConfirmSkinVariant(int selectIndex)
        {
            if (selected != null && selected.gameObject != null)
            {
                selected.gameObject.SetActive(index == selectIndex);
            }
        }
    }

}
