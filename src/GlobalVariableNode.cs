/*
 * Graph variable node that reads a game-wide value chosen by a GlobalVars entry. A few entries
 * come from save and channel data; every other entry is looked up in the variable table by the
 * entry's name.
 */
using DB;
using UnityEngine;
using XNode;

[CreateNodeMenu("Variables/Game/Global Game Variable")]
[NodeWidth(400)]
public class GlobalVariableNode : BaseVariableNode
{
    public float value;
    public string varName;
    public GlobalVars globalVar;

    public override object GetValue(NodePort port)
    {
        if (port.IsOutput)
        {
            // Dispatch is on the enum name as a string, so these cases match on spelling, not on
            // the enum value.
            switch (globalVar.ToString())
            {
                case "Money":
                    return ManagerSingleton<DataManager>.get.saveGame.money;

                case "Views":
                    return (float)ManagerSingleton<DataManager>.get.utubeChannel.views;
                    
                case "Followers":
                    return (float)ManagerSingleton<DataManager>.get.utubeChannel.followers;
                        
                case "Ranking":
                    // Ranking is the position in the channel table of the current youtuber's id.
                    return (float)ManagerSingleton<DataManager>.get.db.Channel.GetRankingPos(ManagerSingleton<DataManager>.get.youtuber.id);

                case "Energy":
                    return ManagerSingleton<DataManager>.get.energy.CurrentEnergy;
            }
            // An entry not handled above is treated as the ID of a database variable, and its
            // value is returned as a float.
            Variable var = ManagerSingleton<DataManager>.get.db.Variable.GetByID(globalVar.ToString());
            if(var!=null)
            {
                return (float)var.value;
            }

            // A missing variable reads as 0, not null, so comparisons downstream still get a
            // number.
            return 0f;
        }
        return null;
    }
}
