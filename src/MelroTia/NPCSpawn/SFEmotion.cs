/*
 * Makes a spawned NPC play one configured emotion and, for random, story and talent NPCs, can
 * replay it after it is cancelled. A generated NPC is driven through its spawner's cosmetic
 * Animator and HooksManager; the Animator's controller is captured at spawn and put back at
 * despawn. Other NPCs go through their CharacterBase. When reactiveEmotionWhenCanceled is set, the
 * cancel event starts a coroutine that waits for an idle game state, moves the NPC back to this
 * feature's transform, plays the emotion again and resubscribes for the next cancel. OnDisable
 * stops that cycle.
 */
using System;
using System.Collections;
using UnityEngine;
using MelroTia.Dialogues;

namespace MelroTia.NPCSpawn
{
    public class SFEmotion : SpawnFeature
    {
        public DialogueEmotion Emotion;

        [SerializeField]
        private bool reactiveEmotionWhenCanceled = true;

        /// <summary>
        /// The delay handed to every PlayEmotion call, limited to the 0–1 range in the inspector.
        /// </summary>
        [SerializeField]
        [Range(0, 1)]
        private float delayEmotion;

        /// <summary>
        /// Read only for random NPCs, whose AICharacterControl gets SetActiveObstacleAI(true) right
        /// after the emotion starts.
        /// </summary>
        [SerializeField]
        private bool colisionEnabled;

        /// <summary>
        /// The controller the cosmetic Animator had at generated spawn. It is restored on despawn
        /// so the NPC leaves with the controller it came with.
        /// </summary>
        private RuntimeAnimatorController _prevAnim;

        /// <summary>
        /// The last random, story or talent NPC spawned through this feature. The reactive
        /// coroutine and OnDisable work on it, so a second spawn replaces the first.
        /// </summary>
        private CharacterBase characterBase;

        /// <summary>
        /// The single pending reactive wait; null when none is running.
        /// </summary>
        private Coroutine reactiveEmotionCoroutine;

        protected override void OnDespawnGeneratedNPC(GameObject npc)
        {
            if (Emotion != null)
            {
                Animator animator = Spawner.CurrentCosmetic.GetComponent<Animator>();
                Emotion.CancelEmotion(animator);

                // HOOKS: Despawn Hooks
                HooksManager hm = Spawner.CurrentCosmetic.GetComponent<HooksManager>();
                if (hm != null)
                {
                    hm.DespawnHooks();
                }

                if (_prevAnim != null && animator != null)
                {
                    animator.runtimeAnimatorController = _prevAnim;
                }
            }
        }
        protected override void OnDespawnRandomNPC(RandomCharacterController npc)
        {
            if (Emotion != null)
            {
                CharacterBase characterBase = npc.GetComponent<CharacterBase>();
                if (characterBase != null)
                {
                    characterBase.CancelEmotion(true);
                }
            }
        }
        protected override void OnDespawnStoryNPC(StoryNPCController npc)
        {
            if (Emotion != null)
            {
                CharacterBase characterBase = npc.GetComponent<CharacterBase>();
                if (characterBase != null)
                {
                    characterBase.CancelEmotion(true);
                }
            }
        }
        protected override void OnDespawnTalentNPC(TalentNPCController npc)
        {
            if (Emotion != null)
            {
                CharacterBase characterBase = npc.GetComponent<CharacterBase>();
                if (characterBase != null)
                {
                    characterBase.CancelEmotion(true);
                }
            }
        }

