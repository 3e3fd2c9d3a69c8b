/*
 * Shows the home setup rank as stars, a rank letter and colour, plus a notice when the house needs
 * upgrading. On enable, it scores the setup without the item selected in the house editor, if
 * there is one, and otherwise takes the current setup points. UpdateRank resets every star and
 * sets the slider to the rank plus a half once past the midpoint to the next rank. It then lights
 * the earned and available stars, and shows the reform notice when the stars reach the rank limit
 * while house_level is not HouseD.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using DB;

public class UICommonSetup : MonoBehaviour
{
    public Slider starsSlider;
    public GameObject[] emptyStars;
    public GameObject[] stars;
    public GameObject[] blockedStars;
    public string[] rankLetters;
    public Color[] rankColors;
    public TextMeshProUGUI rankText;
    public Image rankColorImage;

    public GameObject needReformGO;

    public TextMeshProUGUI needReformText;

    private void OnEnable()
    {
        if (HouseEditor.Instance != null && HouseEditor.Instance.SelectItem != null)
        {
            UpdateRank(ManagerSingleton<DataManager>.get.homeSetupManager.CalculateScoreWithoutItem(
                HouseEditor.Instance.SelectItem.id, HouseEditor.Instance.currentRoom, true));
        }
        else
            UpdateRank(ManagerSingleton<DataManager>.get.homeSetupManager.GetSetupPoints());
    }

    /// <summary>
    /// Starts with every slot blocked; stars and blockedStars are indexed up to emptyStars' length,
    /// so all three arrays need at least that many entries.
    /// </summary>
    private void ResetRank()
    {
        for (int i = 0; i < emptyStars.Length; i++)
        {
            emptyStars[i].SetActive(false);
            stars[i].SetActive(false);
            blockedStars[i].SetActive(true);
        }
    }

    public void UpdateRank(int setupPoints)
    {
        ResetRank();
        int rank = ManagerSingleton<DataManager>.get.homeSetupManager.GetCurrentRank(setupPoints);
        float starsToFill = rank;
        int nextRank = ManagerSingleton<DataManager>.get.homeSetupManager.GetNextRankPoints(setupPoints);
        int currentRankLimitPoints = ManagerSingleton<DataManager>.get.homeSetupManager.GetCurrentRankGoalPoints(setupPoints);
        // The midpoint between the current rank's goal and the next rank's points uses integer
        // division: with 100 and 151 it is 100 + 25 = 125, and 125 points or more adds half a
        // star.
        int halfway = currentRankLimitPoints + ((nextRank - currentRankLimitPoints) / 2);
        if(setupPoints >= halfway)
        {
            starsToFill += 0.5f;
        }
        int i = 0;
        starsSlider.value = starsToFill;
        //Set Current Stars
        while (i != rank)
        {
            if (stars[i] == null) break;
            stars[i].SetActive(true);
            i++;
        }
        
        //Set Max Stars
        int limit = ManagerSingleton<DataManager>.get.homeSetupManager.GetRankLimit();
        i = 0;
        // Slots up to GetRankLimit become available: the empty outline is shown and the blocked
        // marker hidden.
        while (i != limit)
        {
            if(emptyStars[i] == null) break;
            emptyStars[i].SetActive(true);
            blockedStars[i].SetActive(false);
            i++;
        }
        // rankColors and rankLetters are indexed by rank, so they need an entry for every rank
        // value, including 0.
        rankColorImage.color = rankColors[rank];
        rankText.text = LocaleManager.getLiteral("_ui_setup_rank", new string[] { rankLetters[rank] });

        // starsToFill includes the half star: with a limit of 3, rank 2 past halfway gives 2.5 and
        // no notice, while rank 3 gives at least 3 and shows the notice naming the next house
        // requirement.
        if (starsToFill >= limit &&
            ManagerSingleton<DataManager>.get.saveGame.house_level != HouseLevel.HouseD)
        {
            needReformGO.SetActive(true);
            needReformText.text = LocaleManager.getLiteral("_ui_shortcuts_upgrade_house_required",
                LocaleManager.getLiteral(ManagerSingleton<DataManager>.get.house.GetNextReq().name.key));
        }
        else
        {
            needReformGO.SetActive(false);
        }

    }
}
