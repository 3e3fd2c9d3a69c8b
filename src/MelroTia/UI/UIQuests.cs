/*
 * Drives the quest log screen: mission-type tabs along the top, a list of mission entries split
 * into in-progress and completed sections, a detail panel for the selected mission, and shortcuts
 * to track or untrack missions. Switching tabs calls LoadMissions. It refreshes the unseen-mission
 * badge on each tab, destroys the previous entries and rebuilds them from MissionManager's opened
 * missions, plus closed ones for Main. It then sorts, lays out and selects an entry. Selection
 * flows through the predicate overload of SetSelectedMission, which feeds the detail panel and the
 * shortcuts. Tracking changes go through OnClickTracking, which asks MissionManager and then
 * redraws the list while keeping the current selection.
 */
using DB;
using DG.Tweening;
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.InputSystem;
using UnityEngine.UI;

namespace MelroTia.UI
{
	public class UIQuests : UIScreen
	{
		[Header("Top Navigation"), SerializeField]
		private UICommonTopNavigation m_topNavigation;

		[Header("Shortcuts"), SerializeField]
		private UICommonShortcuts m_shortcuts;

		[Header("Tracking quests"), SerializeField]
		private GameObject _trackingQuestInfo;

		[SerializeField]
		private TextMeshProUGUI _textTrackingQuests;

		[Header("Quest List"), SerializeField]
		private GameObject m_listMissions;

		[SerializeField]
		private GameObject m_noMainMissionsTitle;

		[SerializeField]
		private GameObject m_completedListMissions;

		[SerializeField]
		private GameObject m_noMissionsTitle;

		[SerializeField]
		private Transform m_anchorInProgressQuest;

		[SerializeField]
		private Transform m_anchorCompletedQuest;

		[SerializeField]
		private UIQuestsItem m_questItem;

		[SerializeField]
		private Sprite[] m_completedSprites;

		[SerializeField]
		private Sprite[] m_activeSprites;

		[Header("Quest Information"), SerializeField]
		private UIQuestInformation m_questInformation;

		/// <summary>
		/// One badge per tab, indexed by (int)MissionType - 1; it must have entries for Main,
		/// Secondary, Friendship and Order, which LoadMissions refreshes on every load.
		/// </summary>
		[SerializeField]
		private GameObject[] topNavig_newMission;

        /// <summary>
        /// Set by UpdateItems and read by UpdateShownItems to choose which list sections and
        /// empty-list titles are shown.
        /// </summary>
        private bool m_hasMissions;

        private bool m_hasOpenedMissions;

        private bool m_hasClosedMissions;

        /// <summary>
        /// Frame of the last tracking request; OnClickTracking drops any further request made in
        /// the same frame.
        /// </summary>
        private int frameSelected = -1;

        /// <summary>
        /// Entries of the current tab, split by State.complete; both lists are rebuilt on each load
        /// and re-sorted newest first in UpdateShownItems.
        /// </summary>
        private List<MissionItemData> _inProgressItems = new List<MissionItemData>();

        private List<MissionItemData> _completedItems = new List<MissionItemData>();

        /// <summary>
        /// Selected entry, compared with the overloaded == (item instance or mission name); null
        /// when nothing is selected and the detail panel is hidden.
        /// </summary>
        private MissionItemData missionSelected;

        /// <summary>
        /// Taken from the first type passed to LoadMissions; it decides the Main-only layout in
        /// UpdateShownItems and which badge UpdateMissionInformation refreshes.
        /// </summary>
        private MissionType currentType;

        /// <summary>
        /// Selects the shown entry whose mission has the same name; a null mission only clears the
        /// navigation focus, leaving missionSelected and the detail panel as they were.
        /// </summary>
        public void SetSelectedMission(MissionLogic missionLogic)
        {
            if (missionLogic == null)
            {
                SetFirstSelected(null);
                return;
            }
            SetSelectedMission((MissionItemData x) => x.Item.gameObject.activeSelf && x.Logic.name == missionLogic.name);
        }

