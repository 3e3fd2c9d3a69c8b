/*
 * Action node that attaches a world-space tooltip arrow to a scene GameObject found by name. It
 * exposes that object's instance ID through an output port. GetValue answers the 'WorldTooltipId'
 * output with the last stored ID and the 'GameObjectName' input with the field.
 */
using UnityEngine;
using XNode;

[CreateNodeMenu("Actions/Tooltips/Show world tooltip")]
public class ShowWorldTooltip : ActionNode
{
    public string GameObjectName;
    public Vector3 Offset = new Vector3(0.5f, 1f, 0f);

    public int WorldTooltipId;

    public override void ExecuteAction()
    {
        string gameObjectName = GetInputValue("GameObjectName", GameObjectName);
        // A null, empty or whitespace-only name, or no match in the scene, returns early. In that
        // case WorldTooltipId keeps its previous value.
        if (string.IsNullOrEmpty(gameObjectName) || string.IsNullOrWhiteSpace(gameObjectName))
        {
            return;
        }

        // GameObject.Find returns only active objects, so an inactive target counts as not found.
        GameObject objectToAttach = GameObject.Find(gameObjectName);
        if (objectToAttach == null)
        {
            return;
        }

        // The instance ID is stored before use, so the output port reports the object the arrow
        // was requested for.
        WorldTooltipId = objectToAttach.GetInstanceID();

        UIWorldTooltipsArrow worldArrow = ManagerSingleton<UIManager>.get.WorldTooltips.GetWorldArrow(WorldTooltipId, objectToAttach.transform.position);
        worldArrow.SetTooltip(objectToAttach);
        worldArrow.SetTooltipOffset(Offset);
    }

    public override object GetValue(NodePort port)
    {
        if (port != null)
        {
            if (port.IsOutput)
            {
                if ("WorldTooltipId".CompareTo(port.fieldName) == 0)
                {
                    return WorldTooltipId;
                }
            }
            else if (port.IsInput)
            {
                if ("GameObjectName".CompareTo(port.fieldName) == 0)
                {
                    return GameObjectName;
                }
            }
        }

        // A null port, or any other port name, yields null.
        return null;
    }
}
