/*
 * Carries the selected UI GameObject. The payload field is not serialized, so it holds only what
 * is assigned at runtime through data, which ignores other types.
 */
using UnityEngine;

[System.Serializable]
public class UISelectedEventData : GameEventData
{
    public GameObject Selected;
}


[CreateAssetMenu(menuName ="Game Events/UI Selected Object")]
public class UISelectedEvent : GameEvent
{
    UISelectedEventData _selectedData;
    public override GameEventData data
    {
        get => _selectedData; 
        set
        {
            if (value is UISelectedEventData selectedEventData)
                _selectedData = selectedEventData;
        }
    }

    public override System.Type GetDataType()
    {
        return typeof(UISelectedEventData);
    }
}
