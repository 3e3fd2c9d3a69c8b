/*
 * Hides the HUD, stops walking and calls EnableActionMap with null. Exiting restores none of
 * these, so the next state must bring them back.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Game States/No Control")]
public class GameStateNoControl : GameStateBase
{
    public override void OnEnterImpl()
    {
        UIManager.get.HideHUD();
        PlayerManager.get.DisableWalking();
        InputManager.get.EnableActionMap(null);
    }

    public override void OnUpdateImpl()
    {
        
    }

    public override void OnExitImpl()
    {
        
    }
}
