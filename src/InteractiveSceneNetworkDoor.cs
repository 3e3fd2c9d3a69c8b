using UnityEngine;

public class InteractiveSceneNetworkDoor : InteractiveSceneDoor, IGameEventListener {
    public override bool IsActiveDoor() {
        return base.IsActiveDoor() && !Manager.DataManager.get.network.IsBuilding();
    }
}
