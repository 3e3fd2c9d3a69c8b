/*
 * Tests whether a game time falls inside the node's time frame and fires isActive or isInactive.
 */
using UnityEngine;
using XNode;

[Node.CreateNodeMenu("Condition/Gameplay/Time Frame")]
[Node.NodeWidth(250)]
public class TimeFrameCondition : SentenceNode {
    public GameDateTime time;
    public TimeFrame frame;
    public SentencePort isActive;
    public SentencePort isInactive;

    protected override void Execute() {
        // When nothing is connected, the fallback is the time manager's current time, not the time
        // field's stored value.
        GameDateTime temp = GetInputValue(nameof(time), ManagerSingleton<TimeManager>.get.Time);
        if (frame.IsActiveIn(temp)) {
            ExecutePort(GetOutputPort(nameof(isActive)));
        } else {
            ExecutePort(GetOutputPort(nameof(isInactive)));
        }
    }
}
