/*
 * Sets up an NPC's animation and hooks once NorsatixController is ready. Start runs Init at once
 * if there is no controller or it is already initialized; otherwise it subscribes Init to
 * OnInitialized. Init unsubscribes itself, gives the child Animator the animation from
 * animationDef, and spawns hooks on a child HooksManager.
 */
using UnityEngine;

public class NPCAnimationSetup : MonoBehaviour
{
    public AnimationDefinition animationDef;
    
    public HooksDefinition hooksDef;
    
    private Animator animator;
    
    private HooksManager hooksManager;
    private void Start()
    {
        if (NorsatixController.Instance == null)
        {
            Init();
            return;
        }
        
        if (NorsatixController.Instance.IsInitialized)
        {
            Init();
            return;
        }

        NorsatixController.Instance.OnInitialized += Init;
    }

    private void Init()
    {
        if (NorsatixController.Instance != null)
        {
            NorsatixController.Instance.OnInitialized -= Init;
        }
        
        animator = GetComponentInChildren<Animator>();
        if (animator != null)
        {
            RandomNPCDefinition randomNpcDef = animator.GetComponent<RandomNPCDefinition>();
            if (randomNpcDef != null)
            {
                animationDef.ReplaceAnimatorAndPlay(animator, randomNpcDef.eSex);
            }
            else
            {
                // Without a RandomNPCDefinition beside the Animator, the female variant is used.
                animationDef.ReplaceAnimatorAndPlay(animator, ESex.Female);
            }
        }

        hooksManager = GetComponentInChildren<HooksManager>();
        if (hooksManager != null)
        {
            hooksDef.SpawnHooks(hooksManager);
        }
    }

    private void OnDestroy()
    {
        // Unsubscribing here keeps the controller from calling Init on a destroyed object.
        if (NorsatixController.Instance != null)
        {
            NorsatixController.Instance.OnInitialized -= Init;
        }
    }
}
