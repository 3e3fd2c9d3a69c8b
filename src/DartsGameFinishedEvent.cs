/*
 * Defines the payload and the event asset that announce a finished darts round with its bullseye
 * count and score.
 */
using UnityEngine;

public class DartsGameFinishedEventData : GameEventData
{
    public int dianas;
    public int score;

    public DartsGameFinishedEventData() : base()
    {
        dianas = 0;
        score = 0;
    }
}


[CreateAssetMenu(menuName = "Game Events/Darts Game Finished")]
public class DartsGameFinishedEvent : GameEvent
{
    public override GameEventData data
    {
        get
        {
            // Replaces missing or differently typed data with a new zeroed instance, so the value
            // returned can always be cast to DartsGameFinishedEventData.
            if (base.data == null || base.data as DartsGameFinishedEventData == null)
                base.data = new DartsGameFinishedEventData();
            return base.data;
        }

        set
        {
            base.data = value;
        }
    }

    public override System.Type GetDataType()
    {
        return typeof(DartsGameFinishedEventData);
    }

    private DartsGameFinishedEventData _data;
}
