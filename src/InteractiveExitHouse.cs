/*
 * Starts a scene change to the exit walk point listed for the save game's current town, either as
 * soon as the player enters or, when clickToChangeScene is set, only on explicit execution.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using MelroTia.UI;

/// <summary>
/// Scene Change
/// </summary>
public class InteractiveExitHouse : Interactive
{
    public List<TownExitWalpoint> exitWalkpoints;
    [SerializeField] public bool clickToChangeScene;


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
        // Only the first entry matching the current town is used; with no match the exit does
        // nothing.
        var exitWalkpoint = exitWalkpoints.Find(tp => tp.town == ManagerSingleton<DataManager>.get.saveGame.current_town);

        if (exitWalkpoint == null)
            return;

        // If the target scene is disabled in the scene table, the exit silently does nothing.
        if (ManagerSingleton<DataManager>.get.db.Scene.GetByID(exitWalkpoint.exitWalkPoint.WalkPointScene).enabled)
        {
            ManagerSingleton<SpawnerManager>.get.PreferredAnchor = exitWalkpoint.exitWalkPoint.ToString();
            GameStateChangeScene.nextScene = exitWalkpoint.exitWalkPoint.WalkPointScene;
            ManagerSingleton<GameStateManager>.get.ChangeGameState(nameof(GameStateChangeScene));
        }
    }

    public override void OnExit(Action completed = null)
    {
    }
}
