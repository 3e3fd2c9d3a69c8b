/*
 * Places a character at a fixed spot in the scene, tracks which GameObject occupies it, and
 * returns that character to where it stood before. ApplyToGameObject records the occupant and runs
 * cPutOnAnchorPosition, which saves the start pose, plays the configured animation, snaps the
 * character onto the anchor, swaps hooks, applies ExtraNPC components and raises OnEnterEvent.
 * GoAway (through cGoAway) or GoAwayQuickly reverse these steps, clear the occupant and raise
 * OnExitEvent. _routineAnchor holds whichever enter or exit coroutine is running, and a new
 * occupant waits for it by first sending the current one away. GetNext picks a random free
 * follow-up walk point, and the item regions forward to the equipped and stored item displays.
 */
using Cinemachine;
using DB;
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Playables;

[HelpURL("https://docs.example/position-anchor")]
public class PositionAnchor : MonoBehaviour
{
    /// <summary>
    /// Delay passed to Utils.DelayedFunction before a seated player is sent back to walking; zero
    /// or negative, as with the default -1, means no auto exit.
    /// </summary>
    public float autoExitTime = -1;

    private WalkPoint _wp;
    /// <summary>
    /// The lookup result is cached, and Unity's overloaded != null means a destroyed component is
    /// looked up again.
    /// </summary>
    public WalkPoint WalkPoint { get { return _wp != null ? _wp : (_wp = GetComponent<WalkPoint>()); } }

    [Tooltip("Where the player should be placed, if null he will be placed here")]
    [Header("If anchorPosition != null the navMeshAgent will be disable")]
    [Header("becase it´s a position outside of the navmesh")]
    public Transform anchorPosition;
    [Tooltip("Where the player should look")]
    public GameObject lookObject;

    public TrendName trend;

    public bool makeStoryNPCNoInteractable;
    /// <summary>
    /// An empty animation.animation state name skips every animator change on enter and exit;
    /// fadeTransition also hides the move behind a fade and plays the state instantly instead of
    /// crossfading.
    /// </summary>
    public AnimationDefinition animation;

    [Tooltip("Time expressed in game HOURS")]
    public Vector2 stayTime;
    [Tooltip("Next walkpoint choosed randomly if free")]
    public List<NextWalkpoint> nextPoints;

    /// <summary>
    /// The four non-VOD cameras are hidden in Awake and registered with CameraManager only when the
    /// player enters; the VOD variants are used only by ApplyVODCameras.
    /// </summary>
    [SerializeField] CinemachineVirtualCameraBase vitualCameraAction;
    [SerializeField] CinemachineVirtualCameraBase vitualCameraCapture;
    [SerializeField] CinemachineVirtualCameraBase vitualCameraCaptureCloseup;
    [SerializeField] CinemachineVirtualCameraBase vitualCameraCaptureBack;
    [SerializeField] CinemachineVirtualCameraBase vitualCameraCaptureVOD;
    [SerializeField] CinemachineVirtualCameraBase vitualCameraCaptureCloseupVOD;
    [SerializeField] CinemachineVirtualCameraBase vitualCameraCaptureBackVOD;
    public PlayableDirector playableDirector;

    [SerializeField] HooksDefinition hooksDefinition;

    [SerializeField] PositionAnchorEquippedItems positionAnchorSelectedItems;
    [SerializeField] PositionAnchorStoredItems positionAnchorStoredItems;

    public UnityEvent OnEnterEvent;
    public UnityEvent OnExitEvent;

    /// <summary>
    /// Reused by GetNext, which clears and refills it on each call, so its contents only hold until
    /// the next call.
    /// </summary>
    private readonly List<NextWalkpoint> _wpList = new List<NextWalkpoint>();

    /// <summary>
    /// Null means the anchor is free. It is set before the character has arrived and cleared by the
    /// exit paths, RemoveOccupant or CheckOccupation.
    /// </summary>
    private GameObject currentGameObject = null;
    private Coroutine _routineAnchor = null;

