/*
 * Carries one text value; the constructor's default leaves Text null. Assigning data of another
 * type leaves the stored payload unchanged.
 */
using UnityEngine;

[System.Serializable]
public class StringEventData : GameEventData
{
    public string Text;

    public StringEventData(string text = null)
    {
        Text = text;
    }
}


[CreateAssetMenu(menuName = "Game Events/String", fileName = "EventString")]
public class StringEvent : GameEvent
{
    [Space]
    [SerializeField] StringEventData _text;

    public override GameEventData data
    {
        get => _text;
        set
        {
            if (value is StringEventData dataValue)
                _text = dataValue;
        }
    }

    public override System.Type GetDataType()
    {
        return typeof(StringEventData);
    }
}
