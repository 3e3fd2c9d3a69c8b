/*
 * Fills one creator box from a Youtuber record. Initialize stores the record and a selection
 * callback, then the static helpers write the fame level, the NPC portrait, the channel icon, the
 * time until the soonest current video finishes, and a slider of current against maximum videos.
 * When the EventSystem selects the box, it reports itself through the stored callback.
 */
using DB;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace MelroTia.UI
{

    public class UINetworkCreatorsBox : MonoBehaviour, ISelectHandler
    {
        [SerializeField] private TextMeshProUGUI _textLevel;
        
        [SerializeField] private Image _imageYoutuber;
        [SerializeField] private Image _imageChannelMode;

        [SerializeField] private TextMeshProUGUI _textTiming;
        [SerializeField] private Slider _slider;

        private System.Action<UINetworkCreatorsBox> _onSelect;

        public Youtuber Youtuber { get; private set; }

        public void Initialize(Youtuber youtuber, System.Action<UINetworkCreatorsBox> onSelect)
        {
            Youtuber = youtuber;
            _onSelect = onSelect;

            ShowLevel(Youtuber, _textLevel);
            ShowYoutubeIcon(Youtuber, _imageYoutuber);
            ShowChannelIcon(Youtuber, _imageChannelMode);
            ShowTimming(Youtuber, _textTiming);
            ShowVideos(Youtuber, _slider);
        }
        
        /// <summary>
        /// Called by the EventSystem through ISelectHandler; the null-conditional call skips the
        /// callback when Initialize has not set one.
        /// </summary>
        public void OnSelect(BaseEventData eventData)
        {
            _onSelect?.Invoke(this);
        }
        
        private static void ShowLevel(Youtuber youtuber, TextMeshProUGUI text)
        {
            text.text = LocaleManager.getLiteral("_ui_common_level_short");
            text.text += " " + LocaleManager.formatNumber(ManagerSingleton<DataManager>.get.progress.GetFameLevel(youtuber.id));
        }
        
        private static void ShowYoutubeIcon(Youtuber youtuber, Image img)
        {
            var storyNPC = ManagerSingleton<NPCManager>.get.GetStoryNPCByID(youtuber.id);
            var talentNPC = ManagerSingleton<NPCManager>.get.GetTalentNPCByID(youtuber.id);

            // A story NPC's icon is preferred over a talent NPC's icon with the same id; when
            // neither exists, the image is hidden.
            if (storyNPC != null || talentNPC != null)
            {
                var icon = storyNPC != null ? storyNPC.npcIcon : talentNPC.npcIcon;

                // A previous sprite that differs from the new icon is destroyed immediately before
                // being replaced.
                if (img.sprite != null && img.sprite != icon)
                {
                    DestroyImmediate(img.sprite);
                }
                
                img.gameObject.SetActive(true);
                img.sprite = icon;
            }
            else
            {
                img.gameObject.SetActive(false);
            }
        }
        
        private static void ShowChannelIcon(Youtuber youtuber, Image img)
        {
            var icon = ManagerSingleton<IconsManager>.get.GetChannelIcon(youtuber.channel_mode);

            if (icon != null)
            {
                img.sprite = icon;
                img.gameObject.SetActive(true);
            }
            else
            {
                img.gameObject.SetActive(false);
            }
        }

        private static void ShowTimming(Youtuber youtuber, TextMeshProUGUI text)
        {
            var videos = ManagerSingleton<DataManager>.get.network.GetCurrentVideos(youtuber);
            
            if (videos == null || videos.Count <= 0)
            {
                text.gameObject.SetActive(false);
                return;
            }
            
            text.gameObject.SetActive(true);
            
            // Find closest video
            
            float min = float.MaxValue;

            // Keeps the smallest finish_time, so the label counts down to the video that finishes
            // first.
            foreach (var video in videos)
            {
                if (video.finish_time < min)
                {
                    min = video.finish_time;
                }
            }

            // Remaining time is clamped at zero, so a video already past its finish time shows
            // zero; for example, finish 5.5 at current time 3.2 gives 2.3.
            var timming = Mathf.Clamp(min - ManagerSingleton<TimeManager>.get.Time.Value, 0f, min);
            var date = new GameDateTime(timming);

            // Below 1 the hour string is shown. Otherwise the DayOfYear number is followed by the
            // _dia_short literal when under 2, or the _dias_short literal from 2 upward, so 2.3
            // uses _dias_short.
            if (timming < 1f)
            {
                text.text = date.GetHourString();
            }
            else
            {
                text.text = LocaleManager.formatNumber(date.DayOfYear);

                if (timming < 2f)
                {
                    text.text += " " + LocaleManager.getLiteral("_dia_short");
                }
                else
                {
                    text.text += " " + LocaleManager.getLiteral("_dias_short");
                }
            }
        }
        
        private static void ShowVideos(Youtuber youtuber, Slider slider)
        {
            slider.minValue = 0f;
            // The slider runs from zero to the creator's maximum video count and sits at the
            // number of current videos.
            slider.maxValue = ManagerSingleton<DataManager>.get.network.GetMaxVideosAmount(youtuber);
            slider.value = ManagerSingleton<DataManager>.get.network.GetCurrentVideos(youtuber).Count;
        }
    }
}