    /// <summary>
    /// Captured at the start of each enter and written back on exit; the values remain after the
    /// occupant leaves.
    /// </summary>
    private Vector3 startPos;
    private Quaternion startRot;
    public Vector3 StartPosition { get { return startPos; } }
    public Quaternion StartRot { get { return startRot; } }

    /// <summary>
    /// Holds the UtcNow tick count of the latest auto-exit timer, so an older timer that fires
    /// later sees a different id and does nothing.
    /// </summary>
    private long _routineId = 0;
    private Coroutine exitTimeCoroutine = null;

    /// <summary>
    /// Falls back to this anchor's own transform when anchorPosition is unset; GetRotation does the
    /// same.
    /// </summary>
    public Vector3 GetPosition()
    {
        return anchorPosition != null ? anchorPosition.position : this.transform.position;
    }

    public Quaternion GetRotation()
    {
        return anchorPosition != null ? anchorPosition.rotation : this.transform.rotation;
    }

    void Awake()
    {
        if (vitualCameraAction != null) vitualCameraAction.gameObject.SetActive(false);
        if (vitualCameraCapture != null) vitualCameraCapture.gameObject.SetActive(false);
        if (vitualCameraCaptureCloseup != null) vitualCameraCaptureCloseup.gameObject.SetActive(false);
        if (vitualCameraCaptureBack != null) vitualCameraCaptureBack.gameObject.SetActive(false);
    }

    /// <summary>
    /// Keeps the non-null entries whose walk point resolves and is not occupied, then picks one
    /// with the int Random.Range, whose upper bound is exclusive. Example: three entries with one
    /// occupied leave two, so index 0 or 1 is returned. Returns null when none is free.
    /// </summary>
    public NextWalkpoint GetNext(bool forceFindOne = false)
    {
        _wpList.Clear();
        for (int i = 0; i < nextPoints.Count; i++)
        {
            if (nextPoints[i] != null)
            {
                WalkPoint wp = nextPoints[i].nextPoint.FindWalkPoint();
                if (wp != null && !wp.IsOccupied())
                {
                    _wpList.Add(nextPoints[i]);
                }
            }
        }
        if (_wpList.Count > 0)
        {
            return _wpList[UnityEngine.Random.Range(0, _wpList.Count)];
        }
        return null;
    }

    public bool IsOccupied()
    {
        return currentGameObject != null;
    }

    /// <summary>
    /// Drops a stale occupant, one that is inactive in the hierarchy or whose CharacterBase now
    /// wants a different anchor, so it no longer blocks the anchor. Needs a CharacterBase on the
    /// occupant.
    /// </summary>
    public void CheckOccupation()
    {
        if (IsOccupied())
        {
            if (!currentGameObject.activeInHierarchy)
            {
                currentGameObject = null;
                return;
            }

            if (currentGameObject.GetComponent<CharacterBase>().desiredPositionAnchor != this)
            {
                currentGameObject = null;
            }
        }
    }

    public bool IsOccupiedByNPC()
    {
        if (!IsOccupied()) return false;
        return currentGameObject.TryGetComponent<StoryNPCController>(out _);
    }

    public bool IsOccupiedByRandNPC()
    {
        if (!IsOccupied()) return false;
        return currentGameObject.TryGetComponent<RandomCharacterController>(out _);
    }

    /// <summary>
    /// The same reference, including both being null, matches; if only one side is null it does
    /// not; otherwise the Unity instance IDs decide.
    /// </summary>
    public bool IsOccupiedBy(GameObject target)
    {
        if (ReferenceEquals(currentGameObject, target)) return true;
        if (ReferenceEquals(currentGameObject, null) || ReferenceEquals(target, null)) return false;
        return currentGameObject.GetInstanceID() == target.GetInstanceID();
    }

