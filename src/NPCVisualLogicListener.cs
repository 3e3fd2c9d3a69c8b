/*
 * Exposes a MoveToPoint method that looks up AICharacterControl when first needed, logs an error
 * and returns if there is none, and otherwise records a moving flag and an anchor name for Update
 * to check.
 */
using UnityEngine;
using MelroTia;

public class NPCVisualLogicListener : VisualLogicListener
{
    AICharacterControl agent;
    bool moving = false;
    string anchorName;


    public void MoveToPoint(Transform position, string _anchorName)
    {
        if (agent == null)
            agent = GetComponent<AICharacterControl>();

        if (agent == null)
        {
            Debug.LogError("Missing NavMeshAgent");
            return;
        }

        moving = true;
        anchorName = _anchorName;
    }

    void Update()
    {
        if (!moving)
            return;
    }
}
