/*
 * When the owning graph is an NPCLogic and the TimeManager's current time falls inside timeFrame,
 * Execute sends the NPC to anchorName. In every case it then continues to the nodes linked to
 * next.
 */
using XNode;

[Node.NodeTint("#cc0000")]
[Node.CreateNodeMenu("Entry/NPC/Positioner")]
public class EntryNPCPosition : VisualLogicNode
{
    public SentencePort next;

    public TimeFrame timeFrame;
    public WalkPointName anchorName;

    public void Execute()
    {
        NPCLogic visualLogic = graph as NPCLogic;

        if (visualLogic != null)
        {
            if (timeFrame.IsActiveIn(ManagerSingleton<TimeManager>.get.Time))
            {
                visualLogic.WalkToAnchor(anchorName.ToString());
            }
        }

        ExecutePort(GetOutputPort("next"));
    }
}
