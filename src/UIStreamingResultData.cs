/*
 * Data asset for the streaming result screen that carries whether the day ended; it loads nothing
 * from the game data.
 */
using UnityEngine;
using UnityEngine.InputSystem;

[CreateAssetMenu(fileName = "InfoStreaming", menuName = "UI/Data/InfoStreaming")]
public class UIStreamingResultData : UIGenericData
{
    public bool DayEnded;
    public void SetDayEnded(bool isDaysEnd)
	{
        DayEnded = isDaysEnd;
	}
    public override void LoadGameData(DB.DAO db)
    {
    }
}
