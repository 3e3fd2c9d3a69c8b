/*
 * Adds this feature's trends and screenplays to a spawned NPC's InterestObject, removes them again
 * on despawn, and places the spawner manager's quad prefab under the NPC. Generated NPCs use the
 * spawner's custom NPC InterestObject, and story and talent NPCs get one added if they lack it.
 * Random NPCs instead receive both lists through SetTrendNamesAndScreenplays and get no quad. Only
 * one quad is tracked, so each activation destroys the previous one first.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MelroTia.NPCSpawn
{
    public class SFTrends : SpawnFeature
    {
        public List<TrendName> Trends = new List<TrendName>();
        public List<Screenplay> Screenplays = new List<Screenplay>();

        /// <summary>
        /// Quad instantiated by the last ActivateTrends call; ClearQuad destroys it.
        /// </summary>
        private GameObject quadCreated;

        protected override void OnDespawnGeneratedNPC(GameObject npc)
        {
            if (Trends != null)
            {
                DeactivateTrends(Spawner.CustomNPC.InteresetObject);
            }
        }

        protected override void OnDespawnRandomNPC(RandomCharacterController npc)
        {
            if (Trends != null)
            {
                DeactivateTrends(npc.GetComponent<InterestObject>());
            }
        }

        protected override void OnDespawnStoryNPC(StoryNPCController npc)
        {
            if (Trends != null)
            {
                DeactivateTrends(npc.GetComponent<InterestObject>());
            }
        }

        protected override void OnDespawnTalentNPC(TalentNPCController npc)
        {
            if (Trends != null)
            {
                DeactivateTrends(npc.GetComponent<InterestObject>());
            }
        }

        protected override void OnSpawnGeneratedNPC(GameObject npc)
        {
            if (Trends != null)
            {
                ActivateTrends(Spawner.CustomNPC.InteresetObject);
            }
        }

        protected override void OnSpawnRandomNPC(RandomCharacterController npc)
        {
            if (Trends != null)
            {
                // Random NPCs are handed the lists directly instead of having them merged through
                // ActivateTrends.
                npc.SetTrendNamesAndScreenplays(this.Trends, this.Screenplays);
            }
        }

        protected override void OnSpawnStoryNPC(StoryNPCController npc)
        {
            if (Trends != null)
            {
                var interestObject = npc.GetComponent<InterestObject>();
                if (interestObject == null)
                {
                    // The component is added here when missing, so ActivateTrends always has a
                    // target on story NPCs.
                    interestObject = npc.gameObject.AddComponent<InterestObject>();
                }

                ActivateTrends(interestObject);
            }
        }

        protected override void OnSpawnTalentNPC(TalentNPCController npc)
        {
            if (Trends != null)
            {
                var interestObject = npc.GetComponent<InterestObject>();
                if (interestObject == null)
                {
                    interestObject = npc.gameObject.AddComponent<InterestObject>();
                }

                ActivateTrends(interestObject);
            }
        }

        void ActivateTrends(InterestObject target)
        {
            // An empty Trends list adds nothing: no quad, no trends and no screenplays.
            if (Trends.Count > 0)
            {
                ClearQuad();
                quadCreated = Instantiate(SpawnerManager.get.quad, target.gameObject.transform);
              
                if (target.trends == null)
                    target.trends = new List<TrendName>();

                // Merges without duplicates. A target holding A and B, with Trends B and C, ends
                // with A, B and C.
                for (int i = 0; i < Trends.Count; i++)
                {
                    if (!target.trends.Contains(Trends[i]))
                        target.trends.Add(Trends[i]);
                }


                if (Screenplays.Count > 0)
                {
                    if (target.screenplays == null)
                        target.screenplays = new List<Screenplay>();

                    for (int i = 0; i < Screenplays.Count; i++)
                    {

                        // Null screenplays and ones already present are skipped.
                        if (Screenplays[i] != null && !target.screenplays.Contains(Screenplays[i]))
                            target.screenplays.Add(Screenplays[i]);
                    }
                }
            }
        }

        /// <summary>
        /// Removes every listed trend and screenplay, whoever added it. A target with A, B and C
        /// and Trends B and C is left with only A.
        /// </summary>
        void DeactivateTrends(InterestObject target)
        {
            if (Trends.Count > 0)
            {
                for (int i = 0; i < Trends.Count; i++)
                {
                    if (target.trends.Contains(Trends[i]))
                        target.trends.Remove(Trends[i]);
                }

                if (Screenplays.Count > 0)
                {
                    for (int i = 0; i < Screenplays.Count; i++)
                    {
                        if (Screenplays[i] != null && target.screenplays.Contains(Screenplays[i]))
                            target.screenplays.Remove(Screenplays[i]);
                    }
                }
            }
            
            // The quad is cleared even when Trends is empty.
            ClearQuad();
        }

        void ClearQuad()
        {
            if (quadCreated != null)
            {
                Destroy(quadCreated);
                quadCreated = null;
            }
        }
    }
}
