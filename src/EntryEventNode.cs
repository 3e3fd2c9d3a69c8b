/*
 * Entry node that runs the sentence nodes linked to next when its game event fires. Its other
 * output ports expose the event's data: GetValue finds a public field with the port's name on the
 * event's data type and reads it by reflection. It returns null for input ports, for next, and
 * when there is no data or no matching field.
 */
using System.Reflection;
using XNode;

[Node.NodeWidth(300)]
[Node.NodeTint("#cc0000")]
[Node.CreateNodeMenu("Entry/Event raised")]
public class EntryEventNode : VisualLogicNode
{
    public SentencePort next;
    public GameEvent eventTriggered;

    public void Execute()
    {
        ExecutePort(GetOutputPort("next"));
    }

    public override object GetValue(NodePort port)
    {
        if (!port.IsOutput || port.fieldName == "next")
        {
            return null;
        }

        GameEvent evtEntry = ScriptableObjectsPool.AddScriptableObjectToPool(eventTriggered);
        if (evtEntry != null && evtEntry.data != null)
        {
            FieldInfo info = evtEntry.GetDataType().GetField(port.fieldName);
            if (info != null)
            {
                return info.GetValue(evtEntry.data);
            }
        }

        return null;
    }
}
