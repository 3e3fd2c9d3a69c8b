/*
 * Describes one step of a scripted Cysania scene: nothing, an emotion played by the player, or a
 * story NPC moved to a walk point. Play chooses the case from npc, and every branch ends in
 * onComplete, either directly or from a callback. For an NPC, the controller is locked under the
 * parent's instance id and given any forced dialogue before it moves. UnlockNPC later releases the
 * lock using that stored id.
 */
using System;
using UnityEngine;
using MelroTia.Dialogues;
using MelroTia.Manager;

[Serializable]
public class CysaniaConfigNPC
{
    public YoutuberID npc = YoutuberID.None;
    public WalkPointName walkPoint = new WalkPointName();
    public bool goWalking;
    public DialogueGraph dialogue;
    public DialogueEmotion playerAnimation;
    public bool useVehicleAnimations;
    public DialogueEmotion scooterAnimation;
    public DialogueEmotion monocycleAnimation;
    public float emotionWaitTime;

    /// <summary>
    /// Stays -1 until Play locks an NPC. UnlockNPC does nothing while it is -1.
    /// </summary>
    int idController = -1;

    public void UnlockNPC()
    {
        // None and the player are never locked by Play, so they are skipped here.
        if (npc != YoutuberID.None && npc != YoutuberID.you && idController != -1)
        {
            var npcTemp = ManagerSingleton<NPCManager>.get.GetStoryNPCByID(npc);
            if (npcTemp != null)
            {
                npcTemp.UnlockStoryNPC(idController, true);
            }
        }
    }

    public void Play(MonoBehaviour parent, Action onComplete)
    {
        // Check NPC
        if (npc == YoutuberID.None)
        {
            onComplete?.Invoke();
        }
        else if (npc == YoutuberID.you) // Player
        {
            DialogueEmotion animation = playerAnimation;
            // Uses the scooter or monocycle animation when the last vehicle is one of those types.
            // Otherwise playerAnimation is kept. If the chosen vehicle animation is null, no
            // emotion plays.
            if (useVehicleAnimations)
            {
                if (GameStateVehicleBase.lastVehicle != null)
                {
                    if (GameStateVehicleBase.lastVehicle is GameStateScooter)
                    {
                        animation = scooterAnimation;
                    }
                    else if (GameStateVehicleBase.lastVehicle is GameStateMonocycle)
                    {
                        animation = monocycleAnimation;
                    }
                }
            }

            // Play Animation
            if (animation != null && ManagerSingleton<PlayerManager>.get != null && ManagerSingleton<PlayerManager>.get.CharacterBase != null && ManagerSingleton<PlayerManager>.get.CharacterBase.isAnchored == false)
            {
                // Reached only with a non-null animation and a player that is not anchored.
                // Otherwise onComplete runs at once.
                ManagerSingleton<PlayerManager>.get.CharacterBase.PlayEmotion(animation);

                // Await for animation to finish
                if (emotionWaitTime > 0)
                {
                    // Completion is delayed by emotionWaitTime through a coroutine on parent, so
                    // it depends on that behaviour staying active.
                    parent.StartCoroutine(Utils.DelayedFunction(() =>
                    {
                        onComplete?.Invoke();
                    }, emotionWaitTime));
                }
                else
                {
                    onComplete?.Invoke();
                }
            }
            else
            {
                onComplete?.Invoke();
            }
        }
        else // NPC
        {
            // Fetch controller
            var storyNPCController = ManagerSingleton<NPCManager>.get.GetStoryNPCByID(npc);

            if (storyNPCController != null)
            {
                // An NPC outside the current scene is left alone: it is not locked, gets no
                // dialogue, and completes at once.
                if (!storyNPCController.IsInscene(ManagerSingleton<SceneManager>.get.currentScene))
                {
                    onComplete?.Invoke();
                    return;
                }

                // Lock NPC
                idController = parent.GetInstanceID();
                // The id stored here is what UnlockNPC later uses to release this controller.
                storyNPCController.LockStoryNPC(idController, int.MaxValue);

                // Set Dialogue
                if (dialogue != null)
                {
                    storyNPCController.SetForcedDialogue(dialogue);
                }

                // Fetch walkpoint
                var wp = ScenePaths.get.GetWalkPoint(walkPoint);

                // Move NPC
                if (wp != null)
                {
                    // Free the walkpoint anchor first
                    if (wp.positionAnchor != null)
                    {
                        // The walk point's anchor is freed first. The walk or warp starts only in
                        // the callback that ForceFree runs.
                        wp.positionAnchor.ForceFree(() =>
                        {
                            if (goWalking)
                            {
                                // Walks from the NPC's current walk point to the target, and
                                // completes when the move callback fires.
                                storyNPCController.MoveNPC(idController, storyNPCController.Walk.GetCurrentWalkPointName(), walkPoint,
                                (_) =>
                                {
                                    onComplete?.Invoke();
                                });
                            }
                            else
                            {
                                storyNPCController.WarpToWalkpoint(wp, true, () =>
                                {
                                    // After a warp, the NPC is shown before completing.
                                    storyNPCController.ShowNPC();
                                    onComplete?.Invoke();
                                });
                            }
                        }, true);
                    }
                    else if (goWalking)
                    {
                        // parent.GetInstanceID() is the same value just stored in idController.
                        storyNPCController.MoveNPC(parent.GetInstanceID(), storyNPCController.Walk.GetCurrentWalkPointName(), walkPoint,
                        (_) =>
                        {
                            onComplete?.Invoke();
                        });
                    }
                    else
                    {
                        storyNPCController.WarpToWalkpoint(wp, true, () =>
                        {
                            storyNPCController.ShowNPC();
                            onComplete?.Invoke();
                        });
                    }
                }
                else
                {
                    // Without a walk point, the NPC stays locked with its dialogue set, and the
                    // step completes at once.
                    onComplete?.Invoke();
                }
            }
            else
            {
                onComplete?.Invoke();
            }
        }
    }
}
