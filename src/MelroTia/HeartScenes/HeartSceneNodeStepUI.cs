/*
 * A step that opens a UI screen through the heart-scene game state and continues when that screen
 * reports back. With no screen set, or outside that state, it continues at once.
 */
using UnityEngine;
using XNode;
using System;
using MelroTia.UI;

namespace MelroTia.HeartScenes
{
	[Node.CreateNodeMenu("Heart Scene/Step UI")]
    [Node.NodeWidth(300)]
    [Node.NodeTint("#0066ff")]
	public class HeartSceneNodeStepUI : HeartSceneNodeStep
    {
		public UIScreen uiScreen;

        protected override void ShowCustomStep(Action _onComplete)
        {
            if (uiScreen != null)
            {
                GameStateHeartScene gameStateHeartScene = ManagerSingleton<GameStateManager>.instance.currentState as GameStateHeartScene;
                if (gameStateHeartScene != null)
                {                    
                    // _onComplete is handed on, so the step waits until the state invokes it.
                    gameStateHeartScene.OpenUI(uiScreen, _onComplete);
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
