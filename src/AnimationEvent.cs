/*
 * Game event asset whose payload carries an animation definition. Its data setter keeps only
 * AnimationEventData values and ignores other types.
 */
using UnityEngine;
using System;

[System.Serializable]
public class AnimationEventData : GameEventData 
{
	public AnimationDefinition animation;
}

[CreateAssetMenu(menuName = "Game Events/Animation")]
public class AnimationEvent : GameEvent 
{
	[Space]
	[SerializeField] public AnimationEventData _animationData;

	public override GameEventData data
	{
		get
		{
			return _animationData;
		}
		set
		{
			if (value is AnimationEventData)
				_animationData = value as AnimationEventData;
		}
	}

	/// <summary>
	/// Reports the runtime type of the current payload, or null when none is assigned.
	/// </summary>
	public override Type GetDataType()
	{
		return data?.GetType();
	}
}
