// The assets of making videos as the project holds them: the recording's video data and item selection, shared by the capture states,
// the capture camera, the drone's memory of projects, the video editor's data, the published video's result (its cutscene state) and
// the photo mode's movement limit.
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
        Resources.Load<GameStateUIGeneric>("GameStates/GameStateUICharCreation").EnableCancel = false; // a new character is not cancelled
        var photo = Resources.Load<GameStateTakePhoto>("GameStates/GameStateTakePhoto");
        UI(photo, null);
        Set(photo, "_prefabMovementLimit", EngineHost.CreatePrefab("PhotoMovementLimit"));
    }
}
