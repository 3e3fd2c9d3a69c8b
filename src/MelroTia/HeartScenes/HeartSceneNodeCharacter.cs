using System;
using UnityEngine;
using XNode;

namespace MelroTia.HeartScenes
{
    // A character of the scene: placed the first time a step plays it, moved by the later steps.
    public abstract class HeartSceneNodeCharacter : HeartSceneNode
    {
        [Output(ShowBackingValue.Never)]
        public HeartSceneNodeCharacter output;

        [Input(ShowBackingValue.Never, ConnectionType.Override)]
        public HeartSceneNodePosition characterPosition;

        public bool vanish;

        protected CharacterBase goReference;
        protected HeartSceneDefinition sceneController;

        protected abstract void Apply(Action onComplete);
        protected abstract void MoveTo(Action onComplete);
        protected abstract void FinishAnimCharacter();
        public abstract YoutuberID GetCharacter();

        public virtual string GetCharacterKey()
        {
            return GetCharacter().ToString();
        }

        public override object GetValue(NodePort port)
        {
            return port.fieldName == nameof(output) ? this : null;
        }

        // True when the step has to wait for onComplete.
        public bool PlayCharacter(HeartSceneDefinition _sceneController, Action<HeartSceneNodeCharacter> onComplete)
        {
            sceneController = _sceneController;
            characterPosition = GetInputValue(nameof(characterPosition), characterPosition);
            string key = GetCharacterKey();
            if (sceneController.usedCharsReferences.ContainsKey(key))
            {
                if (characterPosition == null)
                {
                    return false;
                }
                MoveTo(() => onComplete?.Invoke(this));
                return true;
            }
            sceneController.alreadyStartedCharacters?.Add(GetCharacter());
            Apply(() =>
            {
                if (goReference != null)
                {
                    sceneController.usedCharsReferences[key] = goReference;
                }
                onComplete?.Invoke(this);
            });
            return true;
        }

        public void FinishAnim()
        {
            FinishAnimCharacter();
        }

        // Completes on a later frame, after the step has counted the character as pending.
        protected void CompleteDelayed(Action onComplete)
        {
            NorsatixController.Instance.StartCoroutine(Utils.DelayedFunction(() => onComplete?.Invoke()));
        }

        protected bool HasToMove(CharacterBase character)
        {
            return characterPosition != null && character != null && Vector3.Distance(character.transform.position, characterPosition.charPosition) > 0.1f;
        }

        protected bool HasToRotate(CharacterBase character)
        {
            return characterPosition != null && character != null && Quaternion.Angle(character.transform.rotation, Quaternion.Euler(0, characterPosition.charRotation, 0)) > 1f;
        }
    }
}
