/*
 * Executing the interaction only switches the game to the GameStateUIDialogueMultiple state; this
 * class does no other work.
 */
using UnityEngine;
using MelroTia.Dialogues;

public class InteractiveContextualGameInfo : InteractiveContextual
{
    [SerializeField]
    private InventoryItemType family;

    [SerializeField]
    private string tagDomainKey;

    [SerializeField]
    private DialogueGraph dialogueInfoGet;

    [SerializeField]
    private DialogueGraph dialogueNotInfo;

    protected override void ExecuteAction()
    {
        ManagerSingleton<GameStateManager>.get.ChangeGameState("GameStateUIDialogueMultiple");
    }
}
