using DB;
using UnityEngine;
using MelroTia.Dialogues;

/// <summary>
/// Controls the interaction with the NPC of the logic quests to play.
/// </summary>
public class StoryNPCMainMission : MonoBehaviour
{
    public MissionLogic MainMission;
    
    /// <summary>
    /// Mission that will launch the NPC from the player.
    /// </summary>
    public MissionLogic MainMissionNPC;

    public DialogueGraph dialogueSocialRelationNotMetYet;
    public DialogueGraph dialogueMissionGive;
    public DialogueGraph dialogueMissionComplete;
    public SocialRelationLevel relationRequired;

    public DialogueGraph GetDialogueGraph(Youtuber youtuber)
    {
        //Check if main mission has been started
        if (ManagerSingleton<MissionManager>.Instance.GetOpenMissionByName(MainMission.name) == null)
        {
            return null;
        }

        // Check if we have reached the required relation in order to get a mission
        if (youtuber.relation_level < relationRequired)
        {
            if (ManagerSingleton<DataManager>.Instance.db.Variable.GetVariable(name + "_already_talked_relation", 0) == 0)
            {
                ManagerSingleton<DataManager>.Instance.db.Variable.SetVariable(name + "_already_talked_relation", 1);
                return dialogueSocialRelationNotMetYet;
            }
        }
        else
        {
            MissionLogic _m = ManagerSingleton<MissionManager>.Instance.GetOpenMissionByName(MainMissionNPC.name);
            if (_m == null)
            {
                MissionState _mState = ManagerSingleton<DataManager>.Instance.db.MissionState.GetLastByMission_Name(MainMissionNPC.name);
                if (_mState != null && _mState.complete)
                {
                    //Mission already complete, do not start again even with a different youtuber.
                    return null;
                }

                //Start mission npc
                ManagerSingleton<MissionManager>.Instance.AddMission(MainMissionNPC);

                //Talk about mission
                return dialogueMissionGive;
            }
            else if (_m.value >= _m.GetGoal())
            {
                _m.Complete();
                return dialogueMissionComplete;
            }
        }

        return null;
    }
}
