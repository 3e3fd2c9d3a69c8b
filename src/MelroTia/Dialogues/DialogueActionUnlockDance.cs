/*
 * Dialogue action that passes the dance and the giver to the unlock-dance game state, then
 * switches to that state.
 */
using XNode;

namespace MelroTia.Dialogues
{
    [CreateNodeMenu("Dialogues/Actions/Player/Unlock Dance")]
    public class DialogueActionUnlockDance : DialogueAction
    {
        public DanceID danceID;
        public YoutuberID youtuberGiver;

        public override void Execute()
        {
            GameStateUnlockDance gameState =
                GameStateManager.get.GetGameState<GameStateUnlockDance>("GameStateUnlockDance");

            // The fields are filled before the switch so they are already in place when the state
            // is entered.
            gameState.danceID = danceID;
            gameState.youtuberGiver = youtuberGiver;

            GameStateManager.get.ChangeGameState("GameStateUnlockDance");
        }

        public override bool IsAvailable()
        {
            return true;
        }
    }
}
