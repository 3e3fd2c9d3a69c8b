/*
 * Condition that compares two brand IDs, each taken from its input port or field, and follows the
 * true port only when both are the same brand.
 */
using UnityEngine;
using XNode;

namespace MelroTia.Dialogues
{
    [CreateNodeMenu("Dialogues/Conditions/Brands/Brand")]
    [NodeWidth(300)]
    public class DialogueConditionBrand : DialogueConditionSimple
    {
        public BrandID brand1;
        public BrandID brand2;
        
        public override NodePort Check()
        {
            BrandID firstBrand = GetInputValue("brand1", brand1);
            BrandID secondBrand = GetInputValue("brand2", brand2);

            if (firstBrand !=  secondBrand)
            { 
                return GetOutputPort(nameof(_false));
            }

            return GetOutputPort(nameof(_true));
        }

    }
}
