/*
 * Brings a story NPC, chosen by the YoutuberID on the character input, into a heart scene and
 * places it at the linked position. Apply locks the NPC to this graph and shows it, instantly
 * unless vanish is set. MoveNPC then waits through two delayed calls, warps the NPC if it is out
 * of position, and lets RotateNPC force-move it to the exact rotation. MoveTo skips the show and
 * the warp and force-moves directly. storyNPCController is shared between these methods and is
 * fetched again on each Apply and MoveTo, and every path ends in CompleteDelayed.
 */
using System;
using UnityEngine;
using XNode;
using Object = UnityEngine.Object;

namespace MelroTia.HeartScenes
{
    [Node.CreateNodeMenu("Heart Scene/Character Story NPC")]
    [Node.NodeWidth(350)]
    [Node.NodeTint("#cc8800")]
    public class HeartSceneNodeCharacterStoryNPC : HeartSceneNodeCharacter
    {
        public YoutuberID character;

        private StoryNPCController storyNPCController;

        protected override void Apply(Action onComplete)
        {
            storyNPCController = ManagerSingleton<NPCManager>.instance.GetStoryNPCByID(GetCharacter());
            if (storyNPCController != null)
            {
                int graphId = graph.GetInstanceID();
                // int.MaxValue gives this graph the highest possible lock priority, keyed by the
                // graph's instance id, which MoveNPC later passes on to ForceMoveNPC.
                int priority = int.MaxValue;
                goReference = storyNPCController.CharBase;
                storyNPCController.LockStoryNPC(graphId, priority);
                // Move NPC to Position
                storyNPCController.ShowNPC(immediately: !vanish, () =>
                {
                    MoveNPC(graphId, onComplete);
                });
            }
            else
            {
                CompleteDelayed(onComplete);
            }
        }

        private void MoveNPC(int idController, Action onComplete)
        {
            // Walking is enabled before the first Utils.DelayedFunction call, and the agent rule
            // is applied before the second, so the warp below runs only after both deferred calls.
            storyNPCController.CharBase.EnableWalking(false);
            NorsatixController.Instance.StartCoroutine(Utils.DelayedFunction(() =>
            {
                if (characterPosition != null)
                {
                    storyNPCController.CharBase.CancelEmotion();
                    characterPosition.CheckAgent(storyNPCController.CharBase);
                    NorsatixController.Instance.StartCoroutine(Utils.DelayedFunction(() =>
                    {
                        if (HasToMove(storyNPCController.CharBase))
                        {
                            (graph as HeartSceneGraph).ShowLog($"{name}: HasToMove");
                            // The warp keeps the NPC's current rotation. Facing is handled
                            // afterwards by RotateNPC, and only if it still differs from
                            // charRotation.
                            storyNPCController.WarpToPosition(characterPosition.charPosition, storyNPCController.CharBase.transform.rotation, () =>
                            {
                                if (HasToRotate(storyNPCController.CharBase))
                                {
                                    (graph as HeartSceneGraph).ShowLog($"{name}: HasToRotate");
                                    RotateNPC(idController, onComplete);
                                }
                                else
                                {
                                    CompleteDelayed(onComplete);
                                }
                            });
                        }
                        else
                        {
                            if (HasToRotate(storyNPCController.CharBase))
                            {
                                (graph as HeartSceneGraph).ShowLog($"{name}: HasToRotate");
                                RotateNPC(idController, onComplete);
                            }
                            else
                            {
                                CompleteDelayed(onComplete);
                            }
                        }
                    }));
                }
                else
                {
                    CompleteDelayed(onComplete);
                }
            }));
        }

        /// <summary>
        /// Force-moves the NPC with the graph id as owner and charRotation as the yaw about the Y
        /// axis; for example, 90 turns the NPC to face along +X.
        /// </summary>
        private void RotateNPC(int idController, Action onComplete)
        {
            Quaternion rot = Quaternion.Euler(0, characterPosition.charRotation, 0);
            storyNPCController.ForceMoveNPC(idController, characterPosition.charPosition, rot, () =>
            {
                CompleteDelayed(onComplete);
            });
        }

        protected override void MoveTo(Action onComplete)
        {
            storyNPCController = ManagerSingleton<NPCManager>.instance.GetStoryNPCByID(GetCharacter());
            if (storyNPCController != null)
            {
                int graphId = graph.GetInstanceID();
                goReference = storyNPCController.CharBase;
                // Unlike Apply, the NPC is not shown or warped here; it is force-moved from
                // wherever it stands.
                if (HasToMove(goReference) || HasToRotate(goReference))
                {
                    // Move NPC to Position
                    goReference.CancelEmotion();
                    characterPosition.CheckAgent(storyNPCController.CharBase);
                    storyNPCController.ForceMoveNPC(graphId, characterPosition.charPosition, Quaternion.Euler(0, characterPosition.charRotation, 0), () =>
                    {
                        CompleteDelayed(onComplete);
                    });
                }
                else
                {
                    CompleteDelayed(onComplete);
                }
            }
            else
            {
                CompleteDelayed(onComplete);
            }
        }

        protected override void FinishAnimCharacter()
        {
        }

        public override YoutuberID GetCharacter()
        {
            // A connected input overrides the serialized character field and is written back into
            // it, so later reads of the field see the connected value.
            character = GetInputValue("character", character);
            return character;
        }
    }
}
