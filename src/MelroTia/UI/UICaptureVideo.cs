/*
 * Switches the capture screen between three child panels: preparation, pose minigame and results.
 * It does this by activating one panel and deactivating the other two, then initializing the panel
 * being shown where needed. ChangePhase serves video capture and takes screenplays and video data
 * from the serialized videoData. ChangeStreamPhase serves streaming, only handles the Preparing
 * phase, and uses screenplays supplied by the caller. Awake hides all three panels, so nothing is
 * visible until a phase is chosen.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MelroTia.UI
{
    public class UICaptureVideo : UIScreen
    {
        [Header("Preparation Panel")]
        [SerializeField]
        public UIDronPreparationPanel m_preparationPanel;
        [Header("Reactions Panel")]
        [SerializeField]
        public UIVODGame m_vodGamePanel;
        [Header("Result Panel")]
        [SerializeField]
        public UIDronResultPanel m_resultPanel;

        [Header("Video Data")]
        [SerializeField]
        public VideoCreationData videoData;

        void Awake()
        {
            m_preparationPanel.gameObject.SetActive(false);
            m_vodGamePanel.gameObject.SetActive(false);
            m_resultPanel.gameObject.SetActive(false);
        }

        public void ChangePhase(CapturePhaseMode capturePhase, System.Action onCancel_keyboard)
        { 
            if (capturePhase == CapturePhaseMode.Preparing)
            {
                m_preparationPanel.gameObject.SetActive(true);
                m_vodGamePanel.gameObject.SetActive(false);
                m_resultPanel.gameObject.SetActive(false);
                // The preparation list comes from videoData, and the keyboard cancel callback is
                // passed through to the panel's cancel shortcut.
                m_preparationPanel.InitPanel(this, videoData.screenplays, onCancel_keyboard);
            }
            else if (capturePhase == CapturePhaseMode.PoseMinigame)
            {
                m_preparationPanel.gameObject.SetActive(false);
                // The minigame panel is only made visible here; no initialization call is made for
                // it.
                m_vodGamePanel.gameObject.SetActive(true);
                m_resultPanel.gameObject.SetActive(false);
            }
            else if (capturePhase == CapturePhaseMode.CaptureResults)
            {
                m_preparationPanel.gameObject.SetActive(false);
                m_vodGamePanel.gameObject.SetActive(false);
                m_resultPanel.gameObject.SetActive(true);
                // The results panel receives the whole videoData object, not just its screenplays.
                m_resultPanel.InitPanel(this, videoData);
            }
        }

        /// <summary>
        /// Any streaming phase other than Preparing falls through and leaves the panels as they
        /// are.
        /// </summary>
        public void ChangeStreamPhase(StreamingPhaseMode phase, List<Screenplay> screenplays, Action onCancel_keyboard)
        {
            if (phase == StreamingPhaseMode.Preparing)
            {
                m_preparationPanel.gameObject.SetActive(true);
                m_vodGamePanel.gameObject.SetActive(false);
                m_resultPanel.gameObject.SetActive(false);
                // With a null list the panel is still activated, but InitPanel is skipped.
                if (screenplays != null)
                {
                    m_preparationPanel.InitPanel(this, screenplays, onCancel_keyboard);
                }
            }
        }
    }
}
