/*
 * Runs photo mode. Initialize must run before entry because OnEnterImpl reads _data.Mode.
 * QuickCapture switches to the capture camera and takes a photo after captureDelay. Other modes
 * wait, then run Init, which spawns a movement limit, enables walking and camera control, and
 * hooks the UIPhoto screen's pose, dance and trend events. Those events change the player's pose,
 * dance or look-at state, broadcast photoActionsEvent and make the NPCs in the photo copy the
 * action. Trend updates add and remove NPCs from the photo. OnExitImpl unhooks everything,
 * restores the follow camera, destroys the limit, removes any vehicle and releases the NPCs.
 */
using DB;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MelroTia;
using MelroTia.Dialogues;
using MelroTia.UI;

[CreateAssetMenu( menuName = "Game States/Take photo" )]
public class GameStateTakePhoto : GameStateUIGeneric
{    
    [SerializeField] PhotoActionsEvent photoActionsEvent;

    private bool isLookingAtCamera = false;

    /// <summary>
    /// Each read refreshes the cached field from the player's IK, so reading the property also
    /// changes what CanMoveNpcBody sees.
    /// </summary>
    public bool IsLookingAtCamera
    {
        get
        {
            isLookingAtCamera = ManagerSingleton<PlayerManager>.get.IK.lookAtCam;
            return isLookingAtCamera;
        }
    }

    private DialogueEmotion[] posesAvailable;
    private DialogueEmotion posePlayer;

    private Dances dancePlayer;

    UIPhotoData _data = null;
    UIPhoto ui;

    [SerializeField] GameObject _prefabMovementLimit = null;
    Coroutine takingPhotoCoroutine = null;

    GameObject _instanceMovementLimit;

    bool isWithVehicle;
    bool wasWithVehicle;

    public bool IsVehicling { get { return isWithVehicle; } }

    /// <summary>
    /// NPC bodies may move only while the player is not dancing, not posing and not looking at the
    /// camera; this reads the cached field, not the property.
    /// </summary>
    public bool CanMoveNpcBody()
    {
        return !(dancePlayer != null ||
                 posePlayer != null ||
                 isLookingAtCamera);
    }

    /// <summary>
    /// Replaces any earlier photo data with a new UIPhotoData; a null youtuber array adds no
    /// youtubers.
    /// </summary>
    public void Initialize(PhotoMode mode, params YoutuberID[] youtubers)
    {
        _data = CreateInstance<UIPhotoData>();
        _data.Mode = mode;

        if (youtubers != null)
        {
            foreach (var youtuber in youtubers)
            {
                _data.Youtubers.Add(youtuber);
            }
        }
    }

    [SerializeField] float captureDelay = 2.0f;

    Coroutine showUIInfoCoroutine;

    /// <summary>
    /// Token of the latest entry, used to ignore delayed Init calls from earlier entries.
    /// </summary>
    long _initID;

    public override void OnEnterImpl()
    {
        base.OnEnterImpl();

        // Both vehicle flags start false; Init sets them again if the previous state was a
        // vehicle.
        isWithVehicle = wasWithVehicle = false;

        Dron drone = ManagerSingleton<DataManager>.get.drone.GetDrone();

        ManagerSingleton<PlayerManager>.get.SetLookAtCam(false);
        isLookingAtCamera = false;
        dancePlayer = null;
        posePlayer = null;
        posesAvailable = null;

        // NPC lists are created or emptied before the look-at handler is subscribed, so no handler
        // runs against old lists.
        InitNpcs();
        ManagerSingleton<PlayerManager>.get.OnLookingAtCamera += OnLookingAtCamera;

        if (drone)
        {
            drone.MoveOutScreen();
        }

        if (_data.Mode == PhotoMode.QuickCapture)
        {
            CameraManager.get.EnableCamera(CameraType.CaptureCam, ManagerSingleton<PlayerManager>.get.Player.transform, ManagerSingleton<PlayerManager>.get.Player.transform);
            TakePhoto();
        }
        else
        {
            // Example: entering at tick T1, leaving and re-entering at T2 sets _initID to T2, so
            // the T1 callback sees a mismatch and skips Init.
            long id = System.DateTime.UtcNow.Ticks;
            _initID = id;

            StopShowUIInfo();

            NorsatixController.Instance.StartCoroutine(Utils.DelayedFunction(()=>
            {
                if (_initID == id)
                {
                    // Init also runs only if photo mode is still the current state when the delay
                    // ends.
                    if (ManagerSingleton<GameStateManager>.get != null && ManagerSingleton<GameStateManager>.get.currentState is GameStateTakePhoto)
                    {
                        Init();
                    }
                }
            }, npcActionBeforeShowUI.emotionWaitTime));
        }       
    }