        /// <summary>
        /// Same as above but matched by state id; it then refreshes the badge of the mission's tab,
        /// looked up by mission_name.
        /// </summary>
        public void SetSelectedMission(MissionState missionState)
        {
            if (missionState == null)
            {
                SetFirstSelected(null);
                return;
            }
            SetSelectedMission((MissionItemData x) => x.Item.gameObject.activeSelf && x.State.id == missionState.id);
            var mission = MissionManager.get.GetMissionByName(missionState.mission_name);
            if (mission != null)
                UpdateNewMissionTopNavig(mission.missionType);
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            // If no opened mission other than achievements and challenges is unseen, every app
            // notification whose param1 is "GameStateUIQuests" is removed.
            if (MissionManager.get.Opened != null && MissionManager.get.Opened.Count > 0)
            {
                bool hasNewMission = false;
                for (int i = 0; i < MissionManager.get.Opened.Count; i++)
                {
                    if (MissionManager.get.Opened[i].missionType != MissionType.Achievement && MissionManager.get.Opened[i].missionType != MissionType.Challenge
                        && !MissionManager.get.Opened[i].missionState.mission_seen)
                    {
                        hasNewMission = true;
                        break;
                    }
                }

                if (!hasNewMission)
                {
                    NotificationManager.get.RemoveNotificationQueue(NotificationQueueType.NotificationApp, (Notification notification) => notification.param1 == "GameStateUIQuests");
                }
            }

            // The handler is attached before SetSelectedIndex, so if setting the index raises
            // selectedToggleChanged, the list for that tab is loaded.
            m_topNavigation.selectedToggleChanged += new Action<int>(OnToggleMission);
            // Reads the mission this screen was opened for. The tab index is (int)missionType - 1,
            // so a mission with enum value 2 opens the tab at index 1. The mission is cleared
            // afterwards, so a later opening starts on the first tab.
            UIQuestsData stateData = (GameStateManager.get.currentState as GameStateUIGeneric).Data as UIQuestsData;
            if (stateData.mission == null || stateData.mission.missionType == MissionType.None)
            {
                m_topNavigation.SetSelectedIndex(0);
            }
            else
            {
                m_topNavigation.SetSelectedIndex((int)stateData.mission.missionType - 1);
                SetSelectedMission(stateData.mission);
                stateData.mission = null;
            }
        }

		protected override void OnDisable()
		{
			base.OnDisable();
			// A new delegate to the same method on the same instance compares equal, so this
			// detaches the handler added in OnEnable.
			m_topNavigation.selectedToggleChanged -= new Action<int>(OnToggleMission);
		}

		private void OnToggleMission(int toggleValue)
		{
			// Tab index i maps to enum value i + 1, the inverse of the mapping in OnEnable.
			LoadMissions((MissionType)(toggleValue + 1));
		}

        private void UpdateNewMissionTopNavig(MissionType type)
        {
            topNavig_newMission[(int)type - 1].SetActive(IsThereAnyUnseenMission(type));
        }

        /// <summary>
        /// Looks at opened missions of the type, and at closed ones only for Main; these are the
        /// same sets UpdateItems lists.
        /// </summary>
        private bool IsThereAnyUnseenMission(MissionType type)
        {
            List<MissionLogic> missionList = MissionManager.get.Opened.FindAll(x => x.missionType == type);
            List<MissionLogic> closedMissionList = new List<MissionLogic>();
            if (type == MissionType.Main)
                closedMissionList = MissionManager.get.Closed.FindAll(x => x.missionType == type);

            for (int i = 0; i < missionList.Count; i++)
            {
                if (!missionList[i].missionState.mission_seen)
                {
                    return true;
                }
            }
            for (int i = 0; i < closedMissionList.Count; i++)
            {
                if (!closedMissionList[i].missionState.mission_seen)
                {
                    return true;
                }
            }
            return false;
        }

