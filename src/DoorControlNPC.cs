/*
 * Fires the animator's open_door trigger when an NPC-tagged collider enters this trigger, and
 * close_door when one leaves it.
 */
using UnityEngine;

public class DoorControlNPC : MonoBehaviour
{
    [SerializeField]
    private Animator myAnimationController;

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("NPC"))
        {
            myAnimationController.SetTrigger("open_door");
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("NPC"))
        {
            myAnimationController.SetTrigger("close_door");
        }
    }
}
