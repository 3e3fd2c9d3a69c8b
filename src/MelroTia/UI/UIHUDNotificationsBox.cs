/*
 * Displays one notification. Init fills in the sender name and the localized message, then Start
 * shows a new-message indicator for one second before swapping it for the message body.
 */
using TMPro;
using UnityEngine;

namespace MelroTia.UI{
public class UIHUDNotificationsBox : MonoBehaviour
{
    [SerializeField]
    private TextMeshProUGUI _name;
    [SerializeField]
    private TextMeshProUGUI _text;

    [SerializeField]
    private GameObject newMessage;
    [SerializeField]
    private GameObject messageObj;

    /// <summary>
    /// Both parts start hidden so nothing shows between instantiation and Start.
    /// </summary>
    private void Awake()
	{
        newMessage.SetActive(false);
        messageObj.SetActive(false);
    }

    private void Start()
    {
        newMessage.SetActive(true);
        messageObj.SetActive(false);

        StartCoroutine(Utils.DelayedFunction(() =>
        {
            newMessage.SetActive(false);
            messageObj.SetActive(true);
        }, 1f));
    }

    public void Init(DB.Notification notification)
    {
        _text.text = GetMessage(notification);
        _name.text = ManagerSingleton<DataManager>.get.db.Youtuber.GetYoutuberName(notification.owner, notification.id);
    }

    /// <summary>
    /// Picks the getLiteral overload by which params are non-null. param2 is ignored whenever
    /// param1 is null.
    /// </summary>
    public string GetMessage(DB.Notification notification) {
        if (notification.param1 != null && notification.param2 != null) return LocaleManager.getLiteral(notification.text, notification.param1, notification.param2);
        else if(notification.param1 != null) return LocaleManager.getLiteral(notification.text, notification.param1);
        else return LocaleManager.getLiteral(notification.text);
    }
}

}
