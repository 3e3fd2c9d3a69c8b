/*
 * Shows one screenplay's card in the scripts grid. Initialize looks up the player's discovery
 * record by the screenplay's name. If there is no record and the screenplay needs learning, it
 * shows the unknown panel and returns without filling the fields or calling onFinishLoading.
 * Otherwise it fills in the name, level, clip count, popular days and trend, then invokes the
 * callback.
 */
using System;
using System.Collections.Generic;
using DB;
using UnityEngine;

namespace MelroTia.UI
{
    public class UIUTubeScriptsPanelButton : MonoBehaviour 
    {
        private Screenplay _data = null;
        /// <summary>
        /// Null when the player has no record for this screenplay; the Init methods then fall back
        /// to level 1 and zero clips.
        /// </summary>
        private ScreenplayDiscovery _discovery = null;

        [SerializeField] private GameObject _panelUnknown = null;
        [SerializeField] private TMPro.TextMeshProUGUI m_name = null;
        [SerializeField] private TMPro.TextMeshProUGUI m_level = null;
        [SerializeField] private TMPro.TextMeshProUGUI m_clips = null;

        [Header("Popularity")]
        [SerializeField] private TMPro.TextMeshProUGUI m_highPopularity = null;

        [Header("Publishing")]
        [SerializeField] private TMPro.TextMeshProUGUI m_numOfPublishText = null;
        [SerializeField] private UnityEngine.UI.Slider m_numOfPublishTextSlider = null;

        [Header("Trending")]
        [SerializeField] private UICommonTrendingPanel m_trendPanel = null;

        public void Initialize(Screenplay screenplay, Action onFinishLoading)
        {
            _data = screenplay;
            _discovery = ManagerSingleton<DataManager>.get.db.ScreenplayDiscovery.GetByID(_data.name);

            if (_discovery == null && _data.discoveryType == ScreenplayDiscoveryType.NeedsLearning)
            {
                _panelUnknown.gameObject.SetActive(true);
                return;
            }
            else
            {
                _panelUnknown.gameObject.SetActive(false);
            }

            m_name.text = _data.screenplayName.locale;
            
            InitLevel();
            InitClips();
            InitPopularity();
            InitPublishing();
            InitTrending();

            if(onFinishLoading != null)
            {
                onFinishLoading();
            }
        }

        private void InitLevel()
        {
            if(_discovery != null)
            {
                // A discovery level of 3, for example, shows "Nv. 3".
                m_level.text = "Nv. " + (_discovery.level);
            }
            else
            {
                m_level.text = "Nv. 1";
            }   
        }

        private void InitClips()
        {
            if(_discovery != null){
                m_clips.text = _discovery.num_videos_total.ToString();
            }else{
                m_clips.text = "0";
            }
               

        }

        private void InitPopularity()
        {
            // Collects the days of all bonus calendars without duplicates, in first-seen order:
            // calendars of Monday, Wednesday and of Wednesday, Friday give Monday, Wednesday,
            // Friday.
            List<EDayOfWeek> bonusDays = new List<EDayOfWeek>();
            _data.audienceCalendarsBonus.ForEach(delegate(AudienceCalendar x)
            { 
                foreach(EDayOfWeek y in x.timeFrame.GetDays())
                {
                    if(!bonusDays.Contains(y))
                    {
                        bonusDays.Add(y);
                    }
                }
            });

            m_highPopularity.text = string.Empty; 
            if(bonusDays.Count > 0){
                // Each day is localized from the key "_common_day_" plus the enum name and joined
                // with ", "; with no bonus days the text stays empty.
                m_highPopularity.text = LocaleManager.getLiteral("_common_day_" + bonusDays[0].ToString());
                for(int i =  1; i < bonusDays.Count; i++){
                    m_highPopularity.text += ", " + LocaleManager.getLiteral("_common_day_" + bonusDays[i].ToString());           
                }
            }
                
        }

        private void InitPublishing()
        {
            int count = ManagerSingleton<DataManager>.get.db.Video.FillByScreenplay(_data.name).FindAll(x => !x.is_deleted && x.state == VideoPublishState.Published).Count;
        }

        private void InitTrending()
        {
            // Adds a trend entry only when the screenplay has a trend.
            if(_data.trend != TrendName.None)
            {
                m_trendPanel.AddTrend(_data.trend, false, -1, true, false, true);
            }
        }
    }
}
