/*
 * Shows a localized error message in a panel with a background and an optional drone icon, and
 * hides it after a timed coroutine. ShowErrorMessage(Notification) localizes the notification and
 * removes it from the queue. If that text is already shown, or was shown less than a second ago,
 * it is dropped; otherwise it passes on the pending completion callback and calls the string
 * overload with a length-based duration. The string overload restarts CloseMessage, which hides
 * the visuals and runs the close callback. OnDisable stops both coroutines, fires any pending
 * callback and drops queued game errors that match the shown text.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using TMPro;
using System;
using MelroTia.Manager;
using System.Collections.Generic;

namespace MelroTia.UI
{
    public class UICommonErrorMessage : MonoBehaviour, IGameEventListener
    {
        /// <summary>
        /// The getter never returns null: it yields an empty string when there is no text component
        /// or its text is null, and setting the value with no component assigned does nothing.
        /// </summary>
        public string ErrorMessage
        {
            get
            {
                return _text != null ? (_text.text ?? string.Empty) : string.Empty; 
            }

            set
            {
                if(_text != null)
                    _text.text = value;
            }
        }

        [SerializeField]
        private float _durationMessage = 2.0f;
        [SerializeField]
        private float textSpeed = 0.15f;
        [SerializeField]
        private float minimumTextTime = 4.0f; 
        [SerializeField]
        private float maxTextTime= 15.0f; 
        [SerializeField]
        private TextMeshProUGUI _text;
        [SerializeField]
        private Image _bg;
        [SerializeField] private Image dronIcon;
        public UIHUDNotificationHandler notificationHandler;
        /// <summary>
        /// Length of the tag-stripped text times textSpeed times the settings' text multiplier,
        /// clamped to the min and max; e.g. 40 characters at 0.15 with multiplier 1 gives 6
        /// seconds, while 10 characters gives 1.5, raised to 4.
        /// </summary>
        private float GetTextTime( string text )
        {
            float multiplier = SettingsManager.GameSettings.TextMultiplier;
            return Mathf.Clamp( LocaleManager.StripTags( text ).Length * textSpeed * multiplier, minimumTextTime, maxTextTime );
        }

        /// <summary>
        /// Completion callback of the notification now on screen; it is taken and cleared before it
        /// is invoked, so it runs only once.
        /// </summary>
        private System.Action _onComplete;

        /// <summary>
        /// Non-null while a message is visible: set when CloseMessage starts and cleared when it
        /// finishes or OnDisable stops it, so other methods use it as the "showing" flag.
        /// </summary>
        private System.Collections.IEnumerator CloseMessageCo;

        /// <summary>
        /// Pending coroutine that blanks ErrorMessage one second after a notification closes; until
        /// then the same text is treated as a duplicate.
        /// </summary>
        private Coroutine resetLastMessage;

        void OnEnable()
        {
            if( CloseMessageCo == null ) // si se cambia de escena mientras se muestra un mensaje, forzar en el próximo OnEnable a desactivar el Bg y el drone icon
            {
                _bg.gameObject.SetActive(false);
                if (dronIcon != null)
                {
                    dronIcon.gameObject.SetActive(false);
                }
            }
            // Listens for scene changes only while enabled, matched by RemoveListener in
            // OnDisable; OnBroadcast uses these events to restore a lost drone sprite.
            if(ManagerSingleton<SceneManager>.get != null)
            ManagerSingleton<SceneManager>.get.changeSceneEvent.AddListener(this);
        }

        void OnDisable()
        {
            if(ManagerSingleton<SceneManager>.get != null)
            ManagerSingleton<SceneManager>.get.changeSceneEvent.RemoveListener(this);
            if(CloseMessageCo != null)
            {
                StopCoroutine(CloseMessageCo);
                _bg.gameObject.SetActive(false);
                
                if (dronIcon != null)
                {
                    dronIcon.gameObject.SetActive(false);
                }
                // Callers waiting on the message still get their completion when the object is
                // disabled mid-message.
                _onComplete?.Invoke();
                _onComplete = null;
                CloseMessageCo = null;
            }
            if(resetLastMessage != null)
            {
                StopCoroutine(resetLastMessage);
                resetLastMessage = null;
            }
            if(ErrorMessage != null)
            {
                // Works on a new list so that removing notifications from the manager cannot
                // change the collection being looped over.
                List<DB.Notification> notifications = new List<DB.Notification>();
                notifications.AddRange( NotificationManager.get.GetNotifications( NotificationQueueType.GameError ) );
                for( int i = 0; i < notifications.Count; i++)
                {
                    // A queued game error is dropped when its localized text equals the text now
                    // on screen, so it is not shown again later.
                    if (LocaleManager.getLiteral(notifications[i].text, System.Array.Empty<string>()).CompareTo(ErrorMessage) == 0)
                    {
                        NotificationManager.get.RemoveNotification(notifications[i], true);
                    }
                }
                ErrorMessage = null;
            }
        }

        public void ShowErrorMessageSingle( DB.Notification message )
        {
            ShowErrorMessage( message, null );
        }

        public void ShowErrorMessage( DB.Notification message, System.Action onComplete )
        {
            string locMessage = LocaleManager.getLiteral( message.text, System.Array.Empty<string>() );
            // The notification leaves the queue before the duplicate check, so a duplicate is
            // consumed without being displayed.
            NotificationManager.get.RemoveNotification( message, true );
            // Same text as the one shown (or shown under a second ago): complete at once and show
            // nothing.
            if(ErrorMessage != null && ErrorMessage.CompareTo(locMessage) == 0)
            {
                onComplete?.Invoke();
                return;
            }
            // A new message cancels the pending reset so the new text is not blanked a second
            // later.
            if (resetLastMessage != null)
            {
                StopCoroutine(resetLastMessage);
                resetLastMessage = null;
            }
            // The superseded message's callback is invoked after being replaced, so its caller
            // still hears back exactly once.
            System.Action previousOnComplete = this._onComplete;
            this._onComplete = onComplete;
            previousOnComplete?.Invoke();
            Debug.Log("ShowErrorMessage: " + ( locMessage ?? "NULL" ) );
            this.ShowErrorMessage( locMessage, ()=> {
                System.Action completed = this._onComplete;
                this._onComplete = null;
                completed?.Invoke();
                // Starts the one-second window during which the same text counts as a duplicate.
                resetLastMessage = StartCoroutine(ResetLastMessage());
            }, GetTextTime( locMessage ) );
        }

        /// <summary>
        /// A duration of zero or less falls back to _durationMessage. Restarting the coroutine
        /// means only the latest call's timer and onClose apply; the stopped coroutine's onClose
        /// never runs.
        /// </summary>
        public void ShowErrorMessage(string message, System.Action onClose = null, float duration = 0)
        {
            ErrorMessage = message;
            _bg.gameObject.SetActive(true);

            if (dronIcon != null)
            {
                IconsManager.get.GetYoutuberIcon(YoutuberID.Drone, dronIcon, 0);
                dronIcon.gameObject.SetActive(true);
            }

            if (CloseMessageCo != null)
            {
                StopCoroutine(CloseMessageCo);
            }

            CloseMessageCo = CloseMessage( duration <= 0 ? _durationMessage : duration, onClose);
            StartCoroutine(CloseMessageCo);
        }

        /// <summary>
        /// Re-requests the drone sprite only while a message is visible and the icon has lost its
        /// sprite.
        /// </summary>
        void CheckIfDronIconLost()
        {
            if(CloseMessageCo != null && dronIcon != null && dronIcon.sprite == null && IconsManager.get != null)
            {
                IconsManager.get.GetYoutuberIcon(YoutuberID.Drone, dronIcon, 0);
                dronIcon.gameObject.SetActive(true);
            }
        }

        IEnumerator ResetLastMessage()
        {
            yield return Yielder.Seconds(1.0f, "UICommonErrorMessage");
            ErrorMessage = null;
        }

        IEnumerator CloseMessage(float duration, System.Action onClose = null)
        {
            yield return Yielder.Seconds(duration, "UICommonErrorMessage");
            _bg.gameObject.SetActive(false);

            if(dronIcon != null)
            {
                dronIcon.gameObject.SetActive(false);
            }
            onClose?.Invoke();

            // Cleared last so the panel counts as showing until the visuals are hidden and onClose
            // has run.
            CloseMessageCo = null;
        }
        public void OnBroadcast(GameEventData data)
        {
            CheckIfDronIconLost();
        }
        
        public string GetObjectName()
        {
            return this.name;
        }
    }
}
