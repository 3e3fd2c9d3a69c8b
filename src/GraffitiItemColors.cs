/*
 * Serializable pairing of a spray item ID with the color shown for it.
 */
using System;
using UnityEngine;
[Serializable]

public class GraffitiItemColors
{
    public ItemID sprayId;
    public Color itemColor;
}
