/*
 * Carries a Screenplay reference in a serialized payload, and the data setter only accepts
 * ScreenplayEventData, ignoring any other type.
 */
using UnityEngine;

public class ScreenplayEventData : GameEventData
{
    public Screenplay screenplay;
}


[CreateAssetMenu(menuName = "Game Events/Screenplay")]
public class ScreenplayEvent : GameEvent
{
    [Space]
    [SerializeField] ScreenplayEventData _ScreenplayData;

    public override GameEventData data
    {
        get => _ScreenplayData;
        set
        {
            if (value is ScreenplayEventData logicData)
                _ScreenplayData = logicData;
        }
    }

    public override System.Type GetDataType() => typeof(ScreenplayEventData);
}
