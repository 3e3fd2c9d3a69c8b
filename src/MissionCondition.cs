/*
 * Routes a graph by a mission's saved progress. The mission comes from the input port when one is
 * connected, and from the field otherwise. The node then looks up the most recent saved state for
 * that mission's name and fires one of five outputs. No mission, or no saved state, means
 * notStarted. A state that is not complete means isActive. A complete state goes to isComplete
 * when that port has links, and otherwise to isSuccessfully or isFailed according to its
 * successful flag.
 */
using UnityEngine;

[XNode.Node.CreateNodeMenu("Condition/Missions/Check state")]
public class MissionCondition : SentenceNode
{
    public MissionLogic mission;
    public SentencePort notStarted;
    public SentencePort isActive;
    public SentencePort isComplete;
    public SentencePort isSuccessfully;
    public SentencePort isFailed;
    protected override void Execute()
    {
        MissionLogic missionLogic = GetInputValue<MissionLogic>("mission", mission);

        DB.MissionState currentMissionState = null;

        if (missionLogic != null)
        {
            // The lookup key is the mission asset's name, so saved rows match by name and not by
            // object reference.
            currentMissionState = ManagerSingleton<DataManager>.get.db.MissionState.GetLastByMission_Name(missionLogic.name);
        }

        if (currentMissionState == null)
        {
            Debug.Log("Mission not started");
            ExecutePort(GetOutputPort("notStarted"));
            return;
        }
        else if (currentMissionState.complete == true)
        {
            Debug.Log("Mission complete");
            XNode.NodePort isCompleteOutPort = GetOutputPort("isComplete");
            // A linked isComplete port takes priority and hides the success/failure split; only
            // when it has no links does the successful flag choose between isSuccessfully and
            // isFailed.
            if (isCompleteOutPort != null && isCompleteOutPort.ConnectionCount > 0)
            {
                ExecutePort(isCompleteOutPort);
                return;
            }
            else
            {
                if (currentMissionState.successful == true)
                {
                    ExecutePort(GetOutputPort("isSuccessfully"));
                }
                else
                {
                    ExecutePort(GetOutputPort("isFailed"));
                }
            }
        }
        else
        {
            Debug.Log("Mission active");
            ExecutePort(GetOutputPort("isActive"));
        }
    }
}
