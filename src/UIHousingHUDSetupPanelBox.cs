/*
 * Draws one rank box in one of three states: current, where it shows the player's points; blocked,
 * where it shows a requirement line; or available. It then sets the goal label's visibility, the
 * rank image colour and the rank title. The setup panel calls InitBox once per rank, each time it
 * is enabled.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using DB;

public class UIHousingHUDSetupPanelBox : MonoBehaviour
{
    [SerializeField] private GameObject blockedGO;
    [SerializeField] private GameObject availableGO;
    
    [SerializeField] private GameObject currentrankGO;
    
    [SerializeField] private Image rankImage;

    
    [SerializeField] private TextMeshProUGUI homePointsGoal;
    [SerializeField] private TextMeshProUGUI currentHomePoints;
    
    [SerializeField] private TextMeshProUGUI rankText;
    [SerializeField] private TextMeshProUGUI requerimentText;

    [SerializeField] private Color blockedRankColor;
    
    [SerializeField] private GameObject[] stars;
    [SerializeField] private GameObject[] emptystars;
    [SerializeField] private GameObject[] blockedstars;
    
    [SerializeField] private LocaleKey roomNeededToUnlock;
    public void InitBox(string rankLetter, bool currentRank, bool blockedRank, int _currentHomePoints, int _homePointsGoal, int minHomePoints, TrendPopularity popularity, HouseLevel houseLevel)
    {
        // The current state wins over blocked. A box that is both shows as current and leaves its
        // requirement text unchanged, but it still gets the blocked colour and a hidden goal
        // below.
        if (currentRank)
        {
            blockedGO.SetActive(false);
            availableGO.SetActive(false);
            currentrankGO.SetActive(true);
            
            currentHomePoints.text = LocaleManager.formatNumber(_currentHomePoints);
        }
        else if(blockedRank)
        {
            blockedGO.SetActive(true);
            availableGO.SetActive(false);
            currentrankGO.SetActive(false);

            string pointMax;

            // The points requirement turns red while the player is below this rank's minimum. For
            // example, 800 points against a minimum of 1000 shows 1000 in red.
            if (_currentHomePoints < minHomePoints)
            {
                pointMax = "<color=red>" + LocaleManager.formatNumber(minHomePoints) + "</color>";
            }
            else
            {
                pointMax = LocaleManager.formatNumber(minHomePoints);
            }

            string buildersNeeded;
            // The room requirement turns red while the saved house level is below the level this
            // rank needs.
            if (ManagerSingleton<DataManager>.get.saveGame.house_level < houseLevel)
            {
                buildersNeeded = "<color=red>" + LocaleManager.getLiteral(roomNeededToUnlock.key) + "</color>";
            }
            else
            {
                buildersNeeded = LocaleManager.getLiteral(roomNeededToUnlock.key);
            }
            
            // Both pieces, with any colour tags, are passed as format arguments to the localised
            // requirement template.
            requerimentText.text = LocaleManager.getLiteral("_ui_home_points_house_upgrade", pointMax, buildersNeeded);
        }
        else
        {
            blockedGO.SetActive(false);
            availableGO.SetActive(true);
            currentrankGO.SetActive(false);
        }

        // Blocked ranks hide their goal, since the requirement line replaces it.
        homePointsGoal.gameObject.SetActive(!blockedRank);

        // int.MaxValue marks a rank with no upper goal, so the label is hidden whatever the
        // blocked state.
        if (_homePointsGoal == int.MaxValue)
        {
            homePointsGoal.gameObject.SetActive(false);
        }

        if (blockedRank)
        {
            rankImage.color = blockedRankColor;
        }
        else
        {
            // The popularity value is shifted down by one to index the colour table, so a tier
            // whose value is 0 would index -1.
            rankImage.color = ManagerSingleton<SettingsManager>.get.trendingPopularityColors[(int)popularity - 1].color2;
        }
        
        rankText.text = LocaleManager.getLiteral("_ui_setup_rank", rankLetter);
        // The text is set even when the label is hidden, so int.MaxValue is still formatted into
        // it.
        homePointsGoal.text = LocaleManager.formatNumber(_homePointsGoal);
    }
}
