/*
 * Carries work progress clamped to 0 to 1. The getter creates a zeroed payload when none exists,
 * so data never returns null.
 */
using UnityEngine;

[System.Serializable]
public class WorkEventData : GameEventData
{
    float _progress;
    public float Progress { get => _progress; set => _progress = Mathf.Clamp01(value); }
}

[CreateAssetMenu(menuName = "Game Events/Work")]
public class WorkEvent : GameEvent
{
    [Space]
    [SerializeField] WorkEventData _workData;

    public override GameEventData data
    {
        get 
        {
            // The first read with no serialized payload sets one up at progress 0.
            if (_workData == null)
            {
                _workData = new WorkEventData();
                _workData.Progress = 0;
            }
            return _workData; 
        }
        set
        {
            if (value is WorkEventData vData)
                _workData = vData;
        }
    }

    public override System.Type GetDataType() => typeof(WorkEventData); 
}
