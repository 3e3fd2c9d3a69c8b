/*
 * Declares a dialogue action contract with a single parameterless Execute method.
 */
namespace MelroTia.Dialogues
{
    public interface IDialogueAction
    {
        void Execute();
    }
}
