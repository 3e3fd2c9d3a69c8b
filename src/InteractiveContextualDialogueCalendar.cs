/*
 * Replaces the inherited dialogue action with an empty one, so executing opens no dialogue.
 */
using MelroTia.UI;

public class InteractiveContextualDialogueCalendar : InteractiveContextualDialogue
{
    public TimeManager time;

	protected override void ExecuteAction()
	{
	}
}
