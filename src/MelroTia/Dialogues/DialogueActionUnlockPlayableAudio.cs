/*
 * Dialogue action that unlocks a playable audio entry by its name ID. It returns early when the ID
 * is empty or the data manager is missing, and skips the call if the audio table is absent.
 */
using XNode;

namespace MelroTia.Dialogues {
    
    [CreateNodeMenu("Dialogues/Actions/Player/Unlock Playable Audio")]
    public class DialogueActionUnlockPlayableAudio : DialogueAction
    {
        public string nameID = string.Empty;

        public override void Execute() {
 
            if (string.IsNullOrEmpty(nameID) || DataManager.get == null)
                return;

            if (DataManager.get.db.AudioPlayables != null)
            {
                DataManager.get.db.AudioPlayables.Unlock(nameID);
            }

        }

        public override bool IsAvailable() {
            return true;
        }
    }
}
