/*
 * Looks up the game-balance row whose id is varName and outputs its value as a float, or null when
 * no row has that id.
 */
using UnityEngine;
using XNode;

[CreateNodeMenu("Variables/Settings/Game Balance Value")]
public class GameBalanceVariableNode : BaseVariableNode
{
    public float value;

    public string varName;

    public override object GetValue(NodePort port)
    {
        if (port.IsOutput)
        {
            DB.GameBalance dbValue = ManagerSingleton<DataManager>.Get.db.GameBalance.GetByID(varName);
            
            if (dbValue != null)
                return (float)dbValue.value; 
        }

        return null;
    }

}
