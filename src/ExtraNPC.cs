/*
 * Swaps an Animator's controller to play a given clip from its start time; Restore puts back the
 * controller that Apply saved.
 */
using UnityEngine;

public class ExtraNPC : MonoBehaviour
{
	public AnimationDefinition animationDef;
	public Animator character;

	RuntimeAnimatorController previousController;

	public void Apply() 
	{
		previousController = character.runtimeAnimatorController;
		character.runtimeAnimatorController = animationDef.animator;
		character.Play(animationDef.animation, -1, animationDef.startTime);
	} 

	public void Restore()
	{
		character.runtimeAnimatorController = previousController;
	}
}
