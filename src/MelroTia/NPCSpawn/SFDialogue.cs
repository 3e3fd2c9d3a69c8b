/*
 * Gives a spawned NPC a dialogue to run when the player talks to it. Random, story and talent NPCs
 * get the graph through their own controller's SetForcedDialogue. For a generated NPC this
 * component sets up the talk itself: it enables the spawner's interactive collider, shows a world
 * icon and listens for the south interaction input, and it undoes all three on despawn. While
 * Dialogue is null, spawn and despawn do nothing except remember the generated NPC's
 * CharacterBase.
 */
using System;
using UnityEngine;
using MelroTia.Dialogues;

namespace MelroTia.NPCSpawn
{
    public class SFDialogue : SpawnFeature
    {
        private enum NPCTooltipIcon
        {
            Meet,
            Mission,
            Order,
            Dialog
        }

        public DialogueGraph Dialogue;

        /// <summary>
        /// Passed to the generated NPC's listener and to random NPCs' forced dialogue; story and
        /// talent NPCs receive the graph without it.
        /// </summary>
        public bool onlyEmptyHands = true;

        private CharacterBase characterBase;

        /// <summary>
        /// The icon currently shown for the generated NPC, paired with its kind. It is null while
        /// none is shown, so HideGeneratedNPCIcons can run repeatedly without harm.
        /// </summary>
        private Tuple<NPCTooltipIcon, UIWorldTooltipsBase> _currentTooltip;

        protected override void OnDespawnGeneratedNPC(GameObject npc)
        {
            if (Dialogue != null)
            {
                Collider collider = Spawner.CustomNPC.Interactive.GetComponent<Collider>();
                if (collider != null)
                {
                    collider.enabled = false;
                }
                HideGeneratedNPCIcons();
                Spawner.CustomNPC.Interactive.RemoveListener(InputManager.inputs.Walking.InteractionSouth);
            }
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

        protected override void OnSpawnGeneratedNPC(GameObject npc)
        {
            if (Dialogue != null)
            {
                Collider col = Spawner.CustomNPC.Interactive.GetComponent<Collider>();
                if (col != null)
                {
                    col.enabled = true;
                }
                ShowGeneratedNPCIcons();
                Spawner.CustomNPC.Interactive.AddListener(InputManager.inputs.Walking.InteractionSouth, OnTalkForGeneratedNPC, onlyEmptyHands);
            }
            // Read from the NPC's parent even when Dialogue is null; OnTalkForGeneratedNPC hands
            // it to the dialogue as the character being talked to.
            characterBase = npc.transform.parent.GetComponent<CharacterBase>();
        }
        protected override void OnSpawnRandomNPC(RandomCharacterController npc)
        {
            if (Dialogue != null)
            {
                npc.SetForcedDialogue(Dialogue, onlyEmptyHands);
            }
        }
        protected override void OnSpawnStoryNPC(StoryNPCController npc)
        {
            if (Dialogue != null)
            {
                npc.SetForcedDialogue(Dialogue);
            }
        }
        protected override void OnSpawnTalentNPC(TalentNPCController npc)
        {
            if (Dialogue != null)
            {
                npc.SetForcedDialogue(Dialogue);
            }
        }

        private void OnTalkForGeneratedNPC()
        {
            // The icon is hidden before the dialogue starts and is not shown again by this method.
            HideGeneratedNPCIcons();
            GameStateDialogue.LaunchDialogue(Dialogue, YoutuberID.None, false, characterBase, true);
        }
        private void HideGeneratedNPCIcons()
        {
            if (_currentTooltip != null && _currentTooltip.Item2 != null)
            {
                _currentTooltip.Item2.Hide();
                _currentTooltip = null;
            }
        }
        private void ShowGeneratedNPCIcons()
        {
            if (Dialogue != null)
            {
                // The icon is keyed by this component's instance ID and placed at this feature's
                // position, not at the NPC's.
                UIWorldTooltipsStoryUnknown uiTooltip = ManagerSingleton<UIManager>.instance.WorldTooltips.GetWorldStoryUnknownIcon(GetInstanceID(), transform.position);
                uiTooltip.SetTooltip(gameObject);

                _currentTooltip = new Tuple<NPCTooltipIcon, UIWorldTooltipsBase>(NPCTooltipIcon.Meet, uiTooltip);
            }
        }
    }
}
