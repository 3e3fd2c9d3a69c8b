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
			GameObject gameObject = null;
			if (!string.IsNullOrEmpty(parentGO))
			{
				gameObject = GameObject.Find(parentGO);
			}
			if (gameObject != null)
			{
				GameObject obj = UnityEngine.Object.Instantiate(_prefab, gameObject.transform);
				obj.transform.localPosition = _position;
				obj.transform.localRotation = _rotation;
			}
			else
			{
				UnityEngine.Object.Instantiate(_prefab, _position, _rotation);
			}
		}
	}
}
