/*
 * Runs the dialogue UI state and offers static helpers that start dialogues from elsewhere. The
 * state takes its UITalkingData from the base Data and fills it through one of two Initialize
 * overloads: a dialogue graph, or a plain message with answer buttons. On enter it hands that data
 * to the current screen when that screen is a UITalking, with onDialogueEnds as the end callback,
 * which returns to a previous vehicle state or to idle. LaunchDialogue sends a dialogue into an
 * active heart scene, or else applies a talk interaction and calls LaunchDialogueState, which
 * initialises the state registered as "GameStateUIDialogue" and switches to it.
 * LaunchConfimationDialogue does the same with a localized Yes/No pair.
 */
using System;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.InputSystem;

using MelroTia;
using MelroTia.Dialogues;
using MelroTia.UI;

[CreateAssetMenu(menuName = "Game States/Dialogue")]
public class GameStateDialogue : GameStateUIGeneric
{
    private UITalkingData _privateData;

    /// <summary>
    /// Casts Data once and caches it; if Data is not a UITalkingData the result is null and the
    /// cast is tried again on the next access.
    /// </summary>
    private UITalkingData privateData => _privateData ? _privateData : _privateData = Data as UITalkingData;

    public YoutuberID InitialYoutuber { get; set; }

    public void Initialize(DialogueGraph dialogueGraph, YoutuberID initialYoutuber, CharacterBase characterBaseForNone = null)
    {
        InitialYoutuber = initialYoutuber;
        privateData.DialogueGraph = dialogueGraph;
        privateData.CharacterBaseForNone = characterBaseForNone;

        // A graph with an entry node takes its focus setting from that node; a graph without one
        // keeps the previous value; a null graph focuses both characters.
        if (dialogueGraph != null)
        {
            var entry = dialogueGraph.GetEntryNode();
            if (entry != null)
            {
                privateData.focusBothCharacters = entry.focusBothCharacters;
            }
        }
        else
        {
            privateData.focusBothCharacters = true;
        }

        // Only the graph overload starts the dialogue; the message overload below leaves that to
        // the screen.
        privateData.StartDialogue();
    }
    
    public void Initialize(string npcName, string msg, Sprite icon, params Answer[] answers)
    {
        privateData.ChatName = npcName;
        privateData.Message = msg;
        // A null params array becomes an empty one, so the screen shows no answer buttons.
        privateData.Answers = answers ?? new Answer[] { };
        // A null graph marks this as a plain message.
        privateData.DialogueGraph = null;
        privateData.forceDialogueIcon = icon;
        privateData.focusBothCharacters = true;
    }

    void onDialogueEnds()
    {
        privateData.EndDialogue();

        // After a dialogue that began in a vehicle, the vehicle state is entered again.
        if (ManagerSingleton<GameStateManager>.Instance.previousState is GameStateVehicleBase)
        {
            ManagerSingleton<GameStateManager>.Instance.ChangeGameState(ManagerSingleton<GameStateManager>.Instance.previousState.name);
        }

        // If there is no current state, or the current state is still the dialogue state
        // (CompareTo of 0 means equal names), idle is entered instead.
        if (ManagerSingleton<GameStateManager>.Instance.currentState == null || ManagerSingleton<GameStateManager>.Instance.currentState.name.CompareTo("GameStateUIDialogue") == 0)
        {
            ManagerSingleton<GameStateManager>.Instance.ChangeGameState("GameStateIdle");
        }
    }

    public override void OnEnterImpl()
    {
        base.OnEnterImpl();

        var screen = ManagerSingleton<UIManager>.Instance.currentScreen;

        // Any other screen type leaves the data unused.
        if (screen is UITalking uiTalking)
        {
            uiTalking.InitDialogue(privateData, onDialogueEnds);
        }
    }

    public override void OnExitImpl()
    {
        // The graph is dropped on exit; the next Initialize sets it again.
        privateData.DialogueGraph = null;
        base.OnExitImpl();
    }

    public static void LaunchDialogue(DialogueGraph _dialogue, YoutuberID youtuberID, bool force_speaker = false, CharacterBase characterBaseForNone = null, bool applyTalkInteraction = true)
    {
        // A null dialogue does nothing.
        if (_dialogue != null)
        {
            // During a heart scene the dialogue runs inside that scene, and its callback gives
            // walking input and control back; no talk interaction is applied and no state change
            // happens.
            var heartScene = ManagerSingleton<GameStateManager>.Instance.currentState as GameStateHeartScene;
            if (heartScene != null)
            {
                heartScene.OpenDialogue(_dialogue, () =>
                {
                    ManagerSingleton<InputManager>.Instance.EnableActionMap(InputManager.inputs.Walking);
                    ManagerSingleton<PlayerManager>.Instance.EnableWalking();
                    ManagerSingleton<PlayerManager>.Instance.CustomThirdPersonUserControl.SetControlledByPlayer();
                }, null);
                return;
            }

            // The talk interaction is applied only when asked for and only when the youtuber
            // record exists.
            if (applyTalkInteraction)
            {
                var youtuber = ManagerSingleton<DataManager>.Instance.db.Youtuber.GetByID(youtuberID);
                if (youtuber != null)
                {
                    youtuber.ApplySocialInteraction(SocialInteraction.Talk, false);
                }
            }

            LaunchDialogueState(_dialogue, youtuberID, force_speaker, characterBaseForNone);
        }
    }

    public static void LaunchDialogueState(DialogueGraph _dialogue, YoutuberID youtuberID, bool force_speaker = false, CharacterBase characterBaseForNone = null)
    {
        if (_dialogue != null)
        {
            // Requires a GameStateDialogue registered under "GameStateUIDialogue".
            var gameStateDialogue = ManagerSingleton<GameStateManager>.Instance.GetGameState<GameStateDialogue>("GameStateUIDialogue");
            
            // The speaker is changed on the graph itself before initialisation.
            if (force_speaker)
                _dialogue.ForceChangeSpeaker(youtuberID);
            
            gameStateDialogue.Initialize(_dialogue, youtuberID, characterBaseForNone);
            
            ManagerSingleton<GameStateManager>.Instance.ChangeGameState("GameStateUIDialogue");
        }
    }
    
    public static void LaunchConfimationDialogue(string keyText, YoutuberID youtuberID, Action onYes, Action onNo)
    {
        Answer[] sYNButtons;
        
        Answer yes = new Answer
        {
            Text = LocaleManager.getLiteral("_common_yes")
        };
        
        // Each button's action is attached only if given; a null callback yields a button with no
        // action.
        if (onYes != null)
            yes.OnAction += onYes;
        
        Answer no = new Answer
        {
            Text = LocaleManager.getLiteral("_common_no")
        };
        
        if (onNo != null)
            no.OnAction += onNo;
        
        sYNButtons = new[]
        {
            yes,
            no,
        };

        GameStateDialogue gameStateDialogue = ManagerSingleton<GameStateManager>.Instance.GetGameState<GameStateDialogue>("GameStateUIDialogue");
        
        // GetByID's result is used without a check, so the youtuber must exist.
        string sTitle = LocaleManager.getLiteral(ManagerSingleton<DataManager>.Instance.db.Youtuber.GetByID(youtuberID).name);
        string sDescription = LocaleManager.getLiteral(keyText);
        Sprite icon = ManagerSingleton<IconsManager>.Instance.GetYoutuberIcon(youtuberID);

        // Uses the message overload, so no dialogue graph is involved.
        gameStateDialogue.Initialize(sTitle, sDescription, icon, sYNButtons);
        
        ManagerSingleton<GameStateManager>.Instance.ChangeGameState("GameStateUIDialogue");
    }
}
