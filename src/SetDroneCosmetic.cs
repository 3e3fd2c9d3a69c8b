/*
 * Action node that applies the chosen cosmetic item to the spawned drone; the callback passed to
 * SetCosmetic ignores its result.
 */
using XNode;
using UnityEngine;

[CreateNodeMenu("Actions/Drone/Set Cosmetic")]
[NodeWidth(350)]
public class SetDroneCosmetic : ActionNode
{
    public ItemID droneCosmetic;
    public override void ExecuteAction()
    {
        ManagerSingleton<SpawnerManager>.get.Dron.GetComponent<Dron>().SetCosmetic(droneCosmetic, ( isCosmeticSet ) => 
        {
        
        });

    }
}
