/*
 * Dialogue action that adds the chosen spot to the world map and skips None.
 */
using XNode;

namespace MelroTia.Dialogues
{
    [CreateNodeMenu("Dialogues/Actions/Player/Unlock WorldMap Spot")]
    public class DialogueActionUnlockWorldmapSpot : DialogueAction
    {
        public EMapSpot spot;

        public override void Execute()
        {
             if(spot != EMapSpot.None)
                DataManager.get.worldMap.AddMapSpot(spot, true);

        }

        public override bool IsAvailable()
        {
            return true;
        }
    }
}
