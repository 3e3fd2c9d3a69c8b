/*
 * Visual-logic asset for an arcade machine that keeps its scene object and dialog settings, and
 * switches the game into the UI dialog state when a score is shown.
 */
using System;
using UnityEngine;

[CreateAssetMenu(menuName = ("Logic/Arcade machine"))]
public class ArcadeLogic : VisualLogic
{
    public Action OnShowScore;
    public UIDialogData data;
    public string ArcadeName;
    public GameObject NPCGo;
    public TrendName trend;

    public override void SetGameObject(GameObject go)
    {
        // Only keeps the reference; nothing else is set up here.
        NPCGo = go;
    }

    public void ShowScore(int score)
    {
        ManagerSingleton<GameStateManager>.get.ChangeGameState("GameStateUIDialog");
    }

}
