/*
 * Plays a cutscene prefab with the HUD hidden, the world paused and UI input enabled, optionally
 * with background music, and moves to a configured exit state when it ends. On enter it spawns the
 * director, starts it with OnCutsceneEnds as the callback, and shows the talking screen, offering
 * skip if the cutscene allows. OpenDialogue reuses the shared talkingData to run a dialogue graph
 * over the cutscene; CloseDialogue ends it, hides the screen and fires the caller's callback once.
 * On exit it destroys the director, closes any open dialogue, restores time and can refocus the
 * camera on the player.
 */
using System;
using UnityEngine;
using MelroTia.Dialogues;
using MelroTia.UI;

[CreateAssetMenu(menuName = "Game States/Cutscene")]
public class GameStateCutscene : GameStateBase
{
    [SerializeField]
    private PlayableDirectorController cutscenePrefab;

    [SerializeField]
    [GameStateName]
    private string gameStateExit = "GameStateIdle";
    
    [SerializeField]
    private UITalking LaunchTalkingScreen;

    /// <summary>
    /// Created in OnEnable and reused for every dialogue opened during cutscenes.
    /// </summary>
    private UITalkingData talkingData;

    private Action onDialogueEnds = null;

    private PlayableDirectorController cutscene;

    [SerializeField]
    private NamedAudio backgroundMusic;

    /// <summary>
    /// Cached screen; LoadUITalking shows a new one only while this is null.
    /// </summary>
    private UITalking UITalking;

    [SerializeField]
    private bool focusOnPlayerOnEnd;

    private void OnEnable()
    {
        talkingData = (UITalkingData)CreateInstance(typeof(UITalkingData));
    }

    public override void OnEnterImpl()
    {
        //Hide UI
        ManagerSingleton<UIManager>.Instance.HideHUD();
        
        //Spawn PlayableDirector Prefab
        cutscene = Instantiate(cutscenePrefab);
        // The spawned cutscene is placed at the world origin.
        cutscene.transform.position = Vector3.zero;
        // OnCutsceneEnds is the end callback that leads to gameStateExit.
        cutscene.Play(OnCutsceneEnds);

        //Load UITalking
        LoadUITalking();
         
        //Input Manager enable UI action and switch on point controls 
        InputManager.Instance.EnableActionMap(InputManager.inputs.UI); //enable UI inputs in inputaction

        //Pause the world
        ManagerSingleton<TimeManager>.Instance.TimeScale = ETimeScale.X0;

        // Music plays only when an audio clip is assigned.
        if (backgroundMusic.audio)
        {
            //Play background music
            ManagerSingleton<SoundManager>.Instance.PlayNamedAudio(backgroundMusic);
        }
    }

    /// <summary>
    /// Load UIDialogue
    /// </summary>
    private void LoadUITalking()
    {
        if (UITalking == null)
        {
            ManagerSingleton<UIManager>.Instance.ShowScreen(LaunchTalkingScreen); //loads the UITalking

            // Relies on ShowScreen having made the talking screen current; otherwise the cast
            // throws.
            UITalking = ((UITalking) ManagerSingleton<UIManager>.Instance.currentScreen);

            // Skip is offered only for cutscenes marked as skippable.
            if (cutscene.canSkip)
            {
                UITalking.AllowSkip(SkipScene);
            }
        }
    }

    public override void OnExitImpl()
    {
        //Destroy PlayableDirector Prefab
        Destroy(cutscene.gameObject);
        cutscene = null;

        // Any dialogue still open is closed, so its end callback runs before the state leaves.
        CloseDialogue();

        //Restore Time
        ManagerSingleton<TimeManager>.Instance.TimeScale = ETimeScale.X1;

        if (focusOnPlayerOnEnd)
        {
            CameraManager.Instance.EnableCamera(CameraType.FollowCam, ManagerSingleton<PlayerManager>.Instance.Player.transform, ManagerSingleton<PlayerManager>.Instance.Player.transform);
        }
    }

    private void SkipScene()
    {
        // The dialogue is closed first, so its callback runs before the cutscene ends and the
        // state changes.
        CloseDialogue();
        cutscene.Stop(); // Will fire OnCutsceneEnds
    }

    private void OnCutsceneEnds()
    {
        // A late end callback after this state has already been left changes nothing.
        if (ManagerSingleton<GameStateManager>.Instance != null && 
            ManagerSingleton<GameStateManager>.Instance.currentState == this)
        {
            ManagerSingleton<GameStateManager>.Instance.ChangeGameState(gameStateExit);
        }
    }

    public void OpenDialogue(DialogueGraph dialogueGraph, Action onDialogueEnds)
    {
        LoadUITalking();
        // Skipping is withdrawn while a dialogue is showing.
        UITalking.CancelSkip();

        // Replaces any earlier callback; CloseDialogue runs it once and then clears it.
        this.onDialogueEnds = onDialogueEnds;
        talkingData.DialogueGraph = dialogueGraph;
        talkingData.StartDialogue();

        // Enable UI inputs
        InputManager.Instance.EnableActionMap(InputManager.inputs.UI);
        
        // The screen calls CloseDialogue when the dialogue finishes.
        UITalking.InitDialogue(talkingData, CloseDialogue);
    }

    public void CloseDialogue()
    {
        // Acts only while a graph is set, so calls from both SkipScene and OnExitImpl close the
        // dialogue and fire the callback just once.
        if (talkingData.DialogueGraph)
        {
            talkingData.DialogueGraph.EndDialogue();
            talkingData.DialogueGraph = null;

            ManagerSingleton<UIManager>.Instance.HideScreen();
            
            if (onDialogueEnds != null)
            {
                onDialogueEnds.Invoke();
                onDialogueEnds = null;
            }
        }
    }

    public override void OnUpdateImpl()
    {
    }
}
