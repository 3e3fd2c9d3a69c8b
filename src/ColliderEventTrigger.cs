/*
 * Broadcasts one GameEvent when a collider tagged Player starts touching this object and another
 * when it stops touching it; either event can be left unassigned to skip that side.
 */
using UnityEngine;

public class ColliderEventTrigger : MonoBehaviour
{
    private const string KEY_PLAYER = "Player";
    public GameEvent onEnterEvent;
    public GameEvent onExitEvent;
    private void OnCollisionEnter(Collision collision)
    {
        if (onEnterEvent != null)
        {
            // Ordinal comparison makes this an exact, case-sensitive tag match.
            if (string.CompareOrdinal(collision.gameObject.tag, KEY_PLAYER) == 0)
            {
                onEnterEvent.Broadcast();
            }
        }
    }
    private void OnCollisionExit(Collision collision)
    {
        if (onExitEvent != null)
        {
            if(string.CompareOrdinal(collision.gameObject.tag, KEY_PLAYER) == 0)
            {
                onExitEvent.Broadcast();
            }            
        }     
    }
    
}
