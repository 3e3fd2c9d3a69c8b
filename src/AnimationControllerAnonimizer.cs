/*
 * Pairs a female animator controller with the male override controller that stands in for it.
 */
using System;
using UnityEngine;
using static DB.PlayerCustomization;

[Serializable]
public class AnimationControllerAnonimizer
{
    public RuntimeAnimatorController animatorControllerFemale;
    public AnimatorOverrideController animatorControllerOverrideMale;
}
