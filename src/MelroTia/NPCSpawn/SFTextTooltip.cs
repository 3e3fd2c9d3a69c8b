/*
 * After showDelay seconds, shows a localized text tooltip over a spawned NPC, passing the NPC's
 * identifier when it has one. Despawning does nothing here.
 */
using UnityEngine;

namespace MelroTia.NPCSpawn
{
    public class SFTextTooltip : SpawnFeature
    {
        public LocaleKey localeKey;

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

        void ShowTooltipText(GameObject npc, YoutuberID id)
        {
            // A null or empty key shows no tooltip.
            if (!string.IsNullOrEmpty(localeKey.key))
            {
                StartCoroutine(Utils.DelayedFunction(() =>
                    {
                        // Unlike the story icon, this places the tooltip at the NPC's local
                        // position; it is keyed by the NPC's instance ID.
                        UIManager.get.WorldTooltips.GetWorldText(npc.GetInstanceID(), npc.transform.localPosition)
                            .SetTooltipText(id, npc, localeKey.key);
                    },
                    showDelay));
            }
        }

        protected override void OnSpawnGeneratedNPC(GameObject npc)
        {
            // Generated and random NPCs carry no identifier, so None is passed; story and talent
            // NPCs pass their own.
            ShowTooltipText(npc, YoutuberID.None);
        }

        protected override void OnSpawnRandomNPC(RandomCharacterController npc)
        {
            ShowTooltipText(npc.gameObject, YoutuberID.None);
        }

        protected override void OnSpawnStoryNPC(StoryNPCController npc)
        {
            ShowTooltipText(npc.gameObject, npc.youtuberID);
        }

        protected override void OnSpawnTalentNPC(TalentNPCController npc)
        {
            ShowTooltipText(npc.gameObject, npc.Id);
        }
    }
}
