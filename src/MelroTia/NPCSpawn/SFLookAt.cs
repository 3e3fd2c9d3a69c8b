/*
 * Makes each spawned NPC look at a chosen object through the IkControl in its children, and clears
 * that look target on despawn. Every kind of NPC goes through the same Spawn and Despawn pair.
 */
using UnityEngine;

namespace MelroTia.NPCSpawn
{
    public class SFLookAt : SpawnFeature
    {
        public GameObject lookAtGO;

        /// <summary>
        /// IkControl of the latest NPC given a target. Despawn acts on this stored control, not on
        /// the despawned NPC.
        /// </summary>
        private IkControl ikControl;

        void Despawn()
        {
            if (ikControl != null)
                ikControl.SetTargetLookAt(null);
        }

        void Spawn(GameObject npc)
        {
            // With no target set, nothing changes and ikControl keeps any earlier value.
            if (lookAtGO == null)
                return;

            ikControl = npc.GetComponentInChildren<IkControl>();

            if (ikControl != null)
                ikControl.SetTargetLookAt(this.lookAtGO.transform);
        }

        protected override void OnDespawnGeneratedNPC(GameObject npc)
        {
            Despawn();
        }

        protected override void OnDespawnRandomNPC(RandomCharacterController npc)
        {
            Despawn();
        }

        protected override void OnDespawnStoryNPC(StoryNPCController npc)
        {
            Despawn();
        }

        protected override void OnDespawnTalentNPC(TalentNPCController npc)
        {
            Despawn();
        }

        protected override void OnSpawnGeneratedNPC(GameObject npc)
        {
            Spawn(npc);
        }

        protected override void OnSpawnRandomNPC(RandomCharacterController npc)
        {
            Spawn(npc.gameObject);
        }

        protected override void OnSpawnStoryNPC(StoryNPCController npc)
        {
            Spawn(npc.gameObject);
        }

        protected override void OnSpawnTalentNPC(TalentNPCController npc)
        {
            Spawn(npc.gameObject);
        }
    }
}
