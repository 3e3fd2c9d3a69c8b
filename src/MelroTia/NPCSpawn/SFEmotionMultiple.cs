/*
 * Cycles a spawned NPC through a random sequence of emotions for as long as the feature stays
 * enabled. Each spawn handler starts PlayingEmotions with a callback suited to the NPC kind: a
 * generated NPC is driven through the spawner's cosmetic Animator and HooksManager, and other NPCs
 * through their CharacterBase. The coroutine waits until the game is idle or in the heart scene,
 * picks an emotion with GetNewEmotion, and passes it to the callback and to OnEmotionChanged. It
 * then holds that emotion for a random time between MinDuration and MaxDuration and repeats.
 * Despawn stops every coroutine of this component and cancels the emotion still playing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using MelroTia.Dialogues;

namespace MelroTia.NPCSpawn
{
    public class SFEmotionMultiple : SpawnFeature
    {
        /// <summary>
        /// These bound how long each emotion is held, handed to Yielder.Seconds as the wait length.
        /// </summary>
        public float MinDuration = 10f;
        public float MaxDuration = 20f;

        [Serializable]
        public class EmotionEvent : UnityEvent<DialogueEmotion> { }
        /// <summary>
        /// Raised with each newly chosen emotion, after the NPC callback, and with null when the
        /// pick is null.
        /// </summary>
        public EmotionEvent OnEmotionChanged;

        /// <summary>
        /// Every handler does nothing when this list is null or empty, so no cycle starts.
        /// </summary>
        public List<DialogueEmotion> Emotions = new List<DialogueEmotion>();

        /// <summary>
        /// Read only for random NPCs, whose AICharacterControl gets SetActiveObstacleAI(true) each
        /// time a non-null emotion starts.
        /// </summary>
        [SerializeField]
        private bool colisionEnabled;

        /// <summary>
        /// The emotion before _currentEmotion. GetNewEmotion avoids repeating it, and a generated
        /// NPC's callback cancels it when the new pick is null.
        /// </summary>
        private DialogueEmotion _lastEmotion;
        private DialogueEmotion _currentEmotion;

        /// <summary>
        /// The controller of the cosmetic Animator, captured at generated spawn and put back at
        /// despawn.
        /// </summary>
        private RuntimeAnimatorController _prevAnim;

        protected override void OnDespawnGeneratedNPC(GameObject npc)
        {
            if (Emotions != null && Emotions.Count > 0)
            {
                // The cycle is stopped first so no new pick lands after the cancel;
                // StopAllCoroutines also ends any other coroutine this component runs.
                StopAllCoroutines();
                Animator animator = Spawner.CurrentCosmetic.GetComponent<Animator>();
                // Skipped when the first wait never finished, since nothing has been played yet.
                if (_currentEmotion != null)
                {
                    _currentEmotion.CancelEmotion(animator);
                }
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
            if (Emotions != null && Emotions.Count > 0)
            {
                StopAllCoroutines();
                CharacterBase characterBase = npc.GetComponent<CharacterBase>();
                // Cancelling is skipped when no emotion has been picked yet.
                if (characterBase != null && _currentEmotion != null)
                {
                    characterBase.CancelEmotion(true);
                }
            }
        }
        protected override void OnDespawnStoryNPC(StoryNPCController npc)
        {
            if (Emotions != null && Emotions.Count > 0)
            {
                StopAllCoroutines();
                CharacterBase characterBase = npc.GetComponent<CharacterBase>();
                if (characterBase != null && _currentEmotion != null)
                {
                    characterBase.CancelEmotion(true);
                }
            }
        }
        protected override void OnDespawnTalentNPC(TalentNPCController npc)
        {
            if (Emotions != null && Emotions.Count > 0)
            {
                StopAllCoroutines();
                CharacterBase characterBase = npc.GetComponent<CharacterBase>();
                if (characterBase != null && _currentEmotion != null)
                {
                    characterBase.CancelEmotion(true);
                }
            }
        }

        protected override void OnSpawnGeneratedNPC(GameObject npc)
        {
            if (Emotions != null && Emotions.Count > 0)
            {
                Animator animator = Spawner.CurrentCosmetic.GetComponent<Animator>();
                if (animator != null)
                {
                    _prevAnim = animator.runtimeAnimatorController;
                }
                HooksManager hm = Spawner.CurrentCosmetic.GetComponent<HooksManager>();
                // The Animator and HooksManager are looked up once here and captured by the
                // callback, which clears hooks before each new emotion.
                StartCoroutine(PlayingEmotions((e) =>
                {
                    if (hm != null)
                    {
                        hm.DespawnHooks();
                    }
                    if (e != null)
                    {
                        e.PlayEmotion(animator, hm, Spawner.CustomNPCSex);
                    }
                    else if (_lastEmotion != null)
                    {
                        // _lastEmotion holds what was playing before this pick, so a null pick
                        // cancels that emotion on the Animator.
                        _lastEmotion.CancelEmotion(animator);
                    }
                }));
            }
        }
        protected override void OnSpawnRandomNPC(RandomCharacterController npc)
        {
            if (Emotions != null && Emotions.Count > 0)
            {
                CharacterBase characterBase = npc.GetComponent<CharacterBase>();
                if (characterBase != null)
                {
                    HooksManager hm = characterBase.hooksManager;
                    StartCoroutine(PlayingEmotions((e) =>
                    {
                        if (hm != null)
                        {
                            hm.DespawnHooks();
                        }
                        if (e != null)
                        {
                            characterBase.PlayEmotion(e);
                            if (colisionEnabled)
                            {
                                AICharacterControl ai = characterBase.GetComponentInChildren<AICharacterControl>();
                                if (ai != null)
                                {
                                    ai.SetActiveObstacleAI(true);
                                }
                            }
                        }
                        else
                        {
                            // A null pick cancels whatever the NPC is playing.
                            characterBase.CancelEmotion(true);
                        }
                    }));
                }
            }
        }
        protected override void OnSpawnStoryNPC(StoryNPCController npc)
        {
            if (Emotions != null && Emotions.Count > 0)
            {
                CharacterBase characterBase = npc.GetComponent<CharacterBase>();
                if (characterBase != null)
                {
                    HooksManager hm = characterBase.hooksManager;
                    StartCoroutine(PlayingEmotions((e) =>
                    {
                        if (hm != null)
                        {
                            hm.DespawnHooks();
                        }
                        if (e != null)
                        {
                            characterBase.PlayEmotion(e);
                        }
                        else
                        {
                            characterBase.CancelEmotion(true);
                        }
                    }));
                }
            }
        }
        protected override void OnSpawnTalentNPC(TalentNPCController npc)
        {
            if (Emotions != null && Emotions.Count > 0)
            {
                CharacterBase characterBase = npc.GetComponent<CharacterBase>();
                if (characterBase != null)
                {
                    HooksManager hm = characterBase.hooksManager;
                    StartCoroutine(PlayingEmotions((e) =>
                    {
                        if (hm != null)
                        {
                            hm.DespawnHooks();
                        }
                        if (e != null)
                        {
                            characterBase.PlayEmotion(e);
                        }
                        else
                        {
                            characterBase.CancelEmotion(true);
                        }
                    }));
                }
            }
        }

        /// <summary>
        /// Picks the next emotion. An empty list gives null, a list of one gives its only entry,
        /// and the first pick takes any entry at random. After that it takes a random entry other
        /// than the previous one; for example, with [A, B, C] after A, the pick is B or C.
        /// </summary>
        private DialogueEmotion GetNewEmotion()
        {
            if (Emotions.Count == 0)
            {
                return null;
            }
            if (Emotions.Count == 1)
            {
                return Emotions[0];
            }
            if (_lastEmotion == null)
            {
                return Emotions[UnityEngine.Random.Range(0, Emotions.Count)];
            }
            else
            {
                // FindAll drops every entry equal to the previous one, so duplicates of it in the
                // list are excluded too.
                List<DialogueEmotion> newList = Emotions.FindAll(x => x != _lastEmotion);
                newList.Shuffle();
                return newList[0];
            }
        }

        private IEnumerator PlayingEmotions(Action<DialogueEmotion> onEmotion)
        {
            // Esperar a IDLE
            do
            {
                // The first pick comes at least 4.5 seconds after spawn. The wait goes on in
                // 4.5-second steps while the state is neither a GameStateIdleBase nor named
                // GameStateHeartScene.
                yield return Yielder.Seconds(4.5f, "SFEmotionMultiple");
            }
            while (GameStateManager.instance != null &&
                   (!(GameStateManager.instance.currentState is GameStateIdleBase) &&
                    GameStateManager.instance.currentState.name.CompareTo("GameStateHeartScene") != 0));
            // The loop also ends when GameStateManager.instance is null, and then the cycle stops
            // without playing anything.
            if (GameStateManager.instance == null)
            {
                yield break;
            }

            // Play New Emotion
            try
            {
                // Buscar nueva EM
                _lastEmotion = _currentEmotion;
                // _lastEmotion has just taken the previous pick, which lets GetNewEmotion avoid
                // repeating it.
                _currentEmotion = GetNewEmotion();

                // Event
                onEmotion?.Invoke(_currentEmotion);

                // Event
                OnEmotionChanged?.Invoke(_currentEmotion);
            }
            catch (Exception ex)
            {
                // An exception from the pick or from either callback is logged with the emotion's
                // name, and the cycle continues to the hold below.
                Debug.LogError("PlayingEmotions( " + (_currentEmotion != null ? _currentEmotion.name : "null") + " ) :: " + ex);
            }

            // Random.value lies between 0 and 1, so the hold spans MinDuration to MaxDuration; for
            // example, 10, 20 and 0.25 give 12.5.
            float duration = MinDuration + (UnityEngine.Random.value * (MaxDuration - MinDuration));
            // Esperar durante el tiempo de la EM
            yield return Yielder.Seconds(duration, "SFEmotionMultiple");

            // enabled is checked only after each hold, so disabling the component ends the cycle
            // when the current hold ends rather than at once, and this loop does not cancel the
            // emotion then playing.
            while (enabled)
            {
                // Each later round also waits at least 4.5 seconds, then polls the same
                // idle-or-heart-scene condition as the first round.
                yield return Yielder.Seconds(4.5f, "SFEmotionMultiple");

                while (GameStateManager.instance != null &&
                        (!(GameStateManager.instance.currentState is GameStateIdleBase) &&
                        GameStateManager.instance.currentState.name.CompareTo("GameStateHeartScene") != 0))
                {
                    yield return Yielder.Seconds(4.5f, "SFEmotionMultiple");
                }
                if (GameStateManager.instance == null)
                {
                    yield break;
                }

                // Play New Emotion
                try
                {
                    // Buscar nueva EM
                    _lastEmotion = _currentEmotion;
                    _currentEmotion = GetNewEmotion();

                    // Event
                    onEmotion?.Invoke(_currentEmotion);

                    // Event
                    OnEmotionChanged?.Invoke(_currentEmotion);
                }
                catch (Exception ex)
                {
                    Debug.LogError("PlayingEmotions( " + (_currentEmotion != null ? _currentEmotion.name : "null") + " ) :: " + ex);
                }

                duration = MinDuration + (UnityEngine.Random.value * (MaxDuration - MinDuration));
                // Esperar durante el tiempo de la EM
                yield return Yielder.Seconds(duration, "SFEmotionMultiple");

            }
        }
    }
}
