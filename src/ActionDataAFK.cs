/*
 * Cooldown and delay settings shared by attack and defense data; BaseActionAFK copies both.
 */
using System;

[System.Serializable] 
public abstract class ActionDataAFK
{
    public float coldDownDuration;
    public float delayDuration;
}
