/*
 * Holds what one hit does to its target: the damage dealt and the stun time.
 */
using UnityEngine;

[System.Serializable]
public struct AttackEffectDataAFK
{
    public float damege; // How much damage the hit will inflict
    public float stunDuration; // For how many seconds the target will be stunned
}
