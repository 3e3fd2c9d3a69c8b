/*
 * Action node that sets the TimeManager's time scale to the selected ETimeScale value.
 */
using XNode;

[CreateNodeMenu("Actions/Gameplay/Time Scale")]
[NodeWidth(200)]
public class SetTimeScale : ActionNode
{
    public ETimeScale timeScale;

    public override void ExecuteAction()
    {
        ManagerSingleton<TimeManager>.get.TimeScale = timeScale;
    }

}
