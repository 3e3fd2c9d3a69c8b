/*
 * A three-way comparison node that routes by whether a is less than, equal to or greater than b.
 * Each value is read from its input port or its field.
 */
using XNode;
using UnityEngine;
using UnityEngine.Assertions;

namespace MelroTia.Dialogues
{
    [CreateNodeMenu("Dialogues/Conditions/Numbers/Numeric")]
    public class DialogueConditionNumeric : DialogueCondition
    {
        public float a = 0;
        public float b = 0;

        public DialogueNode A_Less_Than_B;
        public DialogueNode A_Equals_B;
        public DialogueNode A_Greater_Than_B;
        

        public override NodePort Check()
        {
            var A = GetInputValue<float>("a", a);
            var B = GetInputValue<float>("b", b);

            if (A < B)
                return this.GetOutputPort("A_Less_Than_B");

            // Floats are compared exactly, so values that differ only by rounding go to different
            // ports.
            if (A == B)
                return this.GetOutputPort("A_Equals_B");

            if (A > B)
                return this.GetOutputPort("A_Greater_Than_B");

            // Reached only when a NaN operand makes all three comparisons false.
            return null;

        }
    }

}
