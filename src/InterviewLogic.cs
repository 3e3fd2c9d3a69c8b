/*
 * Defines an order kind that reports itself as not generatable, and whose initialize, load and
 * reward overrides only log an error to the Unity console.
 */
using UnityEngine;

public class InterviewLogic : OrderLogic
{
	public override bool CanBeGenerated()
	{
		return false;
	}

	protected override void InitializeOrderImpl()
	{
		Debug.LogError(new global::System.NotImplementedException());
	}

	protected override void LoadOrderImpl()
	{
		Debug.LogError(new global::System.NotImplementedException());
	}

	public override void ApplyRewards()
	{
		Debug.LogError(new global::System.NotImplementedException());
	}
}
