/*
 * USocial screen state. After the generic entry shows the screen, it points the close action back
 * at the previous state. It uses GameStateIdle instead when that state is blank or is another
 * USocial or photo state, and if the expected screen is missing it logs and goes to idle.
 */
using MelroTia.Dialogues;
using MelroTia.UI;
using MelroTia.Manager;
using UnityEngine;
using System.Collections.Generic;

[CreateAssetMenu(menuName = "Game States/" + "UI USocial")]
public class GameStateUIUSocial : GameStateUIGeneric
{
	#region impl game state
	public override void OnEnterImpl()
	{
		base.OnEnterImpl();
		UIUSocial uiScreenUSocialPlatform = ManagerSingleton<UIManager>.get.currentScreen as UIUSocial;
		if (uiScreenUSocialPlatform != null)
		{
			string previousState = ManagerSingleton<GameStateManager>.get.previousState.name;
			if (!IsValidPreviousState(previousState))
			{
				previousState = "GameStateIdle";
			}
			uiScreenUSocialPlatform.SetPlayerStateOnClose(true, previousState);
		}
		else
		{
			Debug.LogError("UIScreen \"UIPhoto\" cannot be found as current screen");
			ManagerSingleton<GameStateManager>.get.ChangeGameState("GameStateIdle");
		}
	}
	#endregion

	/// <summary>
	/// For example, coming from GameStateTakePhoto fails the check, so closing leads to
	/// GameStateIdle rather than back into the photo state.
	/// </summary>
	private static readonly List<string> RESTRINGED_STATES = new List<string>() { "GameStateUIUSocial", "GameStateUIUSocialEditor", "GameStateTakePhoto" };
	private static bool IsValidPreviousState(string previousState)
	{
		if (string.IsNullOrEmpty(previousState) || string.IsNullOrWhiteSpace(previousState))
		{
			return false;
		}
		foreach (var item in RESTRINGED_STATES)
		{
			if (item.CompareTo(previousState) == 0)
			{
				return false;
			}
		}
		return true;
	}
}
