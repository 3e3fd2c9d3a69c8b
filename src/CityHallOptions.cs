/*
 * Asks GameStateManager to enter the GameStateUIUpgradeHome state; the manager must exist.
 */
using UnityEngine;

public class CityHallOptions : MonoBehaviour
{
    public void UpgradeHome()
    {
        ManagerSingleton<GameStateManager>.I.ChangeGameState("GameStateUIUpgradeHome");
    }
}