        private void LoadMissions(params MissionType[] missionTypes)
        {
            // Only the first type becomes currentType, even though UpdateItems gathers missions
            // for all of them.
            currentType = missionTypes[0];

            UpdateNewMissionTopNavig(MissionType.Main);
            UpdateNewMissionTopNavig(MissionType.Secondary);
            UpdateNewMissionTopNavig(MissionType.Friendship);
            UpdateNewMissionTopNavig(MissionType.Order);

            // Old entries are destroyed before the lists are refilled. Clearing missionSelected
            // here makes UpdateShownItems select the first active entry afterwards.
            ClearMissionInstances();
            UpdateItems(missionTypes);
            UpdateShownItems();
        }

        private void ClearMissionInstances()
        {
            foreach (var item in _inProgressItems)
            {
                Destroy(item.Item.gameObject);
            }
            foreach (var item in _completedItems)
            {
                Destroy(item.Item.gameObject);
            }
            missionSelected = null;
        }

        private void UpdateItems(MissionType[] missionTypes)
        {
            // A null or empty array leaves the lists and the flags as they were.
            if (missionTypes == null || missionTypes.Length == 0)
            {
                return;
            }
            _completedItems.Clear();
            _inProgressItems.Clear();
            // The completed section is shown only when the load is exactly the Main tab.
            m_anchorCompletedQuest.gameObject.SetActive(missionTypes.Length == 1 && missionTypes[0] == MissionType.Main);

            var foundMissions = new List<MissionLogic>();

            for (int i = 0; i < missionTypes.Length; i++)
            {
                // Opened missions of each type are added, then closed ones for Main. Each
                // mission's section is decided by State.complete in AddMissions, not by the list
                // it came from.
                foundMissions = MissionManager.get.Opened.FindAll(x => x.missionType == missionTypes[i]);

                AddMissions(foundMissions);

                if (missionTypes[i] == MissionType.Main)
                {
                    foundMissions = MissionManager.get.Closed.FindAll(x => x.missionType == missionTypes[i]);
                    AddMissions(foundMissions);
                }
            }

            // For example, Main with 0 opened and 2 closed entries shows the no-main-missions
            // title together with the completed section.
            m_hasOpenedMissions = _inProgressItems.Count > 0;
            m_hasClosedMissions = _completedItems.Count > 0;
            m_hasMissions = _inProgressItems.Count > 0 || _completedItems.Count > 0;
        }

        /// <summary>
        /// For each mission, an existing entry whose item object has the mission's name is
        /// refreshed in place, and an in-progress one that is now complete moves to the completed
        /// list. Otherwise a new item is instantiated under the anchor matching State.complete,
        /// using completed or active sprites.
        /// </summary>
        private void AddMissions(List<MissionLogic> foundMissions)
        {
            for (int i = 0; i < foundMissions.Count; i++)
            {
                Predicate<MissionItemData> predicate = x => x.Item.name.CompareTo(foundMissions[i].name) == 0; ;
                if (_completedItems.Exists(predicate))
                {
                    var index = _completedItems.FindIndex(predicate);
                    _completedItems[index].UpdateData(foundMissions[i], m_completedSprites, SetSelectedMission, SetTrackMission);
                    _completedItems[index].Item.gameObject.SetActive(true);
                }
                else if (_inProgressItems.Exists(predicate))
                {
                    var index = _inProgressItems.FindIndex(predicate);
                    _inProgressItems[index].UpdateData(foundMissions[i], m_activeSprites, SetSelectedMission, SetTrackMission);

                    if (_inProgressItems[index].State.complete)
                    {
                        _completedItems.Add(_inProgressItems[index]);
                        _completedItems[_completedItems.Count - 1].Item.gameObject.SetActive(true);
                        _inProgressItems.RemoveAt(index);
                    }
                    else
                    {
                        _inProgressItems[index].Item.gameObject.SetActive(true);
                    }
                }
                else
                {
                    // The constructor only sets Logic and State, because Item is still null; the
                    // item is created and initialized right after.
                    var newMission = new MissionItemData(foundMissions[i], null, SetSelectedMission, SetTrackMission);

                    if (newMission.State.complete)
                    {
                        newMission.Item = Instantiate(m_questItem, m_anchorCompletedQuest);
                        newMission.Item.Initialize(newMission.Logic, newMission.State, m_completedSprites, SetSelectedMission, SetTrackMission);
                        _completedItems.Add(newMission);
                        _completedItems[_completedItems.Count - 1].Item.gameObject.SetActive(true);
                    }
                    else
                    {
                        newMission.Item = Instantiate(m_questItem, m_anchorInProgressQuest);
                        newMission.Item.Initialize(newMission.Logic, newMission.State, m_activeSprites, SetSelectedMission, SetTrackMission);
                        _inProgressItems.Add(newMission);
                        _inProgressItems[_inProgressItems.Count - 1].Item.gameObject.SetActive(true);
                    }
                }
            }
        }

