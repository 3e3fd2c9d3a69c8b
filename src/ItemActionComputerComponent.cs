/*
 * Holds inspector data for a computer component item and adds no menu actions of its own.
 */
using UnityEngine;

public class ItemActionComputerComponent : ItemActions
{
    public int RenderPoints;
    public Vector2Int LifeTime;
    [Range(0.0f, 1.0f)]
    public float Reliability;

    public BreakIcon BreakIcon;
}
