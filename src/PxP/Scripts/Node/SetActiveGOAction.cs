/*
 * Graph action node that looks up a GameObject bound by name in the owning VisualLogic graph and
 * activates it. When activeChild is set, it also activates one of that object's children by index.
 * The index comes from the 'childToActive' input port when one is connected, or from the field
 * otherwise.
 */
using UnityEngine;
using XNode;

namespace PxP.Scripts.Node
{
    [CreateNodeMenu("Actions/Gameplay/Change active GameObject child")]
    [NodeWidth(350)]
    public class SetActiveGOAction : ActionNode
    {
        public string bindedName;
        public bool activeChild;

        public int childToActive;

        public override void ExecuteAction()
        {
            GameObject go = null;
            VisualLogic visualLogic = graph as VisualLogic;
            if (visualLogic != null)
            {
                go = visualLogic.GetBindedGameobject(bindedName);
                if (go != null)
                {
                    go.SetActive(true);

                    if (activeChild)
                    {
                        var child = GetInputValue("childToActive", childToActive);
                        int childsCount = go.transform.childCount;
                        // An index equal to or above the child count skips only the child step;
                        // the parent stays active.
                        if (childsCount > 0 && child < childsCount)
                        {
                            go.transform.GetChild( child ).gameObject.SetActive(true);
                        }
                    }
                }
            }
        }
    }
}
