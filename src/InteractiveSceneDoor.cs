/*
 * A scene door that lets the base InteractiveScene transition run only when calendars, an optional
 * exception filter and the listed manager NPCs allow it. Init, and each broadcast of the assigned
 * time event, rerun CheckCalendar. CheckCalendar toggles the presence collider and clears the
 * animator flag when the door can't be used. OnEnter shows a world tooltip explaining why the door
 * is closed, and OnExecute forwards to the base only when the door is open. A home-entrance door
 * waits for controller initialization, then destroys itself when the save's current town differs
 * from its own town.
 */
using System.Collections.Generic;
using UnityEngine;
using MelroTia;
using MelroTia.Manager;
using MelroTia.UI;

///<summary>
/// Interactive Scene
/// Control the change from scene A to scene B. This class control only the condition, specific load and change controller are implemented by children class.
/// Use to load between scene and scene
/// Use with UI Interactive controller
///
/// This controller also manage the CALENDAR
///
///</summary>
public class InteractiveSceneDoor : InteractiveScene, IGameEventListener {

    [SerializeField] CustomFilter exceptionCondition;

    [SerializeField] CalendarEvent calendar;

    [SerializeField] CalendarEvent[] alternativeCalendars;

    [SerializeField] LocaleKey localeClosedNameDialogue;

    [SerializeField] LocaleKey localeClosedMessageDialogue;

    [SerializeField] bool overrideTooltipPosition;

    [SerializeField] LocaleKey _localeNoManagerMessageDialogue;

    [SerializeField] protected Collider doorPresenceCollider;

    [SerializeField] Animator doorAnimator;

    [SerializeField] YoutuberID[] _managers = new YoutuberID[0];

    [SerializeField] bool useTooltip = true;

    [SerializeField] Vector3 tooltipOffset = Vector3.zero;

    [SerializeField] TimeEvent timeEvent;

    [SerializeField] bool isHomeEnter;

    [SerializeField] Town town;

    /// <summary>
    /// Returns a fresh copy on each call, so editing the list leaves the serialized array
    /// unchanged.
    /// </summary>
    public List<YoutuberID> Managers => new List<YoutuberID>(_managers);

    UIWorldTooltipsMessage tooltipsMessage;

    void OnEnable() {
        if (timeEvent != null) {
            timeEvent.AddListener(this);
        }
    }

    void OnDisable() {
        if (timeEvent != null) {
            timeEvent.RemoveListener(this);
        }
    }

    public override void Init() {
        if (isHomeEnter) {
            if (NorsatixController.Instance.IsInitialized) {
                CheckTown();
            } else {
                // CheckTown unsubscribes itself on its first run, and OnDestroy unsubscribes as
                // well, so the handler never stays attached after the door is gone.
                NorsatixController.Instance.OnInitialized += CheckTown;
            }
        }

        if (TimeManager.get != null) {
            CheckCalendar(TimeManager.get.Time);
        }
    }

    void CheckTown() {
        NorsatixController.Instance.OnInitialized -= CheckTown;

        if (DataManager.get.saveGame.current_town != town) {
            if (doorPresenceCollider != null) {
                Destroy(doorPresenceCollider);
            }

            Destroy(gameObject);
        }
    }

    #region Interactive Implementation

    public override void OnEnter(System.Action completed = null) {
        base.OnEnter(completed);
        // Tooltips apply only when some calendar is configured; doors without calendars show
        // nothing on enter.
        if (useTooltip && (calendar != null || (alternativeCalendars != null && alternativeCalendars.Length > 0))) {
            // The closed-calendar message takes priority; the missing-manager message shows only
            // when the calendar allows entry.
            if (!IsActiveDoor()) {
                tooltipsMessage = UIManager.get.WorldTooltips.GetWorldMessage(GetInstanceID(), transform.position);
                tooltipsMessage.ShowMessage(localeClosedNameDialogue.key, LocaleManager.getLiteral("_shop_closed") + " - " + localeClosedMessageDialogue.locale);
            } else if (!IsAnyManagerReady()) {
                tooltipsMessage = UIManager.get.WorldTooltips.GetWorldMessage(GetInstanceID(), transform.position);
                tooltipsMessage.ShowMessage(localeClosedNameDialogue.key, _localeNoManagerMessageDialogue.key);
            }

            // Re-anchors the tooltip to this object with the configured offset, instead of the
            // position passed to GetWorldMessage.
            if (overrideTooltipPosition && tooltipsMessage != null) {
                tooltipsMessage.SetTooltip(transform.gameObject);
                tooltipsMessage.SetTooltipOffset(tooltipOffset);
            }
        }
    }

