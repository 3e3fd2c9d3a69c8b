/*
 * Dialogue action that stores a number in the global variable table under the name of the chosen
 * enum member.
 */
using XNode;

namespace MelroTia.Dialogues
{
    [CreateNodeMenu("Dialogues/Variables/Set Global Game Variable")]
    [NodeWidth(400)]
    public class DialogueActionSetGlobalVariable : DialogueAction
    {
        public float value;
        public GlobalVars globalVar;

        public override bool IsAvailable()
        {
            return true;
        }

        public override void Execute()
        {
            float newValue = GetInputValue("value", value);
            // The float is cast to int, which truncates toward zero, so 2.9 is stored as 2 and
            // -1.5 as -1.
            DataManager.get.db.Variable.SetVariable(globalVar.ToString(), (int)newValue);
        }
    }
}
