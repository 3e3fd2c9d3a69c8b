/*
 * Serializable graph node with a walkpoint name, its scene and its outgoing connections. The node
 * also carries per-search fields (previous, distanceTraveled, priority) that Pathfinder writes.
 * CompareTo orders nodes by priority for the PriorityQueue.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class WalkPointNode : IComparable<WalkPointNode>
{
    public string name;
    public WalkPointName wpName;
    [SerializeField]
    public SceneType scene;
    public List<WalkpointsDistances> walkpointsConnected;
    [HideInInspector]
    public NodeType nodeType;
    [HideInInspector]
    public WalkPointNode previous;
    [HideInInspector]
    public float distanceTraveled;
    [HideInInspector]
    public int priority;
    [NonSerialized]
    private int _nodeTypeValue;

    public int NodeTypeValue
    {
        get
        {
            if (this._nodeTypeValue < 0)
                this._nodeTypeValue = (int) this.nodeType;
            return this._nodeTypeValue;
        }
    }

    public WalkPointNode(
      WalkPointName n,
      List<WalkpointsDistances> d,
      SceneType s)
    {
        this._nodeTypeValue = -1;
        this.distanceTraveled = float.PositiveInfinity;
        this.name = n.ToString();
        this.wpName = n;
        this.walkpointsConnected = d;
        this.scene = s;
    }

    /// <summary>
    /// A lower priority sorts first, so it is dequeued first.
    /// </summary>
    public int CompareTo(WalkPointNode other)
    {
        if (this.priority < other.priority)
            return -1;
        return this.priority > other.priority ? 1 : 0;
    }

    /// <summary>
    /// Only previous is cleared, because Pathfinder overwrites distanceTraveled and priority
    /// whenever it enqueues the node.
    /// </summary>
    public void Reset() => this.previous = null;
}
