/*
 * Timeline behaviour that runs once per graph start at play time. It pauses the bound controller's
 * timeline and opens its dialogue through the current cutscene state, then resumes the timeline
 * when the dialogue ends.
 */
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;
using MelroTia.Dialogues;

[System.Serializable]
public class WaitForDialogueBehaviour : PlayableBehaviour
{
	public DialogueGraph dialogueGraph;
	private bool pauseCompleted;

	public override void ProcessFrame(Playable playable, FrameData info, object playerData)
	{
		if (!pauseCompleted)
		{
			if (!Application.isPlaying)
			{
				return;
			}

			PlayableDirectorController playableDirectorController = playerData as PlayableDirectorController;
			if (!playableDirectorController)
			{
				return;
			}
			playableDirectorController.PauseTimeline();
			// The cast requires the current game state to be the cutscene state; any other state
			// throws here.
			GameStateCutscene gameStateCutscene = (GameStateCutscene)GameStateManager.get.currentState;
			gameStateCutscene.OpenDialogue(this.dialogueGraph, playableDirectorController.ResumeTimeline);
			this.pauseCompleted = true;
		}
	}

	public override void OnGraphStart(Playable playable)
	{
		base.OnGraphStart(playable);
		this.pauseCompleted = false;
	}
}
