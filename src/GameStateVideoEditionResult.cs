/*
 * Shows the result of a published video as a cutscene. On entry it loads Data, credits talent
 * points, reports the video to the queue and runs the generic UI entry. It then moves the drone
 * off screen, shows the video on a monitor and starts a timeline picked by the video's score. The
 * timeline plays on the player's current position anchor, with its tracks bound by name. The main
 * camera also renders the CaptureCamOnly layer and cuts between cameras instead of blending.
 * Update ends the state once the director stops, and exit reverses the camera, director,
 * background, monitor, music and drone changes.
 */
using System;
using System.Collections.Generic;
using Cinemachine;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Playables;
using UnityEngine.Timeline;
using MelroTia.UI;

[CreateAssetMenu(menuName = "Game States/" + "Video edition result")]
public class GameStateVideoEditionResult : GameStateUIGeneric
{
    #region members
    
    private const string KEY_MAIN_CAMERA = "Main Camera";

    [SerializeField] private UIScreen monitorScreenUI;
    [SerializeField] private GenericEvent RemoveBackgroundFxEvent;

    /// <summary>
    /// Filled from the director's TimelineReferences. Indexes 0, 1 and 2 hold the low-, middle- and
    /// high-score timelines.
    /// </summary>
    [Header("Video Edition Result")] 
    private List<TimelineAsset> _timelines = new List<TimelineAsset>();
    private PlayableDirector _director;
    private Camera _mainCamera;
    /// <summary>
    /// The brain's blend style from before UpdateCamera switched it to Cut, written back on exit.
    /// </summary>
    private CinemachineBlendDefinition.Style _prevStyle;
    
    public MonitorScreenID screenID;

    #endregion

    #region unity state

    public override void OnEnterImpl()
    {
        if (Data != null) {
            // Loaded before the talent update below, which reads the video's score from this Data.
            Data.LoadGameData(ManagerSingleton<DataManager>.get.db);
        }
        if (Data is UIVideoResultData published) { ManagerSingleton<DataManager>.get.talentPoints.UpdateTalentPoints(published.Video.score); ManagerSingleton<DataManager>.get.videosQueue.VideoPublished(published.Video); } // the published video's score gives its talent stars before its result shows them; the queue tells of it
        
        base.OnEnterImpl();
        var uiVideoResult = ManagerSingleton<UIManager>.get.currentScreen as UIVideoResult;
        if (uiVideoResult != null)
        {
            uiVideoResult.Initialize(Data);
        }

        // The drone is moved out while the result plays and moved back in on exit.
        Dron dron = ManagerSingleton<DataManager>.get.drone.GetDrone();
        if (dron)
        {
            dron.MoveOutScreen();
        }

        var videoResultData = Data as UIVideoResultData;
        if (videoResultData != null)
        {
            ManagerSingleton<UIManager>.get.monitorScreens.ShowScreen(monitorScreenUI, screenID, videoResultData.Video.id);
        }

        OpenTimeline();
        ManagerSingleton<SoundManager>.get.PlayNamedSong("video_expectation", false, false);
        AnalyticsTracker.TrackEvent(AnalyticsCategoty.Features, "Youtuber" , "Publish", 1);
    }

