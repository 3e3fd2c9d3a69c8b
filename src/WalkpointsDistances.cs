/*
 * One directed graph edge, made of the target walkpoint name and its distance. The wpNode link is
 * not serialized and is filled at runtime by ScenePaths by matching wpName. Until that runs, it
 * stays null.
 */
using System;
using UnityEngine;

[Serializable]
public class WalkpointsDistances
{
    [NonSerialized]
    [HideInInspector]
    public WalkPointNode wpNode;
    public WalkPointName wpName;
    public float distance;

    public WalkpointsDistances(WalkPointName n, float d)
    {
        this.wpNode = null;
        this.wpName = n;
        this.distance = d;
    }

    public override string ToString() => this.wpName.ToString();
}
