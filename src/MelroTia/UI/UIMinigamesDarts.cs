/*
 * Drives the darts minigame screen: a running score and dart counter, a per-throw points panel,
 * and a final result panel with a continue shortcut. Callers update the counter with UpdateScore
 * and show each throw's points with ShowScore. They finish with ShowFinalResult, which enables the
 * UI action map and, on submit, changes the game state to idle.
 */
using UnityEngine;
using UnityEngine.InputSystem;
using System.Collections;
using TMPro;

namespace MelroTia.UI
{
    public class UIMinigamesDarts : UIScreen
    {
        public GameObject infoPanel;
        public GameObject pointsPanel;
        public GameObject resultPanel;
        public TextMeshProUGUI darts;
        public TextMeshProUGUI score;
        public TextMeshProUGUI scoreShow;
        public TextMeshProUGUI textScore;
        public GameObject[] dardos;
        public TextMeshProUGUI textFinalScore;
        public UICommonShortcuts commonShortcuts;

        private void Awake()
        {
            resultPanel.SetActive(false);
            infoPanel.SetActive(true);
        }

        public void UpdateScore(int _score, int _darts, int _totaldarts)
        {
            // _darts is zero-based. With _darts 0 and _totaldarts 3, this reads "1 / 3" and hides
            // dardos[1]. The guard keeps that index below _totaldarts.
            darts.text = (_darts + 1).ToString() + " / " + _totaldarts.ToString();
            score.text = LocaleManager.formatNumber(_score);
            if (_darts + 1 < _totaldarts) {
                dardos[_darts + 1].SetActive(false);
            }
        }

        public void ShowScore(int _score, string _text)
        {
            pointsPanel.SetActive(false);
            scoreShow.text = LocaleManager.formatNumber(_score);
            // The panel was just deactivated, and the coroutine activates it again one frame
            // later.
            StartCoroutine(cShowScore());
            textScore.text = LocaleManager.getLiteral(_text);
        }

        private IEnumerator cShowScore()
        {
            yield return null;
            pointsPanel.SetActive(true);
        }

        public void ShowFinalResult(int result)
        {
            InputManager.get.EnableActionMap(InputManager.inputs.UI);
            resultPanel.SetActive(true);
            infoPanel.SetActive(false);
            pointsPanel.SetActive(false);

            textFinalScore.text = LocaleManager.formatNumber(result);
            commonShortcuts.ShowShortcut(InputManager.inputs.UI.Submit, LocaleManager.getLiteral("_ui_shortcuts_continue"), () =>
            {
                GameStateManager.get.ChangeGameState("GameStateIdle");
            }, true);
        }
    }
}
