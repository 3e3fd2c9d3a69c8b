/*
 * Dialogue node that closes the running dialogue when its graph is a dialogue graph, and then adds
 * the assigned mission if one is set.
 */
using UnityEngine;
using XNode;

namespace MelroTia.Dialogues
{
	[CreateNodeMenu("Dialogues/Actions/Missions/Create")]
	public class DialogueActionCreateMission : DialogueAction
	{
		[SerializeField]
		public MissionLogic mission;

		public override void Execute()
		{
			DialogueGraph dialogueGraph = graph as DialogueGraph;
			if (dialogueGraph)
			{
				dialogueGraph.EndDialogue();
			}
			if (mission != null)
			{
				MissionManager.get.AddMission(mission);
			}
		}

		public override bool IsAvailable()
		{
			return true;
		}
	}
}
