/*
 * Graph variable node that outputs the number of bought badges through its "badges" output port.
 */
using XNode;

[CreateNodeMenu("Variables/Badges/Get Number Of Bought Badges")]
public class GetNumberOfBoughtBadges : BaseVariableNode
{
    public int badges;
    public override object GetValue(NodePort port)
    {
        // Any other port, or a null port, yields null.
        if(port!=null && port.IsOutput && "badges".CompareTo(port.fieldName) == 0)
        {
            return ManagerSingleton<DataManager>.get.tubiTicketsManager.GetNumberOfBoughtBadges();
        }
        return null;
    }
}
