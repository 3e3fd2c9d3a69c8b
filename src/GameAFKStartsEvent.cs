/*
 * Game event whose payload bundles three boolean mode flags, set together through the only
 * declared constructor. The data setter keeps only GameAFKStartsEventData values, and GetDataType
 * reports that type.
 */
using UnityEngine;
using System;

[System.Serializable]
public class GameAFKStartsEventData : GameEventData 
{
	public GameAFKStartsEventData(bool playervsAI, bool loopAIvsBot, bool loopAIvsBotAfterPlayer)
	{
		this.playervsAI = playervsAI;
		this.loopAIvsBot = loopAIvsBot;
		this.loopAIvsBotAfterPlayer = loopAIvsBotAfterPlayer;
	}

	public bool playervsAI;
	public bool loopAIvsBot;
	public bool loopAIvsBotAfterPlayer;
}

[CreateAssetMenu(menuName = "Game Events/GameAFKStarts", fileName = "EventGameAFKStarts")]
public class GameAFKStartsEvent : GameEvent 
{
	[Space]
	[SerializeField] private GameAFKStartsEventData _text;

	public override GameEventData data
	{
		get
		{
			return _text;
		}
		set
		{
			if (value is GameAFKStartsEventData)
				_text = value as GameAFKStartsEventData;
		}
	}

	public override Type GetDataType()
	{
		return typeof(GameAFKStartsEventData);
	}
}