    void StopShowUIInfo()
    {
        if (showUIInfoCoroutine != null)
        {
            NorsatixController.Instance.StopCoroutine(showUIInfoCoroutine);
            showUIInfoCoroutine = null;
        }
    }

    void Init()
    {
        // Any earlier limit is destroyed at once so only one instance exists.
        if (_instanceMovementLimit != null)
        {
            DestroyImmediate(_instanceMovementLimit);
            _instanceMovementLimit = null;
        }
        _instanceMovementLimit = Instantiate(_prefabMovementLimit);
        _instanceMovementLimit.name = _prefabMovementLimit.name;
        _instanceMovementLimit.transform.position = ManagerSingleton<PlayerManager>.get.Player.transform.position;               

        // Anchored characters are left unable to walk.
        if (!ManagerSingleton<PlayerManager>.get.CharacterBase.isAnchored)
        {
            ManagerSingleton<PlayerManager>.get.EnableWalking();
        }

        CameraManager.get.EnableCameraControl(true, true);

        ui = ManagerSingleton<UIManager>.get.currentScreen as UIPhoto;

        if (ui != null)
        {
            // The UI info appears only after secondsInputDisabled, and the handle is kept so
            // StopShowUIInfo can cancel it.
            showUIInfoCoroutine = NorsatixController.Instance.StartCoroutine(Utils.DelayedFunction(()=>
            {
                ui.TakePhoto(_data);
                ui.ShowUIInfo();
            }, secondsInputDisabled));
        }

        // Unity's bool check is also false for a destroyed screen.
        if (ui)
        {
            ui.OnDancing += OnDancing;
            ui.OnPosing += OnPosing;
            ui.OnTrendsUpdated += UpdateNpcsInPhoto;
            posesAvailable = ui.Poses;

            ui.UpdateTrends();
        }


        // Only the flags are set here; the vehicle is spawned later by CheckAddVehicle when a pose
        // or dance ends.
        if (ManagerSingleton<GameStateManager>.get.previousState is GameStateVehicleBase)
        {
            isWithVehicle = wasWithVehicle = true;
        }
    }

    private void SpawnVehicle()
    {
        var vehicle = ManagerSingleton<GameStateManager>.get.previousState as GameStateVehicleBase;
        ManagerSingleton<PlayerManager>.get.CharacterBase.SetVehicle(1.0f, vehicle.VechicleAnimation);
        vehicle.OnSetupVehicle();                                  
    }

    /// <summary>
    /// Trends map to youtubers; None and the player's own ID are skipped. A story NPC is preferred,
    /// and a talent NPC is used only when no story NPC exists.
    /// </summary>
    private void UpdateNpcsInPhoto(List<TrendName> trends)
    {
        newNpcsIn.Clear();          

        foreach (var trend in trends)
        {
            YoutuberID youtuberid = DB.TrendDataDAO.GetYoutuberID(trend);
            if (youtuberid != YoutuberID.None && youtuberid != YoutuberID.you)
            {
                StoryNPCController storyNPC = ManagerSingleton<NPCManager>.get.GetStoryNPCByID(youtuberid);

                if (storyNPC != null)
                {
                   newNpcsIn.Add(storyNPC);
                }
                else
                {
                    TalentNPCController talentNPC = ManagerSingleton<NPCManager>.get.GetTalentNPCByID(youtuberid);

                    if (talentNPC != null)
                    {
                        newNpcsIn.Add(talentNPC);
                    }
                }
            }
        }

        UpdateNpcs();
    }

