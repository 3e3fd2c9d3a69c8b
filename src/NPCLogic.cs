/*
 * NPC visual-logic asset that drives one scene character. It moves or teleports the character to
 * scene objects found by name, runs the graph's arrival and position entry nodes, and shows,
 * hides, destroys or fades the character out. SetGameObject must supply the character before the
 * movement and vanish methods are used.
 */
using System;
using UnityEngine;

[CreateAssetMenu(menuName = ("Logic/NPC"))]
public class NPCLogic : VisualLogic
{
    public Action OnShowDialog;
    public UIDialogData data;
    public string NPCName;
    public GameObject NPCGo;
    /// <summary>
    /// Cached mover component, fetched from NPCGo on first walk.
    /// </summary>
    NPCVisualLogicListener listener;

    public override void InitLogic()
    {
    }

    public override void SetGameObject(GameObject go)
    {
        NPCGo = go;
    }

    public void ShowDialog(string _dialog_key, TrendName trend, string _trend_domain_key)
    {
    }

    public void WalkToAnchor(string anchorName)
    {
        // Anchors are looked up by scene object name each time. When no object has that name, the
        // call does nothing.
        Transform anchor = GetAnchor(anchorName);
        if (anchor != null)
        {
            if (listener == null)
            {
                // Fetched lazily, so the component is read from the NPC object on first use.
                listener = NPCGo.GetComponent<NPCVisualLogicListener>();
            }
            // The anchor name is passed along, so an arrival can be reported through NPCArrived
            // with the matching name.
            listener.MoveToPoint(anchor, anchorName);
        }
    }

    public Transform GetAnchor(string anchorName)
    {
        // GameObject.Find searches active scene objects by name; inactive objects are not found.
        GameObject anchor = GameObject.Find(anchorName);
        if(anchor != null)
        {
            return anchor.transform;
        }
        return null;
    }

    public void WarpToAnchor(string anchorName)
    {
        Transform anchor = GetAnchor(anchorName);
        if (anchor != null)
        {
            // Moves the character instantly by setting its position, without the listener's
            // movement.
            NPCGo.transform.position = anchor.position;
        }
    }

    public override void Run(bool isNew = false)
    {
        base.Run(isNew);
        // Position entry nodes run after the base run, every time the logic runs.
        CheckNPCPosition();
    }

    public void NPCArrived(string anchorName)
    {
        // Only nodes whose exact type is EntryNPCArrived are considered; subclasses would not
        // match.
        foreach(var node in nodes.FindAll(o=>o.GetType() == typeof(EntryNPCArrived)))
        {
            EntryNPCArrived n = node as EntryNPCArrived;
            if(n != null)
            {
                // Only entries whose anchor name matches the reported anchor are executed, so
                // several anchors can have separate handlers.
                if(n.GetAnchorName() == anchorName)
                {
                    n.Execute();
                }
            }
        }
    }

    public void CheckNPCPosition()
    {
        // Null nodes are skipped, and every EntryNPCPosition node is executed.
        foreach(var node in nodes.FindAll(o=> o!=null && o.GetType() == typeof(EntryNPCPosition)))
        {
            EntryNPCPosition n = node as EntryNPCPosition;
            if (n != null)
            {
                n.Execute();
            }
        }
    }

    public override void SetGameObjectActive(bool active)
    {
        // Hide, show and destroy only act when a character object has been set.
        if(NPCGo!=null)
        {
            NPCGo.SetActive(active);
        }
    }

    public override void DestroyGameObject()
    {
        if(NPCGo != null)
        {
            Destroy(NPCGo);
        }
    }

    public void VanishAndDestroy()
    {
        PlayerVisibility vis = NPCGo.GetComponent<PlayerVisibility>();
        if (vis != null)
        {
            // The object is deactivated only after the vanish finishes. Without a PlayerVisibility
            // component, nothing happens.
            vis.Vanish(true, ()=> {

                NPCGo.SetActive(false);
            });
        }

        
    }
}