		private void SetTrackMission(MissionLogic logic, MissionState state)
		{
			// Click handler for keyboard and mouse. On an incomplete mission it untracks a tracked
			// one, tracks one if MissionManager allows manual tracking, and otherwise does
			// nothing.
			if (logic !=  null && state != null && !state.complete)
			{
				if (IsMissionBeingTracking(logic))
				{
					OnClickTracking(logic, false);
					return;
				}
				else if (MissionManager.get.CanMissionBeTrackedManually(logic))
				{
					OnClickTracking(logic, true);
				}
			}
		}

        private void UpdateShownItems()
        {
            // Non-Main tabs show either the list or the empty title. Main always shows the list,
            // shows its own title when there are no opened missions, and shows the completed
            // section only when closed ones exist.
            if (currentType != MissionType.Main)
            {
                m_listMissions.SetActive(m_hasMissions);
                m_noMainMissionsTitle.SetActive(false);
                m_completedListMissions.SetActive(false);
                m_noMissionsTitle.SetActive(!m_hasMissions);
            }
            else
            {
                m_listMissions.SetActive(true);
                m_noMainMissionsTitle.SetActive(!m_hasOpenedMissions);
                m_completedListMissions.SetActive(m_hasClosedMissions);
                m_noMissionsTitle.SetActive(false);
            }
            
            // Newest first: in-progress entries by creation date, completed ones by completion
            // date.
            _inProgressItems = _inProgressItems.OrderByDescending(x => x.State.date_created).ToList();
            _completedItems = _completedItems.OrderByDescending(x => x.State.date_completed).ToList();
            UpdateTrackingInfo();
            OrderChilds(_inProgressItems);
            OrderChilds(_completedItems);

            // After a tab load missionSelected is null, so the first active entry is chosen. After
            // a tracking change the same mission is re-selected by name, and the == check in the
            // predicate overload skips refreshing the panel when it is unchanged.
            if (missionSelected == null)
            {
                SetSelectedMission(x => x.Item.gameObject.activeSelf);
            }
            else
            {
                SetSelectedMission(missionSelected.Logic);
            }

            // Tracked icons are refreshed last, once MissionManager's tracking state has changed.
            _completedItems.ForEach(m => m.Item.UpdateTrackedIcon());
            _inProgressItems.ForEach(m => m.Item.UpdateTrackedIcon());
        }

        private void UpdateTrackingInfo()
        {
            // Only in-progress entries count. The shown limit is the literal 3, the same number
            // used in the max-tracking alert.
            var activeTracked = 0;
            foreach (var item in _inProgressItems)
            {
                if (item.State.tracking)
                {
                    activeTracked++;
                }
            }
            // For example, two tracked in-progress missions give "2/3" in the locale's number
            // format.
            _textTrackingQuests.text = LocaleManager.formatNumber(activeTracked) + "/" + LocaleManager.formatNumber(3);
        }

