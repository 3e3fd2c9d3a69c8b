/*
 * Executing the interaction increments the player's house through the data manager.
 */
using UnityEngine;

public class InteractiveContextualBuyHouse : InteractiveContextual
{
	protected override void ExecuteAction()
	{
		ManagerSingleton<DataManager>.get.house.IncrementHouse();
	}
}