    /// <summary>
    /// Works out the difference between the current and requested NPCs. Example: photoNpcs [A,B]
    /// and newNpcsIn [B,C] make A exit, keep B, and leave newNpcsIn as [C], which then enters.
    /// </summary>
    private void UpdateNpcs()
    {
        // Iterates backwards so RemoveAt does not shift entries that have not been visited yet.
        for (int i = photoNpcs.Count - 1; i >= 0; --i)
        {
            INPCPhoto npc = photoNpcs[i];
            int index = newNpcsIn.IndexOf(npc);

            if (index == -1)
            {
                npc.OnExitPhoto();
                photoNpcs.RemoveAt(i);
            }
            else
            {
                newNpcsIn.RemoveAt(index);
            }
        }

        // Entering NPCs get the pose set only while the player is posing, and the current dance if
        // any.
        var dialoguePoses = posePlayer != null ? posesAvailable : null;

        foreach (var npc in newNpcsIn)
        {
            npc.OnEnterPhoto();

            npc.PhotoLookCamera(true);

            if (dancePlayer != null)
            {
                npc.PhotoDance(dancePlayer);
            }

            if (dialoguePoses != null)
            {
                npc.PhotoPose(dialoguePoses);
            }

            photoNpcs.Add(npc);
        }
    }

    /// <summary>
    /// Created or emptied on entry by InitNpcs; newNpcsIn is scratch space rebuilt on each trend
    /// update.
    /// </summary>
    [SerializeField] List<INPCPhoto> newNpcsIn;
    [SerializeField] List<INPCPhoto> photoNpcs;

    private void InitNpcs()
    {
        if (newNpcsIn == null)
        {
            newNpcsIn = new List<INPCPhoto>();
        }
        else
        {
            newNpcsIn.Clear();
        }

        if (photoNpcs == null)
        {
            photoNpcs = new List<INPCPhoto>();
        }
        else
        {
            photoNpcs.Clear();
        }
    }

    /// <summary>
    /// Every NPC still in the photo is released and all photoActionsEvent listeners are removed.
    /// </summary>
    private void UnsetupPhotoNpcs()
    {
        foreach (var npc in photoNpcs)
        {
            npc.OnExitPhoto();
        }

        photoNpcs.Clear();
        newNpcsIn.Clear();
        photoActionsEvent.RemoveAllListeners();
    }

    /// <summary>
    /// A null pose means the player stopped posing; the broadcast then carries no poses, and a
    /// vehicle the player arrived with is restored.
    /// </summary>
    private void OnPosing(DialogueEmotion posePlayer)
    {
        this.posePlayer = posePlayer;

        var dialoguePoses = posePlayer != null ? posesAvailable : null;

        photoActionsEvent.data = new PhotoActionsEventData(isLookingAtCamera, false, dialoguePoses, true,
                                                           dancePlayer, false);
        photoActionsEvent.Broadcast();

        if (photoNpcs != null)
        {
            for (int i = 0; i < photoNpcs.Count; ++i)
            {
                photoNpcs[i].PhotoPose(dialoguePoses);
            }
        }

        if (posePlayer == null)
        {
            CheckAddVehicle();
        }
    }

    /// <summary>
    /// A null dance means the dance ended; NPCs receive the same value and the vehicle may be
    /// restored.
    /// </summary>
    private void OnDancing(Dances dancePlayer)
    {
        this.dancePlayer = dancePlayer;

        photoActionsEvent.data = new PhotoActionsEventData(isLookingAtCamera, false, null, false,
                                                           this.dancePlayer, true);
        photoActionsEvent.Broadcast();

        if (photoNpcs != null)
        {
            for (int i = 0; i < photoNpcs.Count; ++i)
            {
                photoNpcs[i].PhotoDance(dancePlayer);
            }
        }

        if (dancePlayer == null)
        {
            CheckAddVehicle();
        }
    }

