/*
 * Leaves the train welcome by loading the street scene for the save's current town; any other town
 * value loads no scene.
 */
using UnityEngine;
using MelroTia.Manager;

[CreateAssetMenu(menuName = "Game States/Train Welcome Exit")]
public class GameStateTrainWelcomeExit : GameStateBase
{
    public override void OnEnterImpl()
    {
        // The town is read from the save and matched in turn against Center, Port and CityHall.
        if (ManagerSingleton<DataManager>.get.saveGame.current_town == Town.Center)
        {
            ManagerSingleton<SceneManager>.get.LoadScene(SceneType.Street_CityCenter);
        }
        else if (ManagerSingleton<DataManager>.get.saveGame.current_town == Town.Port)
        {
            ManagerSingleton<SceneManager>.get.LoadScene(SceneType.Street_CityPort);
        }
        else if (ManagerSingleton<DataManager>.get.saveGame.current_town == Town.CityHall)
        {
            ManagerSingleton<SceneManager>.get.LoadScene(SceneType.Street_CityHall);
        }
    }

    public override void OnExitImpl()
    {
      
    }

    public override void OnUpdateImpl()
    {
       
    }
}
