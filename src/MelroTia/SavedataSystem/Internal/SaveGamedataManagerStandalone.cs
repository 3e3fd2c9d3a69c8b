using UnityEngine;

namespace MelroTia.SavedataSystem.Internal
{
	public class SaveGamedataManagerStandalone : SaveGamedataManagerBase
	{
		public override string DataPath
		{
			get { return Application.persistentDataPath; }
		}
	}
}
