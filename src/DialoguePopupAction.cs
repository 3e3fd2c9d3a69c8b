/*
 * Sentence node that shows a talking popup after an optional start delay and continues to its next
 * port once the game state is idle. It clears the UI selection first. It also broadcasts an
 * optional GameEvent when the popup reports it has finished. All timing runs in coroutines hosted
 * on the TimeManager and UIManager.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using MelroTia;
using MelroTia.UI;
using XNode;

[CreateNodeMenu("Actions/Dialogues/Dialogue Popup"), NodeTint("#118811")]
[NodeWidth(400)]
public class DialoguePopupAction : SentenceNode
{
	[SerializeField]
	private GameEvent EventAtFinish;

	[SerializeField]
	private UITalkingPopupData data;

	[SerializeField]
	private float StartDelayInSeconds = 1f;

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
		ManagerSingleton<TimeManager>.get.StartCoroutine(cDelayedExecutePort());
	}

	private void ExecuteAction()
	{
		// If the popup shown is not a UITalkingPopup, no data is set and no finish event is wired,
		// but the coroutine still continues.
		if (ManagerSingleton<UIManager>.get.popups.ShowPopup(PopupType.UITalkingPopup) is UITalkingPopup talkingPopup)
		{
			talkingPopup.Init(data, delegate
			{
				if (EventAtFinish != null)
				{
					EventAtFinish.Broadcast();
				}
			});
		}
	}

	private IEnumerator cDelayedExecutePort()
	{
		// Clears selection on the UIManager's EventSystem, running alongside this coroutine.
		ManagerSingleton<UIManager>.get.StartCoroutine(UpdatingSelected(ManagerSingleton<UIManager>.get.EventSystem, null));
		// A delay of zero or below shows the popup at once, without yielding.
		if (StartDelayInSeconds > 0f)
		{
			yield return Yielder.Seconds(StartDelayInSeconds, "DialoguePopupAction");
		}
		ExecuteAction();
		// Polls about every 0.1 seconds plus one frame. If the game is already idle when the popup
		// opens, next runs immediately.
		while (!ManagerSingleton<GameStateManager>.get.IsInIdleState)
		{
			yield return Yielder.Seconds(0.1f, "DialoguePopupAction");
			yield return null;
		}
		ExecutePort(GetOutputPort("next"));
	}

	private IEnumerator UpdatingSelected(EventSystem controller, GameObject target)
	{
		// Sets the first-selected object now and applies the selection one frame later, so here
		// both end up as null.
		controller.firstSelectedGameObject = target;
		yield return null;
		controller.SetSelectedGameObject(target);
	}
}
