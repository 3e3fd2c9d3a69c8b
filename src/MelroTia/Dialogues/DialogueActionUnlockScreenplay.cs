/*
 * Dialogue action that marks the given screenplay as discovered, keyed by its asset name, and does
 * nothing when no screenplay is set.
 */
using XNode;

namespace MelroTia.Dialogues
{
    [CreateNodeMenu("Dialogues/Actions/Player/Unlock Screenplay")]
    public class DialogueActionUnlockScreenplay : DialogueAction
    {
        public Screenplay screenplay;
        public YoutuberID youtuberGiver;

        public override void Execute()
        {
            if(screenplay!=null)
                DataManager.get.db.ScreenplayDiscovery.Discover(screenplay.name);
        }

        public override bool IsAvailable()
        {
            return true;
        }
    }
}
