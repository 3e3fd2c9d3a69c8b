/*
 * Dialogue-graph node that turns one character to face another, then continues to 'next'. Execute
 * resolves both IDs from the inputs and calls the static RotateTo with a callback that can wait
 * for an idle game state before following 'next'. It also follows 'next' directly when no rotation
 * can happen. RotateTo branches on who turns: the drone is warped to the new rotation at once, and
 * the player is walked a short step toward the target with a two-second fallback timer. A story
 * NPC is locked, force-moved, then unlocked. GetCharacterBaseOfID maps an ID to the character in
 * play, or to null.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.InputSystem;
using XNode;

[NodeTint("#888800")]
[CreateNodeMenu("Actions/NPC/Rotate To")]
public class RotateActionTo : SentenceNode
{
    public SentencePort next;    // Exit port

    public YoutuberID which;

    public YoutuberID target;

    public bool pausePlayerInputs;

    public bool waitForIdle;

    protected override void Execute()
    {
        YoutuberID whichID = GetInputValue("which", which), targetID = GetInputValue("target", target);
        // This is computed before RotateTo because RotateTo never calls its callback when the IDs
        // match or either character is missing. Without this flag the node would stall in those
        // cases.
        bool rotates = whichID != targetID && GetCharacterBaseOfID(whichID) != null && GetCharacterBaseOfID(targetID) != null;
        RotateTo(whichID, targetID, () =>
        {
            // If the game is not in an idle state, following 'next' is handed to a coroutine on
            // the TimeManager instead of running now.
            if (waitForIdle)
            {
                bool isIdleState = ManagerSingleton<GameStateManager>.get.currentState is GameStateIdleBase;
                if (!isIdleState)
                {
                    ManagerSingleton<TimeManager>.get.StartCoroutine(Utils.DelayedFunctionWaitForIdle(() =>
                    {
                        ExecutePort(GetOutputPort("next"));
                    },0f));

                    // Returning here stops 'next' from also being followed by the call right
                    // below.
                    return;
                }
            }

            ExecutePort(GetOutputPort("next"));
        },pausePlayerInputs);
        if (!rotates)
            ExecutePort(GetOutputPort("next"));
    }

    /// <summary>
    /// onComplete may run synchronously (drone, missing player controller, character with no
    /// StoryNPCController) or later (player walk, NPC move). It never runs when the IDs are equal,
    /// either one is None, or either character is missing.
    /// </summary>
    public static void RotateTo(YoutuberID whichID, YoutuberID targetID, Action onComplete = null, bool pausePlayerInputs = false)
    {
        if (whichID != targetID && whichID != YoutuberID.None && targetID != YoutuberID.None)
        {
            CharacterBase whichChar = GetCharacterBaseOfID(whichID);
            CharacterBase targetChar = GetCharacterBaseOfID(targetID);
            if (whichChar != null && targetChar != null)
            {
                Vector3 targetPosition = targetChar.transform.position;
                Vector3 whichPosition = whichChar.transform.position;
                // Levels the turning character to the target's height, so the direction given to
                // GetDesiredRotation has no vertical part.
                whichPosition.y = targetPosition.y;

                Quaternion rotation = MelroTia.StoryNPCInteractor.GetDesiredRotation(whichPosition, targetPosition);
                // Walking is disabled now, and re-enabling it is appended to the callback. Because
                // += adds it after the existing delegate, the caller's continuation runs first and
                // walking is re-enabled afterwards.
                if (pausePlayerInputs)
                {
                    ManagerSingleton<PlayerManager>.get.DisableWalking();
                    onComplete += () =>
                    {
                        ManagerSingleton<PlayerManager>.get.EnableWalking();
                    };
                }

                // The drone is warped in place with only its rotation changed, so completion is
                // reported immediately.
                if (whichID == YoutuberID.Drone)
                {
                    Dron drone = whichChar.GetComponent<Dron>();
                    if (drone != null)
                    {
                        drone.Warp(drone.transform.position, rotation);
                    }
                    if (onComplete != null)
                        onComplete();
                        
                    return;
                }
                if (whichID == YoutuberID.you)
                {
                    // player rotation
                    if (ManagerSingleton<PlayerManager>.get != null && ManagerSingleton<PlayerManager>.get.CustomThirdPersonUserControl != null)
                    {
                        // Before the scripted walk, player inputs are paused, walking is enabled,
                        // and the animator cross-fades to "Grounded" over 0.1 seconds.
                        ManagerSingleton<InputManager>.get.PauseInputs();

                        ManagerSingleton<PlayerManager>.get.EnableWalking();

                        ManagerSingleton<PlayerManager>.get.animator.CrossFadeInFixedTime("Grounded", 0.1f);

                        // Targets a point 0.3 units from the player toward the target. Example:
                        // player at (0,0,0) and target at (2,0,0) gives testDir (-0.3,0,0), so
                        // desiredPosition is (0.3,0,0). If both are at the same horizontal spot,
                        // normalized gives zero and the player stays put.
                        Vector3 testDir = (whichPosition - targetPosition).normalized * 0.3f;
                        Vector3 desiredPosition = whichPosition - testDir;

                        desiredPosition.y = 0;
                        Coroutine timeCoroutine = null;
                        // onPlayerRotateComplete can be reached both from SetTarget's callback and
                        // from the two-second timer. This flag makes its body run only the first
                        // time.
                        bool moveCompleted = false;

                        Action onPlayerRotateComplete = () =>
                        {
                            if (!moveCompleted)
                            {
                                moveCompleted = true;
                                // The lambda captures the timeCoroutine variable rather than its
                                // value, so the stop uses the handle stored once the timer was
                                // started. It then restores UI navigation events and hands control
                                // back to the player before completing.
                                ManagerSingleton<TimeManager>.get.StartCoroutine(Utils.DelayedFunction(() =>
                                {
                                    ManagerSingleton<TimeManager>.get.StopCoroutine(timeCoroutine);
                                    ManagerSingleton<UIManager>.get.EventSystem.sendNavigationEvents = true;
                                    ManagerSingleton<PlayerManager>.get.CustomThirdPersonUserControl.SetControlledByPlayer();
                                    if (onComplete != null)
                                        onComplete();
                                }, 0));
                            }
                        };
                        if (ManagerSingleton<PlayerManager>.get != null)
                        {
                            ManagerSingleton<PlayerManager>.get.DespawnVehicle();
                        }
                        ManagerSingleton<PlayerManager>.get.CustomThirdPersonUserControl.SetTarget(desiredPosition, rotation, onPlayerRotateComplete, EWalkSpeed.Walking);
                        // A fallback timer: after two seconds it completes the move even if
                        // SetTarget never reports back.
                        timeCoroutine = ManagerSingleton<TimeManager>.get.StartCoroutine(CheckRotateToTime(onPlayerRotateComplete));
                    }
                    else
                    {
                        // Without a player controller, nothing moves and the caller continues at
                        // once.
                        if (onComplete != null)
                            onComplete();
                    }
                    return; 
                }


                StoryNPCController storyNPCController = whichChar.GetComponent<StoryNPCController>();
                if (storyNPCController != null)
                {
                    // The controller's instance ID is passed to the lock, move and unlock calls,
                    // so all three use the same ID.
                    int controllerID = storyNPCController.GetInstanceID();

                    storyNPCController.LockStoryNPC(controllerID, int.MaxValue);
                                
                    Vector3 testDir = (whichPosition - targetPosition).normalized * 0.3f;
                    Vector3 desiredPosition = whichPosition - testDir;

                    desiredPosition.y = 0;
                    storyNPCController.ForceMoveNPC( controllerID,desiredPosition, rotation, () =>
                    {
                        storyNPCController.UnlockStoryNPC(controllerID, false, true);
                        if (onComplete != null)
                            onComplete();
                    });
                }
                else
                {
                    // Characters without a StoryNPCController, such as one found as a talent NPC,
                    // don't turn and complete immediately.
                    if (onComplete != null)
                        onComplete();
                }
            }
        }
    }

    /// <summary>
    /// Waits two seconds through the Yielder, tagged "RotateActionTo", then invokes the callback.
    /// </summary>
    private static IEnumerator CheckRotateToTime(Action onFinish)
    {
        yield return MelroTia.Yielder.Seconds(2f,"RotateActionTo");
        if (onFinish != null)
            onFinish();
    }

    /// <summary>
    /// The player comes from PlayerManager and the drone from DataManager. Any other ID, None
    /// included, is first looked up as a story NPC, which counts only if it is in the current
    /// scene. A story NPC outside the scene returns null without falling back to the talent NPC
    /// lookup.
    /// </summary>
    private static CharacterBase GetCharacterBaseOfID(YoutuberID youtuberID)
    {
        if (youtuberID == YoutuberID.you)
        {
            return ManagerSingleton<PlayerManager>.get != null ? ManagerSingleton<PlayerManager>.get.CharacterBase : null;
        }
        else if (youtuberID == YoutuberID.Drone)
        {
            if (ManagerSingleton<DataManager>.get != null)
            {
                Dron drone = ManagerSingleton<DataManager>.get.drone.GetDrone();
                return drone != null ? drone.CharacterBase : null;
            }
        }
        else
        {
            StoryNPCController npc = ManagerSingleton<NPCManager>.get.GetStoryNPCByID(youtuberID);
            if (npc != null)
            {
                return npc.IsInscene( ManagerSingleton<MelroTia.Manager.SceneManager>.get.currentScene) ? npc.CharBase : null;
            }
            else
            {
                TalentNPCController talentNPC = ManagerSingleton<NPCManager>.get.GetTalentNPCByID(youtuberID, false);
                if (talentNPC != null)
                {
                    return talentNPC.CharBase;
                }
            }
        }
        return null;
    }
}
