/*
 * Picks one of four outputs from the mission type of a MissionLogic taken from the input or the
 * serialized field. It also overrides GetValue so that XNode can read these private serialized
 * fields as port values.
 */
using XNode;

[Node.CreateNodeMenu("Condition/Missions/Check mission type")]
public class MissionTypeCondition : SentenceNode
{
    /// <summary>
    /// An Override input holds a single connection, and a new link replaces the old one; the field
    /// is editable in the node only while the port is unconnected.
    /// </summary>
    [Node.Input(connectionType = Node.ConnectionType.Override, backingValue = Node.ShowBackingValue.Unconnected)]
    [UnityEngine.SerializeField] MissionLogic _missionLogic;

    [UnityEngine.SerializeField] SentencePort _main;
    [UnityEngine.SerializeField] SentencePort _secondary;
    [UnityEngine.SerializeField] SentencePort _order;
    [UnityEngine.SerializeField] SentencePort _friendship;

    protected override void Execute()
    {
        var mission_input = GetInputValue<MissionLogic>(nameof(_missionLogic), _missionLogic);
        switch (mission_input.missionType)
        {
            case MissionType.Main:
                ExecutePort(GetOutputPort(nameof(_main)));
                break;
            case MissionType.Secondary:
                ExecutePort(GetOutputPort(nameof(_secondary)));
                break;
            case MissionType.Order:
                ExecutePort(GetOutputPort(nameof(_order)));
                break;
            case MissionType.Friendship:
                ExecutePort(GetOutputPort(nameof(_friendship)));
                break;
            // Any mission type not handled above falls back to the _main branch, so some output
            // always fires.
            default:
                ExecutePort(GetOutputPort(nameof(_main)));
                break;
        }
    }

    /// <summary>
    /// For the input port, this returns the serialized field directly rather than following the
    /// connection. Each output returns its own SentencePort field. Every other port is handled by
    /// the base implementation.
    /// </summary>
    public override System.Object GetValue(NodePort port)
    {
        if (port.IsInput && port.fieldName.CompareTo(nameof(_missionLogic)) == 0) return _missionLogic;

        if (port.IsOutput)
        {
            if (port.fieldName.CompareTo(nameof(_main)) == 0) return _main;
            else if (port.fieldName.CompareTo(nameof(_secondary)) == 0) return _secondary;
            else if (port.fieldName.CompareTo(nameof(_order)) == 0) return _order;
            else if (port.fieldName.CompareTo(nameof(_friendship)) == 0) return _friendship;
        }

        return base.GetValue(port);
    }
}
