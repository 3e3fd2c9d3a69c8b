// The assets of making videos as the project holds them: the recording's video data and item selection, shared by the capture states,
// the capture camera, the drone's memory of projects, the video editor's data, the published video's result (its cutscene state and its
// screen on the monitor, which the UI manager's monitor view shows).
using MelroTia.UI;
using UnityEngine;

public static partial class BootAssets
{
    static void Creating()
    {
        var video = Asset<VideoCreationData>(nameof(VideoCreationData));
        video.selectionData = Asset<UIInventorySelectionData>(nameof(UIInventorySelectionData));
        foreach (var n in new[] { "GameStateCaptureVideoPrepare", "GameStateCaptureClip", "GameStateCaptureVideoPoses", "GameStateCaptureVideoResults" })
            Resources.Load<GameStateCaptureVideoBase>("GameStates/" + n).videoData = video;
        foreach (var n in new[] { "GameStateCaptureVideoPrepare", "GameStateCaptureClip" })
            Resources.Load<GameStateCaptureVideoPrepare>("GameStates/" + n).selectionData = video.selectionData;
        var stream = Resources.Load<GameStatePrepareStream>("GameStates/GameStatePrepareStream");
        (stream.videoData, stream.selectionData) = (video, video.selectionData);
        Set(Resources.Load<GameStateCaptureVideoPoses>("GameStates/GameStateCaptureVideoPoses"), "captureCamPrefab", Prefab<Camera>("CaptureCamera"));
        var memory = Asset<UIDronMemoryData>(nameof(UIDronMemoryData));
        foreach (var n in new[] { "GameStateWorkEditAudio", "GameStateWorkEditVideo", "GameStateUIDroneMemory", "GameStateUIDroneMemorySelection" })
            Resources.Load<GameStateUIGeneric>("GameStates/" + n).Data = memory;
        var editor = Resources.Load<GameStateVideoEditor>("GameStates/GameStateVideoEditor");
        UI(editor, Asset<UIVideoEditorData>(nameof(UIVideoEditorData)));
        (editor.IsFullScreenUI, editor.EditorEnergyCost) = (true, 10f);
        var result = Asset<UIVideoResultData>(nameof(UIVideoResultData));
        Resources.Load<GameStateVideoEditionResult>("GameStates/GameStateVideoEditionResult").Data = result;
        State<GameStateVideoEditionResult>("GameStatePublishVideo", s => s.Data = result);
        var reaction = Screen<UIVideoReaction>(); // the published video's upload and likes, on the computer's monitor
        (reaction.StartDelay, reaction.UploadBarTime, reaction.LikesTime) = (0.5f, 2f, 3f);
        foreach (var n in new[] { "GameStateVideoEditionResult", "GameStatePublishVideo" }) Set(Resources.Load<GameStateVideoEditionResult>("GameStates/" + n), "monitorScreenUI", reaction);
        Resources.Load<GameStateUIGeneric>("GameStates/GameStateUICharCreation").EnableCancel = false; // a new character is not cancelled
    }

    // The UI manager's monitor view, off until a screen shows on a monitor: its camera renders the screen to the texture the monitors show.
    static void Monitor(UIManager m)
    {
        var monitor = m.monitorScreens;
        monitor.screenTexture = new RenderTexture(512, 288, 16) { name = "MonitorScreen" };
        monitor.screenContentMaterial = new Material(Shader.Find("Unlit/Texture")) { name = "MonitorScreen", mainTexture = monitor.screenTexture };
        monitor.monitorRender = EngineHost.CreatePrefab("MonitorRender", m.transform);
        EngineHost.CreatePrefab("MonitorCamera", monitor.monitorRender.transform).AddComponent<Camera>().targetTexture = monitor.screenTexture;
        monitor.monitorRender.SetActive(false);
    }
}
