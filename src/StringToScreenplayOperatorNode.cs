/*
 * Loads a Screenplay asset from Resources under Screenplays/, named by the string input, so
 * "intro" loads Screenplays/intro; Resources.Load gives null when nothing is found.
 */
using UnityEngine;
using XNode;

[CreateNodeMenu("Operators/Convert/String to Screenplay")]
public class StringToScreenplayOperatorNode : OperatorNode
{
    public string screenplayName;
    public Screenplay screenplay;

    public override object GetValue(NodePort port)
    {
        if (port != null && port.IsOutput)
        {
            if (port.fieldName == "screenplay")
            {
                string input = GetInputValue<string>("screenplayName", screenplayName);

                return Resources.Load<Screenplay>("Screenplays/" + input);
                
            }
        }

        return null;
    }
}
