/*
 * Plays a looping sequence of dialogue emotions on whichever NPC its spawner produces, and lets an
 * integer game event switch to another sequence. Each spawn hook starts the PlayingEmotions
 * coroutine with a callback suited to that kind of NPC. The coroutine asks GetNewEmotion for the
 * next entry and a random duration, passes the emotion to the callback and to OnEmotionChanged,
 * then waits that long. OnEnable picks the initial sequence, OnBroadcast swaps sequences mid-loop,
 * and the despawn hooks stop all coroutines and undo the emotion. The coroutine and these handlers
 * share currentSequence, indexSequence, currentEmotion and durationEmotion.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using MelroTia.Dialogues;

namespace MelroTia.NPCSpawn
{
    public class SFEmotionMultipleSequentialLoop : SpawnFeature, IGameEventListener
    {
        #region SERIALIZABLE_FIELDS
        
        [Serializable]
        public class EmotionEvent : UnityEvent<DialogueEmotion> { }

        [Serializable]
        public struct EmotionsSequences
        {
            [SerializeField] private int initialSequence;
            [SerializeField] private EmotionsSequence[] emotions;

            public Emotion[] GetInitialSequence()
            {
                return GetSequence(this.initialSequence);
            }

            /// <summary>
            /// Returns the sequence at index when it is in range, falls back to the first sequence
            /// otherwise, and returns null only when there are none. For example, index 5 with two
            /// sequences yields sequence 0.
            /// </summary>
            public Emotion[] GetSequence(int index)
            {
                if (index > -1 && index < emotions.Length)
                {
                    return emotions[index].emotions;
                }

                if (emotions != null && emotions.Length > 0)
                {
                    return emotions[0].emotions;
                }

                return null;
            }
        }

        [Serializable]
        public struct Emotion
        {
            /// <summary>
            /// Bounds passed to UnityEngine.Random.Range, which picks how many seconds this emotion
            /// is held.
            /// </summary>
            public float minDuration;
            public float maxDuration;
            public DialogueEmotion emotion;
        }

        [Serializable]
        public struct EmotionsSequence
        {
            public Emotion[] emotions;
        }
        
        [SerializeField] private EmotionEvent OnEmotionChanged;
        [SerializeField] private IntEvent gameEvent;
        [SerializeField] private EmotionsSequences emotionsSequences;
        #endregion
        
        /// <summary>
        /// Sequence being played. When it is null or empty, every spawn hook skips starting the
        /// loop and every despawn hook does nothing.
        /// </summary>
        private Emotion[] currentSequence;
        /// <summary>
        /// Index of the entry GetNewEmotion returns next; it wraps to 0 after the last entry.
        /// </summary>
        private int indexSequence;
        /// <summary>
        /// When true, random NPCs get their AI obstacle mode switched on after each emotion starts.
        /// </summary>
        [SerializeField] private bool colisionEnabled = false;
        /// <summary>
        /// Last emotion played on a generated NPC, kept so that an entry with no emotion can cancel
        /// it.
        /// </summary>
        DialogueEmotion lastEmotion;

        private DialogueEmotion currentEmotion;
        /// <summary>
        /// Animator controller that the generated NPC's cosmetic had before emotions played,
        /// restored on despawn.
        /// </summary>
        private RuntimeAnimatorController prevAnim;

        /// <summary>
        /// Seconds the current emotion is held. The wait loop rereads this value every tick, so
        /// OnBroadcast setting it to 0 cuts the wait short.
        /// </summary>
        private float durationEmotion = 0;

        void OnEnable()
        {
            // Restarts from the first entry of the initial sequence each time the component is
            // enabled.
            this.indexSequence = 0;
            this.currentSequence = this.emotionsSequences.GetInitialSequence();
  
            if (gameEvent)
                this.gameEvent.AddListener(this);
        }

        void OnDisable()
        {
            if (gameEvent)
                this.gameEvent.RemoveListener(this);
        }

        public void OnBroadcast(GameEventData data)
        {
            // The cast expects the event to deliver IntEventData. Its value picks the sequence
            // through GetSequence, with the same fallback to sequence 0.
            IntEventData eventData = (IntEventData) data;

            this.indexSequence = 0;
            // Zeroing the duration makes a running PlayingEmotions loop leave its wait at the next
            // half-second tick, so the new sequence starts almost at once from entry 0.
            this.durationEmotion = 0;
            this.currentSequence = this.emotionsSequences.GetSequence(eventData.value);
        }

        protected override void OnDespawnGeneratedNPC(GameObject npc)
        {
            if (this.currentSequence != null && this.currentSequence.Length > 0)
            {
                // StopAllCoroutines ends every coroutine on this component, including loops
                // started for other spawns.
                StopAllCoroutines();
                Animator animator = this.Spawner.CurrentCosmetic.GetComponent<Animator>();

                // Generated NPCs cancel through the DialogueEmotion against the cosmetic's
                // Animator. After that, hooks are cleared and the saved controller is put back.
                if (currentEmotion != null)
                    currentEmotion.CancelEmotion(animator);

                HooksManager hooks = this.Spawner.CurrentCosmetic.GetComponent<HooksManager>();
                if (hooks != null)
                    hooks.DespawnHooks();

                if (prevAnim != null && animator != null)
                    animator.runtimeAnimatorController = prevAnim;
            }
        }

        protected override void OnDespawnRandomNPC(RandomCharacterController npc)
        {
            if (this.currentSequence != null && this.currentSequence.Length > 0)
            {
                StopAllCoroutines();
                CharacterBase charBase = npc.GetComponent<CharacterBase>();
                // Cancels only when the loop has picked an emotion at least once.
                if (charBase != null && currentEmotion != null)
                    charBase.CancelEmotion();
            }
        }

        protected override void OnDespawnStoryNPC(StoryNPCController npc)
        {
            if (this.currentSequence != null && this.currentSequence.Length > 0)
            {
                StopAllCoroutines();
                CharacterBase charBase = npc.GetComponent<CharacterBase>();
                if (charBase != null && currentEmotion != null)
                    charBase.CancelEmotion();
            }
        }

        protected override void OnDespawnTalentNPC(TalentNPCController npc)
        {
            if (this.currentSequence != null && this.currentSequence.Length > 0)
            {
                StopAllCoroutines();
                CharacterBase charBase = npc.GetComponent<CharacterBase>();
                if (charBase != null && currentEmotion != null)
                    charBase.CancelEmotion();
            }
        }

        protected override void OnSpawnGeneratedNPC(GameObject npc)
        {
            if (this.currentSequence != null && this.currentSequence.Length > 0)
            {
                Animator animator = this.Spawner.CurrentCosmetic.GetComponent<Animator>();
                if (animator != null)
                {
                    // Saved so OnDespawnGeneratedNPC can put this controller back after the
                    // emotions have played.
                    prevAnim = animator.runtimeAnimatorController;
                }

                HooksManager hooks = this.Spawner.CurrentCosmetic.GetComponent<HooksManager>();

                // Each callback first clears the hooks left by the previous emotion. It then plays
                // the new emotion with the spawner's NPC sex, or cancels the last one when the
                // entry has no emotion.
                StartCoroutine(PlayingEmotions(e =>
                {
                    if (hooks != null)
                        hooks.DespawnHooks();

                    if (e != null)
                    {
                        e.PlayEmotion(animator, hooks, Spawner.CustomNPCSex);
                        lastEmotion = e;
                    }
                    else if (lastEmotion != null)
                        lastEmotion.CancelEmotion(animator);
                }));
            }
        }

        protected override void OnSpawnRandomNPC(RandomCharacterController npc)
        {
            if (this.currentSequence != null && this.currentSequence.Length > 0)
            {
                var charBase = npc.GetComponent<CharacterBase>();
                if (charBase != null)
                {
                    var hooks = charBase.hooksManager;
                    StartCoroutine(PlayingEmotions(e =>
                    {
                        if (hooks != null)
                            hooks.DespawnHooks();

                        if (e != null)
                        {
                            charBase.PlayEmotion(e);
                            // After each emotion starts, collision-enabled features switch on
                            // obstacle mode for the AICharacterControl found in the NPC's
                            // children.
                            if (colisionEnabled && charBase.GetComponentInChildren<AICharacterControl>() is { } ai)
                            {
                                ai.SetActiveObstacleAI(true);
                            }
                        }
                        else
                        {
                            charBase.CancelEmotion();
                        }
                    }));
                }
            }
        }

        protected override void OnSpawnStoryNPC(StoryNPCController npc)
        {
            if (this.currentSequence != null && this.currentSequence.Length > 0)
            {

                var charBase = npc.GetComponent<CharacterBase>();
                if (charBase != null)
                {
                    var hooks = charBase.hooksManager;
                    // Story NPCs play and cancel through CharacterBase, as random NPCs do, but
                    // without the obstacle step.
                    StartCoroutine(PlayingEmotions(e =>
                    {
                        if (hooks != null)
                            hooks.DespawnHooks();

                        if (e != null)
                        {
                            charBase.PlayEmotion(e);
                        }
                        else
                        {
                            charBase.CancelEmotion();
                        }
                    }));
                }
            }
        }

        protected override void OnSpawnTalentNPC(TalentNPCController npc)
        {
            if (this.currentSequence != null && this.currentSequence.Length > 0)
            {

                var charBase = npc.GetComponent<CharacterBase>();
                if (charBase != null)
                {
                    var hooks = charBase.hooksManager;
                    StartCoroutine(PlayingEmotions(e =>
                    {
                        if (hooks != null)
                            hooks.DespawnHooks();

                        if (e != null)
                        {
                            charBase.PlayEmotion(e);
                        }
                        else
                        {
                            charBase.CancelEmotion();
                        }
                    }));
                }
            }
        }

        private (DialogueEmotion, float) GetNewEmotion()
        {
            // Returns null and -1 when indexSequence is out of range; the wait loop then skips to
            // a one-frame yield.
            float duration = -1;
            DialogueEmotion e = null;
            
            if (this.indexSequence > -1 && this.indexSequence < this.currentSequence.Length)
            {
                var emotion = this.currentSequence[this.indexSequence];
                e = emotion.emotion;
                duration = UnityEngine.Random.Range(emotion.minDuration, emotion.maxDuration);
            }

            if (this.currentSequence != null && this.currentSequence.Length > 0)
            {
                // The index always advances and wraps. With three entries, a call at index 2
                // returns entry 2 and leaves the index at 0.
                this.indexSequence += 1;

                if (this.indexSequence >= currentSequence.Length)
                    this.indexSequence = 0;
            }

            return (e, duration);
        }

        IEnumerator PlayingEmotions(Action<DialogueEmotion> onEmotion)
        {
            // Waits three seconds after the spawn before the first emotion.
            yield return Yielder.Seconds(3, "SFEmotionMultipleSequentialLoop");

            // Repeats, one emotion per pass, until the component is found disabled at the end of a
            // pass.
            do
            {
                // Polls once a second while the current state is neither an idle state nor one
                // named GameStateHeartScene (compared case-insensitively), so emotions change only
                // in those states.
                while (GameStateManager.get != null && (GameStateManager.get.currentState is not GameStateIdleBase && GameStateManager.get.currentState.name.ToLower().CompareTo("gamestateheartscene") != 0))
                {
                    yield return Yielder.Seconds(1, "SFEmotionMultipleSequentialLoop");
                }

                // Ends the loop when the game state manager is gone.
                if (GameStateManager.get == null)
                    yield break;

                // Exceptions from GetNewEmotion or the callbacks are logged with the emotion's
                // name, so one failure does not end the loop.
                try
                {
                    (this.currentEmotion, durationEmotion) = GetNewEmotion();
                    onEmotion?.Invoke(this.currentEmotion);
                    OnEmotionChanged?.Invoke(this.currentEmotion);
                }
                catch (Exception e)
                {
                    Debug.LogError("PlayingEmotions( " + (this.currentEmotion != null ? this.currentEmotion.name : "null") + " ) :: " + e);
                }

                var totalDuration = 0f;
                var totalTime = 0.5f;
                // Waits in half-second steps until the sum reaches the duration. A 1.2 s duration
                // waits three steps, 1.5 s in all.
                while (totalDuration < this.durationEmotion)
                {
                    totalDuration += totalTime;
                    yield return Yielder.Seconds(totalTime, "SFEmotionMultipleSequentialLoop");
                }

                // With a duration of zero or less no step runs, so a one-frame yield keeps the
                // loop from repeating without yielding.
                if (totalDuration == 0f)
                    yield return null;
            } while (this.enabled);
        }

        /// <summary>
        /// Reports the name of the GameObject this component sits on.
        /// </summary>
        public string GetObjectName()
        {
            return this.name;
        }
    }
}
