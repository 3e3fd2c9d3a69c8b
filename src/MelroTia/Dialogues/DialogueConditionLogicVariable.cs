/*
 * A yes/no condition that tests a global variable's condition flag against a value from the input
 * port, or against the variable's current value when nothing is connected.
 */
using XNode;
using UnityEngine;
using UnityEngine.Assertions;

namespace MelroTia.Dialogues
{
    [NodeWidth(300)]
    [CreateNodeMenu("Dialogues/Conditions/Variables/Logic Variable")]
    public class DialogueConditionLogicVariable : DialogueConditionSimple
    {
        [SerializeField] GlobalVarCondition globalVarCondition;
        public int varValue;
        public override NodePort Check()
        {

            // This local varValue shadows the field. The field only names the input port and is
            // not used as the fallback.
            var varValue = GetInputValue<int>("varValue", globalVarCondition.GetValue());
            if (!globalVarCondition.CheckConditionFlag(varValue))
                return this.GetOutputPort("_false");
            
            return this.GetOutputPort("_true");
        }
    }

}
