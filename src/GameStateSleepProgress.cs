/*
 * Sleeping as a work-progress state: progress changes and cancel do nothing, and completion
 * switches to GameStateDayEnds.
 */
using DG.Tweening;
using UnityEngine;

[CreateAssetMenu(menuName = "Game States/Sleep Progress")]
public class GameStateSleepProgress : GameStateWorkProgress
{
    public override void OnUpdateImpl()
    {
        base.OnUpdateImpl();
    }

    protected override void OnProgressChanged(float currentProgressPercent)
    {
    }

    protected override bool OnProgressCompleted()
    {
        GameStateManager.get.ChangeGameState("GameStateDayEnds");
        return false;
    }

    protected override void OnCancelProgress()
    {
    }
}
