/*
 * Shows the "quest started" banner on a DOTween timeline. After 0.5 s the panel appears if its
 * parent is active. After 2 s more, onView fires if the panel is still visible. After another 2.5
 * s, onCompleted runs and the panel hides. Each call kills the running sequence first, and
 * disabling the object kills it and hides the panel, so one sequence at most drives it. A null
 * mission logic skips the timeline and fires both callbacks at once.
 */
using System;
using DB;
using DG.Tweening;
using TMPro;
using UnityEngine;

namespace MelroTia.UI
{
	public class UIHUDQuestStartedAnnouncement : UIHUDQuestsAnnouncement
	{
		[SerializeField]
		private TextMeshProUGUI _textMissionType;

		[SerializeField]
		private TextMeshProUGUI _textMissionTitle;

		private RectTransform _transform;

		private Vector2 _defaultPosition;

		private Sequence _sequence;

		public override void StartAnnouncement(Notification notification, MissionLogic logic, MissionState state, Action onView, Action onCompleted)
		{
			base.Active = true;
			if (_sequence != null)
			{
				_sequence.Kill();
				_sequence = null;
			}
			if (logic == null)
			{
				base.Active = false;
				base.gameObject.SetActive(value: false);
				onView?.Invoke();
				onCompleted?.Invoke();
			}
			else
			{
				// The mission type's lower-case name is appended to a locale key prefix, so each
				// MissionType value needs its own literal.
				_textMissionType.text = LocaleManager.getLiteral("_ui_quest_" + logic.missionType.ToString().ToLower());
				_textMissionTitle.text = LocaleManager.StripTags(notification.text);
				_sequence = DOTween.Sequence().AppendInterval(0.5f).AppendCallback(delegate
				{
					if (base.transform.parent.gameObject.activeInHierarchy)
					{
						base.gameObject.SetActive(value: true);
					}
					else
					{
						// With the parent inactive the banner cannot appear. OnDisable kills this
						// sequence without completing it, so the later onView and onCompleted
						// callbacks are not reached from it.
						OnDisable();
					}
				}).AppendInterval(1.5f)
					.AppendCallback(delegate
					{
					})
					.AppendInterval(0.5f)
					.AppendCallback(delegate
					{
						if (base.gameObject.activeInHierarchy)
						{
							onView?.Invoke();
						}
					})
					.AppendInterval(2.5f)
					.OnComplete(delegate
					{
						onCompleted?.Invoke();
						base.gameObject.SetActive(value: false);
						base.Active = false;
					});
			}
		}

		private void Awake()
		{
			_transform = GetComponent<RectTransform>();
			_defaultPosition = _transform.anchoredPosition;
			// The panel stays hidden until an announcement's first callback activates it.
			base.gameObject.SetActive(value: false);
		}

		public override void Hide()
		{
			base.gameObject.SetActive(value: false);
			base.Active = false;
		}

		protected override void OnDisable()
		{
			base.OnDisable();
			if (_sequence != null)
			{
				_sequence.Kill();
				_sequence = null;
			}
			Hide();
		}
	}
}
