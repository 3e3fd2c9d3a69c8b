/*
 * Swaps a spawned NPC's visual logic for this feature's Logic and puts the earlier logic back on
 * despawn, working through a VisualLogicListener. Generated NPCs use the spawner's custom NPC
 * listener; other kinds use their own GameObject. Nothing happens while Logic is unset.
 */
using UnityEngine;

namespace MelroTia.NPCSpawn
{
    public class SFVisualLogic : SpawnFeature
    {
        public VisualLogic Logic;
        /// <summary>
        /// Logic the listener had before the last activation. The feature keeps a single value.
        /// </summary>
        private VisualLogic _prevLogic;

        protected override void OnDespawnGeneratedNPC(GameObject npc)
        {
            if (Logic != null)
            {
                DeactivateLogic(Spawner.CustomNPC.LogicListener);
            }
        }

        protected override void OnDespawnRandomNPC(RandomCharacterController npc)
        {
            if (Logic != null)
            {
                DeactivateLogic(npc);
            }
        }

        protected override void OnDespawnStoryNPC(StoryNPCController npc)
        {
            if (Logic != null)
            {
                DeactivateLogic(npc);
            }
        }

        protected override void OnDespawnTalentNPC(TalentNPCController npc)
        {
            if (Logic != null)
            {
                DeactivateLogic(npc);
            }
        }

        protected override void OnSpawnGeneratedNPC(GameObject npc)
        {
            if (Logic != null)
            {
                ActivateLogic(Spawner.CustomNPC.LogicListener);
            }
        }

        protected override void OnSpawnRandomNPC(RandomCharacterController npc)
        {
            if (Logic != null)
            {
                ActivateLogic(npc);
            }
        }

        protected override void OnSpawnStoryNPC(StoryNPCController npc)
        {
            if (Logic != null)
            {
                ActivateLogic(npc);
            }
        }

        protected override void OnSpawnTalentNPC(TalentNPCController npc)
        {
            if (Logic != null)
            {
                ActivateLogic(npc);
            }
        }

        void ActivateLogic(Component target)
        {
            // A listener is added when the NPC has none, so activation always has one to set.
            if (!target.TryGetComponent(out VisualLogicListener probe))
            {
                probe = target.gameObject.AddComponent<VisualLogicListener>();
            }

            // Saving before setting lets despawn restore it. A listener holding X gets Logic on
            // spawn and X again on despawn.
            _prevLogic = probe.logic;
            probe.SetLogic(this.Logic);
        }

        void DeactivateLogic(Component target)
        {
            // Without a listener there is nothing to restore.
            if (target.TryGetComponent(out VisualLogicListener probe))
            {
                probe.SetLogic(_prevLogic);
            }
        }
    }
}