    public override void OnExit(System.Action completed = null) {
        base.OnExit(completed);
        if (tooltipsMessage != null) {
            tooltipsMessage.Hide();
        }
    }

    public override void OnExecute(System.Action completed = null) {
        // With no calendar configured, execution always goes through the base, and manager
        // readiness is not checked.
        if (calendar != null || (alternativeCalendars != null && alternativeCalendars.Length > 0)) {
            if (IsActiveDoor() && IsAnyManagerReady()) {
                base.OnExecute(completed);
            }
        } else {
            base.OnExecute(completed);
        }
    }

    public void OnBroadcast(GameEventData evdata) {
        // Reacts only to its own time event, and reads the time from that event's data.
        if (evdata.GetEvent() == timeEvent) {
            TimeEventData timeEventData = timeEvent.data as TimeEventData;
            if (timeEventData != null && timeEventData.Time != null) {
                CheckCalendar(timeEventData.Time);
            }
        }
    }

    #endregion Interactive Implementation

    public string GetObjectName() {
        return name;
    }

    public void CheckCalendar(GameDateTime time) {
        if (doorPresenceCollider != null) {
            // The collider is enabled only when the calendar, manager and condition-flag checks
            // all pass.
            doorPresenceCollider.enabled = IsActiveDoor() && IsAnyManagerReady() && CheckConditionFlags();
        }

        if (doorAnimator != null) {
            if (!IsActiveDoor() || !IsAnyManagerReady() || !CheckConditionFlags()) {
                // This only clears the activate flag; nothing in this method sets it back to true.
                doorAnimator.SetBool("activate", false);
            }
        }
    }

    public virtual bool IsActiveDoor() {
        // A matching exception filter opens the door regardless of any calendar.
        if (exceptionCondition.HasFilters && exceptionCondition.IsValid(SceneManager.get.currentScene, gameObject, TimeManager.get.Time)) {
            return true;
        }

        // No usable main calendar and no alternatives means the door is always open. A main
        // calendar whose data isn't CalendarEventData counts as missing only when there are no
        // alternatives.
        if ((calendar == null || !(calendar.data is CalendarEventData)) && (alternativeCalendars == null || alternativeCalendars.Length == 0)) {
            return true;
        }

        CalendarEventData mainCalendarData = calendar != null ? calendar.data as CalendarEventData : null;
        if (mainCalendarData != null && mainCalendarData.IsActiveIn(TimeManager.get.Time)) {
            return true;
        }

        if (alternativeCalendars != null) {
            for (int i = 0; i < alternativeCalendars.Length; i++) {
                // Each alternative slot must be assigned, because its data is read without a null
                // check. Any active alternative opens the door.
                CalendarEventData calendarEventData = alternativeCalendars[i].data as CalendarEventData;
                if (calendarEventData != null && calendarEventData.IsActiveIn(TimeManager.get.Time)) {
                    return true;
                }
            }
        }

        return false;
    }

    public virtual bool IsAnyManagerReady() {
        // An empty manager list counts as ready. Otherwise the door is ready when at least one
        // manager's story NPC exists and is in the preferred walk point's scene. Unknown IDs are
        // skipped.
        bool isReady = _managers.Length == 0;
        foreach (YoutuberID youtuberID in _managers) {
            StoryNPCController storyNPCController = NPCManager.get.GetStoryNPCByID(youtuberID);
            if (storyNPCController != null) {
                isReady |= storyNPCController.IsInscene(_preferredWalkPoint.WalkPointScene);
            }
        }
        return isReady;
    }

    protected override void OnDestroy() {
        base.OnDestroy();
        NorsatixController.Instance.OnInitialized -= CheckTown;
    }
}
