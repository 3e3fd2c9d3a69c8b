/*
 * Fills a grid with one button per Screenplay asset, reusing pooled buttons across calls to
 * Initialize. Each call hides and frees every pooled button, then assigns each loaded screenplay
 * to the first free button that still exists. A new button is instantiated only when none is free.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MelroTia.UI
{
    public class UIUTubeScriptsPanel : MonoBehaviour 
    {      
        [SerializeField] private Transform m_grid = null;
        [SerializeField] private UIUTubeScriptsPanelButton m_scriptBox = null;
        [SerializeField] private UICommonShortcuts m_shorcuts = null;
        
        private UIUTube _utubeScreen = null;

        private readonly List<InstanceData> _instances = new List<InstanceData>();
        /// <summary>
        /// Pool entry pairing a button with whether it is assigned in the current fill.
        /// </summary>
        private class InstanceData
        {
            public UIUTubeScriptsPanelButton Box;
            public bool IsUsing;

            public InstanceData(UIUTubeScriptsPanelButton box)
            {
                Box = box;
                IsUsing = false;
            }
        }


        public void Initialize(UIUTube utubeScreen)
        {
            _utubeScreen = utubeScreen;

            ClearInstances();
            // Loads every Screenplay asset under the Resources path Screenplays/.
            Screenplay[] data = Resources.LoadAll<Screenplay>("Screenplays/");
            foreach (Screenplay s in data)
            {
                AddInstance(s);
            }
        }

        private void ClearInstances()
        {
            _instances.ForEach(delegate (InstanceData x) { 
                x.IsUsing = false;
                if (x.Box.gameObject != null)
                {
                    x.Box.gameObject.SetActive(false);
                }
            });
        }

        private void AddInstance(Screenplay data)
        {
            // A button is free when it is unassigned and not destroyed; with two pooled buttons
            // and three screenplays, indices 0 and 1 are reused and a third button is
            // instantiated.
            Predicate<InstanceData> p = delegate (InstanceData x) { return !x.IsUsing && x.Box.gameObject != null; };
            if (!_instances.Exists(p))
            {
                _instances.Add(new InstanceData(Instantiate<UIUTubeScriptsPanelButton>(m_scriptBox, m_grid)));
            }

            int instanceIdx = _instances.FindIndex(p);
            _instances[instanceIdx].IsUsing = true;
            _instances[instanceIdx].Box.gameObject.SetActive(true);
            // The callback runs only when the button finishes loading, which it skips for unknown
            // screenplays, so index 0 gets first selection only when its screenplay is known.
            _instances[instanceIdx].Box.Initialize(data, delegate
            {
                _instances[instanceIdx].Box.gameObject.SetActive(true);
                if (instanceIdx == 0)
                {
                    _utubeScreen.SetFirstSelected(_instances[0].Box.gameObject);
                }
            });
        }
    }
}