    /// <summary>
    /// Any code before the coroutine's first yield runs inside StartCoroutine, so with no
    /// random-character occupant, or with quickly set, _onComplete is called before ForceFree
    /// returns.
    /// </summary>
    public void ForceFree(System.Action _onComplete, bool quickly = false)
    {
        StartCoroutine(cForceFree(_onComplete, quickly));
    }

    IEnumerator cForceFree(System.Action _onComplete, bool quickly)
    {
        if (currentGameObject != null && currentGameObject.TryGetComponent<RandomCharacterController>(out var rc))
        {
            var cb = currentGameObject.GetComponent<CharacterBase>();
            if (cb.hooksManager != null)
            {
                hooksDefinition.DespawnHooks();
                cb.hooksManager.ignoreAnimationHookEvent = false;
            }

            if (quickly)
            {
                rc.ForceDespawn();
            }
            else
            {
                // ForceLeave is retried each frame until it returns true, then the coroutine waits
                // frame by frame until IsOccupied turns false; if the occupant is never cleared,
                // _onComplete is never called.
                while (!rc.ForceLeave())
                {
                    yield return null;
                }

                while (IsOccupied())
                {
                    yield return null;
                }
            }
        }

        _onComplete?.Invoke();
    }

    public void RemoveOccupant()
    {
        currentGameObject = null;
    }

    /// <summary>
    /// If an enter or exit is still running, it is stopped and the current occupant is sent away,
    /// and this call repeats from GoAway's callback, by which time _routineAnchor is null.
    /// Otherwise the occupant is recorded at once, so IsOccupied is true before it has arrived.
    /// </summary>
    public void ApplyToGameObject(GameObject go, System.Action onComplete = null)
    {
        if (_routineAnchor != null)
        {
            StopCoroutine(_routineAnchor);
            _routineAnchor = null;
            GoAway(() =>
            {
                ApplyToGameObject(go, onComplete);
            });
            return;
        }
        currentGameObject = go;
        _routineAnchor = StartCoroutine(cPutOnAnchorPosition(onComplete));
    }