        protected override void OnSpawnGeneratedNPC(GameObject npc)
        {
            if (Emotion != null)
            {
                Animator animator = Spawner.CurrentCosmetic.GetComponent<Animator>();
                if (animator != null)
                {
                    _prevAnim = animator.runtimeAnimatorController;
                }

                // HOOKS: Despawn Hooks
                HooksManager hm = Spawner.CurrentCosmetic.GetComponent<HooksManager>();
                // Hooks left over on the cosmetic are cleared before the emotion is played.
                if (hm != null)
                {
                    hm.DespawnHooks();
                }
                Emotion.PlayEmotion(animator, hm, Spawner.CustomNPCSex, delayEmotion);
            }
        }
        protected override void OnSpawnRandomNPC(RandomCharacterController npc)
        {
            if (Emotion != null)
            {
                characterBase = npc.GetComponent<CharacterBase>();
                if (characterBase != null)
                {
                    characterBase.PlayEmotion(Emotion, 0, delayEmotion);

                    if (reactiveEmotionWhenCanceled)
                    {
                        // Subscribed after PlayEmotion, so a later cancel of this play triggers
                        // OnReactiveEmotion.
                        characterBase.onEmotionCanceled += OnReactiveEmotion;
                    }

                    if (colisionEnabled)
                    {
                        AICharacterControl ai = characterBase.GetComponentInChildren<AICharacterControl>();
                        if (ai != null)
                        {
                            ai.SetActiveObstacleAI(true);
                        }
                    }
                }
            }
        }
        protected override void OnSpawnStoryNPC(StoryNPCController npc)
        {
            if (Emotion != null)
            {
                characterBase = npc.GetComponent<CharacterBase>();
                if (characterBase != null)
                {
                    characterBase.PlayEmotion(Emotion, 0, delayEmotion);

                    if (reactiveEmotionWhenCanceled)
                    {
                        characterBase.onEmotionCanceled += OnReactiveEmotion;
                    }
                }
            }
        }
        protected override void OnSpawnTalentNPC(TalentNPCController npc)
        {
            if (Emotion != null)
            {
                characterBase = npc.GetComponent<CharacterBase>();
                if (characterBase != null)
                {
                    characterBase.PlayEmotion(Emotion, 0, delayEmotion);

                    if (reactiveEmotionWhenCanceled)
                    {
                        characterBase.onEmotionCanceled += OnReactiveEmotion;
                    }
                }
            }
        }

        protected void OnDisable()
        {
            // Stopping the wait and unsubscribing keeps a disabled feature from warping its NPC or
            // replaying the emotion.
            if (reactiveEmotionCoroutine != null)
            {
                StopCoroutine(reactiveEmotionCoroutine);
                reactiveEmotionCoroutine = null;
            }

            if (characterBase != null && characterBase.onEmotionCanceled != null)
            {
                characterBase.onEmotionCanceled -= OnReactiveEmotion;
            }
        }


        private void OnReactiveEmotion()
        {
            // Restarting instead of stacking means several cancels in a row leave only one wait
            // running.
            if (reactiveEmotionCoroutine != null)
            {
                StopCoroutine(reactiveEmotionCoroutine);
                reactiveEmotionCoroutine = null;
            }

            // Unity will not start a coroutine on an inactive GameObject, so the replay is skipped
            // when this object is inactive or destroyed.
            if (this != null &&
                gameObject != null && gameObject.activeInHierarchy)
            {
                reactiveEmotionCoroutine = StartCoroutine(OnCheckReactiveEmotion());
            }
        }

        private IEnumerator OnCheckReactiveEmotion()
        {
            if (characterBase.gameObject == null)
            {
                yield break;
            }

            // Unsubscribed during the wait so cancels before the replay do not restart it; the end
            // of this coroutine subscribes again after playing.
            characterBase.onEmotionCanceled -= OnReactiveEmotion;

            // Espera Idle
            do
            {
                // The game state is checked every 4.5 seconds, and at least one wait always
                // happens even if the game is already idle. If GameStateManager.instance
                // disappears, the loop ends and the check below stops the coroutine.
                yield return Yielder.Seconds(4.5f, "SFEmotion");
            }
            while (GameStateManager.instance != null &&
                    !(GameStateManager.instance.currentState is GameStateIdleBase));
            if (GameStateManager.instance == null || characterBase == null)
            {
                yield break;
            }

            // Comprunar si el NPC sigue existiendo
            if (characterBase.gameObject == null)
            {
                yield break;
            }

            // Warp NPC
            if (characterBase.TryGetComponent<ThirdPersonCharacter>(out var tpc))
            {
                // Puts the NPC back on this feature's position and rotation, through
                // ThirdPersonCharacter.Warp when the NPC has one and by setting the transform
                // directly otherwise.
                tpc.Warp(transform.position, transform.rotation);
            }
            else
            {
                characterBase.transform.position = transform.position;
                characterBase.transform.rotation = transform.rotation;
            }

            // Cleared because this run is finishing, so the next cancel starts a new wait.
            reactiveEmotionCoroutine = null;
            characterBase.PlayEmotion(Emotion, 0, delayEmotion);
            characterBase.onEmotionCanceled += OnReactiveEmotion;
        }
    }
}
