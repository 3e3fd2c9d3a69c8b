using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using XNode;

namespace MelroTia.Dialogues
{
    [CreateAssetMenu(menuName = "Dialogues/Dialogue Graph")]
    public class DialogueGraph : NodeGraph, IDialogue
    {
        // The chats a step offers and the actions met on the way to them.
        private class Step
        {
            public readonly List<DialogueChat> chats = new List<DialogueChat>();
            public readonly List<DialogueAction> actions = new List<DialogueAction>();
        }

        private Step _current;
        // Conditions may change state when checked, so each option is walked once per step.
        private Dictionary<int, Step> _next;

        public IDialogueChat[] AvailableChats => _current != null ? _current.chats.ToArray<IDialogueChat>() : new IDialogueChat[0];

        // Name of the speaker of the available question.
        public string NpcLocale
        {
            get
            {
                foreach (IDialogueChat chat in AvailableChats)
                {
                    if (chat is DialogueChatQuestion question && question.GetSpeaker() != DialogueActor.None)
                    {
                        DB.Youtuber youtuber = DataManager.get != null ? DataManager.get.db.Youtuber.GetByID(question.GetSpeaker()) : null;
                        return youtuber != null ? LocaleManager.getLiteral(youtuber.name) : string.Empty;
                    }
                }
                return string.Empty;
            }
        }

        public DialogueEntry GetEntryNode()
        {
            return nodes.OfType<DialogueEntry>().FirstOrDefault();
        }

        // Starts at the saved state when one is stored and still reachable, else at the entry.
        public void Restart()
        {
            int state = DataManager.get != null ? DataManager.get.db.Variable.GetVariable(name + "State", 0) : 0;
            DialogueNode start = state != 0 ? nodes.OfType<DialogueActionSaveState>().FirstOrDefault(s => s._dialogueState == state && s.IsAvailable()) : null;
            if (start == null)
            {
                start = GetEntryNode();
            }
            _next = new Dictionary<int, Step>();
            _current = Walk(start != null ? start.GetOutputPort("_next") : null, new Step(), new HashSet<Node>());
        }

        public DialogueAction[] SelectOption(int option, bool skipActions = false)
        {
            Step next = Peek(option);
            List<DialogueAction> actions = new List<DialogueAction>(_current.actions);
            _current = next;
            _next = new Dictionary<int, Step>();
            actions.AddRange(_current.actions);
            _current.actions.Clear();
            return skipActions ? new DialogueAction[0] : actions.ToArray();
        }

        // The nodes an option leads to, with the actions still to hand out: none means the dialogue ends there.
        public List<DialogueNode> PeekOption(int option)
        {
            Step step = Peek(option);
            return step.chats.Concat<DialogueNode>(_current.actions).Concat(step.actions).ToList();
        }

        public void EndDialogue()
        {
            _current = null;
            _next = null;
            ForceChangeSpeaker(YoutuberID.None);
        }

        public void ForceChangeSpeaker(YoutuberID speaker)
        {
            foreach (DialogueChatQuestion question in nodes.OfType<DialogueChatQuestion>())
            {
                question.ForcedSepeakerID = speaker;
            }
        }

        private Step Peek(int option)
        {
            if (_current == null || _next == null)
            {
                _current = _current ?? new Step();
                _next = new Dictionary<int, Step>();
            }
            if (!_next.TryGetValue(option, out Step step))
            {
                DialogueChat chat = option >= 0 && option < _current.chats.Count ? _current.chats[option] : null;
                step = new Step();
                if (chat != null)
                {
                    var seen = new HashSet<Node>();
                    Walk(chat.GetOutputPort("_actions"), step, seen);
                    Walk(chat.GetOutputPort("_next"), step, seen);
                }
                _next[option] = step;
            }
            return step;
        }

        // Chats end a walk; conditions lead on through the port they pick; actions are collected.
        private Step Walk(NodePort port, Step step, HashSet<Node> seen)
        {
            if (port == null)
            {
                return step;
            }
            foreach (NodePort target in port.GetConnections())
            {
                Node node = target.node;
                if (node == null || !seen.Add(node))
                {
                    continue;
                }
                if (node is DialogueChat chat && chat.IsAvailable())
                {
                    step.chats.Add(chat);
                }
                else if (node is DialogueCondition condition && condition.IsAvailable())
                {
                    Walk(condition.Check(), step, seen);
                }
                else if (node is DialogueAction action && action.IsAvailable())
                {
                    step.actions.Add(action);
                }
            }
            return step;
        }
    }
}
