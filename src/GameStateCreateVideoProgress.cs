/*
 * Video-creation work-progress state; progress changes and cancellation do nothing, and completion
 * returns true.
 */
using UnityEngine;

[CreateAssetMenuAttribute(menuName = "Game States/Create Video Progress")]
public class GameStateCreateVideoProgress : GameStateWorkProgress
{
	override protected void OnProgressChanged(float currentProgressPercent)
	{
	}

	override protected bool OnProgressCompleted()
	{
		return true;
	}

	override protected void OnCancelProgress()
	{
	}
}
