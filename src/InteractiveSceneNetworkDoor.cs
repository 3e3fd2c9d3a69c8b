/*
 * A scene door that also stays closed while the network reports a build in progress.
 */
using UnityEngine;

public class InteractiveSceneNetworkDoor : InteractiveSceneDoor, IGameEventListener {
    public override bool IsActiveDoor() {
        return base.IsActiveDoor() && !DataManager.get.network.IsBuilding();
    }
}
