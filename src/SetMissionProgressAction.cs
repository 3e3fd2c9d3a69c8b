/*
 * Action node that finds the open mission whose name matches the given MissionLogic. It either
 * completes that mission, with or without success, or sets its progress. If no open mission has
 * that name, nothing happens.
 */
using UnityEngine;
using XNode;

[CreateNodeMenu("Actions/Missions/Set Mission Progress")]
public class SetMissionProgressAction : ActionNode
{
    public MissionLogic mission;

    public int progress;

    public bool complete;

    public bool success = true;

    public override void ExecuteAction()
    {
        MissionLogic missionLogic = ManagerSingleton<MissionManager>.get.GetOpenMissionByName(GetInputValue("mission", mission).name);
        if (missionLogic != null)
        {
            // success is read only when complete is set. Otherwise the progress value, from the
            // port or the field, is applied.
            if (complete && success)
            {
                missionLogic.Complete();
            }
            else if (complete && !success)
            {
                missionLogic.CompleteMissionWithoutSuccess();
            }
            else
            {
                int _progress = GetInputValue("progress", progress);
                missionLogic.SetProgress(_progress);
            }
        }
    }
}
