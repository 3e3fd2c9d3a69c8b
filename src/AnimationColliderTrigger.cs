/*
 * Opens and closes a door or prop by setting the animator bool "activate" when tagged colliders
 * enter or leave its trigger, and plays a named sound on each change. Start finds the nearest
 * WalkPoint on this object or an ancestor, which later decides whether a wandering character is
 * heading through this door. The player always triggers it, either at once or, with
 * activateWhenRunning, through a coroutine that checks speed every frame. NPCs only count while a
 * child renderer is on screen. isPlayerInTrigger makes the player's exit the only one that closes
 * the door while the player is inside.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AnimationColliderTrigger : MonoBehaviour
{
    [SerializeField] private Animator myAnimationController;
    [SerializeField] private string audioName = null;
    [SerializeField] private bool activateWhenRunning;
    /// <summary>
    /// When true, only the player and the NPC whose youtuberID matches the saved home companion
    /// open the door.
    /// </summary>
    [SerializeField] private bool onlyOpenForPlayerAndRoomate = false;

    /// <summary>
    /// Looked up on this object the first time a sound plays, then cached.
    /// </summary>
    private PlayerSoundManager playerSoundManager = null;

    bool visible = false;
    Renderer[] renderers;
    WalkPoint doorWP = null;

    bool isPlayerInTrigger = false;

    private void Start()
    {
        renderers = GetComponentsInChildren<Renderer>();

        GameObject father = this.gameObject;
        WalkPoint wp = null;
        // Climbs parent by parent and stops at the first WalkPoint or at the root, so the parent
        // access never runs on a root object.
        for (;father != null; father = father.transform.parent.gameObject)
        {
            wp = father.GetComponent<WalkPoint>();
            if (wp != null || father.transform.parent == null )
            {
                break;
            }
        }

        if (wp != null)
        {
            doorWP = wp;
        }
    }

    private void PlayAudio()
    {
        // Silent unless the controller is initialized, a sound name is set and a
        // PlayerSoundManager sits on this same object.
        if (NorsatixController.Instance == null)
            return;
        if (!NorsatixController.Instance.IsInitialized)
            return;
        if (string.IsNullOrEmpty(audioName))
            return;
        if (playerSoundManager == null)
        {
            playerSoundManager = GetComponent<PlayerSoundManager>();
            if (playerSoundManager == null)
                return;
        }
        playerSoundManager.playSound(audioName);
    }

    IEnumerator cCheckPlayerSpeed()
    {
        while (true)
        {
            // Ends without opening if the player or its character has gone.
            if (PlayerManager.Instance == null || PlayerManager.Instance.ThirdPersonCharacter == null
                ||PlayerManager.Instance.ThirdPersonCharacter.gameObject == null)
                yield break;

            // Opening happens once: after the forward amount passes 0.4 the coroutine ends, and
            // until then it waits a frame and polls again.
            if (PlayerManager.Instance.ThirdPersonCharacter.GetForwardAmount() > 0.4f)
            {
                myAnimationController?.SetBool("activate", true);
                    PlayAudio();
                yield break;
            }

            yield return null;
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        // Set before any filtering, so OnTriggerExit knows the player is inside even when opening
        // is deferred to the speed check.
        if (other.CompareTag("Player"))
        {
            isPlayerInTrigger = true;
        }

        if (onlyOpenForPlayerAndRoomate)
        {
            if (other.CompareTag("Player"))
            {
                if (activateWhenRunning)
                {
                    StartCoroutine(cCheckPlayerSpeed());
                    return;
                }

                this.myAnimationController.SetBool("activate", true);
                    PlayAudio();
                return;
            }

            if (isDoorVisible() && other.CompareTag("NPC"))
            {
                StoryNPCController storyNPC = other.GetComponent<StoryNPCController>();

                if (storyNPC != null && storyNPC.youtuberID == DataManager.Instance.saveGame.home_companion)
                {
                    this.myAnimationController.SetBool("activate", true);
                    PlayAudio();
                    return;
                }
            }
        }
        else
        {
            if (other.CompareTag("Player") || (isDoorVisible() && other.CompareTag("NPC")))
            {
                if (other.CompareTag("Player"))
                {
                    if (activateWhenRunning)
                    {
                        StartCoroutine(cCheckPlayerSpeed());
                        return;
                    }
                    this.myAnimationController.SetBool("activate", true);
                    PlayAudio(); 
                    return;
                }

                RandomCharacterController rcc = other.GetComponent<RandomCharacterController>();
                StoryNPCController story = other.GetComponent<StoryNPCController>();

                if (rcc!= null)
                {
                    // A wandering character opens the door only if its final walk point's
                    // nextPoint names this door's WalkPoint; with no WalkPoint found in Start it
                    // never does.
                    if (rcc.finalNextWalkpoint != null && doorWP != null && rcc.finalNextWalkpoint.nextPoint == doorWP.wpName)
                    {
                        this.myAnimationController.SetBool("activate", true);
                        PlayAudio();
                        return;
                    }
                }
                else if (story != null)
                {
                    // Any story NPC opens the door in this mode, with no route check.
                    this.myAnimationController.SetBool("activate", true);
                    PlayAudio();
                }
            }
        }
        
    }

    private void OnTriggerExit(Collider other)
    {
        // While the player is inside, NPC exits are ignored, so a passing character cannot close
        // the door on the player.
        if (isPlayerInTrigger)
        {
            if (other.CompareTag("Player")) { 
                this.myAnimationController.SetBool("activate", false);
                PlayAudio();
                isPlayerInTrigger = false;

                // Stops a pending speed check so a player who left without running does not open
                // the door afterwards.
                if (activateWhenRunning)
                    StopAllCoroutines();
            }
        }
        else if (other.CompareTag("Player") || other.CompareTag("NPC"))
        {
            this.myAnimationController.SetBool("activate", false);
            PlayAudio();

            // Stops a pending speed check so a player who left without running does not open the
            // door afterwards.
            if (activateWhenRunning && other.CompareTag("Player"))
                StopAllCoroutines();
        }
    }

    public void Activate(bool activate)
    {
        myAnimationController.SetBool("activate", activate);
    }

    void OnBecameVisible()
    {
        visible = true;
    }

    void OnBecameInvisible()
    {
        visible =false;
    }

    /// <summary>
    /// True if any child renderer is drawn by any camera, the editor scene view included; false
    /// before Start fills the array.
    /// </summary>
    bool isDoorVisible()
    {
        if(renderers != null)
        {
            for (int i = 0; i < renderers.Length; i++)
            {
                if (renderers[i].isVisible)
                    return true;
            }
        }

        return false;
    }
}
