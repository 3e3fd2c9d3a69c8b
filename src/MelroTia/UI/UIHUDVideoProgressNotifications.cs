/*
 * Shows video progress notifications one at a time in a single box. ShowNotification queues those
 * whose video exists in the database and removes the rest. Update counts down the shown entry's
 * lifetime, then triggers hide, removes its notification from NotificationManager, and lets the
 * next pending one start. A new one appears only when no entry is active and 1 s of real time has
 * passed since the last hide, not counting time spent disabled.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MelroTia.UI
{
	public class UIHUDVideoProgressNotifications : MonoBehaviour
	{
		private class UIVideoProgressData
		{
			public DB.Notification Notification;

			/// <summary>
			/// Seconds left on screen, counted down by Update with scaled frame time; 5 by default.
			/// </summary>
			public float LeftDuration;

			public UIVideoProgressData(DB.Notification notification, float duration = 5f)
			{
				Notification = notification;
				LeftDuration = duration;
			}
		}

		[SerializeField]
		private UIHUDVideoProgressNotificationsBox m_notificationBox;

		[SerializeField]
		private Animator animator;

		private readonly Queue<DB.Notification> _pendingList = new Queue<DB.Notification>();

		private readonly List<UIVideoProgressData> _instances = new List<UIVideoProgressData>();

		private float timeLastHide;

		private int _dataCount;

		private float _deltaTime;

		private float realTimeOnDisable;

		private float secondsDelayDisable;

		private bool canHide = true;

		public void ShowNotification(DB.Notification notification)
		{
			// extra_data carries the video id as integer text; int.Parse throws if it is not
			// numeric.
			int videoId = int.Parse(notification.extra_data);
			if (ManagerSingleton<DataManager>.get.db.Video.GetByID(videoId) != null)
			{
				_pendingList.Enqueue(notification);
				CheckPendings();
			}
			else
			{
				ManagerSingleton<NotificationManager>.get.RemoveNotification(notification);
			}
		}

		private void Update()
		{
			if (!canHide)
			{
				return;
			}
			_dataCount = _instances.Count;
			if (_dataCount > 0)
			{
				_deltaTime = Time.deltaTime;
				// Iterates backwards because entries can be removed during the loop.
				for (int i = _dataCount - 1; i >= 0; i--)
				{
					UIVideoProgressData data = _instances[i];
					if (data == null || data.Notification == null)
					{
						_instances.RemoveAt(i);
						continue;
					}
					data.LeftDuration -= _deltaTime;
					if (data.LeftDuration <= 0f)
					{
						RemoveUINotification(data);
					}
				}
			}
			CheckPendings();
		}

		private void OnEnable()
		{
			// Zero means the object was never disabled, so the first enable does nothing here. On
			// re-enable, an active entry's box is shown again with the show trigger. The disabled
			// span is recorded so CanAddNotification leaves it out.
			if (realTimeOnDisable != 0f)
			{
				if (_instances.Count > 0 && m_notificationBox.Notification != null)
				{
					m_notificationBox.ShowNotification(m_notificationBox.Notification, delegate
					{
						animator.SetTrigger("show");
					});
				}
				secondsDelayDisable = Time.realtimeSinceStartup - realTimeOnDisable;
			}
		}

		private void OnDisable()
		{
			realTimeOnDisable = Time.realtimeSinceStartup;
		}

		private void CheckPendings()
		{
			if (_pendingList.Count <= 0)
			{
				return;
			}
			DB.Notification notification = _pendingList.Peek();
			if (CanAddNotification(notification))
			{
				// Dequeued only after the check passes, so a blocked notification waits at the
				// front of the queue.
				notification = _pendingList.Dequeue();
				if (notification != null)
				{
					AddUINotification(notification);
				}
			}
		}

		private void AddUINotification(DB.Notification notification)
		{
			if (notification != null)
			{
				m_notificationBox.ShowNotification(notification, delegate
				{
					animator.SetTrigger("show");
					// The entry, and its 5 s countdown, is created only when the box invokes this
					// callback.
					UIVideoProgressData item = new UIVideoProgressData(notification);
					_instances.Add(item);
				});
			}
		}

		private void RemoveUINotification(UIVideoProgressData uiNotification)
		{
			if (uiNotification != null)
			{
				animator.SetTrigger("hide");
				timeLastHide = Time.realtimeSinceStartup;
				// Clears the disabled offset so that the 1 s gap is measured from this hide.
				secondsDelayDisable = 0f;
				ManagerSingleton<NotificationManager>.get.RemoveNotification(uiNotification.Notification);
				_instances.Remove(uiNotification);
				uiNotification.Notification = null;
			}
		}

		private bool CanAddNotification(DB.Notification notification)
		{
			if (_instances.Count == 0)
			{
				// Hidden at 100, then disabled for 3 s, gives secondsDelayDisable 3, so the next
				// notification is allowed from real time 104.
				return Time.realtimeSinceStartup - secondsDelayDisable - timeLastHide >= 1f;
			}
			return false;
		}
	}
}
