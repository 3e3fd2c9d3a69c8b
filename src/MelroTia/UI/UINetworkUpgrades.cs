/*
 * Builds the list of network upgrades each time the screen is enabled and tears it down on
 * disable, with one box per upgrade that the network data reports as available or completed. Each
 * box calls back into OnSelectUpgrade when selected, which redraws the shared icon and description
 * panel and the shortcut bar. Buying through the upgrade shortcut queues the upgrade, redraws the
 * panel, reorders the boxes and re-checks every box's price. The on-screen order of the boxes
 * always mirrors the order of _instances.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;

namespace MelroTia.UI
{
    public class UINetworkUpgrades : UIScreen
    {
        #region Inspector

        [SerializeField] private UINetworkUpgradesBox _prefabBox;
        [SerializeField] private RectTransform _anchorBox;

        [SerializeField] private Image _imageUpgrade;
        [SerializeField] private TextMeshProUGUI _textDescription;

        [SerializeField] private UICommonShortcuts _shortcuts;

        #endregion

        #region MonoBehaviour

        protected override void OnEnable()
        {
            base.OnEnable();
            InitializeUpgrades();
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            ClearInstances();
        }

        #endregion

        #region Instances

        /// <summary>
        /// Owns every spawned box; ClearInstances destroys their GameObjects and empties it, so it
        /// must only hold boxes created by InitializeUpgrades.
        /// </summary>
        private readonly SortedList<UINetworkUpgradesBox> _instances = new SortedList<UINetworkUpgradesBox>();

        /// <summary>
        /// Copies list order into the layout: the box at index 0 becomes the first child of its
        /// parent, index 1 the second, and so on.
        /// </summary>
        private static void UpdateSortedInstances(SortedList<UINetworkUpgradesBox> list)
        {
            for (int i = 0; i < list.Count; i++)
            {
                UINetworkUpgradesBox instance = list[i];
                RectTransform rectTransform = instance.GetComponent<RectTransform>();
                rectTransform.SetSiblingIndex(i);
            }
        }

        #endregion

        #region Main Functions

        /// <summary>
        /// Called both on disable and at the start of InitializeUpgrades, so re-enabling the screen
        /// never leaves boxes from the previous opening alongside the new ones.
        /// </summary>
        private void ClearInstances()
        {
            foreach (UINetworkUpgradesBox instance in _instances)
            {
                if (instance.gameObject != null)
                {
                    Destroy(instance.gameObject);
                }
            }

            _instances.Clear();
        }

        private void InitializeUpgrades()
        {
            ClearInstances();

            // Upgrades that are neither available nor completed get no box at all.
            var upgrades = DataManager.instance.network.GetAvailableAndCompletedUpgrades();
            foreach (NetworkUpgradeId upgradeId in upgrades)
            {
                UINetworkUpgradesBox instance = Instantiate(_prefabBox, _anchorBox);
                instance.Initialize(upgradeId, OnSelectUpgrade);
                _instances.Add(instance);
            }
            // Starts with the first box selected, or with an empty panel when there are no
            // upgrades.
            SelectBox(0);
        }

        #endregion

        #region Description

        /// <summary>
        /// With no boxes, passing null hides the image and text and leaves only the back shortcut.
        /// Otherwise the panel is not refreshed here; for a box, that happens through the box's own
        /// OnSelect callback.
        /// </summary>
        private void SelectBox(int index)
        {
            if (_instances.Count <= 0)
            {
                OnSelectUpgrade(null);
                SetFirstSelected(null);
            }
            else
            {
                UpdateSortedInstances(_instances);
                SetFirstSelected(_instances[index].gameObject);
            }
        }

        private void OnSelectUpgrade(UINetworkUpgradesBox box)
        {
            UpdateDescription(box);
            UpdateShortcuts(box);
        }

        /// <summary>
        /// Besides filling the panel, this re-skins the selected box, because a purchase can turn
        /// an available upgrade into a completed one.
        /// </summary>
        private void UpdateDescription(UINetworkUpgradesBox box)
        {
            bool isSelectedBox = box != null;
            if (!isSelectedBox)
            {
                _imageUpgrade.gameObject.SetActive(false);
                _textDescription.gameObject.SetActive(false);
                return;
            }
            _imageUpgrade.gameObject.SetActive(true);
            _textDescription.gameObject.SetActive(true);
            
            UINetworkUpgradesBox.ShowUpgradeIcon(box.Id, _imageUpgrade);

            string descriptionLocale = DataManager.instance.network.GetLocaleUpgradeDescription(box.Id);
            _textDescription.text = LocaleManager.getLiteral(descriptionLocale);
            // A box counts as completed only when it has been upgraded and no further level can be
            // bought; otherwise it keeps the available look and its price.
            if(DataManager.instance.network.HasBeenUpgraded(box.Id) && !DataManager.instance.network.CanBeUpgraded(box.Id))
                box.SetUpgradeAsCompleted();
            else
                box.SetUpgradeAsAvailable();
        }

        #endregion

        #region Shortcuts

        private void UpdateShortcuts(UINetworkUpgradesBox box)
        {
            _shortcuts.ClearAll();
            // The back shortcut is shown for every selection, including none.
            _shortcuts.ShowShortcut(InputManager.inputs.UI.CancelClick, "_ui_shortcuts_back", () =>
            {
            });
            // The upgrade shortcut is offered only when a box is selected and the network data
            // says it can be upgraded right now.
            if (box == null || !CanBoxBeUpgraded(box))
            {
                return;
            }
            _shortcuts.ShowShortcut(InputManager.inputs.UI.TapClick, "_ui_shortcuts_upgrade", () => ImproveUpgrade(box));

        }
        #endregion

        #region Action

        private void ImproveUpgrade(UINetworkUpgradesBox box)
        {
            if (box == null)
            {
                return;
            }

            // The position is taken before the purchase so that the same slot can be reselected
            // afterwards.
            int index = _instances.FindIndex(x => x.Id == box.Id);

            // When AddUpgradeToBuild refuses, only an error is logged; the panel and the boxes are
            // still refreshed below.
            if (!DataManager.instance.network.AddUpgradeToBuild(box.Id))
            {
                Debug.LogError(box.Id + " cannot be upgraded");
            }
            else
            {
                Debug.Log(box.Id + " will be improved");
            }
            
            OnSelectUpgrade(box);
            SelectBox(index);
            // Spending money can make other upgrades unaffordable, so every box re-checks its
            // price.
            CheckBoxesRequirements();
        }

        private bool CanBoxBeUpgraded(UINetworkUpgradesBox box)
        {
            if (box == null)
            {
                return false;
            }

            return DataManager.instance.network.CanBeUpgraded(box.Id);
        }

        private void CheckBoxesRequirements()
        {
            for (int i = 0; i < _instances.Count; i++)
            {
                _instances[i].CheckPrice();
            }
        }

        #endregion
    }
}
