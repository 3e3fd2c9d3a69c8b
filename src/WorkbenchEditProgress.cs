/*
 * Shared base for workbenches that run a timed audio or video edit on a video. Init finds the
 * video assigned to this workbench and shows either an in-progress slider or a completed icon as a
 * world tooltip. It also registers for video status and time events. OnBroadcast moves the
 * workbench between idle, editing and completed. Interact opens project selection when idle,
 * cancels a running edit, or calls EnterApplyState when the edit is complete. Subclasses set
 * gameStateSelectProject before calling base.Init and supply EnterApplyState and ApplyToVideo.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;
using MelroTia;
using DB;

public abstract class WorkbenchEditProgress : MonoBehaviour, IGameEventListener
{
    /// <summary>
    /// Workbench id. A video belongs to this workbench when its id_edit_work equals this value.
    /// </summary>
    [SerializeField] protected int IdInv;

    [SerializeField] protected Transform tooltipPos;
    [SerializeField] protected Vector3 onProgresstooltipOffset;
    [SerializeField] protected Vector3 completedtooltipOffset;
    /// <summary>
    /// World positions for the two tooltips, computed from tooltipPos and recomputed by
    /// UpdateTooltipPos.
    /// </summary>
    private Vector3 progressTooltipPosOffset;
    private Vector3 completeTooltipOffset;
    [SerializeField] protected VideoPublishState editState;
    [SerializeField] protected VideoPublishState completeState;
    /// <summary>
    /// Set to editState or completeState by SetStateActive and SetStateCompleted. Interact uses it
    /// to choose between cancel and apply.
    /// </summary>
    protected VideoPublishState workbenchState;
    [SerializeField] protected VideoStatusChangedEvent videoChangedEvent;
    [SerializeField] protected TimeEvent timeEvent;
    [SerializeField] protected InteractiveMultipleContextualCustom interact;

    [SerializeField] protected LocaleKey openLoc;
    [SerializeField] protected LocaleKey cancelLoc;
    [SerializeField] protected LocaleKey applyLoc;

    [SerializeField] Sprite completedProjectSprite;
    protected Video video;
    protected UIWorldTooltipsIcon tooltipCompleted;
    protected UIWorldTooltipsSlider tooltipSlider;
    protected InputAction inputInteract;
    protected GameDateTime time;
    /// <summary>
    /// True while a video is being edited or is waiting to be applied here. Unsetup clears it.
    /// </summary>
    public bool IsActive { get; private set; }

    [SerializeField] private AnimationDefinition completedAudioProject;
    /// <summary>
    /// Name of the game state that Interact opens when the workbench is idle. Subclasses must set
    /// it.
    /// </summary>
    protected string gameStateSelectProject;

    public virtual void Init(int idInv)
    {
        IsActive = false;
        IdInv = idInv;

        progressTooltipPosOffset = tooltipPos.position + onProgresstooltipOffset;
        completeTooltipOffset = tooltipPos.position + completedtooltipOffset;

        inputInteract = InputManager.inputs.Walking.InteractionSouth;
        // Looks up a video already assigned to this workbench, so a running or finished edit is
        // shown again after Init.
        Video config = ManagerSingleton<DataManager>.get.db.Video.GetById_Edit_Work(idInv);
        interact.SetLabel(inputInteract, openLoc.key);

        // Registered here and removed in Close. OnDestroy calls Close.
        videoChangedEvent.AddListener(this);
        timeEvent.AddListener(this);

        if (config != null)
        {
            if (config.state == editState)
            {
                SetStateActive(config);
            }
            else if (config.state == completeState)
            {
                SetStateCompleted(config);
            }
        }
    }
    protected abstract void EnterApplyState();

    protected abstract void ApplyToVideo();

    public void UpdateTooltipPos()
    {
        // Call after tooltipPos moves. Tooltips that already exist are repositioned, and tooltips
        // created later use the new offsets.
        progressTooltipPosOffset = tooltipPos.position + onProgresstooltipOffset;
        completeTooltipOffset = tooltipPos.position + completedtooltipOffset;

        if (tooltipSlider)
        {
            tooltipSlider.ChangePivot(progressTooltipPosOffset);
        }
        if (tooltipCompleted)
        {
            tooltipCompleted.ChangePivot(completeTooltipOffset);
        }
    }

    public void Close()
    {
        videoChangedEvent.RemoveListener(this);
        timeEvent.RemoveListener(this);
        if (IsActive)
        {
            Unsetup();
        }
    }

    void OnDestroy()
    {
        Close();
    }

    protected void UpdateState()
    {
        // Moves the slider to the current time. When the video has reached completeState, the
        // workbench switches to the completed icon.
        if (IsActive && video != null)
        {
            if (tooltipSlider)
            {
                tooltipSlider.UpdateProgress(time.Value);
            }
            if (video.state == completeState)
            {
                SetStateCompleted(video);
            }
        }
    }

    public virtual void Interact()
    {
        if (!IsActive)
        {
            ManagerSingleton<GameStateManager>.get.ChangeGameState(gameStateSelectProject);

            // Assumes the state just entered shows a UIEditProjectSelection. It passes this
            // workbench's id so the chosen edit is assigned here.
            UIEditProjectSelection screen = (UIEditProjectSelection)ManagerSingleton<UIManager>.get.currentScreen;
            if (screen)
            {
                screen.IdInv = IdInv;
            }
        }
        else
        {
            if (workbenchState == editState)
            {
                // CancelEdit must run before Unsetup, because Unsetup sets video to null and
                // CancelEdit would then do nothing.
                CancelEdit();
                Unsetup();
                StartCoroutine(DelayExit());
            }
            else if (workbenchState == completeState)
            {
                // The completed icon is hidden before the subclass applies the result.
                if (tooltipCompleted != null)
                {
                    tooltipCompleted.gameObject.SetActive(false);
                }
                EnterApplyState();
            }
        }
    }

    protected void SetStateActive(Video video)
    {
        if (video != null && video.state == editState)
        {
            interact.SetLabel(inputInteract, cancelLoc.key);
            workbenchState = editState;
            this.video = video;
            IsActive = true;
            time = ManagerSingleton<TimeManager>.get.Time;

            // The slider runs from the video's start_edit_time to its end_edit_time and is filled
            // up to the current game time.
            float minTime = video.start_edit_time;
            float maxTime = video.end_edit_time;

            if (tooltipSlider == null)
            {
                // The slider is requested once per workbench, keyed by its instance id. Later
                // calls only reactivate it.
                tooltipSlider = ManagerSingleton<UIManager>.get.WorldTooltips.GetWorldSlider(GetInstanceID(), progressTooltipPosOffset);
            }
            else
            {
                tooltipSlider.gameObject.SetActive(true);
            }
            tooltipSlider.ShowProgress(minTime, maxTime);
            tooltipSlider.UpdateProgress(time.Value);
        }
    }

    protected void SetStateCompleted(Video video)
    {
        if (video != null && video.state == completeState)
        {
            interact.SetLabel(inputInteract, applyLoc.key);
            workbenchState = completeState;
            this.video = video;
            IsActive = true;
            if (tooltipSlider != null)
            {
                tooltipSlider.gameObject.SetActive(false);
            }

            if (tooltipCompleted == null)
            {
                if (tooltipPos.gameObject != null)
                {
                    // The icon is created once, keyed by the instance id, and is reactivated on
                    // later completions.
                    tooltipCompleted = ManagerSingleton<UIManager>.get.WorldTooltips.GetWorldIcon(GetInstanceID(), completeTooltipOffset);
                    tooltipCompleted.SetTooltipOffset(completedtooltipOffset);
                    tooltipCompleted.SetTooltipIcon(tooltipPos.gameObject, completedProjectSprite);
                }
            }
            else
            {
                tooltipCompleted.gameObject.SetActive(true);
            }
        }
    }

    protected void Unsetup()
    {
        if (IsActive)
        {
            IsActive = false;

            if (tooltipSlider)
            {
                tooltipSlider.gameObject.SetActive(false);
            }
            if (tooltipCompleted)
            {
                tooltipCompleted.gameObject.SetActive(false);
            }
        }
        // The video is cleared and the open label restored even when the workbench was not active.
        video = null;
        interact.SetLabel(inputInteract, openLoc.key);
    }

    protected void CancelEdit()
    {
        if (video != null)
        {
            // Returns the video to the Project state, frees it from this workbench and removes it
            // from the in-progress queue.
            video.id_edit_work = -1;
            video.state = VideoPublishState.Project;

            ManagerSingleton<DataManager>.get.videosQueue.videosInProgress.Remove(video);
        }
    }

    protected IEnumerator DelayExit()
    {
        //PlayAnimation
        float time = ManagerSingleton<PlayerManager>.get.CharacterBase.animator.GetCurrentAnimatorStateInfo(0).length;
        if (time > 2.0f) time = 2.0f;
        ManagerSingleton<InputManager>.get.PauseInputs();
        yield return Yielder.Seconds(time);

        //Move player
        ManagerSingleton<PlayerManager>.get.RestoreFromPosAnchorToWalking();
        ManagerSingleton<InputManager>.get.RestoreInputs();
    }

    protected IEnumerator DelayCompleteAudio(UnityEngine.Events.UnityAction callback)
    {
        CharacterBase characterLogic = ManagerSingleton<PlayerManager>.get.CharacterBase;

        //Play animation
        ManagerSingleton<PlayerManager>.get.CharacterBase.animator.CrossFadeInFixedTime(completedAudioProject.animation, completedAudioProject.startTime);

        // Waits for the completion animation, capped at 3 s, then runs the callback if one was
        // given.
        float timeToWait = completedAudioProject.Duration;
        if (timeToWait > 3.0f)
        {
            timeToWait = 3.0f;
        }

        //Wait for animation to finish
        yield return Yielder.Seconds(timeToWait);

        callback?.Invoke();
    }

    public string GetObjectName()
    {
        return name;
    }

    public void OnBroadcast(GameEventData data)
    {
        VideoStatusChangedEventData myData = data as VideoStatusChangedEventData;
        if (myData != null)
        {
            // Only status changes for videos assigned to this workbench are handled. Any state
            // other than edit or complete resets the workbench.
            if (myData.video != null && myData.video.id_edit_work == IdInv)
            {
                if (myData.video.state == editState)
                {
                    SetStateActive(myData.video);
                }
                else if (myData.video.state == completeState)
                {
                    SetStateCompleted(myData.video);
                }
                else
                {
                    Unsetup();
                }
            }
        }
        else if (data.GetEvent() == timeEvent && video != null)
        {
            if (video.state == editState || workbenchState != completeState)
            {
                UpdateState();
            }
        }
    }
}
