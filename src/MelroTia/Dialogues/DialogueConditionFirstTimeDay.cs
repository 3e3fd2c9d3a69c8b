/*
 * Condition that returns true at most once per game day for its stored ID, by recording in a
 * global variable the day of the last pass.
 */
using UnityEngine;
using XNode;

namespace MelroTia.Dialogues
{
    [NodeWidth(300)]
    [CreateNodeMenu("Dialogues/Conditions/Dialogue/Is first time day")]
    public class DialogueConditionFirstTimeDay : DialogueConditionSimple
    {
        [SerializeField, HideInInspector]
        public string _firstTimeDayID;

        protected override void Init()
        {
            base.Init();
            if (_firstTimeDayID == null)
                _firstTimeDayID = "FirstTime_" + graph.name + "_" + GetInstanceID();
        }

        public override NodePort Check()
        {
            string id = _firstTimeDayID;
            DB.Variable variable = DataManager.get.db.Variable.GetByID(id);
            // The time value is cast to int, so 4.7 gives day 4.
            int day = (int)TimeManager.get.Time.Value;

            // A missing or different stored day passes and stores today's value, so a second check
            // on day 4 then fails.
            if (variable == null || variable.value != day)
            {
                if (variable == null)
                    DataManager.get.db.Variable.SetVariable(id, day);
                else
                    DataManager.get.db.Variable.SetVariable(id, day);

                return GetOutputPort(nameof(_true));
            }
            return GetOutputPort(nameof(_false));

        }
    }

}
