/*
 * Dialogue node that broadcasts its assigned game event when run; with no event assigned it does
 * nothing.
 */
using UnityEngine;
using XNode;

namespace MelroTia.Dialogues
{
	[CreateNodeMenu("Dialogues/Actions/Events/Raise event")]
	public class DialogueActionRaiseEvent : DialogueAction
	{
		[SerializeField]
		private GameEvent _gameEvent;

		public override void Execute()
		{
			if (_gameEvent != null)
			{
				_gameEvent.Broadcast();
			}
		}

		public override bool IsAvailable()
		{
			return true;
		}
	}
}
