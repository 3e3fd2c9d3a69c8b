/*
 * Plays the configured animator state and, when a sound manager and a non-empty clip name are both
 * set, also plays that clip.
 */
using UnityEngine;

public class AnimableItem : MonoBehaviour {
    [SerializeField] Animator animator;

    [SerializeField] string itemAnimation;

    [SerializeField] PlayerSoundManager sound;

    [SerializeField] string clipname;

    public void Animate() {
        animator.Play(itemAnimation);
        if (sound != null && !string.IsNullOrEmpty(clipname)) {
            sound.playSound(clipname);
        }
    }
}
