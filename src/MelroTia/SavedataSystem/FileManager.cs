using System;
using UnityEngine;

namespace MelroTia.SavedataSystem
{
	// Inherit one of the FileManager's classes (bellow) and set it in
	// the game manager's Managers, in order to change the filesystem
	// used for loading/saving.

	public class FileManager : Internal.FileManagerStandalone
	{
		/// <summary>
		/// Gets the StreamingAssets folder.
		/// DataLocal: ./<GameName>_Data/StreamingAssets
		/// </summary>
		public static string StreamingAssetsPath
		{
			get { return Application.streamingAssetsPath; }
		}

		protected override void InitializeImpl(Action _onFinished)
		{
			Debug.Log("Initialized FileManager");
			base.InitializeImpl(_onFinished);
		}
	}
}
