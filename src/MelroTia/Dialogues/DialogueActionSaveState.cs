/*
 * Dialogue node that records a save point by writing its state number to a variable named after
 * the graph. The walk checks every parent path from this node back through the graph, and each
 * condition node it meets must select the branch leading here. Only then is the node available;
 * otherwise the saved variable is reset to 0.
 */
using System.Collections.Generic;
using UnityEngine;
using XNode;

namespace MelroTia.Dialogues
{
	[CreateNodeMenu("Dialogues/Actions/Dialogue/Save State")]
	public class DialogueActionSaveState : DialogueAction
	{
		[SerializeField]
		private DialogueChat _next;

		public int _dialogueState;

		private List<Node> checkedNodes;

		protected override void Init()
		{
			base.Init();
			if (_dialogueState == 0)
			{
				// A zero state gets a random id from 1 to 99999998, because the int overload of
				// Range excludes its maximum.
				_dialogueState = UnityEngine.Random.Range(1, 99999999);
			}
		}

		public override void Execute()
		{
			DataManager.get.db.Variable.SetVariable(graph.name + "State", _dialogueState);
		}

		public override bool IsAvailable()
		{
			// Tracks visited nodes so that cycles in the graph end the walk.
			checkedNodes = new List<Node>();
			if (!CheckAllParents(GetInputPort("_previous")))
			{
				DataManager.get.db.Variable.SetVariable(graph.name + "State", 0);
				checkedNodes = null;
				return false;
			}
			checkedNodes = null;
			return true;
		}

		/// <summary>
		/// port is a parent's output and source is the child's input; reaching a visited node, this
		/// node or an entry node ends that path as valid.
		/// </summary>
		private bool IsConditionBranchValid(NodePort port, NodePort source)
		{
			if (port.node != null)
			{
				if (checkedNodes.Contains(port.node))
				{
					return true;
				}
				checkedNodes.Add(port.node);
				if (port.node == this)
				{
					return true;
				}
				if (port.node is DialogueEntry)
				{
					return true;
				}
				DialogueCondition dialogueCondition = port.node as DialogueCondition;
				if (dialogueCondition != null)
				{
					// Valid only if the branch the condition currently selects connects to the
					// child.
					NodePort selectedPort = dialogueCondition.Check();
					for (int i = 0; i < selectedPort.ConnectionCount; i++)
					{
						if (selectedPort.GetConnection(i).node == source.node)
						{
							return true;
						}
					}
					return false;
				}
				return CheckAllParents(port);
			}
			return CheckAllParents(port);
		}

		/// <summary>
		/// Returns false as soon as one parent connection is invalid; a node with no parents counts
		/// as valid.
		/// </summary>
		private bool CheckAllParents(NodePort port)
		{
			if (port.node != null)
			{
				NodePort previousPort = port.node.GetInputPort("_previous");
				List<NodePort> connections = previousPort.GetConnections();
				if (connections != null && connections.Count > 0)
				{
					foreach (NodePort connection in connections)
					{
						if (!IsConditionBranchValid(connection, previousPort))
						{
							return false;
						}
					}
				}
			}
			return true;
		}
	}
}
