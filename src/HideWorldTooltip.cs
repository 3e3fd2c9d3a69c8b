/*
 * Graph action that hides the world tooltip arrow whose ID comes from an input or the serialized
 * field.
 */
using UnityEngine;
using XNode;

[CreateNodeMenu("Actions/Tooltips/Hide world tooltip")]
public class HideWorldTooltip : ActionNode
{
	public int WorldTooltipId;

	public override void ExecuteAction()
	{
		int inputValue = GetInputValue("WorldTooltipId", WorldTooltipId);
		// An ID of zero is skipped, and an ID with no arrow found also leaves nothing hidden.
		if (inputValue != 0)
		{
			UIWorldTooltipsArrow worldArrow = ManagerSingleton<UIManager>.get.WorldTooltips.GetWorldArrow(inputValue, default(Vector3));
			if (worldArrow != null)
			{
				worldArrow.Hide();
			}
		}
	}
}
