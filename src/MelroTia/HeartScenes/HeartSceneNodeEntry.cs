/*
 * Starts a heart scene graph: ShowScene prepares the world and hands control to the first Step
 * linked from next. Before that step runs, it instantiates the prefab at the origin if one is set,
 * hides all story NPCs when HideStoryNPCs is set, deactivates the spawner's Dron and hides the
 * player's character. If next leads to no Step, the graph is finished and _onComplete is called
 * straight away.
 */
using System;
using UnityEngine;
using XNode;

namespace MelroTia.HeartScenes
{
    [Node.CreateNodeMenu("Heart Scene/Entry")]
    [Node.NodeWidth(300)]
    [Node.NodeTint("#ff0000")]
    public class HeartSceneNodeEntry : HeartSceneNodeFlow
    {
        [Output(ShowBackingValue.Never, ConnectionType.Override)]
        public HeartSceneNodeStep next;

        [SerializeField]
        private GameObject InstantiablePrefab;

        public void ShowScene(HeartSceneDefinition _sceneController, Action _onComplete)
        {            
            if ((graph as HeartSceneGraph).DEBUG) {Debug.Log("<color=yellow>" + graph.name + " Entry (" + name + ")</color>"); }

            NodePort outport = GetOutputPort("next");
            if (outport != null && outport.Connection != null && outport.Connection.node != null)
            {
                HeartSceneNodeStep currstep = outport.Connection.node as HeartSceneNodeStep;
                if (currstep != null)
                {
                    // These setup actions happen only when a Step is connected, so an unlinked
                    // entry leaves the world untouched.
                    if (InstantiablePrefab != null)
                    {
                        Instantiate(InstantiablePrefab, Vector3.zero, Quaternion.identity);
                    }

                    if (HideStoryNPCs)
                    {
                        ManagerSingleton<NPCManager>.instance.HideAll();
                    }

                    if (ManagerSingleton<SpawnerManager>.instance.Dron != null)
                    {
                        ManagerSingleton<SpawnerManager>.instance.Dron.SetActive(false);
                    }
                    ManagerSingleton<PlayerManager>.instance.CharacterBase.VanishOrShow(true);
                    currstep.Show(_sceneController, _onComplete);
                    return;
                }
            }

            (graph as HeartSceneGraph).FinishScene();
            _onComplete?.Invoke();
        }

        /// <summary>
        /// Defaults to true: every story NPC is hidden before the first step unless this is
        /// cleared.
        /// </summary>
        public bool HideStoryNPCs = true;
    }
}
