/*
 * Plays named states on layer 0 of the character's face animator, searching active child animators
 * for one when none is assigned.
 */
using UnityEngine;

public class FacialAnimation : MonoBehaviour
{
    public Animator FaceAnimator => faceAnimator; 
    [SerializeField] private Animator faceAnimator;

    private void Awake() {
        if (faceAnimator == null)
        {
            FindFaceAnimator();   
        }
    }

    public void FaceAnimation(string anim)
    {
        if(faceAnimator != null && faceAnimator.gameObject.activeInHierarchy) 
        {
            faceAnimator.Play(anim, 0);
        }
    }

    public void FindFaceAnimator()
    {
        Animator[] _animators = GetComponentsInChildren<Animator>(false);
        
        for (int i = 0; i < _animators.Length; i++)
        {
            // The first active child Animator whose name contains "face", ignoring case, is used;
            // if none matches, the field stays null and FaceAnimation does nothing.
            if (_animators[i].name.IndexOf("face", 0, System.StringComparison.CurrentCultureIgnoreCase) != -1)
            {
                faceAnimator = _animators[i];
                return;
            }
        }
    }
}
