/*
 * Dialogue action that stores a string in the global string-variable table under the name of the
 * chosen enum member, using a connected "value" input in place of the field.
 */
using XNode;

namespace MelroTia.Dialogues
{
    [CreateNodeMenu("Dialogues/Variables/Set Global Game Variable String")]
    [NodeWidth(400)]
    public class DialogueActionSetGlobalVariableString : DialogueAction
    {
        public string value;
        public GlobalVars globalVar;

        public override bool IsAvailable()
        {
            return true;
        }

        public override void Execute()
        {
            var newValue = GetInputValue("value", value);
            DataManager.get.db.VariableString.SetVariable(globalVar.ToString(), newValue);
        }
    }
}
