/*
 * Exposes home-setup points and rank, either for the player's current home or for a fixed rank
 * chosen in the inspector, depending on currentHomeRank.
 */
using UnityEngine;
using XNode;

[CreateNodeMenu("Operators/Expose/Setup Home params")]
[NodeWidth(250)]
public class ExposeSetupHomeRankParams : OperatorNode
{
    
    public bool currentHomeRank = true;

    /// <summary>
    /// Ranks E to S map to 0 to 5 and serve both as score table indices and as rank values.
    /// </summary>
    public enum Rank
    {
        E,
        D,
        C,
        B,
        A,
        S
    }

    public Rank getRank;

    public int points;    
    public float rank;
    public float NormalizedRank;


    public override object GetValue(NodePort port)
    {
        if (port != null && ManagerSingleton<DataManager>.Get != null && port.IsOutput)
        {
            if (port.fieldName == "points")
            {

                if (currentHomeRank)                
                    return ManagerSingleton<DataManager>.Get.homeSetupManager.GetSetupPoints();
                
                else
                {
                    var scores = ManagerSingleton<DataManager>.Get.db.SetupScore.Fill();
                    // The rank's index selects a row of the setup score table, so C reads row 2; a
                    // table too short for the rank reports int.MaxValue points.
                    if ((int)getRank < scores.Count)
                        return scores[(int)getRank].goal_home_points;
                    else
                        return int.MaxValue;
                }
            }else if (port.fieldName == "rank")
            {
                return GetRankValue();
            }else if (port.fieldName == "NormalizedRank")
            {
                // Divides the rank by the home manager's maximum rank, so rank 3 of 5 gives 0.6.
                return GetRankValue() / ManagerSingleton<DataManager>.Get.homeSetupManager.GetMaxRank();
            }
        }

        return null;
    }

    float GetRankValue()
    {
        if (currentHomeRank)
            return ManagerSingleton<DataManager>.Get.homeSetupManager.GetCurrentRank(ManagerSingleton<DataManager>.Get.homeSetupManager.GetSetupPoints());
        else
            return (float)getRank;
    }


}
