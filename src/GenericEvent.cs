/*
 * Event asset with no typed payload, which reports the base GameEventData type.
 */
using System;
using UnityEngine;

[CreateAssetMenu(menuName = "Game Events/Generic event")]
public class GenericEvent : GameEvent
{
    public override Type GetDataType()
    {
        return typeof(GameEventData);
    }
}
