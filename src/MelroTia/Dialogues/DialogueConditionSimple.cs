/*
 * Base class for two-way condition nodes, giving them the _true and _false ports that their Check
 * methods name.
 */
using UnityEngine;
using XNode;

namespace MelroTia.Dialogues
{
    public abstract class DialogueConditionSimple : DialogueCondition
    {
        [SerializeField] protected DialogueNode _true;
        [SerializeField] protected DialogueNode _false;
    }
}