    IEnumerator cPutOnAnchorPosition(System.Action onComplete)
    {
        // Saved before anything moves, so both exit paths return the character to where it stood
        // when the anchor was applied.
        startPos = currentGameObject.transform.position;
        startRot = currentGameObject.transform.rotation;

        var characterBase = currentGameObject.GetComponent<CharacterBase>();
        if (characterBase.hooksManager != null)
        {
            // Animation hook events on the character are ignored while this anchor defines hooks
            // of its own; both exit paths set the flag back to false.
            characterBase.hooksManager.ignoreAnimationHookEvent = hooksDefinition.HasAnyHook();
        }

        if (makeStoryNPCNoInteractable && currentGameObject.TryGetComponent<StoryNPCController>(out var storyNPC))
        {
            storyNPC.SetNPCInteractability(false);
        }

        // WaitForObjectVanish is awaited with true here and with false after the move, with 0.3f
        // each time, so the snap onto the anchor happens between the two.
        if (animation.fadeTransition && characterBase.playerVisibility != null)
        {
            yield return new WaitForObjectVanish(characterBase.playerVisibility, 0.3f, true);
        }

        bool wasDisabled = false;

        if (!string.IsNullOrEmpty(animation.animation) && characterBase.animator != null)
        {
            // Remembered so that the state is played again at the end if the animator object has
            // been activated by then.
            if (!characterBase.animator.gameObject.activeInHierarchy)
            {
                wasDisabled = true;
            }
            // A controller named AC_Main_Player is left alone; any other is run through
            // PlayerManager.AnonimizeAnimator with the character's sex before use.
            if (animation.animator != null && animation.animator.name != "AC_Main_Player")
            {
                characterBase.animator.runtimeAnimatorController = ManagerSingleton<PlayerManager>.Instance.AnonimizeAnimator(animation.animator, characterBase.characterSex);
            }
            // Under a fade the state starts at once because the change is hidden; otherwise it
            // crossfades over 0.25 s. Layer -1 lets the animator find the layer holding the state;
            // startTime is a normalized time for Play but a seconds offset for
            // CrossFadeInFixedTime.
            if (animation.fadeTransition)
            {
                characterBase.animator.Play(animation.animation, -1, animation.startTime);
            }
            else
            {
                characterBase.animator.CrossFadeInFixedTime(animation.animation, 0.25f, -1, animation.startTime);
            }
        }

        // Only the player gets this anchor's cameras as temporary cameras; GoAwayQuickly clears
        // them again for the player.
        if (currentGameObject != null && currentGameObject.tag == "Player")
        {
            if (vitualCameraCapture != null) CameraManager.Instance.SetTempCamera(CameraType.CaptureCam, vitualCameraCapture);
            if (vitualCameraCaptureCloseup != null) CameraManager.Instance.SetTempCamera(CameraType.CapturePortraitCam, vitualCameraCaptureCloseup);
            if (vitualCameraCaptureBack != null) CameraManager.Instance.SetTempCamera(CameraType.CaptureBackCam, vitualCameraCaptureBack);
            if (vitualCameraAction != null) CameraManager.Instance.SetTempCamera(CameraType.ActionCam, vitualCameraAction);
        }

        if (currentGameObject != null)
        {
            var t = currentGameObject.transform;

            // With anchorPosition the character is teleported there; without it only the rotation
            // comes from the anchor and the character keeps the position it already has.
            if (anchorPosition != null)
            {
                t.position = anchorPosition.position;
                t.rotation = anchorPosition.rotation;
            }
            else
            {
                t.rotation = this.transform.rotation;
            }

            if (lookObject != null)
            {
                // Putting the target at the character's own height keeps the rotation level,
                // turning only about Y. Example: character at (0,0,0) and lookObject at (3,2,4)
                // give a vector (3,0,4), a yaw of about 36.9° and no pitch.
                Vector3 targetPosition = new Vector3(lookObject.transform.position.x, t.position.y, lookObject.transform.position.z);
                Vector3 lookVector = targetPosition - t.position;
                t.rotation = Quaternion.LookRotation(lookVector, Vector3.up);
            }
        }

        // The character's own hooks are removed here, and this anchor's hooks are spawned only
        // after the fade back in.
        if (characterBase.hooksManager != null)
        {
            characterBase.hooksManager.DespawnHooks();
        }

        if (characterBase.animator != null)
        {
            // Zeroes the animator child's local offset so the model sits exactly on the character
            // root.
            characterBase.animator.transform.localPosition = Vector3.zero;
            characterBase.animator.transform.localRotation = Quaternion.identity;
        }

        if (animation.fadeTransition && characterBase.playerVisibility != null)
        {
            yield return new WaitForObjectVanish(characterBase.playerVisibility, 0.3f, false);
        }

        if (characterBase.hooksManager != null)
        {
            hooksDefinition.SpawnHooks(characterBase.hooksManager);
        }

        // Every ExtraNPC on this anchor's GameObject is applied on enter and restored on both exit
        // paths.
        var extraNPCs = GetComponents<ExtraNPC>();
        foreach (var e in extraNPCs)
        {
            if (e != null) e.Apply();
        }

        // These callbacks fire before the animator retry and before the auto-exit timer is set up.
        if (OnEnterEvent != null) OnEnterEvent.Invoke();
        onComplete?.Invoke();

        if (wasDisabled && characterBase.animator != null && characterBase.animator.gameObject.activeInHierarchy)
        {
            characterBase.animator.transform.localPosition = Vector3.zero;
            characterBase.animator.transform.localRotation = Quaternion.identity;
            characterBase.animator.Play(animation.animation, -1, animation.startTime);
        }

        // From here the anchor is occupied but idle, so a new ApplyToGameObject call replaces the
        // occupant without sending it away.
        _routineAnchor = null;

        // Only the player gets an auto exit. The callback acts only while its captured id is still
        // the latest and the player is still the occupant, and then returns the player to walking.
        if (autoExitTime > 0 && currentGameObject == ManagerSingleton<PlayerManager>.Instance.Player)
        {
            long id = System.DateTime.UtcNow.Ticks;
            _routineId = id;
            exitTimeCoroutine = StartCoroutine(Utils.DelayedFunction(() =>
            {
                if (_routineId == id && ManagerSingleton<PlayerManager>.Instance != null
                    && currentGameObject != null && currentGameObject == ManagerSingleton<PlayerManager>.Instance.Player)
                {
                    ManagerSingleton<PlayerManager>.Instance.RestoreFromPosAnchorToWalking(null, false);
                }
                exitTimeCoroutine = null;
            }, autoExitTime));
        }
    }

