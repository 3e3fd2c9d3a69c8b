/*
 * Shows an AFK fight between two fighters and announces the winner when the game ends. Setup binds
 * both fighter widgets and subscribes to onGameEnded. In player mode it also adds attack and
 * defense shortcuts. Unsetup removes the shortcuts and the subscription. The end handler calls
 * Unsetup itself, so the winner message is shown at most once per Setup.
 */
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using MelroTia.UI;

public class UIMonitorAFK : UIScreen
{
    [SerializeField]
    private UIFigtherAFK player1;
    [SerializeField]
    private UIFigtherAFK player2;

    [SerializeField]
    private GameObject endPanel;
    [SerializeField]
    private TextMeshProUGUI messageEnd;
    [SerializeField]
    private Color32 blueColor;
    [SerializeField]
    private Color32 redColor;
    [SerializeField]
    private UICommonShortcuts UIShortcuts;

    private FightGameAFK fightGame;

    /// <summary>
    /// Guards Setup and Unsetup so that repeated calls neither subscribe to onGameEnded twice nor
    /// hide the shortcuts twice.
    /// </summary>
    private bool isInit = false;
    public void Setup(FightGameAFK fightGame)
    {
        if (!isInit)
        {
            this.fightGame = fightGame;
            player1.Setup(fightGame.player1Controller.ownFighter);
            player2.Setup(fightGame.player2Controller.ownFighter);
            InitEndPanel();
            if (fightGame.PlayerMode)
            {
                UIShortcuts.ShowShortcut(InputManager.inputs.UI.TapClick, "_ui_afk_attack", fightGame.Attack);
                UIShortcuts.ShowShortcut(InputManager.inputs.UI.AlternateButton2, "_ui_afk_deffense", fightGame.Deffense);
            }
            isInit = true;
        }
    }

    public void Unsetup()
    {
        if (isInit)
        {
            if (fightGame.PlayerMode)
            {
                UIShortcuts.HideShortcut(InputManager.inputs.UI.TapClick);
                UIShortcuts.HideShortcut(InputManager.inputs.UI.AlternateButton2);
            }
            fightGame.onGameEnded -= OnPlayerWin;
            isInit = false;
        }
    }

    private void InitEndPanel()
    {
        endPanel.SetActive(false);
        fightGame.onGameEnded += OnPlayerWin;
    }

    /// <summary>
    /// Both outcomes use the same localized key: a player 1 win passes "1" and uses the blue color,
    /// any other result passes "2" and uses red.
    /// </summary>
    private void OnPlayerWin(bool player1Win)
    {
        endPanel.SetActive(true);
        if (player1Win)
        {
            messageEnd.text = LocaleManager.getLiteral("_ui_afk_win", new string[] { "1" });
            messageEnd.color = blueColor;
        }
        else
        {
            messageEnd.text = LocaleManager.getLiteral("_ui_afk_win", new string[] { "2" });
            messageEnd.color = redColor;
        }
        Unsetup();
    }
}
