/*
 * Graph node that outputs localized text from a LocaleKey. Before it reads the text, it fills the
 * key's parameters from dynamic input ports whose names end in a parameter index.
 */
using XNode;

[CreateNodeMenu("Variables/Basic/Locale Key text")]
[NodeWidth(400)]
public class KeyStringValueNode : BaseVariableNode
{
    public LocaleKey key;
    public string value;

    public override object GetValue(NodePort port)
    {
        if (port.IsOutput && port.fieldName == "value")
        {
            foreach (var input in DynamicInputs)
            {
                int param;
                // A port named with a space and a number, such as "param 1", writes parameter 1.
                // Names without a second numeric token are ignored.
                if (input.fieldName.Split(' ').Length > 1 && int.TryParse(input.fieldName.Split(' ')[1], out param))
                {
                    // When the port is unconnected, the existing parameter is kept as the
                    // fallback.
                    key.parameters[param] = GetInputValue(input.fieldName, key.parameters[param]);
                }
            }
            return key.locale;
        }
        return null;
    }

    public override void OnCreateConnection(NodePort from, NodePort to)
    {
        base.OnCreateConnection(from, to);

        int param;
        // Sets the parameter as soon as a connection is made, but only if the index is within the
        // parameter list.
        if (to.fieldName.Split(' ').Length > 1 && int.TryParse(to.fieldName.Split(' ')[1], out param) && key.parameters != null && key.parameters.Count>param)
        {
            key.parameters[param] = GetInputValue(to.fieldName, key.parameters[param]);
        }

    }
}
