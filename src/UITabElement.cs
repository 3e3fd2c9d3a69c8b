/*
 * Fills one tab's label and icon from a TabData entry.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UITabElement : MonoBehaviour
{
    [SerializeField]
    private TextMeshProUGUI label;
    
    [SerializeField]
    private Image icon;

    public void Init(UIWindowTabsData.TabData data)
    {
        label.text = data.label;
        icon.sprite = data.icon;
    }
}
