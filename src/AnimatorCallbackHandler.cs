/*
 * Forwards Unity's OnAnimatorMove message to a single stored action, which each set call replaces.
 */
using System;
using UnityEngine;

public class AnimatorCallbackHandler : MonoBehaviour
{
    private System.Action animationCallback;
    public void SetAnimationCallback(Action _animationCallback) {
        animationCallback = _animationCallback;
    }
    public void OnAnimatorMove() {
        animationCallback?.Invoke();
    }
}
