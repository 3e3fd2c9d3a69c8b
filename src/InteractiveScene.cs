/*
 * Changes scene to the configured walk point, either as soon as the player enters or, when
 * clickToChangeScene is set, only on execution. The change happens only if the target scene is
 * enabled in the scene table.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using MelroTia.UI;

/// <summary>
/// Scene Change
/// </summary>
public class InteractiveScene : Interactive
{
    [SerializeField, Space] public WalkPointName _preferredWalkPoint;
    [SerializeField] public bool clickToChangeScene;
    [SerializeField] private float delayExecution;

    public override void Init()
    {
    }
    public override void OnEnter(Action completed = null)
    {
        if (!clickToChangeScene)
            OnExecute();
    }

    public override void OnExecute(Action completed = null)
    {
        if(ManagerSingleton<DataManager>.get.db.Scene.GetByID(_preferredWalkPoint.WalkPointScene).enabled)
        {
            ManagerSingleton<SpawnerManager>.get.PreferredAnchor = _preferredWalkPoint.ToString();
            GameStateChangeScene.nextScene = _preferredWalkPoint.WalkPointScene;
            // Besides the anchor and scene, the execution delay is handed over, and the current
            // state is recorded as the initial game state before the switch.
            GameStateChangeScene.delayExecution = delayExecution;
            ManagerSingleton<GameStateManager>.get.SetInitialGameState(ManagerSingleton<GameStateManager>.get.currentState.name);
            ManagerSingleton<GameStateManager>.get.ChangeGameState(nameof(GameStateChangeScene));
        }
    }

    public override void OnExit(Action completed = null)
    {
    }
}
