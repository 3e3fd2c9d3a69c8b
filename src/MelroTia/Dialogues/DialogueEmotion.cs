/*
 * A reusable emotion asset that plays an animation, spawns hooks and plays a sound on a character,
 * and can undo them. Playback runs as a coroutine on NorsatixController: after an optional delay
 * it swaps in the animation definition's animator and plays it, then spawns hooks after the hooks
 * delay. There are two Play/Cancel pairs. The CharacterBase pair also handles audio and the global
 * variables and tracks the running enumerator, while the Animator pair tracks the Coroutine
 * handle. Each Cancel stops only the routine that its matching Play started.
 */
using System;
using System.Collections;
using UnityEngine;

namespace MelroTia.Dialogues
{
    [CreateAssetMenu(menuName = "Dialogues/Emotion", fileName = "Emotion")]
    [Serializable]
    public class DialogueEmotion : ScriptableObject
    {
        [SerializeField] private AnimationDefinition animationDefinition;
        [SerializeField] private float hooksSpawnDelay = 0f;
        [SerializeField] private HooksDefinition hooksDefinition;
        [SerializeField] private string audioName;
        [SerializeField] private float audioDelay;
        [SerializeField] private bool audioForce2D;

        /// <summary>
        /// Optional. When set, its ChangeValue runs on every call to the CharacterBase overload of
        /// PlayEmotion.
        /// </summary>
        public GlobalVarCondition GlobalVarOnPlay;
        
        /// <summary>
        /// Optional. When set, its ChangeValue runs on every call to the CharacterBase overload of
        /// CancelEmotion.
        /// </summary>
        public GlobalVarCondition GlobalVarOnCancel;
        
        private static float ANIM_TRANSITION_DURATION = 0.25f;

        /// <summary>
        /// These are fields on a shared asset, so they hold only the most recent play. A new play
        /// replaces the tracked routine without stopping the earlier one.
        /// </summary>
        private CharacterBase characterPlaying;
        private IEnumerator emotionPlaying;

        public void PlayEmotion(CharacterBase _characterPlaying, float delayEmotion = 0f)
        {
            characterPlaying = _characterPlaying;
            
            // The sound and the global variable change happen at once, while the animation waits
            // inside the coroutine. The same delay is passed to the sound call.
            emotionPlaying = cPlayEmotion(characterPlaying.animator, characterPlaying.hooksManager, characterPlaying.characterSex, delayEmotion);
            NorsatixController.Instance.StartCoroutine(emotionPlaying);

            if (!string.IsNullOrEmpty(audioName) && _characterPlaying.soundManager != null)
            {
                _characterPlaying.soundManager.playSoundDelay(audioName, delayEmotion, audioForce2D);
            }

            if (GlobalVarOnPlay != null)
            {
                GlobalVarOnPlay.ChangeValue();
            }
        }

        public void CancelEmotion(CharacterBase _characterPlaying)
        {
            characterPlaying = _characterPlaying;
            
            // Stops the tracked routine if it is still running. A finished routine has already
            // cleared this field itself.
            if (emotionPlaying != null)
                NorsatixController.Instance.StopCoroutine(emotionPlaying);

            if (!string.IsNullOrEmpty(audioName) && _characterPlaying.soundManager != null)
            {
                _characterPlaying.soundManager.stopSound(audioName);
            }

            emotionPlaying = null;

            // The animator restore and hook despawn run even when nothing was playing.
            animationDefinition.RestorePrevAnimatorController(characterPlaying.animator);
            hooksDefinition.DespawnHooks();

            if (GlobalVarOnCancel != null)
            {
                GlobalVarOnCancel.ChangeValue();
            }
        }

        private IEnumerator cPlayEmotion(Animator animator, HooksManager hooksManager, ESex sex, float delayEmotion = 0f)
        {
            // With no animation name, nothing is delayed, played or spawned, and the routine only
            // clears its tracker.
            if (!string.IsNullOrEmpty(animationDefinition.animation))
            {
                if (delayEmotion > 0)
                {
                    yield return Yielder.Seconds(delayEmotion, "DialogueEmotion");
                }
                
                animationDefinition.ReplaceAnimatorAndPlay(animator, sex);

                // hooks
                if (hooksSpawnDelay > 0 && delayEmotion < hooksSpawnDelay)
                {
                    // The hooks delay counts from the start of the routine, so time already spent
                    // on the emotion delay is subtracted. For example, an emotion delay of 0.5 and
                    // a hooks delay of 1.5 wait another 1.0. If the emotion delay is already past
                    // the hooks delay, hooks spawn right after the animation starts.
                    yield return Yielder.Seconds(hooksSpawnDelay - delayEmotion, "DialogueEmotion");
                }

                hooksDefinition.SpawnHooks(hooksManager);
            }
            
            // This clears the CharacterBase tracker even when the routine was started by the
            // Animator overload.
            emotionPlaying = null;
        }

        /// <summary>
        /// Asks the animation definition to clear its stored old look-at target, when a definition
        /// is assigned.
        /// </summary>
        public void CancelOldLookAt()
        {
            if (animationDefinition != null)
            {
                animationDefinition.SetOldLookAtToNull();
            }
        }

        private Coroutine _routineEmotion;

        /// <summary>
        /// Starts the same routine without touching audio or the global variables, and keeps the
        /// Coroutine handle for CancelEmotion(Animator).
        /// </summary>
        public void PlayEmotion(Animator animator, HooksManager hooks, ESex sex, float delayEmotion = 0f)
        {
            _routineEmotion = NorsatixController.Instance.StartCoroutine(cPlayEmotion(animator, hooks, sex, delayEmotion));
        }

        public void CancelEmotion(Animator animator)
        {
            if (_routineEmotion != null)
            {
                // When the controller instance is gone, stopping is skipped, but the handle is
                // still cleared.
                if (NorsatixController.Instance != null)
                {
                    NorsatixController.Instance.StopCoroutine(_routineEmotion);
                }

                _routineEmotion = null;
            }
            
            // Unlike the CharacterBase overload, this does not stop audio or change
            // GlobalVarOnCancel.
            animationDefinition.RestorePrevAnimatorController(animator);
            hooksDefinition.DespawnHooks();
        }
    }
}
