/*
 * Represents one carousel entry for a console group. Init(ConsoleData) shows the console's icon,
 * sets the object name from its localized text while the visible label stays empty, and adds the
 * console's trends. The sprite overload serves the no-console entry and shows its localized text.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace MelroTia.UI {
    public class UIGameSelectionSnap : MonoBehaviour {

        [SerializeField]
        Image m_icon;
        [SerializeField]
        TextMeshProUGUI m_text;
        [SerializeField]
        UICommonTrendingPanel m_trends;

        public UIGameSelection.ConsoleData Data;

        public void Init(UIGameSelection.ConsoleData data) {
            Data = data;
            // This reads the console's loaded item; the screen creates these entries only after
            // every console's LoadItem callback has run.
            Init(data.Console.item.icon, new ItemID( Data.Console.id_item).Locale, false);

            if (data.itemData != null && m_trends != null) {
                // Each of the three trend slots is added only when it isn't None, so zero to three
                // trends appear.
                if (data.itemData.trend_0 != TrendName.None) {
                    m_trends.AddTrend(data.itemData.trend_0, false);
                }

                if (data.itemData.trend_1 != TrendName.None) {
                    m_trends.AddTrend(data.itemData.trend_1, false);
                }

                if (data.itemData.trend_2 != TrendName.None) {
                    m_trends.AddTrend(data.itemData.trend_2, false);
                }
            }
        }

        public void Init(Sprite img, string msg, bool showText = false) {
            gameObject.name = msg;
            m_icon.sprite = img;

            if (showText) {
                m_text.text = msg != null ? LocaleManager.getLiteral(msg) : string.Empty;
            } else {
                m_text.text = string.Empty;
            }
        }
    }
}
