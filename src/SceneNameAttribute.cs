/*
 * Memberless PropertyAttribute marker that a custom property drawer can target.
 */
using UnityEngine;

public class SceneNameAttribute : PropertyAttribute
{

}
