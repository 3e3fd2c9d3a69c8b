/*
 * Sets the animator triggers away and then come_back in one call.
 */
using UnityEngine;

public class TrainWelcomeAnimator : MonoBehaviour
{
	public Animator animator;

	public void OnStartScene()
	{
		animator.SetTrigger("away");
		animator.SetTrigger("come_back");
	}
}
