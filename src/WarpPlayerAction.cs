/*
 * Finds the scene object named after the destination walk point with GameObject.Find. If it has a
 * WalkPoint component, the player is warped there. A missing object or a missing component skips
 * the warp.
 */
using XNode;

[CreateNodeMenu("Actions/Player/Warp Player"), NodeWidth(300)]
public class WarpPlayerAction : ActionNode
{
    public WalkPointName destinationWalkpoint;

    public override void ExecuteAction()
    {
        if (!string.IsNullOrEmpty(destinationWalkpoint.ToString()))
        {
            var destinationPoint =
                UnityEngine.GameObject.Find(destinationWalkpoint.ToString())?.GetComponent<WalkPoint>();
            if (destinationPoint != null) ManagerSingleton<PlayerManager>.get.WarpToWalkpoint(destinationPoint, true);
        }
    }
}
