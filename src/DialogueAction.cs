/*
 * Sentence node that opens a dialogue and continues to its next port once the dialogue has
 * finished. It initializes and enters the GameStateUIDialogue state, then a coroutine on the
 * TimeManager polls until the game has entered that state and returned to idle.
 */
using System.Collections;
using UnityEngine;
using MelroTia;
using MelroTia.Dialogues;
using XNode;

[CreateNodeMenu("Actions/Dialogues/Show dialogue"), NodeTint("#118811")]
public class DialogueAction : SentenceNode
{
	[SerializeField]
	private YoutuberID _youtuberId;

	[SerializeField]
	private DialogueGraph _dialogue;

	public SentencePort next;

	protected override void Init()
	{
		base.Init();
	}

	public override object GetValue(NodePort port)
	{
		return null;
	}

	protected override void Execute()
	{
		// The dialogue is started synchronously first, so the coroutine below always polls against
		// a state change that has already been requested.
		ExecuteAction();
		ManagerSingleton<TimeManager>.get.StartCoroutine(cDelayedExecutePort());
	}

	public void ExecuteAction()
	{
		Debug.Log("Logic launch dialogue " + graph.name, graph);
		// Connected input ports override the serialized youtuber and dialogue fields.
		YoutuberID youtuberId = GetInputValue("_youtuberId", _youtuberId);
		DialogueGraph dialogue = GetInputValue("_dialogue", _dialogue);
		// The state is initialized with the dialogue before the switch, so it has its data when it
		// becomes active.
		ManagerSingleton<GameStateManager>.get.GetGameState<GameStateDialogue>("GameStateUIDialogue").Initialize(dialogue, youtuberId, null);
		ManagerSingleton<GameStateManager>.get.ChangeGameState("GameStateUIDialogue");
	}

	private IEnumerator cDelayedExecutePort()
	{
		// First waits until the dialogue state is actually current. Without this loop, the idle
		// check below could pass before the dialogue ever began. Each loop step waits about 0.1
		// seconds plus one frame.
		while (ManagerSingleton<GameStateManager>.get.currentState == null || !(ManagerSingleton<GameStateManager>.get.currentState.name == "GameStateUIDialogue"))
		{
			yield return Yielder.Seconds(0.1f, "DialogueAction");
			yield return null;
		}
		// Then waits until the game is idle again, which is taken as the end of the dialogue.
		while (!ManagerSingleton<GameStateManager>.get.IsInIdleState)
		{
			yield return Yielder.Seconds(0.1f, "DialogueAction");
			yield return null;
		}
		ExecutePort(GetOutputPort("next"));
	}
}
