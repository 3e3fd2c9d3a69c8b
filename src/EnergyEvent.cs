/*
 * Game event carrying a float energy amount. The data setter keeps only EnergyEventData values.
 * The payload field is plain private, so it starts null until a value is set.
 */
using UnityEngine;
using System;

public class EnergyEventData : GameEventData
{
    public float Energy;
}

[CreateAssetMenu(menuName = "Game Events/Energy")]
public class EnergyEvent : GameEvent 
{
    private EnergyEventData _energydata;

    public override GameEventData data
    {
        get
        {
            return _energydata;
        }
        set
        {
            if (value is EnergyEventData)
                _energydata = value as EnergyEventData;
        }
    }

    public override Type GetDataType()
    {
        return typeof(EnergyEventData);
    }
}
