/*
 * A step that hands control to the player through the heart-scene game state, passing
 * playerReallyHasMovement, and continues when that state calls back. Outside that state it
 * continues at once.
 */
using UnityEngine;
using XNode;
using System;

namespace MelroTia.HeartScenes
{
    [Node.CreateNodeMenu("Heart Scene/Step Player Control")]
    [Node.NodeWidth(300)]
    [Node.NodeTint("#0066ff")]
    public class HeartSceneNodeStepPlayerControl : HeartSceneNodeStep
    {
        public bool playerReallyHasMovement = true;

        protected override void ShowCustomStep(Action _onComplete)
        {
            GameStateHeartScene gameStateHeartScene = ManagerSingleton<GameStateManager>.instance.currentState as GameStateHeartScene;
            if (gameStateHeartScene != null)
            {
                gameStateHeartScene.PlayerControl(_onComplete, playerReallyHasMovement);
            }
            else
            {
                _onComplete?.Invoke();
            }
        }
    }
}
