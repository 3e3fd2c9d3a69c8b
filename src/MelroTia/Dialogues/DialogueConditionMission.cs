/*
 * A yes/no condition on a mission's progress, read from the last stored MissionState for the
 * mission's name. The serialized status picks the test: completed (optionally split by success),
 * started but not complete, not started, or open with all required NPC extra characters viewed.
 * Only CompletedRequired asks MissionManager for the open mission; the other statuses use the
 * stored state alone. An unhandled status or completion value throws NotImplementedException.
 */
using System;
using UnityEngine;
using XNode;

namespace MelroTia.Dialogues
{
    [CreateNodeMenu("Dialogues/Conditions/Missions/Mission completion")]
    public class DialogueConditionMission : DialogueConditionSimple
    {
        [SerializeField] private MissionLogic _mission;
        [SerializeField] private EMissionConditionType _status;

        /// <summary>
        /// Narrows the Completed status by outcome. Indiferent accepts either outcome.
        /// </summary>
        public enum CompleteType
        {
            Indiferent,
            Successful,
            Failed
        }

        [SerializeField] private CompleteType completeType;

public override NodePort Check()
        {
          
            // With no mission assigned, the check passes.
            if (_mission == null)
            {
                return GetOutputPort("_true");
            }

            var lastMissionState =ManagerSingleton<DataManager>.get.db.MissionState.GetLastByMission_Name(_mission.name); 
            // No stored state means the mission never started, so only the NotStarted status
            // passes.
            if (lastMissionState == null)
            {
                if (_status == EMissionConditionType.NotStarted)
                {
                    return GetOutputPort("_true");
                }
                else
                {
                    return GetOutputPort("_false");
                }
            }

            // From here on a state exists, which is why NotStarted below always returns false.
            switch (_status)
            {
                case EMissionConditionType.Completed:
                    // An incomplete state fails the Completed status whatever completeType is set.
                    if (lastMissionState.complete)
                    {
                        switch (completeType)
                        {
                            case CompleteType.Indiferent: 
                                return GetOutputPort("_true");
                            case CompleteType.Successful:
                                // For example, a completed state with successful set to false
                                // passes Failed and fails Successful.
                                if (lastMissionState.successful == false)
                                {
                                    return GetOutputPort("_false");
                                }
                                else
                                {
                                    return GetOutputPort("_true");
                                }

                            case CompleteType.Failed:
                                
                                if (lastMissionState.successful == true)
                                {
                                    return GetOutputPort("_false");
                                }
                                else
                                {
                                    return GetOutputPort("_true");
                                }
                            default: throw new NotImplementedException("Condition " + completeType + " is not implemented yet");
                        }
                    }
                    else
                    {
                        return GetOutputPort("_false");
                    }
                case EMissionConditionType.Started:
                    // Started passes only while the last stored state is not complete.
                    if (lastMissionState.complete)
                    {
                        return GetOutputPort("_false");
                    }
                    else
                    {
                        return GetOutputPort("_true");
                    }
                case EMissionConditionType.CompletedRequired:

                    // This case ignores the stored state and checks the live open mission. A
                    // mission that is not open, or one that is not an NPCMissionLogic, fails.
                    MissionLogic mission = ManagerSingleton<MissionManager>.get.GetOpenMissionByName(_mission.name);
                    if (mission == null)
                    {
                        return GetOutputPort("_false");
                    }

                    if (mission is NPCMissionLogic npcMission)
                    {
                        if (!npcMission.ViewedAllRequiredNPCExtraCharacters())
                        {
                            return GetOutputPort("_false");
                        }

                        return GetOutputPort("_true");
                    }

                    return GetOutputPort("_false");
                case EMissionConditionType.NotStarted:
                    return GetOutputPort("_false");
                default:
                    throw new NotImplementedException("Condition " + _status + " is not implemented yet");
            }

        }
    }
    
}
