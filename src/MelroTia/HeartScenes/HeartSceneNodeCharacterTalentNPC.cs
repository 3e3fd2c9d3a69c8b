/*
 * Places a talent NPC, picked by YoutuberID from the Character input, at a scene position and can
 * destroy it when the step finishes. The controller is looked up once and cached in _talent, so
 * Apply and MoveTo reuse the same object for as long as this node asset lives. FinishAnimCharacter
 * destroys that cached object when destroyNPC is set.
 */
using XNode;
using System;
using UnityEngine;
using Object = UnityEngine.Object;

namespace MelroTia.HeartScenes
{
    [Node.CreateNodeMenu("Heart Scene/Character Talent NPC")]
    [Node.NodeWidth(350)]
    [Node.NodeTint("#cc8800")]
    public class HeartSceneNodeCharacterTalentNPC : HeartSceneNodeCharacter
    {
        public YoutuberID Character;
        public bool destroyNPC = false;
        private TalentNPCController _talent;

        public override YoutuberID GetCharacter()
        {
            // A connected input overrides Character and is stored back into it.
            Character = GetInputValue(nameof(Character), Character);
            return Character;
        }

        protected override void Apply(Action onComplete)
        {
            if (_talent == null)
            {
                _talent = ManagerSingleton<NPCManager>.instance.GetTalentNPCByID(GetCharacter());
            }
            if (_talent != null)
            {
                goReference = _talent.CharBase;
                if (characterPosition != null)
                {
                    _talent.CharBase.EnableWalking(false);
                    // The warp uses the identity rotation. The final yaw from charRotation is set
                    // directly on the transform in the callback, before completing.
                    _talent.WarpTo(characterPosition.charPosition, Quaternion.identity, () =>
                    {
                        _talent.transform.rotation = Quaternion.Euler(0, characterPosition.charRotation, 0);
                        CompleteDelayed(onComplete);
                    });
                }
                else
                {
                    CompleteDelayed(onComplete);
                }
            }
            else
            {
                CompleteDelayed(onComplete);
            }
        }

        protected override void FinishAnimCharacter()
        {    
            if (destroyNPC && _talent != null)
            {
                // Only the controller cached by an earlier Apply or MoveTo can be destroyed; if
                // neither ran, nothing happens.
                Destroy(_talent.gameObject);
            }
        }

        protected override void MoveTo(Action onComplete)
        {
            if (_talent == null)
            {
                _talent = ManagerSingleton<NPCManager>.instance.GetTalentNPCByID(GetCharacter());
            }
            if (_talent != null)
            {
                goReference = _talent.CharBase;
                // Unlike Apply, this walks the NPC with its MoveTo instead of warping it, and only
                // when it is out of place.
                if (HasToMove(goReference) || HasToRotate(goReference))
                {
                    goReference.CancelEmotion();
                    Quaternion rot = Quaternion.Euler(0, characterPosition.charRotation, 0);
                    _talent.MoveTo(characterPosition.charPosition, rot, () =>
                    {
                        CompleteDelayed(onComplete);
                    });
                }
                else
                {
                    CompleteDelayed(onComplete);
                }
            }
            else
            {
                CompleteDelayed(onComplete);
            }
        }
    }
}
