/*
 * Names the categories that an analytics event can be grouped under.
 */
using UnityEngine;

public enum AnalyticsCategoty
{
    Interaction,
    GameSettings,
    GameProgress,
    VideoPublish,
    Features,
    NPC,
    Startup
}
