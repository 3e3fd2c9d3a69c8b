/*
 * Defines the shared base for chat nodes and the per-participant emotion entries they carry. A
 * chat holds a locale key whose parameters are filled from dynamic input ports. The name of each
 * such port splits on a space, and its second word is an integer index. Reading Text pulls every
 * connected value into its slot before returning the locale string. Creating a connection copies
 * the value in at once when the slot already exists.
 */
using UnityEngine;
using XNode;

namespace MelroTia.Dialogues
{
    [System.Serializable]
    public class DialogueParticipantEmotion
    {
        public YoutuberID youtuberID;
        public DialogueEmotion emotion;
        public float delayEmotion;

        /// <summary>
        /// A None ID means the caller's character is used. If no character is passed, or none is
        /// found for the ID, nothing plays.
        /// </summary>
        public void PlayEmotion(System.Action callback = null, CharacterBase destCharacter = null)
        {
            CharacterBase character = null;
            if (youtuberID == YoutuberID.None)
            {
                if (destCharacter != null)
                {
                    character = destCharacter;
                }
            }
            else
            {
                character = ReferencesManager.GetCharacter(youtuberID);
            }

            if (character != null)
            {
                character.PlayEmotion(emotion, delayEmotion: delayEmotion, callback: callback);
            }
        }

        /// <summary>
        /// Resolves the character the same way as PlayEmotion and passes resumeMovement on to it.
        /// </summary>
        public void CancelEmotion(CharacterBase destCharacter = null, bool resumeMovement = true)
        {
            CharacterBase character = null;
            if (youtuberID == YoutuberID.None)
            {
                if (destCharacter != null)
                {
                    character = destCharacter;
                }
            }
            else
            {
                character = ReferencesManager.GetCharacter(youtuberID);
            }

            if (character != null)
            {
                character.CancelEmotion(resumeMovement);
            }
        }
    }

    public abstract class DialogueChat : DialogueNode, IDialogueChat
    {
        [SerializeField] private DialogueAction _actions;
        [SerializeField] private LocaleKey _key;
        [SerializeField] private DialogueParticipantEmotion[] _participantsEmotions;
        public LocaleKey Key { get => _key; set => _key = value; }

        public override object GetValue(NodePort port)
        {
            return null;
        }

        // Return dialogue text
        public string Text
        {
            get
            {
                foreach (var input in DynamicInputs)
                {
                    // A name such as "p 3" splits into two parts; names with fewer than two parts
                    // are not parameter ports and are skipped.
                    string[] strings = input.fieldName.Split(' ');
                    if (strings.Length < 2) continue;

                    int index;
                    if (int.TryParse(strings[1], out index))
                    {
                        // Ensure parameters count is greater than index

                        if (_key.parameters.Count <= index)
                        {
                            // Pads with empty strings up to the index: with 1 parameter and index
                            // 3, slots 1, 2 and 3 are added, giving 4.
                            for (int c = _key.parameters.Count; c <= index; c++)
                            {
                                _key.parameters.Add("");
                            }
                        }

                        // The index >= 0 check covers negative numbers such as "-1", which
                        // TryParse accepts.
                        if (_key.parameters.Count > index && index >= 0)
                        {
                            // The current parameter is the fallback, so an unconnected port leaves
                            // the slot as it was.
                            _key.parameters[index] = GetInputValue(input.fieldName, _key.parameters[index]);
                        }
                    }


                }
                return _key?.locale ?? string.Empty;
            }
        }

        public override bool IsAvailable()
        {
            return true;
        }

        public DialogueParticipantEmotion[] ParticipantsEmotions { get => _participantsEmotions; }

        public override void OnCreateConnection(NodePort from, NodePort to)
        {
            base.OnCreateConnection(from, to);

            int index;
            // Unlike Text, this does not pad the list, so an out-of-range index is filled only
            // when Text is next read.
            if (to.IsDynamic && to.fieldName.Split(' ').Length > 1 && int.TryParse(to.fieldName.Split(' ')[1], out index)
                && _key.parameters != null && _key.parameters.Count > index)
            {
                _key.parameters[index] = GetInputValue(to.fieldName, _key.parameters[index]);
            }
        }

    }
}
