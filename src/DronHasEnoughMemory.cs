/*
 * Goes to true_ when the drone's free memory is at least the required amount. For example, 1 free
 * against 1 required passes. Without a DataManager instance it goes to false_ instead of reading
 * the drone.
 */
using XNode;

[CreateNodeMenu("Condition/Drone/Has Dron Enough Memory")]
public class DronHasEnoughMemory : SentenceNode
{
	public int memory = 1;
    public SentencePort true_;
    public SentencePort false_;

    protected override void Execute()
    {
        if(ManagerSingleton<DataManager>.get != null)
        {
            if(ManagerSingleton<DataManager>.get.drone.DroneFreeMemory >= memory)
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
