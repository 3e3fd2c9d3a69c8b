/*
 * An event asset for missions whose data property exposes the serialized MissionEventData;
 * assigning data of any other type is ignored and keeps the current value.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Game Events/Mission")]
public class MissionEvent: GameEvent
{
    [Space]
    [SerializeField] MissionEventData _logicData;

    public override GameEventData data
    {
        get => _logicData;
        set
        {
            if (value is MissionEventData logicData)
                _logicData = logicData;
        }
    }

    public override System.Type GetDataType() => typeof(MissionEventData);
}
