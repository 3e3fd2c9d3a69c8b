/*
 * A yes/no condition that compares one local variable of an open mission, cast to int, with a
 * serialized value.
 */
using System;
using UnityEngine;
using XNode;

namespace MelroTia.Dialogues
{
    [CreateNodeMenu("Dialogues/Conditions/Missions/Mission Variable")]
    public class DialogueConditionMissionVariable : DialogueConditionSimple
    {
        [SerializeField] private MissionLogic _mission;
        [SerializeField] private String _requestedVariableName;
        [SerializeField] private int _requestedValue;
        
        public override NodePort Check()
        {
          
            // With no mission assigned, the check passes.
            if (_mission == null)
            {
                return GetOutputPort("_true");
            }

            // Only open missions are considered. If the mission is not open, the check fails.
            var mission = ManagerSingleton<MissionManager>.get.GetOpenMissionByName(_mission.name);


            if (mission == null)
            {
                return GetOutputPort("_false");
            }


            // The value returned for the variable name is cast to int before the equality test.
            // For example, a requested value of 2 passes only when the variable reads 2.
            if ((int)mission.GetLocalVariable(_requestedVariableName) == _requestedValue)
            {
                return GetOutputPort("_true");
            }
            else
            {
                return GetOutputPort("_false");
            }
        }
    }
}
