/*
 * Builds and tracks the source list of clip buttons in the video editor. Initialize stores the
 * editor controller and destroys any earlier instances. AddClip then instantiates a prefab under
 * the grid and routes selection and focus back to the controller. Lookups match clips by id, and
 * ClipInstances exposes the live list.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using MelroTia.UI;

namespace MelroTia.UI
{
    /// <summary>
    /// Monobehaviour for the editor video clip panel in the UI.
    /// </summary>
    public class UIEditorVideoClipsPanel : MonoBehaviour
    {
        [SerializeField] private Transform m_gridClips;

        #region Private Variables

        private UIEditorVideo _uiController;
        private readonly List<UIEditorVideoClip> _clipInstances = new List<UIEditorVideoClip>();

        #endregion
    
        //list with variables already setted for us with information;
        public List<UIEditorVideoClip> ClipInstances => _clipInstances;

        #region Methods

        /// <summary>
        /// Must be called before AddClip, which reads _uiController.
        /// </summary>
        public void Initialize(UIEditorVideo controller)
        {
            _uiController = controller;
            ClearClips();
        }

        public void UpdateUIClip(DB.VideoClip clip)
        {
            UIEditorVideoClip editorClip = GetUIClip(clip);
            if (editorClip != null)
                editorClip.UICommonVideoClip.SetClip(clip);
        }
    
        /// <summary>
        /// The choice between the keyboard select callback and SelectClip is made once, when the
        /// clip is added. Panel clips always get index 0, are off the timeline, and have costs
        /// enabled.
        /// </summary>
        public void AddClip(DB.VideoClip clip, UIEditorVideoClip prefab)
        {
            UIEditorVideoClip editorClip = Instantiate(prefab, m_gridClips);
            System.Action<UIEditorVideoClip> onSelectAction = OnSelectClip;
            System.Action<UIEditorVideoClip> onFocusedAction = _uiController.OnClipFocus;

            if (InputManager.get != null && !InputManager.get.ControllerActive)
                onSelectAction = _uiController.OnAddClip_keyboard;
            
            editorClip.Initialize(0, clip, onSelectAction, onFocusedAction, false, true);

            _clipInstances.Add(editorClip);
        }

        private void OnSelectClip(UIEditorVideoClip editorClip)
        {
            _uiController.SelectClip(editorClip);
        }

        public UIEditorVideoClip SelectClip(DB.VideoClip clip)
        {
            UIEditorVideoClip editorClip = GetUIClip(clip);
            
            if (editorClip != null)
                _uiController.SetFirstSelected(editorClip.gameObject);

            return editorClip; 
        }

        /// <summary>
        /// Returns the first instance whose clip id matches, or null for a null clip or no match.
        /// </summary>
        public UIEditorVideoClip GetUIClip(DB.VideoClip clip)
        {
            if (clip == null)
                return null;

            foreach (var editorClip in _clipInstances)
            {
                if (editorClip.VideoClip != null && editorClip.VideoClip.id == clip.id)
                    return editorClip;
            }

            return null;
        }

        /// <summary>
        /// Updates every instance with the same id. Each instance must have a VideoClip, and clip
        /// must not be null.
        /// </summary>
        public void SetUsedVideoClipUI(DB.VideoClip clip, bool use)
        {
            _clipInstances.ForEach(x =>
            {
                if (x.VideoClip.id == clip.id)
                    x.SetUsedVideoClipUI(use);
            });
        }

        /// <summary>
        /// Destroys the GameObjects first, then empties the list so no destroyed entries remain.
        /// </summary>
        private void ClearClips()
        {
            _clipInstances.ForEach(x =>
            {
                if (x != null && x.gameObject != null)
                    Destroy(x.gameObject);
            });
            _clipInstances.Clear();
        }

        /// <summary>
        /// True when the EventSystem's current selection is one of this panel's clip objects.
        /// </summary>
        public bool isActive()
        {
            GameObject g = ManagerSingleton<UIManager>.get.EventSystem.currentSelectedGameObject;
            return g != null && _clipInstances.Find(c => c.gameObject == g) != null;
        }

        public bool hasClips()
        {
            return _clipInstances != null && _clipInstances.Count > 0;
        }

        /// <summary>
        /// Compares clips by reference, not by id, and returns the first instance's clip that is
        /// not in activeClips. For instances A, B, C and active [A, C], the result is B. An empty
        /// panel, or one where every clip is used, gives null.
        /// </summary>
        public DB.VideoClip GetFirstUnusedClip(List<DB.VideoClip> activeClips)
        {
            for (int i = 0; i < _clipInstances.Count; i++)
            {
                var editorClip = _clipInstances[i];
                bool found = true;       // found the clip
                for (int j = 0; j < activeClips.Count; j++)
                {
                    if (editorClip.VideoClip == activeClips[j])     // already used the same clip
                        found = false;
                }

                if (found)
                    return editorClip.VideoClip;
            }

            return null;
        }

        #endregion

    }
}
