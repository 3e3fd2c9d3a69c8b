/*
 * On execute, registers the menu data with the scriptable object pool and attaches this object's
 * ItemActions to the pooled data. It then switches to the contextual menu UI state.
 */
using UnityEngine;

[RequireComponent(typeof(ItemActions))]
public class InteractiveContextualMenu : InteractiveContextual
{
	[Header("Actions")]
	private ItemActions actions;

	[Header("Data")]
	public UIContextualMenuData data;

	protected override void ExecuteAction()
	{
		if (data != null)
		{
			data = ScriptableObjectsPool.AddScriptableObjectToPool(data) as UIContextualMenuData;
		}
		actions = GetComponent<ItemActions>();
		if (data != null)
		{
			data.GameActionMenuItem = actions;
		}
		ManagerSingleton<GameStateManager>.get.ChangeGameState("GameStateUIContextualMenu");
	}
}
