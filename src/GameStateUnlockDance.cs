/*
 * Unlocks a dance and plays a short reward sequence. The dance is unlocked in the database at
 * once. If both the dance and the giving NPC exist, the NPC dances, then a dance icon appears and
 * the player celebrates. 2.5 seconds later the icon hides and the player performs the dance, and
 * then the state changes to GameStateIdle. Only that final callback leaves the state.
 */
using UnityEngine;
using UnityEngine.InputSystem;
using MelroTia.Manager;
using MelroTia.Dialogues;
using MelroTia.UI;

[CreateAssetMenu(menuName = "Game States/"+"Unlock Dance")]
public class GameStateUnlockDance : GameStateBase {

	public DanceID danceID;
	public YoutuberID youtuberGiver;
	public DialogueEmotion celebration;

	public override void OnUpdateImpl () {

	}

	public override void OnEnterImpl () {
		ManagerSingleton<InputManager>.get.EnableActionMap(InputManager.inputs.UI);
		ManagerSingleton<PlayerManager>.get.DisableWalking();
		ManagerSingleton<UIManager>.get.ShowWorldTooltips();
		ManagerSingleton<DataManager>.get.db.DancesUnlocked.UnlockDance(danceID);

		var dance = ManagerSingleton<DataManager>.get.db.Dances.GetByID(danceID);
		if (dance != null)
		{
			StoryNPCController npc = ManagerSingleton<NPCManager>.get.GetStoryNPCByID(youtuberGiver);
			if (npc != null)
            {
				// Each step waits for the previous step's callback. The delay runs on
				// NorsatixController because this ScriptableObject cannot start coroutines itself.
				npc.CharBase.PlayDance(dance, 4f, ()=> 
				{
					// Mostrar el icono encima del NPC.

					UIWorldTooltipsIcon tooltipsIcon = ManagerSingleton<UIManager>.get.WorldTooltips.GetWorldIcon(npc.GetInstanceID(), npc.transform.position);
					tooltipsIcon.SetTooltipIcon(ManagerSingleton<PlayerManager>.get.Player.gameObject, ManagerSingleton<IconsManager>.get.GetDanceIcon(danceID), true);

					// Reproducir la animación de celebración del jugador.

					ManagerSingleton<PlayerManager>.get.CharacterBase.PlayEmotion(celebration, 0f);

                    // Se mantiene el trofeo un rato y se cancelan las animaciones al final. Se cierra el estado.
                    NorsatixController.Instance.StartCoroutine(Utils.DelayedFunction(() =>
                    {
                        ManagerSingleton<PlayerManager>.get.CharacterBase.CancelEmotion(true);
                        tooltipsIcon.Hide();
                        ManagerSingleton<PlayerManager>.get.CharacterBase.PlayDance(dance, 4f, () => ManagerSingleton<GameStateManager>.get.ChangeGameState("GameStateIdle"));
                    }, 2.5f));
                });
			}
		}
	}
	public override void OnExitImpl () {
		// Hides the world tooltips shown on entry.
		ManagerSingleton<UIManager>.get.HideWorldTooltips();
	}
}
