/*
 * Lets the player pick a recorded video for a workbench and start an audio or video edit on it.
 * UIMemory lists the videos and calls SelectProject, which opens confirmPopUp showing the edit
 * time. The popup answers through ConfirmProject or CancelProject. ConfirmProject plays an
 * animation, starts the edit for the workbench in IdInv, queues the video, broadcasts
 * videoChangedEvent and moves to nextGameState. While the popup is open, the main navigation group
 * is off and back input is ignored.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.InputSystem;
using MelroTia;
using MelroTia.UI;
using DB;

public class UIEditProjectSelection : UIScreen
{
    /// <summary>
    /// Workbench id written by WorkbenchEditProgress.Interact when it opens this screen, and passed
    /// to StartEditingAudio or StartEditingVideo on confirm.
    /// </summary>
    public int IdInv;

    [SerializeField]
    private UIDronMemorySelection UIMemory;

    [SerializeField]
    private UIAlertPopup confirmPopUp;
    [SerializeField]
    private UINavigableGroup UINavigableMain;
    [SerializeField]
    private UINavigableGroup UINavigableConfirm;

    // State info
    [SerializeField] private UIVideoEditorData projectData;
    [SerializeField, GameStateName] private string nextGameState;
    [SerializeField] private AnimationDefinition animConfirmProject;

    // Events
    [SerializeField] private VideoStatusChangedEvent videoChangedEvent;

    //Logic
    [SerializeField] private LocaleKey editLoc;
    [SerializeField] private LocaleKey confirmTimeLoc;
    /// <summary>
    /// Only VideoPublishState.EditingAudio is tested for, so any other value is handled as a video
    /// edit.
    /// </summary>
    [SerializeField] private VideoPublishState editType;
    /// <summary>
    /// Last video picked, kept after a cancel so focus can return to it.
    /// </summary>
    private UICommonProject videoSelected;

    string interactMessage;
    private DAO DAO;
    private void Start()
    {
        Init();
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        // Pairs with the ShowShortcut call in Init, so the back prompt is removed when the screen
        // is disabled.
        UIMemory.shortcuts.HideShortcut(InputManager.inputs.UI.CancelClick);
    }

    private void Init()
    {
        DAO = ManagerSingleton<DataManager>.get.db;
        interactMessage = editLoc.locale;
        // SelectProject receives the picked video and ignores a null pick.
        UIMemory.Setup(SetFirstSelected, SelectProject, interactMessage);
        UIMemory.shortcuts.ShowShortcut(InputManager.inputs.UI.CancelClick, LocaleManager.getLiteral("_ui_shortcuts_back"), OnCancelClickButton);
        // Starts in the closed-popup state: popup hidden, main navigation on and confirm
        // navigation off.
        CancelProject();
    }

    private void SelectProject(UICommonProject video)
    {
        if (video != null)
        {
            videoSelected = video;
            confirmPopUp.gameObject.SetActive(true);
            // An audio edit on a video whose audio is already post-produced gets a one-button
            // alert instead, and its only action goes back through CancelProject.
            if(videoSelected.Video.audio_postproduced && editType == VideoPublishState.EditingAudio)
            {
                confirmPopUp.Init(PopupType.UIAlert, LocaleManager.getLiteral("_ui_video_already_postproduced"), LocaleManager.getLiteral(confirm), "", CancelProject);

            }
            else
            {
                float editTime = 0;
                if(editType == VideoPublishState.EditingAudio)
                {
                    editTime = videoSelected.Video.GetEditAudioTime(DAO.GameBalance);
                }
                else
                {
                    editTime = videoSelected.Video.GetEditVideoTime(DAO.GameBalance);
                }

                GameDateTime timeFormated = new GameDateTime(editTime);
                // Only the video edit time is passed through the workbench tree bonus for
                // TimeReductionVideoEdit before it is shown; the audio time is shown as computed.
                confirmPopUp.Init(PopupType.UIConfirm,
                    LocaleManager.getLiteral(confirmTimeLoc.key, new string[] {
                    GameDateTime.TimeToHoursAndMinutes(editType == VideoPublishState.EditingAudio? editTime : ManagerSingleton<DataManager>.get.WorkbenchTrees.GetEndTimeBonus(editTime, global::UnlockableTrees.ScreenplayBonusData.Type.TimeReductionVideoEdit)) }),
                    LocaleManager.getLiteral(confirm),
                    LocaleManager.getLiteral(cancel),
                    ConfirmProject,
                    CancelProject
                    );
                UIMemory.HideShortcuts();
            }
            // Main list navigation is turned off in both branches, so input reaches only the
            // popup.
            UINavigableMain.ActiveNavigation(false);

            // The confirm group is enabled a tenth of a second later by EnableChangeNameNav, not
            // in this frame.
            StartCoroutine(EnableChangeNameNav());
        }
    }

    private void ConfirmProject()
    {
        // Unity stops a coroutine when its host GameObject is deactivated, and ConfirmProjectCo
        // deactivates the current screen, so the sequence runs on NorsatixController.Instance
        // instead.
        NorsatixController.Instance.StartCoroutine(ConfirmProjectCo());
    }

    private IEnumerator ConfirmProjectCo()
    {
        //PlayAnimation
        Animator PlayerAnimator;
        // Captured before the waits, so the edit applies to the video that was confirmed even if
        // videoSelected changes in the meantime.
        Video video = videoSelected.Video;

        PlayerAnimator = ManagerSingleton<PlayerManager>.get.CharacterBase.animator;

        ManagerSingleton<UIManager>.get.currentScreen.gameObject.SetActive(false);

        yield return Yielder.Seconds(0.5f);

        PlayerAnimator.CrossFadeInFixedTime(animConfirmProject.animation, animConfirmProject.startTime);

        // The wait is capped at three seconds: a 5 s clip waits 3 s, and a 1.2 s clip waits 1.2 s.
        float timeToWait = animConfirmProject.Duration;
        if (timeToWait > 3.0f)
        {
            timeToWait = 3.0f;
        }

        yield return Yielder.Seconds(timeToWait);

        // Set before the broadcast, because the event data is built from projectData.Video.
        projectData.Video = video;

        if(editType == VideoPublishState.EditingAudio)
        {
            video.StartEditingAudio(IdInv, ManagerSingleton<TimeManager>.get.Time.Value, DAO.GameBalance);
        }
        else
        {
            video.StartEditingVideo(IdInv, ManagerSingleton<TimeManager>.get.Time.Value, DAO.GameBalance);
        }
        
        // CancelEdit in WorkbenchEditProgress removes the video from this list again.
        ManagerSingleton<DataManager>.get.videosQueue.videosInProgress.Add(video);

        videoChangedEvent.data = new VideoStatusChangedEventData(projectData.Video);
        // WorkbenchEditProgress.OnBroadcast reacts to this event on the workbench whose IdInv
        // matches the video's id_edit_work.
        videoChangedEvent.Broadcast();

        AnalyticsTracker.TrackEvent(AnalyticsCategoty.Features, "Youtuber", editType == VideoPublishState.EditingAudio ? "PostProcessAudio" : "PostProcessEdition", 1);
        ManagerSingleton<GameStateManager>.get.ChangeGameState(nextGameState);
    }

    private IEnumerator EnableChangeNameNav()
    {
        yield return Yielder.Seconds(0.1f);
        UINavigableConfirm.ActiveNavigation(true);
    }

    /// <summary>
    /// Restores the closed-popup state and, if a video was picked before, moves the selection back
    /// to it.
    /// </summary>
    private void CancelProject()
    {
        UIMemory.ShowShortcuts(interactMessage, false);
        UINavigableMain.ActiveNavigation(true);
        UINavigableConfirm.ActiveNavigation(false);
        confirmPopUp.gameObject.SetActive(false);
        if (videoSelected)
        {
            SetFirstSelected(videoSelected.gameObject);
        }
    }

    private void OnCancelClickButton()
    {
        // The back shortcut acts only while the popup is hidden, so an open popup is closed only
        // through its own buttons.
        if (!confirmPopUp.gameObject.activeSelf)
        {
            OnDoCancelAction();
        }
    }

    protected override void OnCancel(InputAction.CallbackContext context)
    {
        // Same guard for the Cancel input action.
        if (!confirmPopUp.gameObject.activeSelf)
        {
            base.OnCancel(context);
        }
    }

    /// <summary>
    /// Locale keys for the popup buttons, resolved with LocaleManager.getLiteral in SelectProject.
    /// </summary>
    private string confirm = "_common_yes";
    private string cancel = "_common_no";
}
