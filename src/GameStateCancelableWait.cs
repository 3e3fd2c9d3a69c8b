/*
 * Keeps the player in a paused, HUD-less wait for a set number of real-time seconds, then switches
 * to the configured exit state, with a cancel shortcut that returns to GameStateIdle instead. On
 * entry it hides the HUD, enables the UI action map, sets the TimeManager scale to X0, shows the
 * shortcut popup and, if switchOffLights is set, broadcasts the lights-off event. Each update
 * compares the real-time clock with the entry time. On exit it restores scale X1, hides the
 * shortcut, and resets the house lights unless the wait finished and resetLightsIfCompleted is
 * false.
 */
using UnityEngine;
using UnityEngine.InputSystem;
using MelroTia.UI;

[CreateAssetMenu(menuName = "Game States/Cancelable Wait")]
public class GameStateCancelableWait : GameStateBase
{
	[GameStateName]
	[SerializeField]
	private string exitGameState;

	[SerializeField]
	private int waitSecondsRealtime;

	[SerializeField]
	private bool switchOffLights;

	[SerializeField]
	private GlobalVars ligthsGlobalVar;

	[SerializeField]
	private bool resetLightsIfCompleted = true;

	[SerializeField]
	private GameEvent resetHouseLights;

	[SerializeField]
	private GameEvent setLightsOff;

	/// <summary>
	/// Real-time clock reading taken on entry, so the wait is unaffected by Unity's time scale.
	/// </summary>
	private float startTime;

	/// <summary>
	/// Set once the wait ends, so later updates do not request the exit state again before the
	/// state change takes effect.
	/// </summary>
	private bool complete;

	private UIShortcutsPopup _shortcuts;

	private float lightsValueBeforeSleeping;

	public override void OnEnterImpl()
	{
		ManagerSingleton<UIManager>.instance.HideHUD();
		ManagerSingleton<InputManager>.instance.EnableActionMap(InputManager.inputs.UI);
		ManagerSingleton<TimeManager>.instance.TimeScale = ETimeScale.X0;
		_shortcuts = ManagerSingleton<UIManager>.instance.popups.ShowPopup(PopupType.UIShortcutButtons) as UIShortcutsPopup;
		_shortcuts.ClearAll();
		_shortcuts.ShowShortcut(InputManager.inputs.UI.Cancel, "_ui_shortcuts_cancel", OnCancel);
		// The keyboard layout is only switched into its alternate mode when no controller is
		// active.
		if (ManagerSingleton<InputManager>.instance != null && !ManagerSingleton<InputManager>.instance.ControllerActive && _shortcuts is UIShortcutsPopup_keyboard uIShortcutsPopup_keyboard)
		{
			uIShortcutsPopup_keyboard.InitMode(1);
		}
		startTime = Time.realtimeSinceStartup;
		complete = false;
		lightsValueBeforeSleeping = ManagerSingleton<DataManager>.instance.db.Variable.GetVariable(ligthsGlobalVar.ToString());
		if (switchOffLights)
		{
			setLightsOff.Broadcast();
		}
	}

	private void OnCancel()
	{
		resetHouseLights.Broadcast();
		ManagerSingleton<GameStateManager>.instance.ChangeGameState("GameStateIdle");
	}

	public override void OnExitImpl()
	{
		// The lights reset on every exit except one that followed a finished wait with
		// resetLightsIfCompleted false; a cancelled wait always resets them.
		if (!complete || resetLightsIfCompleted)
		{
			resetHouseLights.Broadcast();
		}
		ManagerSingleton<TimeManager>.instance.TimeScale = ETimeScale.X1;
		if (_shortcuts != null)
		{
			_shortcuts.HideShortcut(InputManager.inputs.UI.Cancel);
			ManagerSingleton<UIManager>.instance.popups.HidePopup(PopupType.UIShortcutButtons);
		}
	}

	public override void OnUpdateImpl()
	{
		// With waitSecondsRealtime 5 and entry at 100.0 s, this fires on the first update at or
		// after 105.0 s.
		if (Time.realtimeSinceStartup - startTime >= waitSecondsRealtime && !complete)
		{
			complete = true;
			ManagerSingleton<GameStateManager>.instance.ChangeGameState(exitGameState);
		}
	}
}
