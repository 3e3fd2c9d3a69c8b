/*
 * Lets the player pick a screenplay before recording. On entry it starts a new video, spawns the
 * selected items and enables camera control, then waits for the screenplay event, whose handler
 * fills videoData and switches to the pose state.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Game States/Capture Video Prepare")]
public class GameStateCaptureVideoPrepare : GameStateCaptureVideoBase
{
    [SerializeField]
    private ScreenplayEvent screenplaySelectedEvent;
    [SerializeField]
    public UIInventorySelectionData selectionData;
    CreateVideoItem createVideoItem = new CreateVideoItem();

    public override void OnEnterImpl()
    {
        base.OnEnterImpl();

        // Input is removed and set up again after 0.1 s, but only if this is still the current
        // state by then.
        UnsetupInput();
        NorsatixController.Instance.StartCoroutine(Utils.DelayedFunction(() =>
         {
             if (GameStateManager.get != null && GameStateManager.get.currentState == this)
                 SetupInput();
         }, 0.1f));

        // With no screenplays to choose from, the state returns to idle before registering the
        // listener or spawning items.
        if ((videoData.screenplays == null) || (videoData.screenplays.Count == 0))
        {
            GameStateManager.get.ChangeGameState("GameStateIdle");
            return;
        }

        videoData.StartVideo();
        videoData.capturePhase = CapturePhaseMode.Preparing;
        screenplaySelectedEvent.AddListener(this);
        createVideoItem.OnCreateVideoItem(selectionData.GetSelectedItems());

        CameraManager.get.EnableCameraControl(false, true);
        CameraManager.get.EnableCameraVideoFilter();

        // Closing the drone UI goes through OnCancel, which also resets the inventory selection.
        ShowUIDron(() => OnCancel(default));
    }

    protected override void OnCancel(UnityEngine.InputSystem.InputAction.CallbackContext obj)
    {
        selectionData.ResetSelected();
        base.OnCancel(obj);
    }

    public override void OnExitImpl()
    {
        screenplaySelectedEvent.RemoveListener(this);
        base.OnExitImpl();

        createVideoItem.OnDestroyVideoItem();
        CameraManager.get.DisableCameraControl();
    }

    public override void OnBroadcast(GameEventData data)
    {
        if (data.GetEvent() == (GameEvent)screenplaySelectedEvent)
        {
            ScreenplayEventData screenplayEventData = data as ScreenplayEventData;
            if (screenplayEventData != null)
            {
                ScreenPlaySelected(screenplayEventData.screenplay);
            }
        }
    }

    private void ScreenPlaySelected(Screenplay screenplay)
    {
        videoData.screenplaySelected = screenplay;
        videoData.video.screenplay = screenplay.name;
        // Items and trends chosen in the inventory selection are added to the video along with the
        // screenplay's own trend.
        videoData.selectedItems.AddRange(selectionData.GetSelectedItems());
        videoData.AddTrend(screenplay.trend);
        videoData.AddTrends(selectionData.GetSelectedTrends());
        CameraManager.get.DisableCameraControl();
        GameStateManager.get.ChangeGameState("GameStateCaptureVideoPoses");
    }
}
