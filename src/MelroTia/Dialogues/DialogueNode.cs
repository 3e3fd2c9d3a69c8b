using XNode;

namespace MelroTia.Dialogues
{
    public abstract class DialogueNode : Node
    {
        public virtual bool IsAvailable()
        {
            return true;
        }
    }
}
