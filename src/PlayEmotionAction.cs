/*
 * Sentence node that plays a dialogue participant emotion and continues to its next port when the
 * emotion reports completion.
 */
using UnityEngine;
using MelroTia.Dialogues;
using XNode;

[CreateNodeMenu("Actions/NPC/Play Emotion"), NodeTint("#118811")]
[NodeWidth(350)]
public class PlayEmotionAction : SentenceNode
{
	[SerializeField]
	private DialogueParticipantEmotion emotion;

	public SentencePort next;

	protected override void Init()
	{
		base.Init();
	}

	protected override void Execute()
	{
		if (emotion != null)
		{
			// The next port runs from the emotion's callback, so the flow stalls if that callback
			// is never invoked.
			emotion.PlayEmotion(delegate
			{
				ExecutePort(GetOutputPort("next"));
			});
		}
		else
		{
			// Without an emotion, the flow continues immediately.
			ExecutePort(GetOutputPort("next"));
		}
	}
}
