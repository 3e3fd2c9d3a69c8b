/*
 * Dialogue node that spawns an item prefab into the scene. It parents the prefab to a game object
 * bound in the graph under a key, when the graph is a visual logic graph and the binding exists.
 */
using UnityEngine;
using XNode;

namespace MelroTia.Dialogues
{
	[NodeWidth(300)]
	[CreateNodeMenu("Dialogues/Actions/Items/Instantiate Item")]
	public class DialogueActionInstantiateItem : DialogueAction
	{
		public ItemID itemid;

		public string parentGOBindKey;

		[SerializeField]
		private Vector3 _position;

		[SerializeField]
		private Quaternion _rotation;

		public override void Execute()
		{
			ItemID id = GetInputValue("itemid", itemid);
			if (!(id != null))
			{
				return;
			}
			GameObject go = null;
			VisualLogic graphValue = graph as VisualLogic;
			if (graphValue != null)
			{
				go = graphValue.GetBindedGameobject(parentGOBindKey);
			}
			// Loading is asynchronous, so the parent is resolved now and captured for the
			// callback.
			DB.Inventory.LoadItemPrefab(id, delegate(Item item)
			{
				Item instance = null;
				if (go != null)
				{
					instance = Object.Instantiate(item, go.transform);
				}
				else
				{
					instance = Object.Instantiate(item);
				}
				if (instance != null)
				{
					// Position and rotation are local to the parent; without a parent they act as
					// world values.
					instance.gameObject.transform.localPosition = _position;
					instance.gameObject.transform.localRotation = _rotation;
				}
			});
		}

		public override bool IsAvailable()
		{
			return true;
		}
	}
}
