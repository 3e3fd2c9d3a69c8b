/*
 * Dialogue action that pays for a network level upgrade and performs it. It logs the next level on
 * success and the current level on failure.
 */
using UnityEngine;
using XNode;

namespace MelroTia.Dialogues
{
    [CreateNodeMenu("Dialogues/Actions/Network/Upgrade level")]
    public class DialogueActionUpgradeNetworkLevel : DialogueAction
    {
        public override void Execute()
        {
           
                float required = DataManager.get.network.RequiredNetworkRoomMoney();
                // SpendMoney runs first, and the && means the upgrade is attempted only if that
                // payment reports success.
                if (DataManager.get.money.SpendMoney(required) && DataManager.get.network.UpgradeNetworkLevel())
                {
                    Debug.Log("Network will be upgraded to level " + (DataManager.get.network.NetworkRoomLevel+1).ToString());
                }
                else
                {
                    Debug.LogWarning("Network cannot be upgraded. Current level = " + DataManager.get.network.NetworkRoomLevel.ToString());
                }
        }

        public override bool IsAvailable()
        {
            return true;
        }
    }
}   
