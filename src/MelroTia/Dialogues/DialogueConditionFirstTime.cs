/*
 * Condition that returns true the first time it runs for its stored ID and false afterwards. It
 * does this by setting a global variable to 1 on first use.
 */
using UnityEngine;
using XNode;

namespace MelroTia.Dialogues
{
    [NodeWidth(300)]
    [CreateNodeMenu("Dialogues/Conditions/Dialogue/Is first time")]
    public class DialogueConditionFirstTime : DialogueConditionSimple
    {
        [SerializeField] private string _firstTimeID;

        protected override void Init()
        {
            base.Init();
            // The ID is built once from the graph name and the instance ID, then kept in the
            // serialized field.
            if (_firstTimeID == null)
                _firstTimeID = "FirstTime_" + graph.name + "_" + GetInstanceID();
        }

        public override NodePort Check()
        {
            string id = _firstTimeID;
            DB.Variable variable = DataManager.get.db.Variable.GetByID(id);

            // A missing variable or a value of 0 counts as not yet seen, so resetting the variable
            // to 0 makes the node pass again.
            if (variable == null || variable.value == 0)
            {
                if (variable == null)
                    DataManager.get.db.Variable.SetVariable(id, 1);
                else
                    DataManager.get.db.Variable.SetVariable(id, 1);

                return GetOutputPort(nameof(_true));
            }
            return GetOutputPort(nameof(_false));

        }
    }

}
