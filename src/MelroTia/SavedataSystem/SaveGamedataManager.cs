/*
 * Initialization runs PlayerPrefsCustom first, then the save system, then base initialization,
 * which reaches _onFinished. Shutdown terminates the save system before the base cleanup runs.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

namespace MelroTia.SavedataSystem
{
	public class SaveGamedataManager : Internal.SaveGamedataManagerStandalone
	{
		protected override void InitializeImpl(Action _onFinished)
		{
			PlayerPrefsCustom.Initialize(() => ((ISaveGamedataManager)this).InitializeSystem(() => base.InitializeImpl(_onFinished)));

		}
		public override void EndManager()
		{
			((ISaveGamedataManager)this).TerminateSystem(() => base.EndManager());
		}
	}
}
