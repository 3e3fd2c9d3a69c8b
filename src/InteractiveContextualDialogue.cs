/*
 * Executing fills the dialogue state with the localized name and message and no answers, then
 * switches the game to that state.
 */
using System;
using UnityEngine;

public class InteractiveContextualDialogue : InteractiveContextual
{
	[Header("Message")]
    public LocaleKey localeNameDialogue;
    public LocaleKey localeMessageDialogue;

    protected override void ExecuteAction()
    {
        GameStateDialogue dialog = ManagerSingleton<GameStateManager>.get.GetGameState<GameStateDialogue>("GameStateUIDialogue");
        dialog.Initialize(localeNameDialogue.locale, localeMessageDialogue.locale, null, Array.Empty<Answer>());
        ManagerSingleton<GameStateManager>.get.ChangeGameState("GameStateUIDialogue");
    }
}
