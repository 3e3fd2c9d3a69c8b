/*
 * Graph variable node that outputs the saved home companion's character ID.
 */
using UnityEngine;
using XNode;

[CreateNodeMenu("Variables/NPC/Character Home Companion")]
[NodeWidth(250)]
public class YoutuberCompanionIDValueNode : BaseVariableNode
{
    public YoutuberID value;

    public override object GetValue(NodePort port)
    {
        // The value field is not read here; the result always comes from the save game.
        if (port.IsOutput && port.fieldName == "value")
        {
            return ManagerSingleton<DataManager>.get.saveGame.home_companion;
        }
        return null;
    }    
}
