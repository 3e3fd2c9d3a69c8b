/*
 * At Start, builds one UITabElement from tabPrefab under tabsContainer for each entry in tabsData,
 * in data order. It also exposes OnTabChanged as an inspector event carrying an int.
 */
using UnityEngine;
using UnityEngine.Events;


/// <summary>
/// Manages all tabs from the game's UI.
/// </summary>
public class UIWindowTabs : MonoBehaviour
{
    public UIWindowTabsData tabsData;
    public UITabElement tabPrefab;

    public Transform tabsContainer;

    [System.Serializable]
    public class TabChangedEvent : UnityEvent<int> { }

    [SerializeField]
    public TabChangedEvent OnTabChanged;

    void Start()
    {
        if (tabsData != null)
        {           
            int index = 0;
            foreach (UIWindowTabsData.TabData tab in tabsData.tabs)
            {                
                UITabElement newTab = Instantiate(tabPrefab, tabsContainer);
                // Placing each tab at its own index keeps the new tabs ahead of any children the
                // container already has.
                newTab.transform.SetSiblingIndex(index);
                newTab.Init(tab);
                index++;
            }
        }
    }
}
