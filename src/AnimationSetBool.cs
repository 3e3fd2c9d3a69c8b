/*
 * Exposes a public method that sets the configured bool parameter on the assigned Animator to a
 * given value.
 */
using UnityEngine;

public class AnimationSetBool : MonoBehaviour
{
    [SerializeField] private Animator myAnimationController;
    [SerializeField] private string parameterName;

    public void SetParam(bool value)
    {
        myAnimationController.SetBool(this.parameterName, value);
    }
}
