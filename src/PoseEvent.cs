/*
 * Carries a Pose value in a serialized payload. The data setter ignores values that are not
 * PoseEventData.
 */
using UnityEngine;

public class PoseEventData : GameEventData
{
    public Pose pose;
}


[CreateAssetMenu(menuName = "Game Events/Pose")]
public class PoseEvent : GameEvent
{
    [Space]
    [SerializeField] PoseEventData _poseData;

    public override GameEventData data
    {
        get => _poseData;
        set
        {
            if (value is PoseEventData poseEventData)
                _poseData = poseEventData;
        }
    }

    public override System.Type GetDataType() => typeof(PoseEventData);
}
