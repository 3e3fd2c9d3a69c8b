/*
 * The payload clamps Progress to the 0 to 1 range, so 1.5 is stored as 1. The event asset only
 * reports the payload type.
 */
using UnityEngine;

public class ProgressEventData : GameEventData
{
    protected float _value;
    public float Progress { get { return _value; } set { _value = Mathf.Clamp01(value); } }
}


[CreateAssetMenu(menuName ="Game Events/Progress")]
public class ProgressEvent: GameEvent
{
    public override System.Type GetDataType()
    {
        return typeof(ProgressEventData);
    }
}
