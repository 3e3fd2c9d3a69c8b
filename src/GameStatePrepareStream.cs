/*
 * Sets up a stream before it starts. It forces an optional screenplay unlocked, resets stream
 * trends, creates the video and shows the capture UI in its preparing phase, with game time frozen
 * and camera control off. When screenplaySelectedEvent fires, it records the screenplay, its
 * level, its trend and the selected items, then moves to GameStateChannelStream. Cancel clears the
 * selection, destroys the capture camera and returns to idle. Exit undoes each of these setup
 * steps.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.InputSystem;
using MelroTia.UI;

[CreateAssetMenu(menuName = "Game States/Prepare Stream")]
public class GameStatePrepareStream : GameStateBase, IGameEventListener
{
    [SerializeField]
    public VideoCreationData videoData;

    [SerializeField]
    private UICaptureVideo iuDronPrefab;

    [SerializeField]
    private ScreenplayEvent screenplaySelectedEvent;

    [SerializeField]
    public UIInventorySelectionData selectionData;

    [SerializeField]
    private float loadingTime;

    protected UICaptureVideo uiDron;
    private int previousCullingMask;

    /// <summary>
    /// Set before entering; the forced unlock lasts only for this visit, and the field is cleared
    /// on exit so a later visit does not reuse it.
    /// </summary>
    public Screenplay unlockTmpScreenplay;

    private CreateVideoItem createVideoItem = new CreateVideoItem();

    public override void OnEnterImpl()
    {
        if (unlockTmpScreenplay != null)
        {
            var node = DataManager.get.ScreenplayTrees.GetScreenplayNode(unlockTmpScreenplay);
            if(node != null)
            {
                node.SetUnlockForced(true);
            }
        }

        // Reset before the screenplay check, so an early return to idle also leaves the trends
        // empty.
        DataManager.get.streaming.streamTrends = new List<TrendName>();

        UIManager.get.HideHUD();
        var cam = CameraManager.get.GetMainCamera();
        if(cam != null)
        {
            // Saved so OnExitImpl can restore it; 0 is treated as nothing saved.
            previousCullingMask = cam.cullingMask;
        }

        // With no screenplays there is nothing to choose, so the state goes idle before input,
        // camera or listener are set up.
        if (videoData.screenplays == null || videoData.screenplays.Count == 0)
        {
            GameStateManager.get.ChangeGameState("GameStateIdle");
            return;
        }
        DataManager.get.streaming.videoCreator.CreateVideo(videoData);

        InputManager.get.EnableActionMap(InputManager.inputs.UI);
        PlayerManager.get.DisableWalking();
        CameraManager.get.EnableCameraControl(false);
        InputManager.get.RegisterInputAction(InputManager.inputs.UI.Cancel, OnCancel);

        createVideoItem.OnCreateVideoItem(selectionData.GetSelectedItems());

        // Shows the capture screen on NorsatixController.Instance's coroutine runner, then yields
        // one frame.
        NorsatixController.Instance.StartCoroutine(cPrepareScene());

        if (TimeManager.get != null)
        {
            TimeManager.get.TimeScale = ETimeScale.X0;
        }

        screenplaySelectedEvent.AddListener(this);
    }

    /// <summary>
    /// This input-system overload only forwards to the parameterless OnCancel, which is also given
    /// to the capture UI as its cancel callback.
    /// </summary>
    private void OnCancel(InputAction.CallbackContext context)
    {
        OnCancel();
    }

    private void OnCancel()
    {
        selectionData.ResetSelected();

        DataManager.get.streaming.videoCreator.DestroyCaptureCamera();
        GameStateManager.get.ChangeGameState("GameStateIdle");
    }

    private IEnumerator cPrepareScene()
    {
        PreapareStream();
        yield return null;
    }

    private void PreapareStream()
    {
        UIManager.get.ShowScreen(iuDronPrefab);
        // Relies on ShowScreen having made the capture screen current; if the cast fails, uiDron
        // is null.
        uiDron = UIManager.get.currentScreen as UICaptureVideo;

        // Start input stays disabled for loadingTime.
        uiDron.DisableStartInput(loadingTime);
        uiDron.ChangeStreamPhase(StreamingPhaseMode.Preparing, videoData.screenplays, OnCancel);
    }

    private IEnumerator ShowAvailableTags(bool showFixed)
    {
        yield return null;
        
    }

    public void OnBroadcast(GameEventData data)
    {
        // Only this state's own event carrying ScreenplayEventData is handled; other broadcasts
        // are ignored.
        if (data.GetEvent() == screenplaySelectedEvent)
        {
            ScreenplayEventData dataScreenplay = data as ScreenplayEventData;
            if (dataScreenplay != null)
            {
                ScreenPlaySelected(dataScreenplay.screenplay);
            }
        }
    }

    private void ScreenPlaySelected(Screenplay screenplay)
    {
        ScreenplayLevel screenplayLevel = screenplay.GetScreenplayLevel();

        DataManager.get.streaming.videoCreator.AddTrend(screenplay.trend);

        DataManager.get.streaming.videoCreator.data.screenplaySelected = screenplay;
        DataManager.get.streaming.videoCreator.data.screenplaySelectedLevel = screenplayLevel;

        // AddRange appends, so items already in videoData.selectedItems are kept alongside the new
        // selection.
        videoData.selectedItems.AddRange(selectionData.GetSelectedItems());
        videoData.AddTrend(screenplay.trend);
        videoData.AddTrends(selectionData.GetSelectedTrends());

        GameStateManager.get.ChangeGameState("GameStateChannelStream");
    }

    public override void OnUpdateImpl(){}

    public override void OnExitImpl()
    {
        if (unlockTmpScreenplay != null)
        {
            var node = DataManager.get.ScreenplayTrees.GetScreenplayNode(unlockTmpScreenplay);
            if (node != null)
            {
                node.SetUnlockForced(false);
            }
            unlockTmpScreenplay = null;
        }

        var cam = CameraManager.get.GetMainCamera();
        // A saved mask of 0 is never written back.
        if (cam != null && previousCullingMask != 0)
        {
            cam.cullingMask = previousCullingMask;
        }

        if (TimeManager.get != null)
        {
            TimeManager.get.TimeScale = ETimeScale.X1;
        }

        screenplaySelectedEvent.RemoveListener(this);

        InputManager.get.RemoveInputAction(InputManager.inputs.UI.Cancel, OnCancel);
        CameraManager.get.DisableCameraControl();
        createVideoItem.OnDestroyVideoItem();
        UIManager.get.HideScreen();
    }

    public string GetObjectName()
    {
        return name;
    }
}
