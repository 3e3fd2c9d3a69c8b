/*
 * Marks an object as a point of interest that can show trend tooltips. At init it finds the centre
 * of the combined child renderer bounds and adds a VisibiltyHook to each renderer, which reports
 * back through NowIsVisible and NotVisibleAnymore. Becoming visible registers the object with the
 * SceneManager and, if there are trends, starts a per-frame coroutine. While the player is in
 * range during an idle game state, the coroutine shows one stacked tooltip per trend and reports
 * them as discovered; otherwise it hides them. In the editor, gizmos draw the check range.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MelroTia;
using MelroTia.Manager;

public class InterestObject : NorsatixInitializer
{
    /// <summary>
    /// A zero size means the bounds are not calculated yet; OnValidate resets it so the next gizmo
    /// draw recalculates.
    /// </summary>
    private Vector3 _sizeBounds = Vector3.zero;
    public List<TrendName> trends;
    public List<Screenplay> screenplays;

    public bool ignoreDistance = false;
    public bool overrideDistance = false;
    /// <summary>
    /// Used only when overrideDistance is set, where it replaces both the default gizmo radius of 3
    /// and the trend distance read from the DataManager.
    /// </summary>
    public float distanceCheck = 0f;
    /// <summary>
    /// Offset from the transform position to the centre of the combined renderer bounds; center
    /// adds it back on.
    /// </summary>
    private Vector3 _centerOffset;

    private Transform _transform;
    private GameObject _go;

    private bool visible = false;

    /// <summary>
    /// Null means no tooltips are shown; the coroutine builds the list only when null, so widgets
    /// are created and reported once per entry into range.
    /// </summary>
    private List<UIWorldTooltipsTrend> tooltip;

    private float _distance;

    private List<VisibiltyHook> visibiltyHooks = new List<VisibiltyHook>();

    void OnDrawGizmos()
    {
        if (_sizeBounds.x == 0 && _sizeBounds.y == 0 && _sizeBounds.z == 0)
            CalculateBounds();

        var range = 3f;
        if (overrideDistance)
            range = distanceCheck;

        Gizmos.color = Color.yellow;
        if (ignoreDistance)
            Gizmos.DrawWireCube(center, _sizeBounds + Vector3.one * 5f);
        else
            Gizmos.DrawWireSphere(center, range);
    }

    void OnValidate()
    {
        _sizeBounds = Vector3.zero;
    }

    public void DestroyInterestObject()
    {
        var col = GetComponent<Collider>();
        if (col != null)
            Destroy(col);

        // Unregisters from the SceneManager before this component is removed; the GameObject
        // itself is kept.
        NotVisibleAnymore();
        Destroy(this);
    }

    public Vector3 center
    {
        get
        {
            // Before Awake has cached the transform, as in editor gizmo calls, the offset is used
            // as an absolute position; CalculateBounds stores the raw bounds centre in that case.
            if (_transform != null)
                return _transform.position + _centerOffset;
            else
                return _centerOffset;
        }
    }

    void Awake()
    {
        _transform = transform;
        _go = gameObject;
    }

    protected override void InitImpl()
    {
        // With no renderers the centre stays at the pivot, the offset is zero and no hooks are
        // added.
        Vector3 _center = _transform.position;
        var rnds = GetComponentsInChildren<Renderer>();
        if (rnds.Length > 0)
        {
            Bounds bounds = rnds[0].bounds;
            for (int i = 1; i < rnds.Length; ++i)
            {
                bounds.Encapsulate(rnds[i].bounds);
            }
            _center = bounds.center;

            for (int i = 0; i < rnds.Length; i++)
            {
                // Renderers on the WorldUIObjects layer are skipped, so tooltip widgets do not
                // drive visibility.
                if (rnds[i].gameObject.layer == LayerMask.NameToLayer("WorldUIObjects"))
                    continue;

                var visibility = rnds[i].gameObject.AddComponent<VisibiltyHook>();
                visibiltyHooks.Add(visibility);
                visibility.Init(NowIsVisible, NotVisibleAnymore, this, rnds[i]);
            }
        }
        _centerOffset = _center - _transform.position;
    }

    void CalculateBounds()
    {
        var rnds = GetComponentsInChildren<Renderer>();
        if (rnds.Length > 0)
        {
            Bounds bounds = rnds[0].bounds;
            for (int i = 1; i < rnds.Length; ++i)
            {
                bounds.Encapsulate(rnds[i].bounds);
            }

            if (_transform != null)
                _centerOffset = bounds.center - _transform.position;
            else
                _centerOffset = bounds.center;

            _sizeBounds = bounds.size;
        }
    }

    IEnumerator cShowTrend()
    {
        // Runs once per frame until NotVisibleAnymore clears visible, then hides any tooltips on
        // exit.
        while (visible && ManagerSingleton<PlayerManager>.get != null && ManagerSingleton<PlayerManager>.get.Player != null)
        {
            if (ManagerSingleton<DataManager>.get != null && ManagerSingleton<GameStateManager>.get != null && ManagerSingleton<GameStateManager>.get.currentState is GameStateIdleBase)
            {
                _distance = ManagerSingleton<DataManager>.get.trends.DistanceActiveTrends;
                if (overrideDistance)
                    _distance = distanceCheck;
                // With a trend distance of 10, a player 8 units from center sees the tooltips; at
                // 12 they are cleared, then rebuilt and re-reported when the player comes back in
                // range.
                if (ignoreDistance || Vector3.Distance(ManagerSingleton<PlayerManager>.get.Player.transform.position, center) < _distance)
                {
                    if (tooltip == null)
                    {
                        var interested = new List<TrendName>();

                        int count = 0;
                        tooltip = new List<UIWorldTooltipsTrend>();
                        for (int i = 0; i < trends.Count; ++i)
                        {
                            var t = trends[i];
                            if (t == TrendName.None)
                                continue;


                            // Each widget is keyed by instance ID plus trend index. Skipped None
                            // entries do not use a height slot, so the third shown trend sits 1.0
                            // above the first.
                            var widget = ManagerSingleton<UIManager>.get.WorldTooltips.GetWorldTrend(GetInstanceID() + i, center);
                            widget.SetTooltipTrend(_go, t);
                            widget.SetTooltipOffset(new Vector3(0f, count * 0.5f, 0f));
                            tooltip.Add(widget);
                            interested.Add(t);
                            count++;
                        }

                        if (interested.Count > 0)
                        {
                            ManagerSingleton<DataManager>.get.trends.SendInteresObjectTrendsDiscovered(interested);
                        }
                    }
                }
                else ClearTrend();
            }
            else ClearTrend();

            yield return null;
        }

        ClearTrend();
    }

    /// <summary>
    /// Hides every widget and nulls the list, so the next in-range frame builds a fresh set.
    /// </summary>
    void ClearTrend()
    {
        if (tooltip != null)
        {
            for (int i = 0; i < tooltip.Count; i++)
            {
                if (tooltip[i] != null)
                    tooltip[i].Hide();
            }

            tooltip.Clear();
            tooltip = null;
        }
    }

    void NowIsVisible()
    {
        if (ManagerSingleton<SceneManager>.get != null)
        {
            if (_go != null)
                ManagerSingleton<SceneManager>.get.AddVisibleInterestObject(_go);

            visible = true;
            if (trends != null && trends.Count > 0)
            {
                StartCoroutine(cShowTrend());
            }
        }
    }

    void NotVisibleAnymore()
    {
        // The this check relies on Unity's destroyed-object comparison, so a call after
        // destruction does nothing.
        if ((ManagerSingleton<SceneManager>.get != null) && (this != null))
        {
            if (_go != null)
                ManagerSingleton<SceneManager>.get.RemoveVisibleInterestObject(_go);

            visible = false;
        }
    }

    public void UnRegisterHook(VisibiltyHook visibiltyHook)
    {
        // UnSetup runs only for hooks still in the list, so a second call for the same hook does
        // nothing.
        if (visibiltyHooks.Remove(visibiltyHook))
            visibiltyHook.UnSetup();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        if (visibiltyHooks.Count > 0)
        {
            for (int i = 0; i < visibiltyHooks.Count; i++)
            {
                visibiltyHooks[i].UnSetup();
            }
            visibiltyHooks.Clear();
        }

    }

    public void AddTrends(TrendName[] _trends)
    {
        // Merges the given trends into the list, creating it if needed and skipping duplicates.
        if (trends == null)
            trends = new List<TrendName>();

        for (int i = 0; i < _trends.Length; i++)
        {
            if (!trends.Contains(_trends[i]))
                trends.Add(_trends[i]);
        }
    }
}
