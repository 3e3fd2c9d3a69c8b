/*
 * Serializable data that pairs an animator controller with a base state name and a list of
 * alternative state names.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class AnimationListDefinition
{
    public RuntimeAnimatorController animator;
    public string animationBase;
    public List<string> animationsRandom;
}