    /// <summary>
    /// Subscribed to PlayerManager on entry; it keeps the cached flag in step so CanMoveNpcBody and
    /// later broadcasts use it.
    /// </summary>
    private void OnLookingAtCamera(bool isLookingCam)
    {
        isLookingAtCamera = isLookingCam;

        photoActionsEvent.data = new PhotoActionsEventData(isLookingAtCamera, true, null, false,
                                                           dancePlayer, false);
        photoActionsEvent.Broadcast();

        if (photoNpcs != null)
        {
            for (int i = 0; i < photoNpcs.Count; ++i)
            {
                photoNpcs[i].PhotoLookCamera(isLookingCam);
            }
        }
    }

    public void TakePhoto()
    {
        // Any pending capture is stopped first, so repeated calls restart the delay instead of
        // stacking photos.
        StopTakePhoto();
        takingPhotoCoroutine = NorsatixController.Instance.StartCoroutine( cTakePhoto() );
    }

    private void StopTakePhoto()
    {
        if ( takingPhotoCoroutine != null )
        {
            NorsatixController.Instance.StopCoroutine( takingPhotoCoroutine );
            takingPhotoCoroutine = null;
        }
    }

    private IEnumerator cTakePhoto()
    {
        yield return Yielder.RealSeconds( captureDelay, "GameStateTakePhoto" );

        // If photo mode was left during the wait, no photo is taken.
        if ( ManagerSingleton<GameStateManager>.get == null || ManagerSingleton<GameStateManager>.get.currentState is GameStateTakePhoto == false )
        {
            takingPhotoCoroutine = null;
            yield break;
        }

        UIPhoto screen = ManagerSingleton<UIManager>.get.currentScreen as UIPhoto;

        if ( screen != null)
        {
            screen.TakePhoto( _data );
        }
        else
        {
            // Without a UIPhoto screen, the photo cannot be taken and the game returns to idle.
            Debug.LogError( "UIScreen \"UIPhoto\" cannot be found as current screen" );
            ManagerSingleton<GameStateManager>.get.ChangeGameState("GameStateIdle");
        }

        takingPhotoCoroutine = null;
    }

    public override void OnExitImpl()
    {
        if (ui)
        {
            // Handlers are removed so the screen stops calling into this state after exit.
            ui.OnDancing -= OnDancing;
            ui.OnPosing -= OnPosing;
            ui.OnTrendsUpdated -= UpdateNpcsInPhoto;
            posesAvailable = null;
        }

        if (posePlayer != null)
        {
            posePlayer.CancelOldLookAt();
        }

        ManagerSingleton<PlayerManager>.get.OnLookingAtCamera -= OnLookingAtCamera;

        base.OnExitImpl();

        StopTakePhoto();

        // Camera control is turned off only for ControlledCapture; the follow camera is restored
        // in every mode.
        if ( _data.Mode == PhotoMode.ControlledCapture )
        {
            CameraManager.get.DisableCameraControl();
        }

        CameraManager.get.EnableCamera(CameraType.FollowCam, ManagerSingleton<PlayerManager>.get.Player.transform, ManagerSingleton<PlayerManager>.get.Player.transform);

        if (_instanceMovementLimit != null)
        {
            Destroy(_instanceMovementLimit);
            _instanceMovementLimit = null;
        }

        StopShowUIInfo();
        // Walking is disabled, and then the vehicle and photo NPCs are cleared.
        ManagerSingleton<PlayerManager>.get.DisableWalking();
        ClearVehicle();
        UnsetupPhotoNpcs();        
    }

    /// <summary>
    /// The vehicle returns at most once, when the player arrived on a vehicle and it is not already
    /// active.
    /// </summary>
    private void CheckAddVehicle()
    {
        if ( wasWithVehicle && !isWithVehicle )
        {
            isWithVehicle = true;
            SpawnVehicle();
        }
    }

    /// <summary>
    /// Despawns the vehicle hooks and resets the character's vehicle state, only if a vehicle is
    /// active.
    /// </summary>
    public void ClearVehicle()
    {
        if ( isWithVehicle )
        {            
            ManagerSingleton<PlayerManager>.get.HooksManager.DespawnHooks();
            ManagerSingleton<PlayerManager>.get.CharacterBase.ResetVehicle();     
            isWithVehicle = false;
        }
    }

    public string GetObjectName()
    {
        return name;
    }
}
