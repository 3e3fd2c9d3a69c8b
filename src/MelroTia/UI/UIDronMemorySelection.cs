/*
 * Lists the drone's saved video projects as selectable entries, pads the list with empty slots up
 * to the unlocked drone memory, and shows the focused project's clips, trends, scores and title in
 * an info box. Setup builds the entries once, tracked by hasProjects, and later calls only
 * reselect. Each entry calls back into FocusProject and the keyboard handlers, while controller
 * shortcuts call OpenProject and DeleteProject. UIVideo and video hold the last focused or
 * acted-on project, and both opening and deleting use them. Deletion goes through a confirmation
 * popup, then updates the database, the list, the empty slots and the memory counter.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace MelroTia.UI
{
    public class UIDronMemorySelection : MonoBehaviour
    {

        /// <summary>
        /// Fixed pool of clip views; a focused project fills only as many as it has clips, and
        /// hasMoreClips signals the overflow.
        /// </summary>
        [SerializeField] private UICommonClip[] UIClips;
        [SerializeField] private GameObject hasMoreClips;

        [SerializeField] private Transform projectsParent;
        [SerializeField] private UICommonProject UIProjectPref;
        [SerializeField] private GameObject UIProjectEmptyPref;

        /// <summary>
        /// Upper bound handed to the trends panel each time a project's trends are shown.
        /// </summary>
        [SerializeField] private int numTrendsLimit = 8;

        /// <summary>
        /// Entries built by Showprojects; deleted projects stay in this list deactivated, so
        /// SelectProject skips them by checking activeSelf.
        /// </summary>
        private List<GameObject> UIProjects;

        [SerializeField] private GameObject infoBox;
        [SerializeField] private TextMeshProUGUI titleProject;

        [SerializeField] private TextMeshProUGUI memoryTxt;
        [SerializeField] private Slider scoreSlider;
        [SerializeField] private Slider extraScoreSlider;
        [SerializeField] private UICommonTrendingPanel uiTrendsPanel;
        [SerializeField] private Slider trendScoreSlider;
        [SerializeField] private Slider itemInvestigationSlider;
        [SerializeField] private GameObject itemInvestigationBox;

        public UICommonShortcuts shortcuts;

        [SerializeField] private UIDronMemoryData data;
        [SerializeField] private bool canOpenProjects;
        /// <summary>
        /// Its ToString() text is the key of a database variable; deleting is offered only while
        /// that variable is nonzero, and a missing variable reads as 0.
        /// </summary>
        [SerializeField] private GlobalVars unlockDeleteProjects;

        /// <summary>
        /// Project last focused or acted on from the keyboard; OpenProject and DeleteProject act on
        /// this entry and its video.
        /// </summary>
        private UICommonProject UIVideo;
        private DB.Video video;
        private int numUIClips;
        private bool hasProjects;
        private bool canDelete;
        private System.Action<GameObject> setFirstSelected;
        private System.Action<UICommonProject> openProject;

        /// <summary>
        /// Three cases: if videos exist but no entries are built yet, entries are built and the
        /// first is selected; if entries already exist, the first active one is reselected; if
        /// there is nothing to show, the info panel is cleared. The selection callback is stored
        /// only in the first case and is reused afterwards.
        /// </summary>
        public void Setup(System.Action<GameObject> setFirstSelected, System.Action<UICommonProject> openProject,
            string confirmMessage = "_ui_common_edit", bool canDelete = true, bool audioPostPro = false)
        {
            this.openProject = openProject;
            this.canDelete = canDelete;

            gameObject.SetActive(true);

            numUIClips = UIClips.Length;

            UpdateMemoryTotalTxt();
            if (!hasProjects && data.videos != null && data.videos.Count > 0)
            {
                this.setFirstSelected = setFirstSelected;
                Showprojects();
                ShowShortcuts(confirmMessage, canDelete);
                hasProjects = true;
            }
            else if (hasProjects)
            {
                ShowShortcuts(confirmMessage, canDelete);
                SelectProject();
            }
            else
            {
                CleanUI();
            }

            // Runs on every path, so the empty slots are rebuilt even when the entries already
            // exist.
            ShowEmptys();

           ManagerSingleton<DataManager>.get.inventory.UpdateRenderPoints(null);

            // With keyboard and mouse the info box stays hidden until an entry is focused, because
            // FocusProject is what fills and shows it.
            if (ManagerSingleton<InputManager>.get != null && !ManagerSingleton<InputManager>.get.ControllerActive)
            {
                CleanUI();
            }
        }

        private void UpdateMemoryTotalTxt()
        {
            // Shows used memory over unlocked memory; 3 used of 5 unlocked gives "3/5".
            memoryTxt.text = ManagerSingleton<DataManager>.get.drone.DroneUsedMemory.ToString() + "/" +
                             ManagerSingleton<DataManager>.get.drone.DroneUnlockedMemory.ToString();
        }

        /// <summary>
        /// Keyboard and mouse path only, and only if canOpenProjects; with a controller active,
        /// opening goes through the Submit shortcut instead.
        /// </summary>
        private void OpenProject_keyboard(UICommonProject project)
        {
            if (ManagerSingleton<InputManager>.get != null && !ManagerSingleton<InputManager>.get.ControllerActive && canOpenProjects)
            {
                UIVideo = project;
                video = project.Video;
                OpenProject();
            }
        }

        private void DeleteProject_keyboard(UICommonProject project)
        {
            if (ManagerSingleton<InputManager>.get != null && !ManagerSingleton<InputManager>.get.ControllerActive)
            {
                // Same unlock check as ShowShortcuts: the variable must be nonzero before deleting
                // is allowed.
                var showDelete = ManagerSingleton<DataManager>.get.db.Variable.GetVariable(unlockDeleteProjects.ToString(), 0);

                if (canDelete && showDelete != 0)
                {
                    UIVideo = project;
                    video = project.Video;
                    DeleteProject();
                }
            }
        }

        private void ExitProject_keyboard(UICommonProject project)
        {
            if (ManagerSingleton<InputManager>.get != null && !ManagerSingleton<InputManager>.get.ControllerActive)
            {
                CleanUI();
            }
        }

        List<GameObject> emptys;

        /// <summary>
        /// Destroys the previous placeholders first, so repeated calls don't pile them up. One
        /// placeholder is added per unlocked slot not taken by a video: 5 unlocked and 3 videos
        /// give 2, and when videos reach or exceed the unlocked count none are made. Because they
        /// are instantiated after the entries under projectsParent, they sit after them.
        /// </summary>
        private void ShowEmptys()
        {
            if (emptys != null)
            {
                emptys.ForEach(e => { Destroy(e); });
                emptys.Clear();
            }

            emptys = new List<GameObject>();

            for (int i = data.videos.Count; i < ManagerSingleton<DataManager>.get.drone.DroneUnlockedMemory; i++)
            {
                emptys.Add(Instantiate<GameObject>(UIProjectEmptyPref, projectsParent));
            }
        }

        private void Showprojects()
        {
            UIProjects = new List<GameObject>();

            // Left null when deleting is not allowed, so the entries get no delete callback.
            System.Action<UICommonProject> deleteAction = null;
            if (canDelete)
            {
                deleteAction = DeleteProject_keyboard;
            }

            for (int i = 0; i < data.videos.Count; i++)
            {
                var projectVideo = data.videos[i];

                var newProject = Instantiate<UICommonProject>(UIProjectPref, projectsParent);
                newProject.Init(projectVideo, FocusProject, OpenProject_keyboard, deleteAction, ExitProject_keyboard);

                UIProjects.Add(newProject.gameObject);

                // Only the first entry is handed to setFirstSelected, which gives it the initial
                // focus.
                if (i == 0) setFirstSelected(newProject.gameObject);
            }
        }

        /// <summary>
        /// Called by an entry when it gains focus; it stores that entry as the current project and
        /// loads its trends and clips from the database before filling the info box.
        /// </summary>
        private void FocusProject(UICommonProject UICommonProject)
        {
            UIVideo = UICommonProject;
            video = UIVideo.Video;

            var trends = video.LoadTrends(ManagerSingleton<DataManager>.get.db);

            ShowProjectClips();
            ShowProjectTrends(trends, video);

            titleProject.text = video.title;

            // With audio post-production, the base slider leaves out the audio part (at least 1
            // point) and the extra slider shows the full score behind it. A score of 7 with 2
            // audio stars gives base 5 and extra 7; with 0 stars the base is 6; a score of 0 stays
            // at base 0. Without post-production the extra slider is emptied.
            if (video.audio_postproduced)
            {
                scoreSlider.value = Mathf.Max(0, video.score_recording - Mathf.Max(1, video.num_audio_stars));
                extraScoreSlider.value = video.score_recording;
            }
            else
            {
                scoreSlider.value = video.score_recording;
                extraScoreSlider.value = 0;
            }

            // A negative item score hides the investigation box, although the slider is still set.
            itemInvestigationBox.SetActive(video.score_item >= 0);

            itemInvestigationSlider.value = video.score_item;

            // Show Info
            infoBox.SetActive(true);
        }

        /// <summary>
        /// Clip views beyond the project's clip count are hidden: 6 clips and 4 views show 4 plus
        /// the more indicator, while 2 clips show 2 and hide the rest.
        /// </summary>
        private void ShowProjectClips()
        {
            video.LoadClips(ManagerSingleton<DataManager>.get.db);

            int numClips = video.videoClips.Count;

            for (int i = 0; i < numUIClips; i++)
            {
                UICommonClip UIClip = UIClips[i];

                if (i < numClips)
                {
                    UIClip.gameObject.SetActive(true);

                    var clip = video.videoClips[i];
                    UIClip.SetClip(clip);
                }
                else
                {
                    UIClip.gameObject.SetActive(false);
                }
            }

            hasMoreClips.SetActive(numClips > numUIClips);
        }

        private void ShowProjectTrends(List<DB.VideoTrend> trends, DB.Video video)
        {
            // Cleared first so trends from the previously focused project don't remain.
            uiTrendsPanel.ClearTrends();

            List<TrendName> trendNames = new List<TrendName>(trends.Count);

            for (int i = 0; i < trends.Count; i++)
            {
                trendNames.Add(trends[i].trend);
            }

            uiTrendsPanel.AddTrends(trendNames, false, numTrendsLimit, false);

            // The trend score comes from the popularity of this video's trends and is converted by
            // GetScoreRangeTrends before it is shown.
            var trendPopDic = ManagerSingleton<DataManager>.get.db.VideoTrend.GetVideoTrendsPopularity(video.id);
            trendScoreSlider.value = DB.Video.GetScoreRangeTrends(video.GetTrendScore(trendPopDic));
        }


        /// <summary>
        /// Does nothing while any popup is open; otherwise it hands the current entry to the
        /// openProject callback given to Setup.
        /// </summary>
        private void OpenProject()
        {
            if (!ManagerSingleton<UIManager>.get.popups.IsAnyPopupActive())
            {
                openProject(UIVideo);
            }
        }

        /// <summary>
        /// Needs a current project and no open popup; confirming runs ReallyDeleteProject and
        /// declining does nothing.
        /// </summary>
        private void DeleteProject()
        {
            if (video != null && !ManagerSingleton<UIManager>.get.popups.IsAnyPopupActive())
            {
                UIAlertPopup delete =
                    ManagerSingleton<UIManager>.get.popups.ShowPopup(PopupType.UIConfirm) as UIAlertPopup;
                delete.Init(PopupType.UIConfirm, LocaleManager.getLiteral("_ui_popup_delete_project_confirmation"), LocaleManager.getLiteral("_common_yes"), LocaleManager.getLiteral("_common_no"), ReallyDeleteProject, null);
            }
        }

        /// <summary>
        /// Trends are loaded while the video is still in the database, and each is removed from
        /// today's used trends before the video itself is deleted.
        /// </summary>
        private void ReallyDeleteProject()
        {
            var trends = video.LoadTrends(ManagerSingleton<DataManager>.get.db);
            foreach (DB.VideoTrend trendData in trends)
            {
                ManagerSingleton<DataManager>.get.trends.EraseUsedTrendToday(trendData.trend);
            }

            video.DeleteVideo(ManagerSingleton<DataManager>.get.db, false);

            data.videos.Remove(video);

            // The entry is deactivated rather than destroyed, so it keeps its place in UIProjects.
            // SelectProject then moves focus to the first remaining active entry, or the panel is
            // cleared if none is left.
            UIVideo.gameObject.SetActive(false);

            hasProjects = SelectProject();

            if (!hasProjects)
            {
                CleanUI();
            }

            // Rebuilt after the removal from data.videos, so one more empty slot appears.
            ShowEmptys();

            DesactiveClips();

            UpdateMemoryTotalTxt();

            // Selection runs again after a 0.1 s delay, in addition to the immediate attempt
            // above.
            StartCoroutine(Utils.DelayedFunction(() => { SelectProject(); }, 0.1f));
        }

        private void DesactiveClips()
        {
            for (int i = 0; i < numUIClips; i++)
            {
                UIClips[i].gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Hides both shortcuts regardless of canOpenProjects and canDelete, unlike HideShortcuts.
        /// </summary>
        private void CleanUI()
        {
            DesactiveClips();

            uiTrendsPanel.ClearTrends();

            titleProject.text = "";

            hasMoreClips.SetActive(false);

            shortcuts.HideShortcut(InputManager.inputs.UI.AlternateButton2);
            shortcuts.HideShortcut(InputManager.inputs.UI.Submit);

            infoBox.SetActive(false);
        }

        /// <summary>
        /// Returns whether any active entry exists; the first one found gets focus.
        /// </summary>
        private bool SelectProject()
        {
            for (int i = 0; i < UIProjects.Count; i++)
            {
                GameObject project = UIProjects[i];
                if (project.activeSelf)
                {
                    setFirstSelected(project);

                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Shortcuts are hidden only if entries were built and the panel is still shown.
        /// </summary>
        public void Unsetup()
        {
            if (hasProjects && gameObject.activeSelf)
            {
                HideShortcuts();
            }

            gameObject.SetActive(false);
        }


        /// <summary>
        /// Returns early in keyboard mode, so shortcuts appear only with a controller or when no
        /// input manager exists. Submit needs canOpenProjects; delete needs canDelete and a nonzero
        /// unlock variable.
        /// </summary>
        public void ShowShortcuts(string selectMessage, bool canDelete)
        {
            if (ManagerSingleton<InputManager>.get != null && !ManagerSingleton<InputManager>.get.ControllerActive)
            {
                return;
            }

            var showDelete = ManagerSingleton<DataManager>.get.db.Variable.GetVariable(unlockDeleteProjects.ToString(), 0);

            if (canOpenProjects)
            {
                shortcuts.ShowShortcut(InputManager.inputs.UI.Submit, LocaleManager.getLiteral(selectMessage),
                    OpenProject, true);
            }

            if (canDelete && showDelete != 0)
            {
                shortcuts.ShowShortcut(InputManager.inputs.UI.AlternateButton2, LocaleManager.getLiteral("_ui_shortcuts_delete"),
                    DeleteProject, true);
            }
            
        }

        /// <summary>
        /// Hides only the shortcuts the flags allow, using canDelete as last set by Setup.
        /// </summary>
        public void HideShortcuts()
        {
            if (canOpenProjects)
            {
                shortcuts.HideShortcut(InputManager.inputs.UI.Submit);
            }

            if (canDelete)
            {
                shortcuts.HideShortcut(InputManager.inputs.UI.AlternateButton2);
            }
        }
    }
}
