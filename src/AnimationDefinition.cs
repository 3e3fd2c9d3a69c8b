/*
 * Describes one animation to play on a character: the controller that holds it, the state name, a
 * start offset and whether to cross-fade. ReplaceAnimatorAndPlay swaps the character's controller
 * when needed, can park the IK look-at target, and plays the state. RestorePrevAnimatorController
 * later returns to the "Grounded" state and puts that target back, so the two are called as a
 * pair, with oldLookAt carrying state between them. Duration gives the matching clip length to
 * callers that need timing.
 */
using UnityEngine;

[System.Serializable]
public class AnimationDefinition
{
    public RuntimeAnimatorController animator;
    public string animation;
    public float startTime;
    public bool fadeTransition = false;
    public bool ignoreLookAt;
    /// <summary>
    /// Look-at target saved by ReplaceAnimatorAndPlay and restored by
    /// RestorePrevAnimatorController; null when nothing was saved.
    /// </summary>
    private Transform oldLookAt;

    public float Duration
    {
        get
        {
            // Returns 0 when there is no controller or the state name is blank, and also when no
            // clip matches below.
            if (animator == null || string.IsNullOrEmpty(animation) || string.IsNullOrWhiteSpace(animation))
            {
                return 0f;
            }

            int numClips = animator.animationClips.Length;
            string animationLower = animation.ToLower();

            for (int i = 0; i < numClips; i++)
            {
                string clipLower = animator.animationClips[i].name.ToLower();
                // Case-insensitive match on the name alone or with an "_f" or "_m" suffix; for
                // animation "Wave", a clip named "wave_m" matches, and the first match in clip
                // order wins.
                if (clipLower.CompareTo(animationLower) == 0 || clipLower.CompareTo(animationLower + "_f") == 0 || clipLower.CompareTo(animationLower + "_m") == 0)
                {
                    return animator.animationClips[i].length;
                }
            }

            return 0f;
        }
    }


    
    /// <summary>
    /// Assigns the given controller unless the animator already runs on the same base controller,
    /// either directly or through an override built on it; an override argument is compared by its
    /// base.
    /// </summary>
    private void SetAnimatorController(Animator anim, RuntimeAnimatorController animatorController)
    {
        if (animatorController == null)
            return;

        RuntimeAnimatorController aController = animatorController;
        AnimatorOverrideController oOverride = animatorController as AnimatorOverrideController;
        if(oOverride != null)
        {
            aController = oOverride.runtimeAnimatorController;
        }

        if (anim.runtimeAnimatorController != aController)
        {
            AnimatorOverrideController currentAnimator = anim.runtimeAnimatorController as AnimatorOverrideController;
            // An override already in place on the same base is kept rather than replaced.
            if (currentAnimator != null && currentAnimator.runtimeAnimatorController == aController)
            {
                return;
            }

            Debug.Log("ReplaceAnimatorController from " + ((anim.runtimeAnimatorController != null)? anim.runtimeAnimatorController.ToString() : "null") + " to " + (animatorController != null? animatorController.ToString() : "null"));
            anim.runtimeAnimatorController = animatorController;
        }
    }

    /// <summary>
    /// When a PlayerManager exists, the controller assigned is the one its AnonimizeAnimator
    /// returns for this controller and sex; otherwise the configured controller is used unchanged.
    /// </summary>
    private void ReplaceAnimatorController(Animator anim, ESex sex)
    {
        if (anim && animator)
        {
            if(ManagerSingleton<PlayerManager>.get != null)
            {
                SetAnimatorController(anim, ManagerSingleton<PlayerManager>.get.AnonimizeAnimator(animator, sex));
            }
            else
            {
                SetAnimatorController(anim, animator);
            }
        }
    }

    public void RestorePrevAnimatorController(Animator anim)
    {
        if(anim != null)
        {
            // Returns to the "Grounded" state, with a 0.2 second cross-fade when fadeTransition is
            // set.
            if(fadeTransition)
            {
                anim.CrossFadeInFixedTime("Grounded", 0.2f);
                
            }
            else
            {
                anim.Play("Grounded");
                
            }
            // Restores the target only when ReplaceAnimatorAndPlay actually saved one.
            if (ignoreLookAt && oldLookAt != null)
            {
                var ik = anim.GetComponent<IkControl>();
                if (ik != null)
                {
                    ik.SetTargetLookAt(oldLookAt);
                }
            }
        }
    }

    public void ReplaceAnimatorAndPlay(Animator anim, ESex sex)
    {
        // Cleared first so that a target from an earlier call is never restored after this one.
        oldLookAt = null;
        if (anim && animator)
        {
            if(ignoreLookAt)
            {
                var ik = anim.GetComponent<IkControl>();
                if(ik != null)
                {
                    oldLookAt = ik.GetTargetLookAt();
                    ik.SetTargetLookAt(null);
                }
            }
            // The controller is swapped before playing so that the state name is looked up in the
            // new controller.
            ReplaceAnimatorController(anim, sex);
            // startTime is a fixed offset in seconds for CrossFadeInFixedTime but a normalized
            // time for Play; layer -1 lets the animator pick the layer that holds the state.
            if (fadeTransition)
            {
                anim.CrossFadeInFixedTime(animation, 0.2f, -1, startTime);
            }
            else
            {
                anim.Play(animation, -1, startTime);
            }
        }
    }

    /// <summary>
    /// Drops the saved target so that RestorePrevAnimatorController leaves the IK look-at alone.
    /// </summary>
    public void SetOldLookAtToNull()
    {
        oldLookAt = null;
    }
}
