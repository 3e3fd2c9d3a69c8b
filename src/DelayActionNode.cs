/*
 * Sentence node that continues to its next port after a delay. The delay runs as a coroutine
 * hosted on the TimeManager. It can also wait until the player is idle, outside a heart scene, not
 * moving, not anchored and has no pending anchor.
 */
using System.Collections;
using UnityEngine;
using MelroTia;
using XNode;

[CreateNodeMenu("Actions/Flow/Delay Execution"), NodeTint("#888800")]
public class DelayActionNode : SentenceNode
{
	public float timeDelaySeconds;

	public bool waitForIdle;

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
		// The coroutine starts only inside a VisualLogic graph. In any other graph the next port
		// is never executed.
		if (graph is VisualLogic)
		{
			ManagerSingleton<TimeManager>.get.StartCoroutine(cDelayedExecutePort());
		}
	}

	private IEnumerator cDelayedExecutePort()
	{
		if (waitForIdle)
		{
			// Checks once per frame until every idle condition holds before the delay starts.
			while (!ManagerSingleton<GameStateManager>.get.IsInIdleState || ManagerSingleton<GameStateManager>.get.IsInHeartScene || ManagerSingleton<PlayerManager>.get.CharacterBase.isMoving || ManagerSingleton<PlayerManager>.get.CharacterBase.isAnchored || ManagerSingleton<PlayerManager>.get.CharacterBase.desiredPositionAnchor != null)
			{
				yield return null;
			}
		}
		yield return Yielder.Seconds(timeDelaySeconds, "DelayActionNode");
		// The conditions are checked again after the delay because the game may have left idle
		// while waiting.
		if (waitForIdle)
		{
			while (!ManagerSingleton<GameStateManager>.get.IsInIdleState || ManagerSingleton<GameStateManager>.get.IsInHeartScene || ManagerSingleton<PlayerManager>.get.CharacterBase.isMoving || ManagerSingleton<PlayerManager>.get.CharacterBase.isAnchored || ManagerSingleton<PlayerManager>.get.CharacterBase.desiredPositionAnchor != null)
			{
				yield return null;
			}
		}
		ExecutePort(GetOutputPort("next"));
	}
}
