/*
 * Marks a named spot in a scene that serves as a player spawn anchor and as an NPC destination,
 * and answers whether NPCs may use it now. In the editor, OnValidate keeps the GameObject name and
 * wpName in step; SpawnerManager.GetAnchor depends on this because it matches anchors by
 * GameObject name. At runtime it reads optional PositionAnchor and BaseVirtualWalkpoint components
 * on the same object, plus the TimeManager clock, for stay time, occupancy, season and hour
 * checks.
 */
using System.Collections.Generic;
using UnityEngine;
using MelroTia.Manager;
using MelroTia.Paths;

[ExecuteInEditMode, HelpURL("https://docs.example/walk-point")]
public class WalkPoint : MonoBehaviour
{
    public WalkPointName wpName;
    private PositionAnchor _positionAnchor;
    [HideInInspector] public bool spawningNPCThere = false;
    private BaseVirtualWalkpoint _baseVirtualWalkpoint;
    /// <summary>
    /// Lets a null GetComponent result be cached too, so the lookup runs at most once.
    /// </summary>
    private bool                 checkVirtualWp;

    [Tooltip("Player spawned here when entering?")]
    public bool defaultAnchor;

    [Tooltip("New NPC appear here, when NPC arrive here disapear")]
    public bool isEnterExit = false;

    public bool isForNPC = false;

    public bool           isFreeForNPC = false;
    public RandomNPCAge   randomNPCAge;
    public RandomNPCDressing randomNPCDressing;

    public ESex eSex = new ESex();

    public ESeasonOfYear eSeasonOfYear;

    public PositionAnchor positionAnchor => _positionAnchor;

    [Tooltip("Time expressed in game HOURS")]
    public Vector2Int validHours = new Vector2Int(8, 28);

    public BaseVirtualWalkpoint baseVirtualWalkpoint
    {
        get
        {
            if (!checkVirtualWp)
            {
                _baseVirtualWalkpoint = GetComponent<BaseVirtualWalkpoint>();
                checkVirtualWp        = true;
            }
            return _baseVirtualWalkpoint;
        }
    }

    /// <summary>
    /// True only when a BaseVirtualWalkpoint component exists and accepts this youtuber.
    /// </summary>
    public bool IsValidVirtualWalkpoint(YoutuberID youtuberID)
    {
        return baseVirtualWalkpoint                       != null &&
               baseVirtualWalkpoint.IsValidWalkPoint(youtuberID) == true;
    }

    private void Awake()
    {
        // Stays null when the object has no PositionAnchor; the members below check for that.
        _positionAnchor = GetComponent<PositionAnchor>();
    }

    void OnValidate()
    {
        // Skips objects that are not in a valid scene, such as prefab assets.
        if (this.gameObject == null || !this.gameObject.scene.IsValid())
            return;

        if (this.wpName != null && !string.IsNullOrEmpty(this.wpName.ToString()))
        {
            if (this.name != this.wpName.ToString())
            {
                // For this value the GameObject name is copied into wpName instead of renaming the
                // object.
                if (this.wpName.ToString() == "InteractiveScene")
                {
                    this.wpName.Set(name);
                    return;
                }
                this.name = this.wpName.ToString();
            }
        }
        else
        {
            // An empty wpName is filled from the GameObject name, and an error is logged.
            this.wpName.Set(this.name);
            Debug.LogError("es null " + this.name + " " + this.wpName.ToString());
        }
    }

    /// <summary>
    /// Returns the stay as a fraction of a day. For example, a roll of 3 hours from stayTime gives
    /// 3/24 = 0.125. If leaving would pass validHours.y, the leave time is clamped to that hour on
    /// the current day, using the integer part of Value plus the hour as a day fraction, shifted by
    /// UIHourOffset. The stay is then recomputed from the clamped leave time.
    /// </summary>
    public float         GetRandomStayTime()
    {
        if (positionAnchor != null)
        {
            var _ = positionAnchor.stayTime;
            if (ManagerSingleton<TimeManager>.get != null)
            {

                var _validHours = validHours;
                float _stayTime = Random.Range(positionAnchor.stayTime.x, positionAnchor.stayTime.y);
                _stayTime /= 24.0f;
                GameDateTime _leaveTime = new GameDateTime(ManagerSingleton<TimeManager>.get.Time.Value + _stayTime);
                if (_leaveTime.GetHourUI() > _validHours.y)
                {
                    _leaveTime.Value = (int)_leaveTime.Value + (_validHours.y - TimeManager.UIHourOffset) / 24.0f;
                    _stayTime = _leaveTime.Value - ManagerSingleton<TimeManager>.get.Time.Value;
                }

                // A clamped stay that is zero or negative becomes one game hour.
                if (_stayTime <= Mathf.Epsilon)
                {
                    _stayTime = 1f / ManagerSingleton<TimeManager>.get.HoursPerDay;
                }

                return _stayTime;
            }
        }

        return 1f / ManagerSingleton<TimeManager>.get.HoursPerDay;
    }

    public bool IsOccupied() => positionAnchor != null && positionAnchor.IsOccupied();

    /// <summary>
    /// ALL matches every season; otherwise the current season must be one of the set flags.
    /// </summary>
    public bool IsAvailableThisSeason()
    {
        return eSeasonOfYear == ESeasonOfYear.ALL || eSeasonOfYear.HasFlag(ManagerSingleton<TimeManager>.get.Time.Season);
    }

    /// <summary>
    /// True when any story NPC in the current scene has an active calendar whose walk point lies in
    /// this scene and has the same name as wpName.
    /// </summary>
    public bool IsStoryNPCTarget()
    {
        List<StoryNPCController> _storyNpcs = ManagerSingleton<NPCManager>.get.storyNPCs;
        for(int i=0; i<_storyNpcs.Count;i++)
        {
            if (_storyNpcs[i].IsInscene(SceneManager.get.currentScene) == true)
            {
                bool        _isCollaborator = ManagerSingleton<DataManager>.get.db.Youtuber.IsCollaborator(_storyNpcs[i].YoutuberId);
                PathCalendar _pmc           = _storyNpcs[i].Walk.GetActiveCalendar(_isCollaborator, false);
                if (_pmc != null && _pmc.WalkPoint != null && _pmc.WalkPoint.WalkPointScene == SceneManager.get.currentScene)
                {
                    if (_pmc.WalkPoint.ToString().CompareTo(wpName.ToString()) == 0)
                        return true;
                }
            }
        }
        return false;
    }

    public bool IsAvailableOnCalendar()
    {
        int _hourUI = ManagerSingleton<TimeManager>.get.Time.GetHourUI();
        // With the default (8, 28), hour 8 is accepted and hour 28 is rejected.
        if (_hourUI < validHours.x || _hourUI >= validHours.y)
        {
            return false;
        }
        InteractiveSceneDoor _iaDoor = GetComponentInChildren<InteractiveSceneDoor>();
        // && binds tighter than ||, so the point is available when it has no door child, or when
        // the door is active and a manager is ready.
        return _iaDoor == null || _iaDoor.IsActiveDoor() == true && _iaDoor.IsAnyManagerReady() == true;
    }
}
