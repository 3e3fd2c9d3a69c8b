/*
 * Goes to true_ only when a DataManager exists and the drone's state equals the chosen item state.
 * A missing DataManager goes to false_. The state comes only from the field, never from an input
 * port.
 */
using XNode;

[CreateNodeMenu("Condition/Drone/Check Dron State")]
public class DroneStateCondition : SentenceNode
{
    public SentencePort true_;
    public SentencePort false_;

    public ItemState state;

    protected override void Execute()
    {
        if (ManagerSingleton<DataManager>.get != null)
        {
            if (ManagerSingleton<DataManager>.get.drone.DroneState == state)
            {
                ExecutePort(GetOutputPort("true_"));
            }
            else
            {
                ExecutePort(GetOutputPort("false_"));
            }
        }
        else
        {
            ExecutePort(GetOutputPort("false_"));
        }
    }
}
