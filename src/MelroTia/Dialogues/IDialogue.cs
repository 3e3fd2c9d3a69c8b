/*
 * Declares a dialogue contract: current chats, restarting, and option selection that returns
 * actions.
 */
namespace MelroTia.Dialogues
{
    public interface IDialogue
    {
        IDialogueChat[] AvailableChats { get; }

        void Restart();

        DialogueAction[] SelectOption(int option, bool skipActions = false);
    }
}
