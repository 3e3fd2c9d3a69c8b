/*
 * Runs the base interaction, then opens the dialogue graph assigned in the prefab, passing the
 * Xavier youtuber id.
 */
using UnityEngine;
using MelroTia.Dialogues;


public class NetworkTerminal : NetworkUpgradeItem
{
    // =========================================================================================================================
    
    //To edit in prefab
    [SerializeField] DialogueGraph _dialogue;

    // =========================================================================================================================

    public override void ApplyInteraction()
    {
        base.ApplyInteraction();

        GameStateDialogue.LaunchDialogue(_dialogue, YoutuberID.Xavier, false, null, true);
    }
}
