/*
 * Condition that passes when any part currently equipped on the player's customizer has the chosen
 * item ID. It follows the false port when the ID is unset, the manager or customizer is missing,
 * or no part matches.
 */
using UnityEngine;
using XNode;

namespace MelroTia.Dialogues
{
    [NodeWidth(300)]
    [CreateNodeMenu("Dialogues/Conditions/Items/Cloth")]
    public class DialogueConditionCloth : DialogueConditionSimple
    {
        public ItemID ClothId;
        public override NodePort Check()
        {
            if(ClothId != null && PlayerManager.get != null && PlayerManager.get.PlayerCustomizer != null)
            {
                foreach (var item in PlayerManager.get.PlayerCustomizer.EquippedParts)
                {
                    if (item.Value != null && (ClothId == item.Value.ID))
                    {
                        return GetOutputPort(nameof(_true));
                    }
                }
            }
          
            return GetOutputPort(nameof(_false));
        }



    }
}
