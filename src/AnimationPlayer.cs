/*
 * Plays the named Animator state on start if this object has an Animator.
 */
using UnityEngine;

public class AnimationPlayer : MonoBehaviour
{
    public string animToPlay;
    private Animator anim;

    private void Start()
    {
        anim = GetComponent<Animator>();

        if (anim != null) anim.Play(animToPlay);
    }
}
