/*
 * Fills the project info screen each time it is enabled. It sets the title and the item name,
 * adding the console name when there is one, reloads the trend panel, and rebuilds the clip list
 * from a template clip. Because all of this runs in OnEnable, reopening the screen shows current
 * data with no duplicated entries.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using MelroTia.Manager;

namespace MelroTia.UI
{
    public class UIInfoProject : UIScreen
    {
        [SerializeField] TextMeshProUGUI m_nameScriptText;
        [SerializeField] TextMeshProUGUI m_itemChannelText;
        [SerializeField] Transform m_clipAnchors;
        [SerializeField] UICommonClip m_clip;
        [SerializeField] UICommonTrendingPanel m_trendPanel;
        [SerializeField] UICommonShortcuts m_shorcuts;
        [SerializeField] UIInfoProjectData data;

        protected override void OnEnable()
        {
            base.OnEnable();

            m_nameScriptText.text = data.vid.title;
            m_itemChannelText.text = data.itemName ?? string.Empty;

            // The " / console" suffix is added only when a console id exists and its locale is not
            // "_".
            if (data.ConsoleId != null && data.ConsoleId.Locale != "_")
            {
                m_itemChannelText.text += " / " + (data.ConsoleId.Locale ?? string.Empty);
            }


            data.vid.LoadClips(DataManager.get.db);
            // The trends are cleared before being added again, so each enable starts from an empty
            // panel.
            m_trendPanel.ClearTrends();
            foreach (var trend in data.vid.LoadTrends(DataManager.get.db))
            {
                m_trendPanel.AddTrend(trend.trend, false, 11, true, false, true, -1, true);
            }

            // Removes the clips made on earlier enables but keeps the template m_clip, which is a
            // child of the same anchor.
            foreach (Transform child in m_clipAnchors)
            {
                if (child != m_clip.transform && child.GetComponent<UICommonClip>() != null)
                {
                    Destroy(child.gameObject);
                }
            }

            for (int i = 0; i < data.vid.videoClips.Count; i++)
            {
                UICommonClip clip = Instantiate(m_clip, Vector3.zero, Quaternion.identity);
                // Passing false keeps the clone's local layout values when it is parented.
                clip.transform.SetParent(m_clipAnchors, false);
                clip.SetClip(data.vid.videoClips[i]);
                clip.init((UICommonClip commonClip) => { }, null);
            }
        }
    }
}
