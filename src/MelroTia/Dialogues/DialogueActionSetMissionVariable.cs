/*
 * Dialogue action that sets a named local variable on a mission that is currently open. The
 * serialized mission asset is used only for its name, which finds the live open mission. Nothing
 * changes if no mission is set or if that mission is not open.
 */
using UnityEngine;
using XNode;

namespace MelroTia.Dialogues
{
    [CreateNodeMenu("Dialogues/Variables/Set Mission Variable")]
    [NodeWidth(400)]
    public class DialogueActionSetMissionVariable : DialogueAction
    {
        [SerializeField] private MissionLogic _mission;
        [SerializeField] private string _requestedVariableName;
        [SerializeField] private float _value;

        public override bool IsAvailable()
        {
            return true;
        }

        public override void Execute()
        {
            if (_mission == null)
                return;

            MissionLogic missionLogic =
                MissionManager.get.GetOpenMissionByName(_mission.name);
            if (missionLogic != null)
            {
                // The value comes from the "_value" input, falling back to the serialized float.
                missionLogic.SetLocalVariable(_requestedVariableName, GetInputValue<float>("_value", _value));
            }
        }
    }
}
