/*
 * An interactive that buys an upgrade as soon as it is entered. Entering calls OnExecute, which
 * spends moneyCost, raises the render-points computer stage and switches to the idle game state.
 */
using UnityEngine;
using System;
using MelroTia;

public class InteractiveUpgradeComputer : Interactive {
    public int moneyCost = 50;

    public override void Init() {
    }

    public override void OnEnter(Action completed = null) {
        OnExecute(null);
    }

    public override void OnExecute(Action completed = null) {
        // If spending fails, nothing changes.
        if (!DataManager.get.money.SpendMoney(moneyCost)) {
            return;
        }
        DataManager.get.db.ComputerStage.IncreaseComputerStage(ComputerPart.RenderPoints);
        GameStateManager.get.ChangeGameState("GameStateIdle");
    }

    public override void OnExit(Action completed = null) {
    }
}
