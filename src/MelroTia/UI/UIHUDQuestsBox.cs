/*
 * Displays one tracked mission in the HUD: title, progress text and bar, new-mission and shortcut
 * icons, and a countdown for timed missions. Initialize fills these from the mission logic and
 * state. It must run before the first Update, which reads mission every frame. UpdateMission
 * refreshes progress only for events about this box's mission. The keyboard button and the input
 * shortcut both open the quests screen with this mission preselected.
 */
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;

namespace MelroTia.UI
{
	public class UIHUDQuestsBox : MonoBehaviour
	{
		[HideInInspector]
		public MissionLogic mission;

		[SerializeField]
		private UIButtonBase openMissionBttn_keyboard;

		/// <summary>
		/// Set once the countdown reaches zero, so CheckMissionStatus is requested only once per
		/// box.
		/// </summary>
		private bool avised;

		private float _leftTime;

		private float _currentTime;

		private readonly StringBuilder _sbUpdated = new StringBuilder();

		/// <summary>
		/// Holds the reciprocal of the mission's duration. Multiplying remaining time by it gives a
		/// fraction: created 100 and expiry 148 give 1/48, and 12 remaining gives 0.25.
		/// </summary>
		private float _totalMissionDays;

		[SerializeField]
		private TextMeshProUGUI m_title;

		[SerializeField]
		private TextMeshProUGUI m_timeLeft;

		[SerializeField]
		private TextMeshProUGUI m_progress;

		[SerializeField]
		private Slider _sliderProgress;

		[SerializeField]
		private GameObject _newMissionIcon;

		[SerializeField]
		private GameObject _lastMissionShortcutIcon;

		[SerializeField]
		private Slider timeSlider;

		private void OnEnable()
		{
			AddOpenMissionButton_keyboard();
		}

		private void OnDisable()
		{
			RemoveOpenMissionButton_keyboard();
		}

		private void AddOpenMissionButton_keyboard()
		{
			// The click listener is wired only when no controller is active. With a controller the
			// button is disabled and the gamepad shortcut icon is used instead.
			if (ManagerSingleton<InputManager>.get != null && !ManagerSingleton<InputManager>.get.ControllerActive)
			{
				if (openMissionBttn_keyboard)
				{
					openMissionBttn_keyboard.enabled = true;
					openMissionBttn_keyboard.onClick.AddListener(OpenMission);
				}
			}
			else if (openMissionBttn_keyboard)
			{
				openMissionBttn_keyboard.enabled = false;
			}
		}

		private void RemoveOpenMissionButton_keyboard()
		{
			if (openMissionBttn_keyboard)
			{
				// Clears every listener on the button, not just the one added in OnEnable.
				openMissionBttn_keyboard.onClick.RemoveAllListeners();
			}
		}

		public void Initialize(MissionLogic missionLogic, DB.MissionState missionState)
		{
			mission = missionLogic;
			m_title.text = LocaleManager.StripTags(missionLogic.GetTitle());
			m_progress.text = LocaleManager.formatNumberShort(missionLogic.value) + "/" + LocaleManager.formatNumberShort(missionLogic.GetGoal());
			// Multiplying by 1f forces float division: value 3 with goal 4 gives 0.75. The clamp
			// holds over-achieved missions at 1.
			_sliderProgress.value = Mathf.Clamp01(missionLogic.value * 1f / missionLogic.GetGoal());
			_newMissionIcon.SetActive(!missionState.mission_seen);
			_lastMissionShortcutIcon.SetActive(value: false);
			// Missions without a completion time hide the countdown, and Update skips them as
			// well.
			if (mission.CompletionTime <= 0f)
			{
				m_timeLeft.gameObject.SetActive(value: false);
			}
			else
			{
				m_timeLeft.gameObject.SetActive(value: true);
				// The text stays empty until the first Update writes the remaining time.
				m_timeLeft.text = "";
			}
			_totalMissionDays = 1f / (mission.missionState.date_expiry - mission.missionState.date_created);
		}

		private void Update()
		{
			if (mission.CompletionTime > 0f)
			{
				_currentTime = ManagerSingleton<TimeManager>.get.Time.Value;
				_leftTime = mission.missionState.date_expiry - _currentTime;
				// Past expiry the display holds at zero, and the mission manager is asked to
				// re-check mission status.
				if (_leftTime < 0f)
				{
					_leftTime = 0f;
					if (!avised)
					{
						ManagerSingleton<MissionManager>.get.CheckMissionStatus();
						avised = true;
					}
				}
				m_timeLeft.text = GameDateTime.TimeToHoursAndMinutesSimplified(_leftTime);
				if (timeSlider != null)
				{
					// The bar shows the share of the duration left: 1 at creation, 0 at expiry.
					timeSlider.value = (mission.missionState.date_expiry - _currentTime) * _totalMissionDays;
				}
			}
		}

		public void UpdateMission(GameEventData evData)
		{
			MissionEventData missionEventData = evData as MissionEventData;
			// Compares references, so events about other missions leave this box unchanged.
			if (missionEventData != null && missionEventData.mission == mission)
			{
				int goal = missionEventData.mission.GetGoal();
				_sbUpdated.Clear();
				_sbUpdated.Append(LocaleManager.formatNumberShort(missionEventData.mission.value));
				_sbUpdated.Append("/");
				_sbUpdated.Append(LocaleManager.formatNumberShort(goal));
				m_progress.text = _sbUpdated.ToString();
				_sliderProgress.value = Mathf.Clamp01(missionEventData.mission.value * 1f / goal);
			}
		}

		public void ShowShortcut()
		{
			_lastMissionShortcutIcon.SetActive(value: true);
			_lastMissionShortcutIcon.GetComponent<Image>().sprite = ManagerSingleton<IconsManager>.get.GetGamepadIcon(InputManager.inputs.Walking.OpenMission, invertButtons: false);
		}

		public void OpenMission(InputAction.CallbackContext callbackContext)
		{
			OpenMission();
		}

		private void OpenMission()
		{
			// Completed missions ignore the request. Otherwise the mission is written into the
			// quests screen's data before switching, so that screen opens on it.
			if (!mission.completed)
			{
				(ManagerSingleton<GameStateManager>.get.GetGameState<GameStateUIGeneric>("GameStateUIQuests").Data as UIQuestsData).mission = mission;
				ManagerSingleton<GameStateManager>.get.ChangeGameState("GameStateUIQuests");
			}
		}
	}
}
