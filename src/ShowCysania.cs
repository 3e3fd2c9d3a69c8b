/*
 * Action node that asks the CysaniaManager to show the Cysania with the given name, passing a null
 * callback.
 */
using UnityEngine;
using XNode;

[CreateNodeMenu("Actions/Cysania/Show")]
public class ShowCysania : ActionNode 
{
    public string cysaniaName;

    public override void ExecuteAction()
    {
        ManagerSingleton<CysaniaManager>.get.ShowCysania(cysaniaName, (System.Action)null);
    }
}