        private void OrderChilds(List<MissionItemData> list)
        {
            for (int i = 0; i < list.Count; i++)
            {
                // Indices start at 1, so the anchor's first child stays ahead of the entries.
                list[i].Item.transform.SetSiblingIndex(i + 1);
            }
        }

        /// <summary>
        /// In-progress entries are searched before completed ones. The panel and focus change only
        /// when the found entry differs from missionSelected under the overloaded ==; when nothing
        /// matches, the selection is cleared and the panel hidden.
        /// </summary>
        private void SetSelectedMission(Predicate<MissionItemData> predicate)
        {
            if (_inProgressItems.Exists(predicate))
            {
                var item = _inProgressItems.Find(predicate);

                if (item != missionSelected)
                {
                    missionSelected = item;
                    UpdateMissionInformation(missionSelected);
                    SetFirstSelected(missionSelected.Item.gameObject, true);
                }
            }
            else if (_completedItems.Exists(predicate))
            {
                var item = _completedItems.Find(predicate);
                if (item != missionSelected)
                {
                    missionSelected = item;
                    UpdateMissionInformation(missionSelected);
                    SetFirstSelected(missionSelected.Item.gameObject, true);
                }
            }
            else
            {
                missionSelected = null;
                UpdateMissionInformation(null);
                SetFirstSelected(null);
            }
        }

        /// <summary>
        /// The current tab's badge is refreshed here because an entry marks its mission seen just
        /// before reporting its selection.
        /// </summary>
        private void UpdateMissionInformation(MissionItemData data)
        {
            if (data != null)
            {
                m_questInformation.gameObject.SetActive(true);
                m_questInformation.UpdateInformation(data.Logic, data.State);
            }
            else
            {
                m_questInformation.gameObject.SetActive(false);
                m_questInformation.gameObject.SetActive(data != null);
            }
            UpdateNewMissionTopNavig(currentType);
            UpdateShortcuts(data);
        }

        private void UpdateShortcuts(MissionItemData data)
        {
			// The back shortcut is always shown. The follow shortcut, bound to UI Submit, is
			// managed only when a controller is active or InputManager.get is null; otherwise the
			// item's click handler does tracking.
			m_shortcuts.ShowShortcut(InputManager.inputs.UI.Cancel, "_ui_shortcuts_back", OnDoCancelAction);

            if (InputManager.get != null && !InputManager.get.ControllerActive)
            {
                return;
            }

            // Completed missions, and missions that can't be tracked manually, get no follow
            // shortcut.
            if (data != null && !data.State.complete)
            {
                if (IsMissionBeingTracking(data.Logic))
                {
                    m_shortcuts.ShowShortcut(GetFollowMissionAction(), "_ui_quest_untracking", () => OnClickTracking(data.Logic, false));
                }
				else if (MissionManager.get.CanMissionBeTrackedManually(data.Logic))
				{
					m_shortcuts.ShowShortcut(GetFollowMissionAction(), "_ui_quest_tracking", () => OnClickTracking(data.Logic, true));
				}
				else
				{
					m_shortcuts.HideShortcut(GetFollowMissionAction());
				}
			}
			else
			{
				m_shortcuts.HideShortcut(GetFollowMissionAction());
			}
        }

		/// <summary>
		/// Used right after a tracking change: tracking is the newly set state, so true offers
		/// untracking.
		/// </summary>
		private void UpdateShortcuts(MissionLogic mission, bool tracking)
		{
			m_shortcuts.ShowShortcut(InputManager.inputs.UI.Cancel, "_ui_shortcuts_back", OnDoCancelAction);

			if (InputManager.get != null && !InputManager.get.ControllerActive)
			{
				return;
			}

			if (tracking)
			{
				m_shortcuts.ShowShortcut(GetFollowMissionAction(), "_ui_quest_untracking", () => OnClickTracking(mission, false));
			}
			else if (MissionManager.get.CanMissionBeTrackedManually(mission))
			{
				m_shortcuts.ShowShortcut(GetFollowMissionAction(), "_ui_quest_tracking", () => OnClickTracking(mission, true));
			}
			else
			{
				m_shortcuts.HideShortcut(GetFollowMissionAction());
			}
		}

