/*
 * Serializable set of three colors for trending popularity entries.
 */
using UnityEngine;

[global::System.Serializable]
public class TrendingColors
{
    public Color color1;
    public Color color2;
    public Color color3;
}
