/*
 * Empties the assigned particle system of its live particles whenever ResetNow is called.
 */
using UnityEngine;

public class ParticleSystemResetAnimation : MonoBehaviour
{
    public ParticleSystem particles;

    public void ResetNow()
    {
        particles.Clear();
    }
}
