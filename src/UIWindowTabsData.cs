/*
 * Asset holding the ordered list of tab labels and icons that UIWindowTabs reads.
 */
using System.Collections.Generic;
using UnityEngine;


[CreateAssetMenu(menuName = "UI/Data/New Tabs Data")]
public class UIWindowTabsData : ScriptableObject
{
    [System.Serializable]
    public class TabData
    {
        public string label;
        public Sprite icon;
    }

    public List<TabData> tabs;
}
