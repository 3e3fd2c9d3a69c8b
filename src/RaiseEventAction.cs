/*
 * Graph action that copies input port values into a GameEvent's data and broadcasts the event.
 */
using XNode;
using System.Reflection;

[CreateNodeMenu("Actions/Events/Raise Event")]
public class RaiseEventAction : ActionNode
{
	public GameEvent gameEvent;

	public override void ExecuteAction()
	{
		foreach (FieldInfo field in gameEvent.GetDataType().GetFields())
		{
			// Each public field of the data type is filled from the input port with the same name.
			// A null input leaves that field's previous value.
			if (GetInputPort(field.Name).GetInputValue() != null)
			{
				field.SetValue(gameEvent.data, GetInputPort(field.Name).GetInputValue());
			}
		}
		gameEvent.Broadcast();
	}
}
