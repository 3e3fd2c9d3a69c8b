/*
 * Carries a string key with an integer value inside a public, serialized payload. Assigning data
 * of any other type through the data property leaves the current payload unchanged.
 */
using UnityEngine;

public class ModifiedVariableEventData : GameEventData
{
    public string key;
    public int value;
}


[CreateAssetMenu(menuName ="Game Events/Modified Variable")]
public class ModifiedVariableEvent: GameEvent
{
    public ModifiedVariableEventData _modifiedVariableData;

    public override GameEventData data
    {
        get => _modifiedVariableData;
        set
        {
            if (value is ModifiedVariableEventData modiVeem)
                _modifiedVariableData = modiVeem;
        }
    }

    public override System.Type GetDataType()
    {
        return typeof(ModifiedVariableEventData);
    }
}
