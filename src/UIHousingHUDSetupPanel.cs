/*
 * Shows the home-setup rank ladder. When enabled, it works out the player's home points and
 * current rank, then fills six rank boxes, E through S, from the SetupScore table. If the editor
 * has an item selected, points are scored as if that item were not in the room; otherwise the
 * unclamped home points are used. Each box gets its letter, whether it is the current rank,
 * whether the saved house level blocks it, its goal, the previous rank's goal as its minimum, a
 * popularity tier and a required house level.
 */
using UnityEngine;
using DB;

public class UIHousingHUDSetupPanel : MonoBehaviour
{
    [SerializeField] private UIHousingHUDSetupPanelBox rankE;
    [SerializeField] private UIHousingHUDSetupPanelBox rankD;
    [SerializeField] private UIHousingHUDSetupPanelBox rankC;
    [SerializeField] private UIHousingHUDSetupPanelBox rankB;
    [SerializeField] private UIHousingHUDSetupPanelBox rankA;
    [SerializeField] private UIHousingHUDSetupPanelBox rankS;

    /// <summary>
    /// This runs on every enable, so the boxes reflect the house as it is each time the panel
    /// opens.
    /// </summary>
    private void OnEnable()
    {
        int currentHomePoints = 0;
        
        if (HouseEditor.Instance != null && HouseEditor.Instance.SelectItem != null)
        {
            currentHomePoints = ManagerSingleton<DataManager>.get.homeSetupManager.CalculateScoreWithoutItem(HouseEditor.Instance.SelectItem.id, HouseEditor.Instance.currentRoom, false);
        }
        else
        {
            currentHomePoints = ManagerSingleton<DataManager>.get.homeSetupManager.GetUnclampedHomePoints(true);
        }

        
        
        // Clamping to [0, maxHomePoints] keeps both the rank lookup and the displayed number in
        // range; for example, -50 becomes 0.
        currentHomePoints = Mathf.Clamp(currentHomePoints, 0, ManagerSingleton<DataManager>.get.homeSetupManager.maxHomePoints);
        int currentRank = ManagerSingleton<DataManager>.get.homeSetupManager.GetCurrentRank(currentHomePoints);
        HouseLevel houseLevel = ManagerSingleton<DataManager>.get.saveGame.house_level;

        // Indexes 0 to 4 are read below, so the table needs at least five entries or the lookups
        // throw.
        var setupScores = ManagerSingleton<DataManager>.get.db.SetupScore.Fill();

        // E has a minimum of 0 and is never blocked. Each later box takes the previous entry's
        // goal as its minimum, so D spans setupScores[0] to setupScores[1].
        rankE.InitBox("E", currentRank==0, false, currentHomePoints, setupScores[0].goal_home_points, 0, TrendPopularity.Anonymous, HouseLevel.HouseA);
        rankD.InitBox("D", currentRank==1, false, currentHomePoints, setupScores[1].goal_home_points, setupScores[0].goal_home_points , TrendPopularity.Common, setupScores[0].house_level);
        // The comparison follows the HouseLevel enum's order. C and B share the HouseA threshold,
        // A needs HouseB and S needs HouseD.
        rankC.InitBox("C", currentRank==2, houseLevel < HouseLevel.HouseA, currentHomePoints, setupScores[2].goal_home_points, setupScores[1].goal_home_points,  TrendPopularity.Known, setupScores[1].house_level);
        rankB.InitBox("B", currentRank==3, houseLevel < HouseLevel.HouseA, currentHomePoints, setupScores[3].goal_home_points, setupScores[2].goal_home_points, TrendPopularity.Wellknown, setupScores[2].house_level );
        rankA.InitBox("A", currentRank==4, houseLevel < HouseLevel.HouseB, currentHomePoints, setupScores[4].goal_home_points, setupScores[3].goal_home_points,  TrendPopularity.Notorious, setupScores[3].house_level);
        // S has no upper goal. Passing int.MaxValue tells the box to hide its goal label.
        rankS.InitBox("S", currentRank==5, houseLevel < HouseLevel.HouseD, currentHomePoints,int.MaxValue , setupScores[4].goal_home_points,TrendPopularity.TrendingTopic, setupScores[4].house_level);
    }
}
