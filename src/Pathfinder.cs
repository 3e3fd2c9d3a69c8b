/*
 * Searches the WalkPointNode graph breadth-first for a route between two nodes. GetPath checks its
 * inputs, clears the state left by the last run and seeds the frontier with the start node. When
 * both nodes share a scene, it returns just the pair without searching. Otherwise SearchRoutine
 * dequeues and expands nodes until the goal joins the frontier or the frontier empties. The route
 * is then rebuilt from the previous links. The search writes distanceTraveled, previous and
 * priority onto the shared node objects, so a caller reusing nodes clears previous first, as
 * ScenePaths.GetPath does.
 */
using System.Collections.Generic;
using UnityEngine;

public class Pathfinder
{
    private readonly PriorityQueue<WalkPointNode> m_frontierNodes = new PriorityQueue<WalkPointNode>();
    private readonly List<WalkPointNode> m_exploredNodes = new List<WalkPointNode>();
    private readonly List<WalkPointNode> m_pathNodes = new List<WalkPointNode>();
    private WalkPointNode m_startNode;
    private WalkPointNode m_goalNode;
    public bool exitOnGoal;
    public bool isComplete;
    private int m_iterations;
    public Pathfinder() => this.exitOnGoal = true;
    private void InitData(WalkPointNode start, WalkPointNode goal)
    {
        // PriorityQueue offers no Clear, so it is drained item by item.
        while (this.m_frontierNodes.Count > 0)
            this.m_frontierNodes.Dequeue();
        this.m_exploredNodes.Clear();
        this.m_pathNodes.Clear();
        this.m_startNode = start;
        this.m_goalNode = goal;
        this.exitOnGoal = true;
        this.isComplete = false;
        this.m_iterations = 0;
    }
    public List<WalkPointNode> GetPath(WalkPointNode start, WalkPointNode goal)
    {
        if (start == null || goal == null)
        {
            string startName = start == null ? "node-null" : (start.wpName != null ? start.wpName.ToString() ?? "toString-null" : "wpName-null");
            string goalName = goal == null ? "node-null" : (goal.wpName != null ? goal.wpName.ToString() ?? "toString-null" : "wpName-null");
            Debug.LogError("PATHFINDER Init error: missing component(s)! Start: " + startName + ", Goal: " + goalName);
            return null;
        }
        if (start.nodeType == NodeType.Blocked || goal.nodeType == NodeType.Blocked)
        {
            Debug.LogError("PATHFINDER Init error: start and goal Nodes must be unblocked!");
            return null;
        }
        this.InitData(start, goal);
        this.m_frontierNodes.Enqueue(start);
        // A null previous on the start node is what ends the walk back in GetPathNodes.
        this.m_startNode.distanceTraveled = 0.0f;
        this.m_startNode.previous = null;
        // Nodes in the same scene are treated as directly linked, and the result is the
        // two-element list [start, goal].
        return start.scene != goal.scene ? this.SearchRoutine() : new List<WalkPointNode>() { start, goal };
    }
    public List<WalkPointNode> SearchRoutine()
    {
        // The loop ends when the goal is found (with exitOnGoal), or when the frontier is empty,
        // which sets isComplete and falls through to null.
        while (!this.isComplete)
        {
            if (this.m_frontierNodes.Count > 0)
            {
                WalkPointNode node = this.m_frontierNodes.Dequeue();
                ++this.m_iterations;
                if (!this.m_exploredNodes.Contains(node))
                    this.m_exploredNodes.Add(node);
                this.ExpandFrontierBreadthFirst(node);
                // The goal is detected as soon as it is enqueued, not when dequeued. Its previous
                // link is already set by ExpandFrontierBreadthFirst at that point.
                if (this.m_frontierNodes.Contains(this.m_goalNode))
                {
                    this.m_pathNodes.AddRange(this.GetPathNodes(this.m_goalNode));
                    if (this.exitOnGoal)
                    {
                        this.isComplete = true;
                        return this.m_pathNodes;
                    }
                }
            }
            else
                this.isComplete = true;
        }
        // A null result means the frontier ran out before the goal was reached.
        return null;
    }
    private void ExpandFrontierBreadthFirst(WalkPointNode node)
    {
        if (node == null)
            return;
        for (int index = 0; index < node.walkpointsConnected.Count; ++index)
        {
            // Connections whose node was never resolved, and nodes already explored or queued, are
            // skipped. So each node is enqueued at most once per search, and its previous and
            // distance are written once.
            if (node.walkpointsConnected[index].wpNode != null && !this.m_exploredNodes.Contains(node.walkpointsConnected[index].wpNode) && !this.m_frontierNodes.Contains(node.walkpointsConnected[index].wpNode))
            {
                // This adds the edge length, the distance so far and the type value of the node
                // being left. Example: edge 5, traveled 3 and NodeTypeValue 1 give 9. The queue
                // order does not read this value.
                float travelledDistance = node.walkpointsConnected[index].distance + node.distanceTraveled + node.NodeTypeValue;
                node.walkpointsConnected[index].wpNode.distanceTraveled = travelledDistance;
                node.walkpointsConnected[index].wpNode.previous = node;
                // Priority is the explored count at the time of discovery. Neighbours found while
                // expanding the first node get 1 and those of the second get 2, so earlier batches
                // leave the min-heap first, which gives breadth-first order.
                node.walkpointsConnected[index].wpNode.priority = this.m_exploredNodes.Count;
                this.m_frontierNodes.Enqueue(node.walkpointsConnected[index].wpNode);
            }
        }
    }
    private List<WalkPointNode> GetPathNodes(WalkPointNode endNode)
    {
        List<WalkPointNode> pathNodes = new List<WalkPointNode>();
        if (endNode == null)
            return pathNodes;
        pathNodes.Add(endNode);
        // Each earlier node is inserted at index 0, so the list runs from start to endNode.
        for (WalkPointNode walkPointNode = endNode.previous; walkPointNode != null; walkPointNode = walkPointNode.previous)
            pathNodes.Insert(0, walkPointNode);
        return pathNodes;
    }
}
