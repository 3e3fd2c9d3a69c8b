/*
 * Graph action that asynchronously loads an item prefab and instantiates it. The instance goes
 * under a GameObject bound to the owning VisualLogic, or at the scene root, with a local position
 * and Euler rotation.
 */
using UnityEngine;
using XNode;

[CreateNodeMenu("Actions/Items/Instantiate")]
[NodeWidth(350)]
public class InstantiateItemAction : ActionNode
{
	public ItemID itemid;

	public string parentGOBindKey;

	public Vector3 _position;

	public Vector3 _rotation;

	public override void ExecuteAction()
	{
		// Inputs are read now and captured by the load callback, so later input changes do not
		// affect the instance.
		ItemID id = GetInputValue("itemid", itemid);
		Vector3 pos = GetInputValue("_position", _position);
		Vector3 rot = GetInputValue("_rotation", _rotation);
		if (id != null)
		{
			GameObject parentGO = null;
			if (graph is VisualLogic visualLogic)
			{
				// The parent is resolved only in a VisualLogic graph, before loading. Otherwise
				// the item is instantiated without a parent.
				parentGO = visualLogic.GetBindedGameobject(parentGOBindKey);
			}
			DB.Inventory.LoadItemPrefab(id, delegate(Item item)
			{
				// With no parent, the instance is at the root, so localPosition and
				// localEulerAngles act as world values.
				Item instance = (!(parentGO != null)) ? UnityEngine.Object.Instantiate(item) : UnityEngine.Object.Instantiate(item, parentGO.transform);
				if (instance != null)
				{
					instance.gameObject.transform.localPosition = pos;
					instance.gameObject.transform.localEulerAngles = rot;
					// Adds ApplyParentLayer to every instance, whether or not it has a parent.
					instance.gameObject.AddComponent<ApplyParentLayer>();
				}
			});
		}
	}
}