    /// <summary>
    /// Does nothing when no auto exit is pending or it has already fired.
    /// </summary>
    public void CancelExitTimeCoroutine()
    {
        if (exitTimeCoroutine != null)
        {
            StopCoroutine(exitTimeCoroutine);
            exitTimeCoroutine = null;
        }
    }

    /// <summary>
    /// Registers the VOD variants under the same capture camera types, replacing the ones set on
    /// enter; there is no action camera variant.
    /// </summary>
    public void ApplyVODCameras()
    {
        if (vitualCameraCaptureVOD != null) CameraManager.Instance.SetTempCamera(CameraType.CaptureCam, vitualCameraCaptureVOD);
        if (vitualCameraCaptureCloseupVOD != null) CameraManager.Instance.SetTempCamera(CameraType.CapturePortraitCam, vitualCameraCaptureCloseupVOD);
        if (vitualCameraCaptureBackVOD != null) CameraManager.Instance.SetTempCamera(CameraType.CaptureBackCam, vitualCameraCaptureBackVOD);
    }

    /// <summary>
    /// Makes a story NPC interactable again, then exits at once if this anchor is inactive, because
    /// a coroutine cannot be started on an inactive GameObject. Otherwise it stops any running
    /// enter and runs cGoAway. With no occupant only OnExitEvent and onComplete fire.
    /// </summary>
    public void GoAway(System.Action onComplete = null)
    {
        if (currentGameObject != null)
        {
            if (currentGameObject.TryGetComponent<StoryNPCController>(out var storyNPC))
            {
                storyNPC.SetNPCInteractability(true);
            }

            if (gameObject.activeInHierarchy == false)
            {
                GoAwayQuickly();
                onComplete?.Invoke();
                return;
            }

            if (_routineAnchor != null)
            {
                StopCoroutine(_routineAnchor);
                _routineAnchor = null;
            }
            _routineAnchor = StartCoroutine(cGoAway(onComplete));
        }
        else
        {
            if (OnExitEvent != null) OnExitEvent.Invoke();
            onComplete?.Invoke();
        }
    }

    /// <summary>
    /// Restores everything cGoAway does, but in one frame with no fade, and with no completion
    /// callback.
    /// </summary>
    public void GoAwayQuickly()
    {
        if (currentGameObject == null)
            return;

        CharacterBase characterBase = currentGameObject.GetComponent<CharacterBase>();
        if (currentGameObject.TryGetComponent<StoryNPCController>(out var storyNPC))
        {
            storyNPC.SetNPCInteractability(true);
        }

        if (characterBase.hooksManager != null)
        {
            characterBase.hooksManager.ignoreAnimationHookEvent = false;
            hooksDefinition.DespawnHooks();
        }

        if (characterBase.animator != null)
        {
            characterBase.animator.transform.localPosition = Vector3.zero;
            characterBase.animator.transform.localRotation = Quaternion.identity;
        }

        currentGameObject.transform.position = startPos;
        currentGameObject.transform.rotation = startRot;

        if (!string.IsNullOrEmpty(animation.animation) && characterBase.animator != null)
        {
            // With a custom controller, the character's ThirdPersonCharacter restores its animator
            // before Grounded is played; this needs that component on the character.
            if (animation.animator != null)
            {
                characterBase.GetComponent<ThirdPersonCharacter>().RestoreAnimator();
                characterBase.animator.Play(0);
            }
            characterBase.animator.Play("Grounded");
        }

        var extraNPCs = GetComponents<ExtraNPC>();
        foreach (var e in extraNPCs)
        {
            if (e != null) e.Restore();
        }

        // The occupant is cleared before OnExitEvent, so listeners already see the anchor as free.
        _routineAnchor = null;
        currentGameObject = null;

        if (characterBase == ManagerSingleton<PlayerManager>.Instance.CharacterBase)
        {
            CameraManager.Instance.ClearTempCameras();
        }

        if (OnExitEvent != null) OnExitEvent.Invoke();
    }

