/*
 * Serializable link from a walk point to the next named walk point, with its scene and distance.
 */
using UnityEngine;

[System.Serializable]
public class WalkPointConnection
{
    [SerializeField] public WalkPointName next;
    [SerializeField] public SceneType scene;
    [SerializeField] public float distance = 0;

    public WalkPointConnection(WalkPointName n, SceneType s, float d)
    {
        next = n;
        scene = s;
        distance = d;
    }
}
