/*
 * Reads and writes an integer in the data manager's variable store, keyed by the text form of the
 * chosen GlobalVars value; GetValue returns 0 when none is chosen.
 */
using UnityEngine;

public class GlobalVarSetter : MonoBehaviour
{
    public GlobalVars GlobalVariable;

    public void SetValue(int newValue)
    {
        if (GlobalVariable != null)
            ManagerSingleton<DataManager>.get.db.Variable.SetVariable(GlobalVariable.ToString(), newValue);
    }

    public int GetValue()
    {
        if (GlobalVariable != null)
            return ManagerSingleton<DataManager>.get.db.Variable.GetVariable(GlobalVariable.ToString());

        return 0;
    }
}
