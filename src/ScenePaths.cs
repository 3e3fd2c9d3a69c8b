/*
 * ScriptableObject that holds the walkpoint graph and publishes itself as ScenePaths.get.
 * Initialization resolves each connection's node by exact name match, because that link is not
 * serialized. It then caches the WalkPoint components found in the loaded scenes. GetPath clears
 * the old links, runs the shared Pathfinder and turns the node list into WalkPointConnection steps
 * inside a PathData. The remaining helpers map names and positions to WalkPoint objects in the
 * current scene. LockOtherHomePaths edits connection distances in place on the shared nodes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "Settings/Scene Paths")]
public class ScenePaths : ScriptableObject
{
    /// <summary>
    /// Set by Initialize or EditorInitialize. SettingsManager reads it to decide which instance to
    /// initialize.
    /// </summary>
    public static ScenePaths get;
    [SerializeField]
    [HideInInspector]
    public List<WalkPointNode> wpNodes;
    [HideInInspector]
    public List<WalkPoint> walkpointsOnTheScene;
    [HideInInspector]
    public List<WalkPoint> walkpointsToOtherScene;
    [HideInInspector]
    public WalkPointName walkpointName;
    private List<WalkPointNode> listOfWalkpoints;
    private readonly Dictionary<string, WalkPoint> _sceneWalkpoints = new Dictionary<string, WalkPoint>();
    /// <summary>
    /// One Pathfinder is reused, and GetPath resets its lists on every call.
    /// </summary>
    private Pathfinder pathfinder = new Pathfinder();
    
    public void EditorInitialize()
    {
        // In a build, a second instance destroys itself. In the editor it only leaves the first
        // instance in place.
        if (ScenePaths.get != null)
        {
            if (!Application.isEditor)
                UnityEngine.Object.Destroy(this);
            return;
        }
        ScenePaths.get = this;
        for (int nodeIndex = 0; nodeIndex < this.wpNodes.Count; ++nodeIndex)
        {
            for (int connectionIndex = 0; connectionIndex < this.wpNodes[nodeIndex].walkpointsConnected.Count; ++connectionIndex)
            {
                string distWPName = this.wpNodes[nodeIndex].walkpointsConnected[connectionIndex].wpName.ToString();
                // Find returns the first node with an ordinally equal name, or null. Pathfinder
                // skips null nodes when expanding.
                this.wpNodes[nodeIndex].walkpointsConnected[connectionIndex].wpNode = this.wpNodes.Find(wp => string.CompareOrdinal(wp.wpName.ToString(), distWPName) == 0);
            }
        }
        this.InitWalkpointsOnTheScene();
    }

    public void Initialize(Action onComplete)
    {
        // Unlike EditorInitialize, this always replaces the existing ScenePaths.get.
        ScenePaths.get = this;
        for (int nodeIndex = 0; nodeIndex < this.wpNodes.Count; ++nodeIndex)
        {
            if (this.wpNodes[nodeIndex] != null)
            {
                for (int connectionIndex = 0; connectionIndex < this.wpNodes[nodeIndex].walkpointsConnected.Count; ++connectionIndex)
                {
                    // Null connection entries are left unresolved.
                    if (this.wpNodes[nodeIndex].walkpointsConnected[connectionIndex] != null)
                    {
                        string wpName = this.wpNodes[nodeIndex].walkpointsConnected[connectionIndex].wpName.ToString();
                        this.wpNodes[nodeIndex].walkpointsConnected[connectionIndex].wpNode = this.wpNodes.Find(x => string.CompareOrdinal(x.wpName.ToString(), wpName) == 0);
                    }
                }
            }
        }
        this.InitWalkpointsOnTheScene();
        if (onComplete == null)
            return;
        onComplete();
    }

    public void LockOtherHomePaths(Town currentTown)
    {
        string startName = null;
        string endName = null;
        // Each town marks the home entrance walkpoints of the two other towns.
        switch (currentTown)
        {
            case Town.Center:
                startName = "Home_StreetPort_Enter";
                endName = "Home_StreetCityHall_Enter";
                break;
            case Town.Port:
                startName = "Home_StreetCenter_Enter";
                endName = "Home_StreetCityHall_Enter";
                break;
            case Town.CityHall:
                startName = "Home_StreetCenter_Enter";
                endName = "Home_StreetPort_Enter";
                break;
        }
        foreach (WalkPointNode wpNode in this.wpNodes)
        {
            foreach (WalkpointsDistances walkpointsDistances in wpNode.walkpointsConnected)
            {
                string connectedName = walkpointsDistances.wpName.ToString();
                if (connectedName == startName || connectedName == endName)
                    walkpointsDistances.distance = float.PositiveInfinity;
            }
        }
    }

    public PathData GetPath(WalkPointName start, WalkPointName end)
    {
        // Identical endpoints return null without logging.
        if (start == end)
            return null;
        string startWPName = start.ToString();
        string endWPName = end.ToString();
        WalkPointNode startNode = this.wpNodes.Find(wp => string.CompareOrdinal(wp.wpName.ToString(), startWPName) == 0);
        WalkPointNode endNode = this.wpNodes.Find(wp => string.CompareOrdinal(wp.wpName.ToString(), endWPName) == 0);
        // Clears previous links left on the shared nodes by an earlier search.
        for (int index = 0; index < this.wpNodes.Count; ++index)
        {
            if (this.wpNodes[index] != null)
                this.wpNodes[index].Reset();
        }
        // If a name matched no node, startNode or endNode is null, and Pathfinder logs and returns
        // null.
        this.listOfWalkpoints = this.pathfinder.GetPath(startNode, endNode);
        if (this.listOfWalkpoints == null)
        {
            Debug.LogError("Path not found :: Start = \"" + (((object) start != null ? start.ToString() : null) ?? "null") + "\" [" + ((startNode != null ? startNode.walkpointsConnected.Count.ToString() : null) ?? "null") + "] -> Final = \"" + (((object) end != null ? end.ToString() : null) ?? "null") + "\" [" + ((endNode != null ? endNode.walkpointsConnected.Count.ToString() : null) ?? "null") + "]");
            return null;
        }
        List<WalkPointConnection> connections = new List<WalkPointConnection>();
        if (this.listOfWalkpoints.Count > 0)
        {
            // Step i takes its distance from node i's own connection back to node i-1. For a path
            // A, B, C the steps are (B, B's link to A) and (C, C's link to B). The start is stored
            // only as origin. A missing back-link logs a warning and drops that step.
            for (int i = 1; i < this.listOfWalkpoints.Count; ++i)
            {
                string prevWPName = this.listOfWalkpoints[i - 1].wpName.ToString();
                WalkpointsDistances walkpointsDistances = this.listOfWalkpoints[i].walkpointsConnected.Find(w => string.CompareOrdinal(w.wpName.ToString(), prevWPName) == 0);
                if (walkpointsDistances != null)
                    connections.Add(new WalkPointConnection(this.listOfWalkpoints[i].wpName, this.listOfWalkpoints[i].scene, walkpointsDistances.distance));
                else
                    Debug.LogWarning("Not Found connection from " + this.listOfWalkpoints[i].wpName.ToString() + " to " + this.listOfWalkpoints[i - 1].wpName.ToString());
            }
        }
        return new PathData(start, connections);
    }

    public WalkPoint GetRandomWalkpointInScene(WalkPoint exclude)
    {
        List<WalkPoint> walkpointsOnTheScene = this.walkpointsOnTheScene;
        // Filtering builds a new list. Without an exclude, the field list itself is indexed.
        if (exclude != null)
            walkpointsOnTheScene = walkpointsOnTheScene.FindAll(w => w != exclude);
        if (walkpointsOnTheScene.Count == 0)
            return null;
        // Random.Range with int arguments excludes the maximum, so every index 0..Count-1 can be
        // picked.
        return walkpointsOnTheScene[UnityEngine.Random.Range(0, walkpointsOnTheScene.Count)];
    }

    public void InitWalkpointsOnTheScene()
    {
        // Cached GameObject.Find results belong to the previous scene, so they are dropped.
        this._sceneWalkpoints.Clear();
        // FindObjectsOfType returns only active WalkPoints in the loaded scenes.
        this.walkpointsOnTheScene = new List<WalkPoint>(UnityEngine.Object.FindObjectsOfType<WalkPoint>());
        this.walkpointsToOtherScene = new List<WalkPoint>();
        foreach (WalkPoint walkPoint in this.walkpointsOnTheScene)
        {
            // A walkpoint whose own object or a child has an active InteractiveScene is treated as
            // an exit to another scene.
            if (walkPoint.GetComponentInChildren<InteractiveScene>() != null)
                this.walkpointsToOtherScene.Add(walkPoint);
        }
    }

    public WalkPointName GetNearestWalkPoint(Vector3 position)
    {
        // Sorting a copy leaves walkpointsOnTheScene in its original order. The comparison by
        // squared distance puts the nearest walkpoint first.
        List<WalkPoint> walkpoints = new List<WalkPoint>(this.walkpointsOnTheScene);
        if (walkpoints.Count <= 0)
            return null;
        walkpoints.Sort((x, y) => Vector3.SqrMagnitude(x.transform.position - position).CompareTo(Vector3.SqrMagnitude(y.transform.position - position)));
        return walkpoints[0].wpName;
    }

    public WalkPoint GetWalkPoint(WalkPointName pointName)
    {
        WalkPoint walkPoint = null;
        if (pointName != (WalkPointName) null)
        {
            string strWPName = pointName.ToString();
            // The lookup checks the scene list first, then the Find cache, and last
            // GameObject.Find by name, which sees only active objects.
            walkPoint = this.walkpointsOnTheScene.Find(wp => string.CompareOrdinal(wp.wpName.ToString(), strWPName) == 0);
            if (walkPoint == null)
            {
                // A cached entry is used only if its WalkPoint and GameObject still exist, since
                // Unity reports destroyed objects as null.
                if (this._sceneWalkpoints.ContainsKey(strWPName) && this._sceneWalkpoints[strWPName] != null && this._sceneWalkpoints[strWPName].gameObject != null)
                    walkPoint = this._sceneWalkpoints[strWPName];
                else if (GameObject.Find(strWPName) is GameObject gameObject && gameObject != null)
                {
                    // The GetComponent result is cached even when it is null.
                    walkPoint = gameObject.GetComponent<WalkPoint>();
                    if (!this._sceneWalkpoints.ContainsKey(strWPName))
                        this._sceneWalkpoints.Add(strWPName, null);
                    this._sceneWalkpoints[strWPName] = walkPoint;
                }
            }
        }
        return walkPoint;
    }

    public List<string> GetWalkPointsInScene(SceneType scene)
    {
        List<string> walkPointNames = new List<string>();
        for (int index = 0; index < this.wpNodes.Count; ++index)
        {
            // Returns the node name strings, which are copied from wpName at construction.
            if (this.wpNodes[index] != null && this.wpNodes[index].scene == scene)
                walkPointNames.Add(this.wpNodes[index].name);
        }
        return walkPointNames;
    }

    public List<string> GetAllWalkPoints()
    {
        List<string> allWalkPoints = new List<string>();
        for (int index = 0; index < this.wpNodes.Count; ++index)
        {
            if (this.wpNodes[index] != null)
                allWalkPoints.Add(this.wpNodes[index].name);
        }
        return allWalkPoints;
    }
}
