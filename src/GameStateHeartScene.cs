/*
 * A game state asset that runs a heart scene. On entry it hides the HUD, opens the talking screen,
 * stops time and launches the assigned scene definition, or switches to the idle state when none
 * is set. The public methods open and close dialogues, show other screens and hand movement to the
 * player and back, keeping the dialogue-end and player-control callbacks in fields between calls.
 * On exit it closes any open dialogue, restores normal time and returns the drone to player
 * control.
 */
using UnityEngine;
using MelroTia.UI;
using MelroTia;
using System;

using MelroTia.Dialogues;
using UnityEngine.InputSystem;

[CreateAssetMenu(menuName ="Game States/Heart Scene")]
public class GameStateHeartScene : GameStateBase
{
    public HeartSceneDefinition heartSceneDefinition;

    [SerializeField]
    UITalking LaunchTalkingScreen;

    private UITalkingData talkingData;
    private Action onDialogueEnds;
    private UITalking UITalking;
    private Action onPlayerControlFinished;

    private void OnEnable()
    {
        // One data object is created per enable and reused for every dialogue; OpenDialogue
        // overwrites its graph each time.
        talkingData = (UITalkingData)ScriptableObject.CreateInstance(typeof(UITalkingData));
    }

    public override void OnEnterImpl()
    {
        ManagerSingleton<UIManager>.get.HideHUD();

        LoadUITalking();
        ManagerSingleton<InputManager>.get.EnableActionMap(InputManager.inputs.UI);
        ManagerSingleton<TimeManager>.get.TimeScale = ETimeScale.X0;
        ManagerSingleton<PlayerManager>.get.EnableWalking();
        if (heartSceneDefinition != null)
        {
            if (!heartSceneDefinition.heartSceneGraph.AdmitRandomNPCs)
            {
                ManagerSingleton<NPCManager>.get.randomNPC.PauseRandomNPC();
            }
            heartSceneDefinition.LaunchHeartScene();

        }
        else
        {
            ManagerSingleton<GameStateManager>.get.ChangeGameState("GameStateIdle");
        }
    }

    private void LoadUITalking()
    {
        // The screen is cached after the first load, so later calls reuse it and skip is
        // registered only once.
        if (UITalking == null)
        {

            ManagerSingleton<UIManager>.get.ShowScreen(LaunchTalkingScreen);
            // The cast relies on ShowScreen having made the talking screen current.
            UITalking = (UITalking)ManagerSingleton<UIManager>.get.currentScreen;
            if (heartSceneDefinition != null && heartSceneDefinition.heartSceneGraph.canSkip)
            {
                UITalking.AllowSkip(SkipScene);
            }
        }
    }

    private void SkipScene()
    {
        // Ends the open dialogue and fires its end callback before the scene definition finishes.
        CloseDialogue();
        heartSceneDefinition.Finish();
    }

    public override void OnExitImpl()
    {
        CloseDialogue();

        ManagerSingleton<TimeManager>.get.TimeScale = ETimeScale.X1;

        // Reactivates the drone and gives its movement back to the player, restarting its
        // navigation agent when it has one.
        if (ManagerSingleton<SpawnerManager>.get.Dron != null)
        {
            ManagerSingleton<SpawnerManager>.get.Dron.SetActive(true);
            Dron dron = ManagerSingleton<SpawnerManager>.get.Dron.GetComponent<Dron>();
            dron.IsAIControlled = false;
            dron.EnableMovement(true);
            if (dron.Agent != null)
            {
                dron.Agent.isStopped = false;
            }
        }
    }

    public override void OnUpdateImpl()
    {

    }

    public void OpenDialogue(DialogueGraph dialogueGraph, Action onDialogueEnds, CharacterBase characterBase = null)
    {
        LoadUITalking();
        this.onDialogueEnds = onDialogueEnds;
        talkingData.DialogueGraph = dialogueGraph;
        talkingData.StartDialogue();
        talkingData.CharacterBaseForNone = characterBase;
        ManagerSingleton<InputManager>.get.EnableActionMap(InputManager.inputs.UI);
        UITalking.InitDialogue(talkingData, CloseDialogue);
    }

    public void CloseDialogue()
    {
        // Unity's bool conversion treats a missing or destroyed graph as no dialogue, so repeated
        // calls from SkipScene, OnExitImpl or the screen's close callback do nothing once closed.
        if((bool)talkingData.DialogueGraph)
        {
            talkingData.DialogueGraph.EndDialogue();
            talkingData.DialogueGraph = null;
            ManagerSingleton<UIManager>.get.HideScreen();
            if(onDialogueEnds != null)
            {
                // The field is cleared before invoking, so a callback that opens a new dialogue
                // keeps its own new callback.
                Action callback = onDialogueEnds;
                onDialogueEnds = null;
                callback();
            }
        }
    }

    public void OpenUI(UIScreen ui, Action onUIClosed)
    {
        ManagerSingleton<UIManager>.get.ShowScreen(ui, onUIClosed);
    }

    public void PlayerControl(Action onFinished, bool playerReallyHasMovement)
    {
        // Stored even without movement; it runs when ResumeHeartScene is called.
        onPlayerControlFinished = onFinished;
        if (playerReallyHasMovement)
        {
            ManagerSingleton<InputManager>.get.EnableActionMap(InputManager.inputs.Walking);
            ManagerSingleton<PlayerManager>.get.EnableWalking();
            ManagerSingleton<PlayerManager>.get.CustomThirdPersonUserControl.SetControlledByPlayer();
        }
    }

    public void ResumeHeartScene()
    {
        ManagerSingleton<InputManager>.get.EnableActionMap(InputManager.inputs.UI);
        ManagerSingleton<PlayerManager>.get.EnableWalking();
        if(onPlayerControlFinished != null)
        {
            onPlayerControlFinished();
        }
    }


}
