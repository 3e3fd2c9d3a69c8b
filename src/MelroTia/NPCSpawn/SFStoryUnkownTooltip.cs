/*
 * After showDelay seconds, shows the unknown-story icon over any spawned NPC, whatever its kind.
 * Despawning does nothing here.
 */
using UnityEngine;

namespace MelroTia.NPCSpawn
{
    public class SFStoryUnkownTooltip : SpawnFeature
    {
        public float showDelay;

        protected override void OnDespawnGeneratedNPC(GameObject npc)
        {
        }

        protected override void OnDespawnRandomNPC(RandomCharacterController npc)
        {
        }

        protected override void OnDespawnStoryNPC(StoryNPCController npc)
        {
        }

        protected override void OnDespawnTalentNPC(TalentNPCController npc)
        {
        }

        void ShowTooltip(GameObject npc)
        {
            // Utils.DelayedFunction runs as a coroutine on this component. The icon is keyed by
            // the NPC's instance ID, placed at its world position as read when the delay ends,
            // then bound to the NPC.
            StartCoroutine(Utils.DelayedFunction(() =>
                {
                    UIManager.get.WorldTooltips.GetWorldStoryUnknownIcon(npc.GetInstanceID(), npc.transform.position)
                        .SetTooltip(npc);
                },
                showDelay));
        }

        protected override void OnSpawnGeneratedNPC(GameObject npc)
        {
            ShowTooltip(npc);
        }

        protected override void OnSpawnRandomNPC(RandomCharacterController npc)
        {
            ShowTooltip(npc.gameObject);
        }

        protected override void OnSpawnStoryNPC(StoryNPCController npc)
        {
            ShowTooltip(npc.gameObject);
        }

        protected override void OnSpawnTalentNPC(TalentNPCController npc)
        {
            ShowTooltip(npc.gameObject);
        }
    }
}
