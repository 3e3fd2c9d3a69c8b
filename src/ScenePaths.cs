using System;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "Settings/Scene Paths")]
public class ScenePaths : ScriptableObject
{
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
    private Pathfinder pathfinder = new Pathfinder();
    
    public void EditorInitialize()
    {
        if ((UnityEngine.Object) ScenePaths.get != (UnityEngine.Object) null)
        {
            if (!Application.isEditor)
                UnityEngine.Object.Destroy((UnityEngine.Object) this);
            return;
        }
        ScenePaths.get = this;
        for (int index1 = 0; index1 < this.wpNodes.Count; ++index1)
        {
            for (int index2 = 0; index2 < this.wpNodes[index1].walkpointsConnected.Count; ++index2)
            {
                string distWPName = this.wpNodes[index1].walkpointsConnected[index2].wpName.ToString();
                this.wpNodes[index1].walkpointsConnected[index2].wpNode = this.wpNodes.Find((Predicate<WalkPointNode>) (wp2 => string.CompareOrdinal(wp2.wpName.ToString(), distWPName) == 0));
            }
        }
        this.InitWalkpointsOnTheScene();
    }

    public void Initialize(Action onComplete)
    {
        ScenePaths.get = this;
        for (int index1 = 0; index1 < this.wpNodes.Count; ++index1)
        {
            if (this.wpNodes[index1] != null)
            {
                for (int index2 = 0; index2 < this.wpNodes[index1].walkpointsConnected.Count; ++index2)
                {
                    if (this.wpNodes[index1].walkpointsConnected[index2] != null)
                    {
                        string wpName = this.wpNodes[index1].walkpointsConnected[index2].wpName.ToString();
                        this.wpNodes[index1].walkpointsConnected[index2].wpNode = this.wpNodes.Find((Predicate<WalkPointNode>) (x => string.CompareOrdinal(x.wpName.ToString(), wpName) == 0));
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
        string startName = (string) null;
        string endName = (string) null;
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
                string str = walkpointsDistances.wpName.ToString();
                if (str == startName || str == endName)
                    walkpointsDistances.distance = float.PositiveInfinity;
            }
        }
    }

    public PathData GetPath(WalkPointName start, WalkPointName end)
    {
        if (start == end)
            return (PathData) null;
        string startWPName = start.ToString();
        string endWPName = end.ToString();
        WalkPointNode byWPName1 = this.wpNodes.Find((Predicate<WalkPointNode>) (wp => string.CompareOrdinal(wp.wpName.ToString(), startWPName) == 0));
        WalkPointNode byWPName2 = this.wpNodes.Find((Predicate<WalkPointNode>) (wp => string.CompareOrdinal(wp.wpName.ToString(), endWPName) == 0));
        for (int index = 0; index < this.wpNodes.Count; ++index)
        {
            if (this.wpNodes[index] != null)
                this.wpNodes[index].Reset();
        }
        this.listOfWalkpoints = this.pathfinder.GetPath(byWPName1, byWPName2);
        if (this.listOfWalkpoints == null)
        {
            Debug.LogError((object) ("Path not found :: Start = \"" + (((object) start != null ? start.ToString() : (string) null) ?? "null") + "\" [" + ((byWPName1 != null ? byWPName1.walkpointsConnected.Count.ToString() : (string) null) ?? "null") + "] -> Final = \"" + (((object) end != null ? end.ToString() : (string) null) ?? "null") + "\" [" + ((byWPName2 != null ? byWPName2.walkpointsConnected.Count.ToString() : (string) null) ?? "null") + "]"));
            return (PathData) null;
        }
        List<WalkPointConnection> n = new List<WalkPointConnection>();
        if (this.listOfWalkpoints.Count > 0)
        {
            for (int i = 1; i < this.listOfWalkpoints.Count; ++i)
            {
                string prevWPName = this.listOfWalkpoints[i - 1].wpName.ToString();
                WalkpointsDistances walkpointsDistances = this.listOfWalkpoints[i].walkpointsConnected.Find((Predicate<WalkpointsDistances>) (w => string.CompareOrdinal(w.wpName.ToString(), prevWPName) == 0));
                if (walkpointsDistances != null)
                    n.Add(new WalkPointConnection(this.listOfWalkpoints[i].wpName, this.listOfWalkpoints[i].scene, walkpointsDistances.distance));
                else
                    Debug.LogWarning((object) ("Not Found connection from " + this.listOfWalkpoints[i].wpName.ToString() + " to " + this.listOfWalkpoints[i - 1].wpName.ToString()));
            }
        }
        return new PathData(start, n);
    }

    public WalkPoint GetRandomWalkpointInScene(WalkPoint exclude)
    {
        List<WalkPoint> walkpointsOnTheScene = this.walkpointsOnTheScene;
        if ((UnityEngine.Object) exclude != (UnityEngine.Object) null)
            walkpointsOnTheScene = walkpointsOnTheScene.FindAll((Predicate<WalkPoint>) (w => (UnityEngine.Object) w != (UnityEngine.Object) exclude));
        if (walkpointsOnTheScene.Count == 0)
            return (WalkPoint) null;
        return walkpointsOnTheScene[UnityEngine.Random.Range(0, walkpointsOnTheScene.Count)];
    }

    public void InitWalkpointsOnTheScene()
    {
        this._sceneWalkpoints.Clear();
        this.walkpointsOnTheScene = new List<WalkPoint>((IEnumerable<WalkPoint>) UnityEngine.Object.FindObjectsOfType<WalkPoint>());
        this.walkpointsToOtherScene = new List<WalkPoint>();
        foreach (WalkPoint walkPoint in this.walkpointsOnTheScene)
        {
            if ((UnityEngine.Object) walkPoint.GetComponentInChildren<InteractiveScene>() != (UnityEngine.Object) null)
                this.walkpointsToOtherScene.Add(walkPoint);
        }
    }

    public WalkPointName GetNearestWalkPoint(Vector3 position)
    {
        List<WalkPoint> list = new List<WalkPoint>((IEnumerable<WalkPoint>) this.walkpointsOnTheScene);
        if (list.Count <= 0)
            return (WalkPointName) null;
        list.Sort((Comparison<WalkPoint>) ((x, y) => Vector3.SqrMagnitude(x.transform.position - position).CompareTo(Vector3.SqrMagnitude(y.transform.position - position))));
        return list[0].wpName;
    }

    public WalkPoint GetWalkPoint(WalkPointName pointName)
    {
        WalkPoint walkPoint = (WalkPoint) null;
        if (pointName != (WalkPointName) null)
        {
            string strWPName = pointName.ToString();
            walkPoint = this.walkpointsOnTheScene.Find((Predicate<WalkPoint>) (wp => string.CompareOrdinal(wp.wpName.ToString(), strWPName) == 0));
            if ((UnityEngine.Object) walkPoint == (UnityEngine.Object) null)
            {
                if (this._sceneWalkpoints.ContainsKey(strWPName) && (UnityEngine.Object) this._sceneWalkpoints[strWPName] != (UnityEngine.Object) null && (UnityEngine.Object) this._sceneWalkpoints[strWPName].gameObject != (UnityEngine.Object) null)
                    walkPoint = this._sceneWalkpoints[strWPName];
                else if (GameObject.Find(strWPName) is GameObject gameObject && (UnityEngine.Object) gameObject != (UnityEngine.Object) null)
                {
                    walkPoint = gameObject.GetComponent<WalkPoint>();
                    if (!this._sceneWalkpoints.ContainsKey(strWPName))
                        this._sceneWalkpoints.Add(strWPName, (WalkPoint) null);
                    this._sceneWalkpoints[strWPName] = walkPoint;
                }
            }
        }
        return walkPoint;
    }

    public List<string> GetWalkPointsInScene(SceneType scene)
    {
        List<string> stringList = new List<string>();
        for (int index = 0; index < this.wpNodes.Count; ++index)
        {
            if (this.wpNodes[index] != null && this.wpNodes[index].scene == scene)
                stringList.Add(this.wpNodes[index].name);
        }
        return stringList;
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
