/*
 * Holds a route as a starting walkpoint plus an ordered list of connections. GetPathDistance sums
 * the stored distance of each connection.
 */
using System.Collections.Generic;

public class PathData
{
    public WalkPointName origin;
    public List<WalkPointConnection> nodes;
    public PathData(WalkPointName o, List<WalkPointConnection> n = default)
    {
        this.origin = o;
        // A null list becomes an empty one, so AddPathSteps can append without a check.
        this.nodes = n != null ? n : new List<WalkPointConnection>();
    }
    public float GetPathDistance()
    {
        // If any step was built from a connection set to positive infinity by
        // ScenePaths.LockOtherHomePaths, the total is infinity too.
        float distance = 0.0f;
        if (this.nodes != null)
        {
            for (int index = 0; index < this.nodes.Count; ++index)
                distance += this.nodes[index].distance;
        }
        return distance;
    }
    public void AddPathSteps(List<WalkPointConnection> connections)
    {
        for (int index = 0; index < connections.Count; ++index)
            this.nodes.Add(connections[index]);
    }
}
