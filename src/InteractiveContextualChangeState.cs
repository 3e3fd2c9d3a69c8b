/*
 * Switches the game to the state named by destinationState when executed; entering looks that
 * state up and then runs the base enter flow.
 */
using System;
using UnityEngine;

public class InteractiveContextualChangeState : InteractiveContextual
{
	[SerializeField]
	[GameStateName]
	private string destinationState = string.Empty;

	protected override void ExecuteAction()
	{
		ManagerSingleton<GameStateManager>.get.ChangeGameState(destinationState);
	}

	public override void OnEnter(Action completed = null)
	{
		_ = ManagerSingleton<GameStateManager>.get.GetGameState(destinationState) != null;
		base.OnEnter(completed);
	}
}