		private bool IsMissionBeingTracking(MissionLogic logic)
		{
			// Matches by mission name against MissionManager's tracked list.
			return MissionManager.get.GetTrackedMissions().Exists(x => x.name.CompareTo(logic.name) == 0);
		}

		private void OnClickTracking(MissionLogic mission, bool tracking)
		{
			// A second request in the same frame is ignored, so one input reaching both the
			// shortcut and the button click can't toggle tracking twice.
			if (frameSelected == Time.frameCount)
			{
				return;
			}
			frameSelected = Time.frameCount;

			// CanMissionBeTrackedManually is passed in as the check. On success the shortcuts and
			// the list are redrawn with the selection kept. On failure a game error notification
			// names the limit of 3 and expires 1.0 after the current TimeManager time.
			if (MissionManager.get.SetTrackingMission(mission, tracking, MissionManager.get.CanMissionBeTrackedManually))
			{
				UpdateShortcuts(mission, tracking);

				UpdateShownItems();
			}
			else
			{
				NotificationManager.get.AddNotification(new Notification()
				{
					expiry_date = TimeManager.get.Time.Value + 1.0F,
					extra_data = string.Empty,
					notification_queue = NotificationQueueType.GameError,
					text = LocaleManager.getLiteral("_ui_quest_max_tracking_alert", 3.ToString()),
				}, true);
			}
		}

		private InputAction GetFollowMissionAction()
		{
			return InputManager.inputs.UI.Submit;
		}

		/// <summary>
		/// Pairs a mission with its list item. Two entries are equal by item instance ID when both
		/// have items, and otherwise by mission name.
		/// </summary>
		private class MissionItemData
		{
			public MissionLogic Logic { get; private set; }

			public MissionState State { get; private set; }

			public UIQuestsItem Item { get; set; }

			public MissionItemData(MissionLogic logic, Sprite[] bgSprites, Action<MissionState> SetSelectedMission, Action<MissionLogic, MissionState> SetTrackMission)
			{
				UpdateData(logic, bgSprites, SetSelectedMission, SetTrackMission);
			}

			/// <summary>
			/// State is re-read from the logic on each call; the item is re-initialized only once
			/// it exists.
			/// </summary>
			public void UpdateData(MissionLogic logic, Sprite[] bgSprites, Action<MissionState> SetSelectedMission, Action<MissionLogic, MissionState> SetTrackMission)
			{
                Logic = logic;
                State = logic.missionState;

                if (Item != null)
                {
                    Item.Initialize(Logic, State, bgSprites, SetSelectedMission, SetTrackMission);
                }
			}

			public override int GetHashCode()
			{
				return base.GetHashCode();
			}

			public override bool Equals(object obj)
			{
				var data = obj as MissionItemData;
				if (data == null)
				{
					return false;
				}
				if (Item != null && data.Item != null)
				{
					return Item.GetInstanceID() == data.Item.GetInstanceID();
				}
				return Logic.name.CompareTo(data.Logic.name) == 0;
			}

			public static bool operator ==(MissionItemData a, MissionItemData b)
			{
				// ReferenceEquals is used for the null checks so they don't recurse into this
				// operator.
				if (ReferenceEquals(a, b))
				{
					return true;
				}
				if (ReferenceEquals(a, null) || ReferenceEquals(b, null))
				{
					return false;
				}
				return a.Equals(b);
			}

			public static bool operator !=(MissionItemData a, MissionItemData b)
			{
				return !(a == b);
			}
		}
	}
}
