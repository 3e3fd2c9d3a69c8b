
/*
 * Declares a chat entry's contract: its text and participants' emotions.
 */
namespace MelroTia.Dialogues
{
    public interface IDialogueChat
    {
        string Text { get; }

        DialogueParticipantEmotion[] ParticipantsEmotions { get; }
    }
}
