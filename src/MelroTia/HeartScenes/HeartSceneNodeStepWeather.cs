/*
 * A step that writes its weather value into the save game's weather field and continues
 * immediately.
 */
using UnityEngine;
using XNode;
using System;
using MelroTia.UI;

namespace MelroTia.HeartScenes
{
	[Node.CreateNodeMenu("Heart Scene/Step Weather")]
    [Node.NodeWidth(300)]
    [Node.NodeTint("#0066ff")]    
	public class HeartSceneNodeStepWeather : HeartSceneNodeStep
    {
		public Weather weather;

        protected override void ShowCustomStep(Action _onComplete)
        {
            (graph as HeartSceneGraph).ShowLog("ChangeWeather");

			// When DataManager has no instance, the weather is left unchanged, but the step still
			// continues.
			if (ManagerSingleton<DataManager>.instance != null)
				ManagerSingleton<DataManager>.instance.saveGame.weather = weather;

            _onComplete();
		}
	}
}
