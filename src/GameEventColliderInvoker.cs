/*
 * Broadcasts configured events when a collider enters or leaves this object's trigger. For an
 * IntEvent, the serialized value is first set as a fresh IntEventData payload. Other event types
 * broadcast whatever data they already hold.
 */
using UnityEngine;

public class GameEventColliderInvoker : MonoBehaviour
{
    [SerializeField] protected GameEvent eventToInvokeOnEnter;
    [SerializeField] protected GameEvent eventToInvokeOnExit;
    [SerializeField] private int value;
    
    private void OnTriggerEnter(Collider other)
    {
        if (eventToInvokeOnEnter != null)
        {
            if(eventToInvokeOnEnter is IntEvent) ((IntEvent)eventToInvokeOnEnter).data = new IntEventData() { value = value };
            eventToInvokeOnEnter.Broadcast();
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (eventToInvokeOnExit != null)
        {
            if(eventToInvokeOnExit is IntEvent) ((IntEvent)eventToInvokeOnExit).data = new IntEventData() { value = value };
            eventToInvokeOnExit.Broadcast();
        }
    }
}
