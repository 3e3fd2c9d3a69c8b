/*
 * A select-home screen state that listens to launchEvent while active; on each broadcast it plays
 * the main theme and opens the home selection panel.
 */
using MelroTia.UI;
using MelroTia.Manager;
using UnityEngine;

[CreateAssetMenu(menuName = "Game States/"+"UI Select Home")]
public class GameStateUISelectHome : GameStateUIGeneric, IGameEventListener {
	public GameEvent launchEvent;
	#region impl gameevent listener
	public string GetObjectName()
	{
		return this.name;
	}
	public void OnBroadcast(GameEventData data)
	{
		ManagerSingleton<SoundManager>.get.PlayNamedSong("maintheme", false, true);
		UISelectHome.OpenSelectHomePanel();
	}
	#endregion

	public override void OnEnterImpl ()
	{
		if (launchEvent != null)
		{
			launchEvent.AddListener(this);
		}
		base.OnEnterImpl ();
		// Cached after the base entry shows the screen. The explicit cast throws if the current
		// screen is some other non-null type.
		UISelectHome = (MelroTia.UI.UISelectHome)ManagerSingleton<UIManager>.get.currentScreen;
	}
	public override void OnExitImpl ()
	{
		if (launchEvent != null)
		{
			launchEvent.RemoveListener(this);
		}
		base.OnExitImpl ();
	}

	#region members
	private MelroTia.UI.UISelectHome UISelectHome;
	#endregion
}
