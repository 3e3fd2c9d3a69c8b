using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace MelroTia.UI
{
    // The HUD box of a video's progress news: its title, the news and its preview picture.
    public class UIHUDVideoProgressNotificationsBox : MonoBehaviour
    {
        [SerializeField] private TextMeshProUGUI _title;
        [SerializeField] private TextMeshProUGUI _text;
        [SerializeField] private Image _image;

        public DB.Notification Notification { get; private set; }

        // onShown runs once the video's picture is in place.
        public void ShowNotification(DB.Notification notification, Action onShown)
        {
            Notification = notification;
            DB.Video video = ManagerSingleton<DataManager>.get.db.Video.GetByID(int.Parse(notification.extra_data));
            _title.text = video != null ? video.title : string.Empty;
            _text.text = LocaleManager.getLiteral(notification.text, notification.param1, notification.param2);
            if (video == null)
            {
                onShown?.Invoke();
                return;
            }
            video.GetClipPrevisualization(sprite =>
            {
                _image.sprite = sprite;
                onShown?.Invoke();
            });
        }
    }
}
