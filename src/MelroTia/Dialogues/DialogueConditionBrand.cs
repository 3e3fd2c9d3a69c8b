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
            BrandID input = GetInputValue("brand1", brand1);
            BrandID input2 = GetInputValue("brand2", brand2);

            if (input !=  input2)
            { 
                return GetOutputPort(nameof(_false));
            }

            return GetOutputPort(nameof(_true));
        }

    }
}
