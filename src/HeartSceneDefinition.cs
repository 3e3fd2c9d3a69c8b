/*
 * Runs one relationship scene. When initialized, it hands itself to the heart-scene game state and
 * switches to that state. LaunchHeartScene then asks the assigned graph to show the scene and to
 * call Finish at the end. Finish releases the scene's drone, shows the player that the entry hid and
 * returns control to him. For
 * the scene's NPC it commits the new relationship level when the scene counts as viewed, unpins
 * the pinned post and drops pending delayed posts. It then picks the next game state or scene and
 * destroys its own game object last, so each instance runs once.
 */
using System.Collections.Generic;
using UnityEngine;
using MelroTia.HeartScenes;
using static FEL.DBUserData;

public class HeartSceneDefinition : NorsatixInitializer
{
    [HideInInspector]
    public int currentScene = 0;
    [HideInInspector]
    public List<YoutuberID> alreadyStartedCharacters = null;
    [HideInInspector]
    public RandomCharacterController randomNPC = null;
    [HideInInspector]
    public HeartSceneGraph heartSceneGraph = null;
    /// <summary>
    /// Created fresh in InitImpl, so it is null before initialization.
    /// </summary>
    [HideInInspector]
    public Dictionary<string, CharacterBase> usedCharsReferences = null;
    /// <summary>
    /// When true, Finish skips the stay-after-finish idle branch and falls through to the exit
    /// state, the exit walk point or a scene reload.
    /// </summary>
    public bool ResetSceneToShowHappns { get; set; }

    public void LaunchHeartScene()
    {
        if(heartSceneGraph != null)
        {
            Debug.Log("<color=yellow>LaunchHeartScene " + heartSceneGraph.name + "</color>", heartSceneGraph);
            // Reset on every launch, so a relaunch starts from scene 0 with no started characters.
            alreadyStartedCharacters = new List<YoutuberID>();
            currentScene = 0;
            heartSceneGraph.ShowScene(this, Finish);
        }
        else
        {
            // With no graph there is nothing to show, so the exit path runs at once.
            Finish();
        }
    }


    public void Finish()
    {
        // A scene-specific drone is flown off screen and destroyed once its rise time has passed;
        // the shared drone from DataManager is left alone.
        if (heartSceneGraph != null && heartSceneGraph.heartDron != null && heartSceneGraph.heartDron != DataManager.get.drone.GetDrone())
        {
            heartSceneGraph.heartDron.MoveOutScreen();
            Destroy(heartSceneGraph.heartDron.gameObject, Dron.goUpDuration);
        }
        PlayerManager.get.CustomThirdPersonUserControl.SetControlledByPlayer();
        PlayerManager.get.CharacterBase.VanishOrShow(false);

        if (heartSceneGraph != null && heartSceneGraph.NPCHeartScene != YoutuberID.None)
        {
            // The relation level is committed only when the viewed check for this NPC and level
            // returns true.
            if (DataManager.get.db.YoutuberHeartScene.HeartSceneViewed(heartSceneGraph.NPCHeartScene, heartSceneGraph.NPCHeartSceneRelationLevel))
            {
                DB.Youtuber youtuber = DataManager.get.db.Youtuber.GetByID(heartSceneGraph.NPCHeartScene);
                if (youtuber != null)
                {

                    youtuber.CommitNewRelationLevel();
                }
            }

            // The post flagged to stay on top for this NPC, if one is found, is unpinned.
            DB.USocialPostDB post = DataManager.get.db.USocialPostDB.GetData(p => p.stay_on_top_youtuber == heartSceneGraph.NPCHeartScene && p.stay_on_top);
            if (post != null)
            {
                post.stay_on_top = false;
            }
            DataManager.get.db.USocialPostDB.DeletePosibleDelayedPostFromYoutuber(heartSceneGraph.NPCHeartScene);
        }

        if (heartSceneGraph != null)
        {
            // Exit order: stay and go idle, else the named exit state, else a scene change to the
            // exit walk point's scene, else a reload of the current scene type.
            if(heartSceneGraph.stayAfterFinish && !ResetSceneToShowHappns)
            {
                GameStateManager.get.ChangeGameState(EGameState.GameStateIdle);
            }
            else if (!string.IsNullOrEmpty(heartSceneGraph.exitGameState) && heartSceneGraph.exitGameState != EGameState.None)
            {
                GameStateManager.get.ChangeGameState(heartSceneGraph.exitGameState);
            }
            else if (heartSceneGraph.exitWalkPoint != null && !string.IsNullOrEmpty(heartSceneGraph.exitWalkPoint.ToString()) && heartSceneGraph.exitWalkPoint.WalkPointScene != SceneType.None)
            {
                SpawnerManager.get.PreferredAnchor = heartSceneGraph.exitWalkPoint.ToString();
                GameStateChangeScene.nextScene = heartSceneGraph.exitWalkPoint.WalkPointScene;
                GameStateChangeScene.delayExecution = heartSceneGraph.delayExecution;
                // The current state is recorded as the initial state before switching to the
                // scene-change state.
                GameStateManager.get.SetInitialGameState(GameStateManager.get.currentState.name);
                GameStateManager.get.ChangeGameState(EGameState.GameStateChangeScene);
            }
            else
            {
                MelroTia.Manager.SceneManager.get.LoadScene(MelroTia.Manager.SceneManager.get.sceneConfig.sceneType);
            }
        }
        else
        {
            MelroTia.Manager.SceneManager.get.LoadScene(MelroTia.Manager.SceneManager.get.sceneConfig.sceneType);
        }
        Destroy(gameObject);
    }



    override protected void InitImpl()
    {
        // If no heart-scene state is returned, the state change is skipped but the dictionary is
        // still created, before the state launches the scene.
        usedCharsReferences = new Dictionary<string, CharacterBase>();
        GameStateHeartScene gameStateHeartScene = GameStateManager.get.GetGameState<GameStateHeartScene>(EGameState.GameStateHeartScene);
        if (gameStateHeartScene != null)
        {
            gameStateHeartScene.heartSceneDefinition = this;
            GameStateManager.get.ChangeGameState(EGameState.GameStateHeartScene);
        }
    }
}