    public override void OnExitImpl()
    {
        base.OnExitImpl();
        
        // Undoes both UpdateCamera changes on the camera it found.
        if (_mainCamera != null)
        {
            // Quitamos capa CaptureCamOnly de cullingMask
            _mainCamera.cullingMask &= ~(1 << LayerMask.NameToLayer("CaptureCamOnly"));
            // Dejamos CinemachineBrain como estaba
            CinemachineBrain cinemachineBrain = _mainCamera.GetComponent<CinemachineBrain>();
            if (cinemachineBrain != null)
            {
                cinemachineBrain.m_DefaultBlend.m_Style = _prevStyle;
            }
        }
        
        if (_director != null)
        {
            _director.Stop();
            // Deactivated after stopping so the director stays idle until the next
            // ConfigureTimeline activates it again.
            _director.gameObject.SetActive(false);
        }

        // Wrapped so that a failing broadcast is only logged and the monitor, music and drone
        // steps below still run.
        try
        {
            RemoveBackgroundFxEvent.Broadcast();
        }
        catch (Exception e)
        {
            Debug.LogError(
                $"OnExitImpl :: {e}");
        }

        if (ManagerSingleton<UIManager>.get != null && ManagerSingleton<UIManager>.get.monitorScreens != null)
            ManagerSingleton<UIManager>.get.monitorScreens.HideScreen();

        if (ManagerSingleton<SoundManager>.get != null)
            ManagerSingleton<SoundManager>.get.ChangeMusicScene();

        Dron dron = ManagerSingleton<DataManager>.get.drone.GetDrone();
        if (dron)
        {
            dron.MoveInScreen();
        }
    }

    #endregion

    public override void OnUpdateImpl()
    {
        base.OnUpdateImpl();
        
        // The state ends once the director stops playing, or at once if none was set up. An
        // unfocused application never ends it through this check.
        if (_director == null || ((_director.state != PlayState.Playing) && Application.isFocused))
        {
            ManagerSingleton<GameStateManager>.get.ChangeGameState("GameStateIdle");
        }
    }

    private void OpenTimeline()
    {
        // Hides the result screen before the timeline starts; the timeline's UI track is later
        // bound to this same object.
        ManagerSingleton<UIManager>.get.currentScreen.gameObject.SetActive(false);

        var anchor = ManagerSingleton<PlayerManager>.get.CharacterBase.currentPositionAnchor;
        // Without an anchor there is nowhere to play the timeline, so the state logs and returns
        // to idle.
        if (anchor == null)
        {
            Debug.LogError("No PositionAnchor is selected");
            ManagerSingleton<GameStateManager>.get.ChangeGameState("GameStateIdle");
            return;
        }

        ConfigureTimeline(anchor);
    }

    private void ConfigureTimeline(PositionAnchor anchor)
    {
        // The director comes from the anchor's field, else from a child, else from a new
        // component. It is stored back on the anchor so later visits reuse it.
        _director = anchor.playableDirector;
        if (_director == null)
        {
            _director = anchor.GetComponentInChildren<PlayableDirector>();
            if (_director == null)
            {
                _director = anchor.gameObject.AddComponent<PlayableDirector>();
            }
            anchor.playableDirector = _director;
        }

        TimelineReferences timelineReferences = _director.GetComponent<TimelineReferences>();
        if (timelineReferences != null) {
            _timelines = timelineReferences.timelines;
        }

        // Game time, a manual start, holding the last frame and time 0 make each visit play the
        // chosen timeline from its start.
        _director.timeUpdateMode = DirectorUpdateMode.GameTime;
        _director.playOnAwake = false;
        _director.extrapolationMode = DirectorWrapMode.Hold;
        _director.initialTime = 0;
        _director.time = 0;
        
        var videoResultData = Data as UIVideoResultData;
        // Expects Data to be a UIVideoResultData. Its score selects the timeline, whose tracks are
        // bound before playback starts.
        TimelineAsset timelineAsset = GetTimelineByScoreRange(videoResultData.Video.score);
        _director.playableAsset = timelineAsset;
        UpdateTimelineTracks(timelineAsset);

        UpdateCamera();
        
        _director.gameObject.SetActive(true);
        _director.Play();
    }

    private TimelineAsset GetTimelineByScoreRange(int range) {
        // Yt madurez
        var uTubeLevel = (int)ManagerSingleton<DataManager>.get.utubeChannel.youtuber_level;
        // Añadir 2 puntos por cada nivel de yt madurez
        float maxRange = 4 + (uTubeLevel * 2);
        // The cap is reached at level 3, since 4 + 3·2 = 10.
        if (maxRange > 10) {
            maxRange = 10;
        }
        // maxRange is a float, so the ratio is fractional. At level 1 maxRange is 6: a score of 5
        // gives 0.83 (high), 3 gives 0.5 (middle) and 1 gives 0.17 (low). A score of 2 gives
        // 0.3333, just above 0.333, so it picks the middle timeline.
        float scoreRange = range / maxRange;
        
        // Rangos score
        if (scoreRange >= 0.667f) {
            return _timelines[2];
        }

        if (scoreRange <= .333f) {
            return _timelines[0];
        }

        return _timelines[1];
    }
    
