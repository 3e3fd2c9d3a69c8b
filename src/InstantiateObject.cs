/*
 * Graph action that instantiates a prefab, either under a GameObject found by name or at the scene
 * root.
 */
using UnityEngine;
using XNode;

[CreateNodeMenu("Actions/Gameplay/Instantiate prefab")]
[NodeWidth(350)]
public class InstantiateObject : ActionNode
{
	[SerializeField]
	private GameObject _prefab;

	[SerializeField]
	private string parentGO;

	[SerializeField]
	private Vector3 _position;

	[SerializeField]
	private Quaternion _rotation;

	public override void ExecuteAction()
	{
		if (_prefab != null)
		{
			GameObject parent = null;
			if (!string.IsNullOrEmpty(parentGO))
			{
				// GameObject.Find searches by name and only returns active objects. If nothing is
				// found, the prefab is placed at the root.
				parent = GameObject.Find(parentGO);
			}
			if (parent != null)
			{
				// Under a parent the position and rotation are local. In the fallback below the
				// same values are world position and rotation.
				GameObject instance = UnityEngine.Object.Instantiate(_prefab, parent.transform);
				instance.transform.localPosition = _position;
				instance.transform.localRotation = _rotation;
			}
			else
			{
				UnityEngine.Object.Instantiate(_prefab, _position, _rotation);
			}
		}
	}
}