    /// <summary>
    /// The occupant is cleared and OnExitEvent raised before onComplete, which ApplyToGameObject
    /// uses to seat the next occupant.
    /// </summary>
    IEnumerator cGoAway(System.Action onComplete)
    {
        if (currentGameObject == null)
            yield break;

        CharacterBase characterBase = currentGameObject.GetComponent<CharacterBase>();
        if (animation.fadeTransition && characterBase.playerVisibility != null)
        {
            yield return new WaitForObjectVanish(characterBase.playerVisibility, 0.3f, true);
        }

        if (characterBase.hooksManager != null)
        {
            characterBase.hooksManager.ignoreAnimationHookEvent = false;
            hooksDefinition.DespawnHooks();
        }

        currentGameObject.transform.position = startPos;
        currentGameObject.transform.rotation = startRot;

        if (characterBase.animator != null)
        {
            characterBase.animator.transform.localPosition = Vector3.zero;
            characterBase.animator.transform.localRotation = Quaternion.identity;
        }

        if (!string.IsNullOrEmpty(animation.animation) && characterBase.animator != null)
        {
            if (animation.animator != null)
            {
                characterBase.GetComponent<ThirdPersonCharacter>().RestoreAnimator();
                characterBase.animator.Play(0);
            }
            characterBase.animator.Play("Grounded");
        }

        // Zeroed again after the controller swap and the Play calls, so the model stays on the
        // root.
        if (characterBase.animator != null)
        {
            characterBase.animator.transform.localPosition = Vector3.zero;
            characterBase.animator.transform.localRotation = Quaternion.identity;
        }

        if (animation.fadeTransition && characterBase.playerVisibility != null)
        {
            yield return new WaitForObjectVanish(characterBase.playerVisibility, 0.3f, false);
        }

        var extraNPCs = GetComponents<ExtraNPC>();
        foreach (var e in extraNPCs)
        {
            if (e != null) e.Restore();
        }

        _routineAnchor = null;
        currentGameObject = null;
        if (OnExitEvent != null) OnExitEvent.Invoke();
        onComplete?.Invoke();
    }

    #region Selected Style

    /// <summary>
    /// The previous display is cleared first, so only the given inventory entry is shown.
    /// </summary>
    public void ShowEquippedItem(Inventory inv)
    {
        DestroyEquipedItems();
        if (positionAnchorSelectedItems != null)
        {
            positionAnchorSelectedItems.LoadItem(inv);
        }
    }

    public void DestroyEquipedItems()
    {
        if (positionAnchorSelectedItems != null)
        {
            positionAnchorSelectedItems.DestroyItems();
        }
    }
    #endregion

    #region Stored Style

    public void ChangeFirstItem(Item itemPref)
    {
        if (positionAnchorStoredItems != null)
        {
            positionAnchorStoredItems.ChangeFirstItem(itemPref);
        }
    }

    public void DestroyStoredItems()
    {
        if (positionAnchorStoredItems != null)
        {
            positionAnchorStoredItems.DestroyItems();
        }
    }

    #endregion
}