    private void UpdateTimelineTracks(TimelineAsset timelineAsset)
    {
        TimelineReferences timelineReferences = _director.GetComponentInChildren<TimelineReferences>();
        
        foreach (var trackAsset in timelineAsset.GetOutputTracks())
        {
            // Body and Face go to the player's body and face animators, and UI goes to the current
            // screen. Names in the references dictionary go to their objects, and both signal
            // tracks go to the shared signal receiver. Any other name only logs a warning.
            switch (trackAsset.name)
            {
                case "Body":
                    _director.SetGenericBinding(trackAsset, ManagerSingleton<PlayerManager>.get.animator);
                    break;
                case "Face":
                    var facialAnimation = ManagerSingleton<PlayerManager>.get.Player.GetComponentInChildren<FacialAnimation>();
                    if (facialAnimation != null && facialAnimation.FaceAnimator != null)
                    {
                        _director.SetGenericBinding(trackAsset, facialAnimation.FaceAnimator);        
                    }
                    else
                    {
                        Debug.LogWarning($"TrackAsset \"{trackAsset.name}\" cannot be configurated");
                    }
                    break;
                case "UI":
                    _director.SetGenericBinding(trackAsset, ManagerSingleton<UIManager>.get.currentScreen.gameObject);
                    break;
                default:
                    if (timelineReferences != null && timelineReferences.refs.ContainsKey(trackAsset.name))
                    {
                        _director.SetGenericBinding(trackAsset, timelineReferences.refs[trackAsset.name]);
                        break;
                    }
                    if (trackAsset.name.CompareTo("Signal Track") == 0) {
                        _director.SetGenericBinding(trackAsset, timelineReferences.signalReceiver);
                        break;
                    }
                    if (trackAsset.name.CompareTo("Signal Track Zoom") == 0) {
                        _director.SetGenericBinding(trackAsset, timelineReferences.signalReceiver);
                        // Each zoom marker gets the time until the next marker, or until the
                        // timeline's end for the last one. Markers at 1 s and 3 s in a 5 s
                        // timeline give 2 and 2, passed in marker order.
                        int c = trackAsset.GetMarkerCount();
                        for (int i = 0; i < c; i++) {
                            IMarker p = trackAsset.GetMarker(i);
                            float d = i + 1 < c ? (float)trackAsset.GetMarker(i + 1).time : (float)timelineAsset.duration;
                            timelineReferences.SetZoomDuration(d - (float)p.time);
                        }
                        break;
                    }
                    Debug.LogWarning($"TrackAsset \"{trackAsset.name}\" cannot be configurated");
                    break;
            }
        }
    }
    
    private void UpdateCamera()
    {
        // If the referenced object has no Camera, the check below skips every camera change.
        _mainCamera = ReferencesManager.GetObject(KEY_MAIN_CAMERA).GetComponent<Camera>();
        if (_mainCamera != null)
        {
            // Añadimos capa CaptureCamOnly a cullingMask
            _mainCamera.cullingMask |= 1 << LayerMask.NameToLayer("CaptureCamOnly");

            // Habida cuenta que jugamos con la capa CaptureCamOnly, el cambio entre cámaras (cinemachine) debe eliminarse
            CinemachineBrain cinemachineBrain = _mainCamera.GetComponent<CinemachineBrain>();
            if (cinemachineBrain != null)
            {
                _prevStyle = cinemachineBrain.m_DefaultBlend.m_Style;    // Guardamos copia del estilo
                cinemachineBrain.m_DefaultBlend.m_Style = CinemachineBlendDefinition.Style.Cut;
            }
        }
    }
}
