/*
 * Places a randomly chosen Dron, spawned by the SpawnerManager from droneID, into a heart scene,
 * and later walks it to a node's position. Apply spawns it at the linked position and registers
 * its CharacterBase in sceneController.usedCharsReferences under droneID's string. MoveTo looks
 * the Dron up by that same key, so it relies on an Apply with the same droneID having run earlier
 * in the scene.
 */
using XNode;
using System;
using UnityEngine;
using Object = UnityEngine.Object;
using UnityEngine.AI;

namespace MelroTia.HeartScenes
{
    [Node.CreateNodeMenu("Heart Scene/Character Random Dron")]
    [Node.NodeWidth(350)]
    [Node.NodeTint("#cc8800")]
    public class HeartSceneNodeCharacterRandomDron : HeartSceneNodeCharacter
    {
        public ItemID droneID;

        private Dron dron;

        /// <summary>
        /// Without a linked position nothing is spawned or registered, but the step is still
        /// completed.
        /// </summary>
        protected override void Apply(Action onComplete)
        {
			if (characterPosition == null)
			{
				CompleteDelayed(onComplete);
				return;
			}

            dron = ManagerSingleton<SpawnerManager>.instance.SpawnRandomDrone(characterPosition.charPosition, Quaternion.Euler(0, characterPosition.charRotation, 0), droneID);
            goReference = dron.CharacterBase;
            dron.GetComponent<NavMeshAgent>().stoppingDistance = 0.2f;
            dron.gameObject.SetActive(true);
            dron.IsAIControlled = true;
            sceneController.usedCharsReferences.Add(droneID.ToString(), goReference);
            CompleteDelayed(onComplete);
        }

        protected override void MoveTo(Action onComplete)
        {
            goReference = sceneController.usedCharsReferences[droneID.ToString()];
            // When the Dron already stands at the target position and rotation, completion is
            // reported without moving it.
            if (HasToMove(goReference) || HasToRotate(goReference))
            {
                dron = goReference.GetComponent<Dron>();
                goReference.CancelEmotion();

                dron.SetTarget(characterPosition.charPosition, Quaternion.Euler(0, characterPosition.charRotation, 0), () =>
                {
                    CompleteDelayed(onComplete);
                });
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
            return YoutuberID.Drone;
        }

        public override string GetCharacterKey()
        {
            return droneID.ToString();
        }
    }
}
