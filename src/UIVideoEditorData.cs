/*
 * Holds the video being edited and its render point budget. LoadGameData loads the video's clips
 * and sets the budget from the inventory, and the Add and Substract methods then change the
 * remaining points.
 */
using UnityEngine;
using DB;

/// <summary>
/// 
/// Chunk: UIGenericScreen data
/// 
/// </summary>
[CreateAssetMenu(menuName = "UI/Data/Video editor")]
public class UIVideoEditorData : UIGenericData
{
    [HideInInspector] public Video Video;
    public int TotalRenderPoints { get; private set; }
    public int RemainingRenderPoints { get; private set; }

    public override void LoadGameData(DAO db)
    {
        Video.LoadClips(ManagerSingleton<DataManager>.get.db);
        TotalRenderPoints = ManagerSingleton<DataManager>.get.inventory.RenderPoints;
        // Each load resets the remaining budget to the full amount.
        RemainingRenderPoints = TotalRenderPoints;
    }

    public void SubstractRenderPoints(int renderPoints)
    {
        UpdateRenderPoints(RemainingRenderPoints - renderPoints);
    }
    public void AddRenderPoints(int renderPoints)
    {
        UpdateRenderPoints(RemainingRenderPoints + renderPoints);
    }

    private void UpdateRenderPoints(int renderPoints)
    {
        // The upper bound is TotalRenderPoints. With a total of 10 and 4 remaining,
        // AddRenderPoints(8) gives 12, which is clamped to 10.
        RemainingRenderPoints = Mathf.Clamp(renderPoints, -TotalRenderPoints, TotalRenderPoints);
    }
}
