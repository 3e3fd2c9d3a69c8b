/*
 * Serializable defense timing; Range clamps percentValid to 0–1 only in the inspector.
 */
using System;

    [System.Serializable]
    public struct DefenseEffectDataAFK
    {
        public float duration;

        [UnityEngine.Range(0f, 1f)]
        [UnityEngine.Header("percentage of the animation that is a valid defense")]
        public float percentValid;
    }
