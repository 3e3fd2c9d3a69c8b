/*
 * Shows one entry in the quest list: a mission's title, tracked icon, background sprites and
 * new-mission badge, and it forwards input to the quest screen. Initialize must run before
 * UpdateTrackedIcon or UpdateMissionSeen, since both read the stored mission state. The button's
 * onEnter marks the mission seen and reports the selection. A click requests a tracking toggle,
 * but that listener is wired only when no controller is active.
 */
using DB;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;

namespace MelroTia.UI
{
	public class UIQuestsItem : MonoBehaviour
	{
		[SerializeField]
		private UIButtonBase button;

		[SerializeField]
		private TextMeshProUGUI _questTitle;

		[SerializeField]
		private GameObject _trackedQuestIcon;

		[SerializeField]
		private Image _backgroundImage;

		[SerializeField]
		private Image _selectedImage;

        [SerializeField]
        private GameObject _newMissionIcon;

        [SerializeField]
        private Animator _thisAnim;

        [SerializeField]
        private RuntimeAnimatorController _normalAnim;

        [SerializeField]
        private RuntimeAnimatorController _completedAnim;

        private MissionState missionState;

        public void Initialize(MissionLogic missionLogic, MissionState missionState, Sprite[] bgSprites, Action<MissionState> onSelect, Action<MissionLogic, MissionState> onclick_keyboard)
        {
            this.missionState = missionState;

            // Completed missions get a separate animator controller and an empty click sound.
            if (!this.missionState.complete)
            {
                _thisAnim.runtimeAnimatorController = _normalAnim;
                this.GetComponent<UISelectableAudio>().audioOnClick = "onSelectableClick";
            }
            else
            {
                _thisAnim.runtimeAnimatorController = _completedAnim;
                this.GetComponent<UISelectableAudio>().audioOnClick = "";
            }

            _questTitle.text = LocaleManager.StripTags(missionLogic.GetTitle());

            UpdateTrackedIcon();
            // bgSprites needs at least two sprites: index 0 for the background and index 1 for the
            // selected image.
            _backgroundImage.sprite = bgSprites[0];
            _selectedImage.sprite = bgSprites[1];

            _newMissionIcon.gameObject.SetActive(!missionState.mission_seen);

            // Listeners are cleared first so re-initializing a reused item doesn't stack
            // callbacks.
            button.onEnter.RemoveAllListeners();
            button.onEnter.AddListener(() =>
            {
                UpdateMissionSeen();
                onSelect(this.missionState);
            });

            // With a controller active no click listener is set; the screen's Submit shortcut
            // handles tracking instead.
            if (InputManager.get != null && !InputManager.get.ControllerActive)
            {
				button.onClick.RemoveAllListeners();
				button.onClick.AddListener(() => onclick_keyboard(missionLogic, this.missionState));
            }
        }

        public void UpdateTrackedIcon()
        {
            _trackedQuestIcon.SetActive(missionState.tracking);
        }

        public void UpdateMissionSeen()
        {
            // Acts only the first time: it removes one quest-app notification and hides the badge.
            if (!missionState.mission_seen)
            {
                missionState.mission_seen = true;
                NotificationManager.get.RemoveOneNotificationOfType(NotificationQueueType.NotificationApp, (Notification notification) => notification.param1 == "GameStateUIQuests");
                DisableNewMissionIcon();
            }
        }

        private void DisableNewMissionIcon()
        {
            if (_newMissionIcon != null)
            {
                if (_newMissionIcon.activeSelf)
                {
                    _newMissionIcon.SetActive(false);
                }
            }
        }
    }
}
