/*
 * Turns the selected globalVar into a float for the dialogue graph's output port. Five enum names
 * map to live DataManager state. Any other name is looked up as a database Variable of that name,
 * giving 0 when it is missing.
 */
using DB;
using UnityEngine;
using XNode;

namespace MelroTia.Dialogues
{
	[CreateNodeMenu("Dialogues/Variables/Get Global Game Variable")]
	[NodeWidth(400)]
	public class DialogueGetGlobalVariable : DialogueNode
	{
		public float value;

		public string varName;

		public GlobalVars globalVar;

		public override bool IsAvailable()
		{
			return true;
		}

		public override object GetValue(NodePort port)
		{
			if (port.IsOutput)
			{
				// Yields 0 rather than failing when no DataManager instance exists.
				if (DataManager.get == null)
				{
					return 0f;
				}
				string globalVarName = globalVar.ToString();
				if (globalVarName != null)
				{
					switch (globalVarName)
					{
					case "Money":
						return DataManager.get.saveGame.money;
					case "Views":
						return (float)DataManager.get.utubeChannel.views;
					case "Followers":
						return (float)DataManager.get.utubeChannel.followers;
					case "Ranking":
						return (float)DataManager.get.db.Channel.GetRankingPos(DataManager.get.youtuber.id);
					case "Energy":
						return DataManager.get.energy.CurrentEnergy;
					}
				}
				Variable variable = DataManager.get.db.Variable.GetByID(globalVar.ToString());
				if (variable != null)
				{
					return (float)variable.value;
				}
				return 0f;
			}
			// Input ports yield null.
			return null;
		}
	}
}
