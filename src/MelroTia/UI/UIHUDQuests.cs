/*
 * Keeps the HUD list of tracked missions and routes mission notifications to the started, success
 * and failed announcement panels. Initialize destroys the old boxes and spawns one box per tracked
 * mission, keyed by mission state id. It marks the most recently created mission as the shortcut
 * target and registers the OpenMission input. RemoveBoxes, OnDisable and OnDestroy unregister that
 * input. Each announcement gets two callbacks: one removes the notification from
 * NotificationManager when it is viewed, the other returns control to the caller's onComplete.
 */
using System;
using System.Collections.Generic;
using DB;
using UnityEngine;
using UnityEngine.InputSystem;

namespace MelroTia.UI
{
	public class UIHUDQuests : MonoBehaviour
	{
		/// <summary>
		/// Pairs a mission's logic with its saved state.
		/// </summary>
		private struct UIMissionData
		{
			public MissionLogic logic;

			public MissionState state;

			public UIMissionData(MissionLogic logic, MissionState state)
			{
				this.logic = logic;
				this.state = state;
			}
		}

		/// <summary>
		/// Keyed by mission state id, so a mission listed twice among the tracked missions gets
		/// only one box.
		/// </summary>
		private readonly Dictionary<int, UIHUDQuestsBox> _boxes = new Dictionary<int, UIHUDQuestsBox>();

		private readonly Queue<UIMissionData> _startedData = new Queue<UIMissionData>();

		private readonly Queue<UIMissionData> _completedData = new Queue<UIMissionData>();

		/// <summary>
		/// Box of the tracked mission with the latest date_created. The OpenMission input acts on
		/// it, and it is null when no box qualifies.
		/// </summary>
		private UIHUDQuestsBox lastMission;

		[SerializeField]
		private Transform m_anchor;

		[SerializeField]
		private UIHUDQuestsBox m_questBox;

		[Header("Quests announcement")]
		[SerializeField]
		private UIHUDQuestsAnnouncement _startedQuest;

		[SerializeField]
		private UIHUDQuestsAnnouncement _successQuest;

		[SerializeField]
		private UIHUDQuestsAnnouncement _failedQuest;

		[SerializeField]
		private UIHUDNotificationHandler notificationHandler;

		public void Initialize()
		{
			RemoveBoxes();
			// Starting at 0 means a box becomes lastMission only if its date_created is above 0.
			// Ties keep the earlier one: created 10, 25, 25 selects the first 25.
			float latestCreated = 0f;
			List<MissionLogic> trackedMissions = ManagerSingleton<MissionManager>.get.GetTrackedMissions();
			for (int i = 0; i < trackedMissions.Count; i++)
			{
				if (!_boxes.ContainsKey(trackedMissions[i].missionState.id))
				{
					MissionState missionState = trackedMissions[i].missionState;
					UIHUDQuestsBox box = UnityEngine.Object.Instantiate(m_questBox, m_anchor);
					box.Initialize(trackedMissions[i], missionState);
					_boxes.Add(trackedMissions[i].missionState.id, box);
					if (latestCreated < missionState.date_created)
					{
						latestCreated = missionState.date_created;
						lastMission = box;
					}
				}
			}
			if (lastMission != null)
			{
				lastMission.ShowShortcut();
			}
			// RemoveBoxes has just unregistered the handler, so repeated Initialize calls remove
			// it before adding it again.
			RegisterInput();
		}

		private void OpenMission(InputAction.CallbackContext callbackContext)
		{
			if (lastMission != null)
			{
				lastMission.OpenMission(callbackContext);
			}
			else
			{
				// With no shortcut box, the input opens the quests screen without preselecting a
				// mission.
				ManagerSingleton<GameStateManager>.get.ChangeGameState("GameStateUIQuests");
			}
		}

		private void RegisterInput()
		{
			ManagerSingleton<InputManager>.get.RegisterInputAction(InputManager.inputs.Walking.OpenMission, OpenMission, true);
		}

		private void UnregisterInput()
		{
			// The input manager is checked for null before removing, since teardown can run after
			// it is gone.
			if (ManagerSingleton<InputManager>.get != null)
			{
				ManagerSingleton<InputManager>.get.RemoveInputAction(InputManager.inputs.Walking.OpenMission, OpenMission, true);
			}
		}

		public void OnStartedMission(Notification notification, Action onComplete)
		{
			// param1 carries the mission state id as integer text; int.Parse throws if it is not
			// numeric.
			MissionState missionState = ManagerSingleton<DataManager>.get.db.MissionState.GetByID(int.Parse(notification.param1));
			MissionLogic missionLogic = ManagerSingleton<MissionManager>.get.GetOpenMissionByName(notification.extra_data);
			// Challenge missions and missions no longer active get no banner. The notification is
			// removed and onComplete is called immediately.
			if (missionLogic != null)
			{
				if (missionLogic.missionType == MissionType.Challenge)
				{
					ManagerSingleton<NotificationManager>.get.RemoveNotification(notification);
					onComplete?.Invoke();
					return;
				}
				if (!ManagerSingleton<MissionManager>.get.IsActiveMission(missionLogic.name))
				{
					ManagerSingleton<NotificationManager>.get.RemoveNotification(notification);
					onComplete?.Invoke();
					return;
				}
			}
			_startedQuest.StartAnnouncement(notification, missionLogic, missionState, delegate
			{
				ManagerSingleton<NotificationManager>.get.RemoveNotification(notification);
			}, delegate
			{
				onComplete?.Invoke();
			});
		}

		public void OnFinishedMission(Notification notification, Action onComplete)
		{
			MissionState missionState = ManagerSingleton<DataManager>.get.db.MissionState.GetByID(int.Parse(notification.param1));
			MissionLogic missionLogic = ManagerSingleton<MissionManager>.get.GetMissionByName(notification.extra_data);
			// A missing state drops the notification. Failed challenges are also dropped, while
			// successful challenges are still announced.
			if (missionState == null || (!missionState.successful && missionLogic.missionType == MissionType.Challenge))
			{
				ManagerSingleton<NotificationManager>.get.RemoveNotification(notification);
				onComplete?.Invoke();
				return;
			}
			if (missionState.successful)
			{
				_successQuest.StartAnnouncement(notification, missionLogic, missionState, delegate
				{
					ManagerSingleton<NotificationManager>.get.RemoveNotification(notification);
				}, delegate
				{
					onComplete?.Invoke();
				});
			}
			else
			{
				_failedQuest.StartAnnouncement(notification, missionLogic, missionState, delegate
				{
					ManagerSingleton<NotificationManager>.get.RemoveNotification(notification);
				}, delegate
				{
					onComplete?.Invoke();
				});
			}
			// Rebuilds the boxes so the finished mission leaves the list. While the HUD is
			// inactive the old boxes stay until the next Initialize.
			if (base.gameObject.activeInHierarchy)
			{
				Initialize();
			}
		}

		private void RemoveBoxes()
		{
			foreach (KeyValuePair<int, UIHUDQuestsBox> box in _boxes)
			{
				if (box.Value != null && box.Value.gameObject != null)
				{
					UnityEngine.Object.Destroy(box.Value.gameObject);
				}
			}
			_boxes.Clear();
			lastMission = null;
			UnregisterInput();
		}

		private void OnDisable()
		{
			// All three panels are hidden so that no banner is still showing when the HUD comes
			// back.
			_startedQuest.Hide();
			_successQuest.Hide();
			_failedQuest.Hide();
			UnregisterInput();
		}

		private void OnDestroy()
		{
			UnregisterInput();
		}
	}
}
