/*
 * Outputs the scene manager's current scene on the value port, or null when the controller
 * instance is missing or another port asks.
 */
using XNode;

[CreateNodeMenu("Variables/Game/Current scene")]
public class CurrentSceneValueNode : BaseVariableNode
{

    public SceneType value;

    public override object GetValue(NodePort port)
    {
        if (port.IsOutput && port.fieldName == "value")
        {
            if (NorsatixController.Instance != null)
            {
                return ManagerSingleton<MelroTia.Manager.SceneManager>.Get.currentScene;
            }
        }

        return null;
    }


}
