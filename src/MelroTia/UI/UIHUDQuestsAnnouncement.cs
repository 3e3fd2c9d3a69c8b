/*
 * Base for HUD mission announcement panels: subclasses play an announcement with onView and
 * onCompleted callbacks and set Active while showing.
 */
using System;
using DB;
using UnityEngine;

namespace MelroTia.UI
{
	public abstract class UIHUDQuestsAnnouncement : MonoBehaviour
	{
		public bool Active { get; protected set; }

		public abstract void StartAnnouncement(Notification notification, MissionLogic logic, MissionState state, Action onView, Action onCompleted);

		public abstract void Hide();

		protected virtual void OnDisable()
		{
		}
	}
}
