/*
 * Sends random and story NPCs back to this feature's position and rotation whenever they raise
 * onReactiveWalk; generated and talent NPCs are left alone. Spawn subscribes and despawn
 * unsubscribes the same method, so each NPC is handled here only while it is spawned.
 */
using UnityEngine;

namespace MelroTia.NPCSpawn
{
    public class SFRestoreAnchor : SpawnFeature
    {
        protected override void OnSpawnGeneratedNPC(GameObject npc)
        {
        }

        protected override void OnSpawnRandomNPC(RandomCharacterController npc)
        {
            npc.onReactiveWalk += RestoreRandomCharacterController;
        }

        protected override void OnSpawnStoryNPC(StoryNPCController npc)
        {
            npc.onReactiveWalk += RestoreStoryNPC;
        }

        protected override void OnSpawnTalentNPC(TalentNPCController npc)
        {
        }

        protected override void OnDespawnGeneratedNPC(GameObject npc)
        {
        }

        protected override void OnDespawnRandomNPC(RandomCharacterController npc)
        {
            npc.onReactiveWalk -= RestoreRandomCharacterController;
        }

        protected override void OnDespawnStoryNPC(StoryNPCController npc)
        {
            npc.onReactiveWalk -= RestoreStoryNPC;
        }

        protected override void OnDespawnTalentNPC(TalentNPCController npc)
        {
        }

        void RestoreStoryNPC(StoryNPCController npc)
        {
            // Story NPCs are moved with ForceMoveNPC, tagged with this GameObject's instance ID.
            npc.ForceMoveNPC(this.gameObject.GetInstanceID(), this.transform.position, this.transform.rotation, null);
        }

        void RestoreRandomCharacterController(RandomCharacterController npc)
        {
            // Random NPCs are redirected only when they have an agent.
            if (npc.agent != null)
            {
                npc.agent.SetTarget(this.transform.position, this.transform.rotation, null);
            }
        }
    }
}
