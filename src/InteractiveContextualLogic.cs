/*
 * Forwards the contextual interaction's enter, execute and exit to a VisualLogic as Enter,
 * Interact and Exit. Init binds the logic to this object and adds a VisualLogicListener for it.
 * When disableMobileAndInventoryInput is set, the mobile and inventory inputs are disabled on
 * enter and re-enabled on exit.
 */
using UnityEngine;

public class InteractiveContextualLogic : InteractiveContextual
{
	public VisualLogic logic;

	[SerializeField]
	private bool disableMobileAndInventoryInput;

	protected override void ExecuteAction()
	{
		if (logic != null)
		{
			logic.Interaction(InteractionType.Interact);
		}
	}

	public override void Init()
	{
		base.Init();
		if (logic != null)
		{
			logic.SetGameObject(base.gameObject);
			// The check keeps repeated Init calls from adding a second listener.
			if (GetComponent<VisualLogicListener>() == null)
			{
				base.gameObject.AddComponent<VisualLogicListener>().SetLogic(logic);
			}
		}
	}

	protected override void ExecuteEnter()
	{
		if (logic != null)
		{
			logic.Interaction(InteractionType.Enter);
		}
		if (disableMobileAndInventoryInput)
		{
			DisableOtherActions();
		}
	}

	protected override void ExecuteExit()
	{
		if (logic != null)
		{
			logic.Interaction(InteractionType.Exit);
		}
		if (disableMobileAndInventoryInput)
		{
			EnableOtherActions();
		}
	}

	private void EnableOtherActions()
	{
		InputManager.inputs.Walking.ShowMobile.Enable();
		InputManager.inputs.Walking.ShowInventory.Enable();
	}

	private void DisableOtherActions()
	{
		InputManager.inputs.Walking.ShowMobile.Disable();
		InputManager.inputs.Walking.ShowInventory.Disable();
	}
}
