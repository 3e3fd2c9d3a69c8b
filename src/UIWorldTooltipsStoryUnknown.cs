/*
 * Adds nothing to UIWorldTooltipsBase and follows its target with the inherited positioning only.
 */
using UnityEngine;

public class UIWorldTooltipsStoryUnknown : UIWorldTooltipsBase
{

}
