/*
 * Shows an unlocked reaction card or screenplay for a notification, each on its own panel. The
 * asset is loaded from Resources by the notification's extra_data. The panel stays up for 4
 * seconds before onComplete is called, and the notification is removed from NotificationManager
 * after 2 seconds. Card and screenplay share the two coroutine fields, and disabling the object
 * stops both timers and hides both panels.
 */
using DB;
using TMPro;
using UnityEngine;

public class UICommonUnlockReaction : MonoBehaviour
{
    // CARD
    [SerializeField] private GameObject cardPanel;
    [SerializeField] private UIDeckCard cardObject;
    
    // SCREENPLAY
    [SerializeField] private GameObject screenplayPanel;
    [SerializeField] private UIScreenplayUnlock screenplayObject;  
    [SerializeField] private TextMeshProUGUI screenplaynameText;

    // COMMON
    public UIHUDNotificationHandler notificationHandler;
    Coroutine currentRoutine;
    Coroutine removeNotificationRoutine;

    private void Awake()
    {
        cardPanel.SetActive(false);
        screenplayPanel.SetActive(false);
    }

    /// <summary>
    /// Because the timers are stopped here, onComplete is not called for a display cut short by
    /// disabling the object.
    /// </summary>
    private void OnDisable()
    {
        cardPanel.SetActive(false);
        screenplayPanel.SetActive(false);
        if (currentRoutine != null)
        {
            StopCoroutine(currentRoutine);
        }

        if (removeNotificationRoutine != null)
        {
            StopCoroutine(removeNotificationRoutine);
        }
    }

    public void ShowCard(Notification notification, System.Action onComplete)
    {
        // A panel that is already showing means another card is in progress, so this one is
        // skipped and onComplete is called at once so the caller can carry on.
        if (cardPanel.activeSelf)
        {
            Debug.LogError("ShowCard :: No active cardPanel");
            onComplete?.Invoke();
            return;
        }
        
        // extra_data names the asset under Resources/Reactions; if it is missing, an error is
        // logged and onComplete runs immediately.
        Reaction reaction = Resources.Load<Reaction>("Reactions/" + notification.extra_data);
        if (reaction != null)
        {
            // Setup receives only the reaction; the other three arguments are null.
            cardObject.Setup(reaction, null, null, null);
            cardPanel.SetActive(true);
            currentRoutine = StartCoroutine(Utils.DelayedFunction(() =>
            {
                cardPanel.SetActive(false);
                currentRoutine = null;
                onComplete?.Invoke();
            }, 4));

            // The notification is removed at 2 seconds, halfway through the 4-second display.
            removeNotificationRoutine = StartCoroutine(Utils.DelayedFunction(() =>
            {
                ManagerSingleton<NotificationManager>.get.RemoveNotification(notification);
                removeNotificationRoutine = null;
            }, 2));
        }
        else
        {
            Debug.LogError("ShowCard :: Reaction is null for " + (notification.extra_data ?? "null"));
            onComplete?.Invoke();
        }
    }
    
    public void ShowScreenplay(Notification notification, System.Action onComplete)
    {
        if (screenplayPanel.activeSelf)
        {
            Debug.LogError("ShowScreenplay :: No active screenplayPanel");
            onComplete?.Invoke();
            return;
        }
        
        // Same flow as ShowCard, but loading from Resources/Screenplays and showing the localized
        // name both in the text field and in the unlock widget.
        Screenplay screenplay = Resources.Load<Screenplay>("Screenplays/" + notification.extra_data);
        if (screenplay != null)
        {
            screenplaynameText.text = screenplay.screenplayName.locale;
            screenplayObject.Setup(screenplay.icon, screenplay.screenplayName.locale);
            screenplayPanel.SetActive(true);
            // Activates this object as well, since Unity cannot start a coroutine on an inactive
            // GameObject.
            if (gameObject != null)
            {
                gameObject.SetActive(true);
            }
            currentRoutine = StartCoroutine(Utils.DelayedFunction(() =>
            {
                screenplayPanel.SetActive(false);
                currentRoutine = null;
                onComplete?.Invoke();
            }, 4));

            removeNotificationRoutine = StartCoroutine(Utils.DelayedFunction(() =>
            {
                ManagerSingleton<NotificationManager>.get.RemoveNotification(notification);
                removeNotificationRoutine = null;
            }, 2));
        }
        else
        {
            Debug.LogError("ShowCard :: Reaction is null for " + (notification.extra_data ?? "null"));
            onComplete?.Invoke();
        }
    }
}
