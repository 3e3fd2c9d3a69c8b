/*
 * Drives the animator's activate bool: it is set while a Player-tagged collider is inside this
 * trigger, cleared on exit, and can also be set directly through Activate.
 */
using UnityEngine;
using UnityEngine.AI;
public class DoorControl : MonoBehaviour
{
    [SerializeField]
    Animator myAnimationController;
        
        private void OnTriggerEnter(Collider other)
        {
            if (other.CompareTag("Player"))
            {
                myAnimationController.SetBool("activate",true);
            }
        }

    private void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            myAnimationController.SetBool("activate", false);
        }
    }

    /// <summary>
    /// A later trigger enter or exit replaces the value set here.
    /// </summary>
    public void Activate(bool activate)
    {
        myAnimationController.SetBool("activate", activate);
    }
  }
