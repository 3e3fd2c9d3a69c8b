/*
 * Marks a card as available from the start or locked. OnStart is the zero default.
 */
using UnityEngine;

public enum CardAvailability
{
    OnStart,
    Locked
}
