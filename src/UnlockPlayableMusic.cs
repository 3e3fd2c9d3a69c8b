/*
 * Action node that unlocks a playable audio entry by name ID. It does nothing if the name is empty
 * or the DataManager or its AudioPlayables table is missing.
 */
using UnityEngine;
using XNode;

[CreateNodeMenu("Actions/Player/Unlock Playable Music")]
public class UnlockPlayableMusic : ActionNode
{
    public string nameID = string.Empty;

    public override void ExecuteAction()
    {
        if(!string.IsNullOrEmpty(nameID) && ManagerSingleton<DataManager>.get != null && ManagerSingleton<DataManager>.get.db.AudioPlayables != null)
        {
            ManagerSingleton<DataManager>.get.db.AudioPlayables.Unlock(nameID);
        }
    }
}
