/*
 * Makes story and talent NPCs impossible to interact with while this feature holds them. Spawning
 * turns off their Interactive component, if they have one, and despawning turns it back on. Story
 * NPCs also have their icons hidden at spawn, and despawn here does not show them again. Generated
 * and random NPCs are left untouched.
 */
using UnityEngine;

namespace MelroTia.NPCSpawn
{
    public class SFDisableInteraction : SpawnFeature
    {
        protected override void OnDespawnGeneratedNPC(GameObject npc)
        {
        }
        protected override void OnDespawnRandomNPC(RandomCharacterController npc)
        {
        }
        protected override void OnDespawnStoryNPC(StoryNPCController npc)
        {
            Interactive itr = npc.GetComponent<Interactive>();
            if (itr != null)
            {
                itr.enabled = true;
            }
        }
        protected override void OnDespawnTalentNPC(TalentNPCController npc)
        {
            Interactive itr = npc.GetComponent<Interactive>();
            if (itr != null)
            {
                itr.enabled = true;
            }
        }

        protected override void OnSpawnGeneratedNPC(GameObject npc)
        {
        }
        protected override void OnSpawnRandomNPC(RandomCharacterController npc)
        {
        }
        protected override void OnSpawnStoryNPC(StoryNPCController npc)
        {
            Interactive itr = npc.GetComponent<Interactive>();
            if (itr != null)
            {
                itr.enabled = false;
            }
            // Only story NPCs get this call; talent NPCs keep their icons.
            npc.HideNPCIcons();
        }
        protected override void OnSpawnTalentNPC(TalentNPCController npc)
        {
            Interactive itr = npc.GetComponent<Interactive>();
            if (itr != null)
            {
                itr.enabled = false;
            }
        }
    }
}
