/*
 * Base for behaviours that react to the NPCSpawner on the same GameObject. It subscribes to the
 * spawner's OnSpawn and OnDespawn events in Awake, sorts each NPC by the controller component it
 * carries, and calls the matching abstract hook. Subclasses implement all eight hooks.
 */
using UnityEngine;

namespace MelroTia.NPCSpawn
{
    [RequireComponent(typeof(NPCSpawner))]
    public abstract class SpawnFeature : MonoBehaviour
    {
        private NPCSpawner _thisSpawner;
        /// <summary>
        /// Looks up the spawner on first use and caches it; Unity's null check makes a destroyed
        /// spawner be looked up again.
        /// </summary>
        public NPCSpawner Spawner => _thisSpawner ? _thisSpawner : _thisSpawner = GetComponent<NPCSpawner>();

        protected abstract void OnSpawnGeneratedNPC(GameObject npc);
        protected abstract void OnSpawnRandomNPC(RandomCharacterController npc);
        protected abstract void OnSpawnStoryNPC(StoryNPCController npc);
        protected abstract void OnSpawnTalentNPC(TalentNPCController npc);

        protected abstract void OnDespawnGeneratedNPC(GameObject npc);
        protected abstract void OnDespawnRandomNPC(RandomCharacterController npc);
        protected abstract void OnDespawnStoryNPC(StoryNPCController npc);
        protected abstract void OnDespawnTalentNPC(TalentNPCController npc);

        /// <summary>
        /// Checks random, then story, then talent controllers and stops at the first found, so an
        /// NPC with several controllers gets only one hook. An NPC with none counts as generated,
        /// and a null target is ignored.
        /// </summary>
        void OnSpawnNPC(GameObject target)
        {
            if (target == null)
                return;

            RandomCharacterController rcc = target.GetComponent<RandomCharacterController>();
            if (rcc != null)
            {
                OnSpawnRandomNPC(rcc);
                return;
            }

            StoryNPCController snpcc = target.GetComponent<StoryNPCController>();
            if (snpcc != null)
            {
                OnSpawnStoryNPC(snpcc);
                return;
            }

            TalentNPCController tnpcc = target.GetComponent<TalentNPCController>();
            if (tnpcc != null)
            {
                OnSpawnTalentNPC(tnpcc);
                return;
            }


            OnSpawnGeneratedNPC(target);
        }

        /// <summary>
        /// Uses the same order as spawn dispatch, so an NPC reaches the despawn hook that matches
        /// its spawn hook.
        /// </summary>
        void OnDespawnNPC(GameObject target)
        {
            if (target == null)
                return;

            RandomCharacterController rcc = target.GetComponent<RandomCharacterController>();
            if (rcc != null)
            {
                OnDespawnRandomNPC(rcc);
                return;
            }

            StoryNPCController snpcc = target.GetComponent<StoryNPCController>();
            if (snpcc != null)
            {
                OnDespawnStoryNPC(snpcc);
                return;
            }

            TalentNPCController tnpcc = target.GetComponent<TalentNPCController>();
            if (tnpcc != null)
            {
                OnDespawnTalentNPC(tnpcc);
                return;
            }

            OnDespawnGeneratedNPC(target);
        }

        protected void Awake()
        {
            // Subscribed from Awake to OnDestroy, so the hooks run even while the component is
            // disabled.
            Spawner.OnSpawn += OnSpawnNPC;
            Spawner.OnDespawn += OnDespawnNPC;
        }

        protected void OnDestroy()
        {
            Spawner.OnSpawn -= OnSpawnNPC;
            Spawner.OnDespawn -= OnDespawnNPC;
        }
    }
}
