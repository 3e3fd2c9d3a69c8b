/*
 * Puts a random NPC into a heart scene, either by fetching one stored under identifierKey or by
 * preloading and spawning a new one at the linked position. Apply first waits in a coroutine until
 * the NPCManager's random NPC definitions are loaded, then takes one of the two paths. Both paths
 * end in SetUpRandomNPC, which warps the character and, after the first scene, hides it and
 * reveals it again. A freshly spawned character is kept in sceneController.randomNPC, which MoveTo
 * reads back. Every path ends by calling onComplete through CompleteDelayed, including when no
 * controller exists.
 */
using System;
using System.Collections;
using UnityEngine;
using XNode;
using Object = UnityEngine.Object;

namespace MelroTia.HeartScenes
{
    [Node.CreateNodeMenu("Heart Scene/Character Random NPC")]
    [Node.NodeWidth(350)]
    [Node.NodeTint("#cc8800")]
    public class HeartSceneNodeCharacterRandomNPC : HeartSceneNodeCharacter
    {
        public RandomNPCAge randomNPCAge;
        public RandomNPCDressing randomNPCDressing;
        public ESex eSex;
        /// <summary>
        /// When this is false and identifierKey is non-empty, the stored NPC is reused instead of
        /// spawning one. With an empty key a new NPC is spawned even when this is false.
        /// </summary>
        public bool instantiate = true;

        public string identifierKey = string.Empty;

        protected override void Apply(Action onComplete)
        {
            NorsatixController.Instance.StartCoroutine(WaitForRandomNPCLoading(() =>
            {
                bool isVanished = false;

                RandomCharacterController controller = null;

                // Get stored Character
                if (!instantiate && !string.IsNullOrEmpty(identifierKey))
                {
                    controller = ManagerSingleton<NPCManager>.instance.randomNPC.GetRandomNPC(identifierKey);
                    SetUpRandomNPC(controller, isVanished, onComplete);
                }
                else
                {
                    // Try to spawn a new random npc character or get the existing one
                    if (characterPosition == null)
                    {
                        CompleteDelayed(onComplete);
                        return;
                    }

                    // The cosmetic path from the preload callback feeds SpawnOneRandomCharacter.
                    // The result overwrites sceneController.randomNPC, so MoveTo can reach only
                    // the last spawned random NPC through that field.
                    ManagerSingleton<NPCManager>.instance.randomNPC.PreLoadOneRandomCharacter(randomNPCAge, randomNPCDressing, eSex, null, (cosmPath) =>
                    {
                        // Spawn just one character or get the existing one
                        sceneController.randomNPC = ManagerSingleton<NPCManager>.instance.randomNPC.SpawnOneRandomCharacter(characterPosition.charPosition,
                        Quaternion.Euler(0, characterPosition.charRotation, 0), cosmPath, true);
                        sceneController.randomNPC.SoftInit(eSex);
                        controller = sceneController.randomNPC;
                        SetUpRandomNPC(controller, isVanished, onComplete);
                    });
                }
            }));
        }

        /// <summary>
        /// When currentScene is above 0, the character is hidden while it is warped, then shown
        /// again, and the step completes once the show callback fires. On the first scene
        /// (currentScene 0) it is warped in view and completes at once.
        /// </summary>
        private void SetUpRandomNPC(RandomCharacterController controller, bool isVanished, Action onComplete)
        {
            // Check if random npc currently exists
            if (controller != null)
            {
                goReference = controller.charBase;

                // Random NPC Setup
                if (sceneController.currentScene > 0)
                {
                    controller.charBase.VanishOrShow(true);
                    isVanished = true;
                }

                // Character Setup
                if (characterPosition != null)
                {
                    characterPosition.CheckAgent(controller.charBase);
                    controller.thirdPerson.Warp(characterPosition.charPosition, Quaternion.Euler(0, characterPosition.charRotation, 0));
                }

                // Create Character
                if (isVanished)
                {
                    controller.charBase.VanishOrShow(false, false, () =>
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

        protected override void MoveTo(Action onComplete)
        {
            RandomCharacterController controller = null;

            // Get stored Character
            if (!instantiate && !string.IsNullOrEmpty(identifierKey))
            {
                controller = ManagerSingleton<NPCManager>.instance.randomNPC.GetRandomNPC(identifierKey);
            }
            else
            {
                // Get instanced Character
                controller = sceneController.randomNPC;
            }

            if (controller != null)
            {
                goReference = controller.charBase;
                if (HasToMove(goReference) || HasToRotate(goReference))
                {
                    goReference.CancelEmotion();
                    // Walking is turned on and the position's agent rule is applied before
                    // SetTarget. Completion waits for SetTarget's arrival callback.
                    controller.charBase.EnableWalking(false);
                    characterPosition.CheckAgent(controller.charBase);
                    controller.agent.SetTarget(characterPosition.charPosition, Quaternion.Euler(0, characterPosition.charRotation, 0), () =>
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
            return YoutuberID.None;
        }

        /// <summary>
        /// Checks at each end of frame until HasNPCDefinitions is true, then waits one more frame
        /// before invoking the callback. If the definitions never load, the callback never runs and
        /// the step never completes.
        /// </summary>
        private IEnumerator WaitForRandomNPCLoading(Action onComplete)
        {
            while (!ManagerSingleton<NPCManager>.instance.randomNPC.HasNPCDefinitions)
            {
                yield return Yielder.EndOfFrame;
            }
            yield return null;
            onComplete?.Invoke();
        }
    }
}
