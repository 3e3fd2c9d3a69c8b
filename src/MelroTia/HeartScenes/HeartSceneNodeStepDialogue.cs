/*
 * A step whose custom part opens a dialogue graph through the current heart-scene game state and
 * continues when that dialogue finishes.
 */
using UnityEngine;
using XNode;
using System;
using MelroTia.UI;
using MelroTia.Dialogues;

namespace MelroTia.HeartScenes
{
    [Node.CreateNodeMenu("Heart Scene/Step Dialogue")]
    [Node.NodeWidth(300)]
    [Node.NodeTint("#0066ff")]
    public class HeartSceneNodeStepDialogue : HeartSceneNodeStep
    {
        public DialogueGraph dialogue;

        /// <summary>
        /// When set, the random NPC stored under this key is passed to OpenDialogue as the speaking
        /// character; an unknown key passes null.
        /// </summary>
        public string forceRandomNPCTalk = string.Empty;

        protected override void ShowCustomStep(Action _onComplete)
        {
            (graph as HeartSceneGraph).ShowLog("ShowDialogue");
            // Without a dialogue, or outside the heart-scene state, the step continues at once.
            if (dialogue != null)
            {
                GameStateHeartScene gameStateHeartScene = ManagerSingleton<GameStateManager>.instance.currentState as GameStateHeartScene;
                if (gameStateHeartScene != null)
                {
                    CharacterBase charTalk = null;
                    if (!string.IsNullOrEmpty(forceRandomNPCTalk))
                    {
                        var npc = ManagerSingleton<NPCManager>.instance.randomNPC.GetRandomNPC(forceRandomNPCTalk);
                        charTalk = npc != null ? npc.charBase : null;
                    }
                    gameStateHeartScene.OpenDialogue(dialogue, _onComplete, charTalk);
                }
                else
                {
                    _onComplete?.Invoke();
                }
            }
            else
            {
                _onComplete?.Invoke();
            }
        }
    }
}
