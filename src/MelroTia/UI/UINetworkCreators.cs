/*
 * Lists every network collaborator as a selectable box and drives the shortcut bar from the
 * selected box. Enabling the screen builds the boxes and shows 10 active trends, and disabling
 * destroys the boxes. Selecting a box shows the description panel and, when that creator has
 * videos available, a record shortcut. That shortcut makes a video and rebuilds the whole list so
 * every box reflects the new state.
 */
using System.Collections.Generic;
using DB;
using UnityEngine;

namespace MelroTia.UI
{

    public class UINetworkCreators : UIScreen
    {
        [SerializeField] private UINetworkCreatorsBox _prefabBox;
        [SerializeField] private RectTransform _anchorBoxes;
        [SerializeField] private UICommonShortcuts _shortcuts;
        [SerializeField] private UICommonTrendingPanel _trendings;
        [SerializeField] private GameObject _descriptionBox;
        
        private readonly List<UINetworkCreatorsBox> _instances = new List<UINetworkCreatorsBox>();

        protected override void OnEnable()
        {
            base.OnEnable();

            InitializeCreators();
            _trendings.AddActiveTrens(10);
        }

        protected override void OnDisable()
        {
            base.OnDisable();

            ClearInstances();
        }

        /// <summary>
        /// Destroys each box whose GameObject still exists and empties the list. It runs on disable
        /// and before every rebuild, so boxes are never duplicated.
        /// </summary>
        private void ClearInstances()
        {
            foreach (var instance in _instances)
            {
                if (instance.gameObject != null)
                {
                    Destroy(instance.gameObject);
                }
            }
            
            _instances.Clear();
        }
        
        private void InitializeCreators()
        {
            ClearInstances();
            
            var youtubers = ManagerSingleton<DataManager>.get.network.GetAllCollaborators();

            foreach (var youtuber in youtubers)
            {
                var instance = Instantiate(_prefabBox, _anchorBoxes);
                instance.Initialize(youtuber, OnSelectCreator);
                
                _instances.Add(instance);
            }

            SelectBox(0);
        }
        
        private void SelectBox(int index)
        {
            // With no collaborators there is no box to select, so the shortcuts are updated as if
            // nothing were chosen. This hides the description panel and leaves only the back
            // shortcut.
            if (_instances.Count <= 0)
            {
                OnSelectCreator(null);
                SetFirstSelected(null);
                
                return;
            }
            
            SetFirstSelected(_instances[index].gameObject);
        }

        private void OnSelectCreator(UINetworkCreatorsBox box)
        {
            UpdateShortcuts(box);
        }
        
        private void UpdateShortcuts(UINetworkCreatorsBox box)
        {
            _shortcuts.ClearAll();
           
            _shortcuts.ShowShortcut(InputManager.inputs.UI.CancelClick, "_ui_shortcuts_back", () => { });

            if (box != null)
            {
                _descriptionBox.SetActive(true);
                
                // The record shortcut appears only while GetAvailableVideos reports more than zero
                // for this creator.
                if (ManagerSingleton<DataManager>.get.network.GetAvailableVideos(box.Youtuber) > 0)
                {
                    _shortcuts.ShowShortcut(InputManager.inputs.UI.TapClick, "_ui_shortcuts_record_video", () => { MakeVideo(box); });
                }
            }
            else
            {
                _descriptionBox.SetActive(false);
            }
        }
        
        private void MakeVideo(UINetworkCreatorsBox box)
        {
            if (box != null)
            {
                ManagerSingleton<DataManager>.get.network.MakeVideo(box.Youtuber);
                // Rebuilding recreates every box and moves the selection back to the first one.
                InitializeCreators();
            }
        }
    }
}
