/*
 * Cycles through a serialized list of items with left and right buttons, wrapping at both ends. It
 * shows the current item's text, icon or both, depending on type. Init rewires both buttons and
 * applies the starting index at once, which also fires the selection callback.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using MelroTia.UI;

public class UICommonDropdownList : MonoBehaviour
{
    public enum UICommonDropdownListType
    {
        Icon, Text, Both
    }

    [SerializeField]
    private UICommonDropdownListType type;
    [SerializeField]
    private UIButtonBase m_buttonLeft;
    [SerializeField]
    private UIButtonBase m_buttonRight;
    [SerializeField]
    private LocaleTextReplacerTMP m_localeText;
    [SerializeField]
    private Image m_icon;

    [SerializeField]
    private List<UICommonDropdownListItem> items;

    private int m_selectedIndex;

    public int SelectedIndex
    {
        get => m_selectedIndex;
    }

    public UICommonDropdownListItem SelectedValue
    {
        // Throws when the list is empty.
        get => items[m_selectedIndex];
    }

    public void Init(int selectedIndex, System.Action<int, UICommonDropdownListItem> onSelectionChanged = null)
    {
        m_selectedIndex = selectedIndex;
        m_onSelectionChanged = onSelectionChanged;

        m_buttonLeft.onClick.RemoveAllListeners();
        m_buttonLeft.onClick.AddListener(() => ChangeIndex(-1));


        m_buttonRight.onClick.RemoveAllListeners();
        m_buttonRight.onClick.AddListener(() => ChangeIndex(1));

        // An offset of 0 only normalises the index, refreshes the display and reports the current
        // item.
        ChangeIndex(0);
    }

    private void ChangeIndex(int offset)
    {
        // Wraps around: stepping left from 0 goes to the last item, and stepping right from the
        // last goes to 0. An out-of-range start index is wrapped too, so Init(5) with three items
        // selects index 0 and Init(-2) selects index 2.
        this.m_selectedIndex += offset;
        if(this.m_selectedIndex < 0)
        {
            this.m_selectedIndex = this.items.Count - 1;
        } else if(this.m_selectedIndex > this.items.Count - 1)
        {
            this.m_selectedIndex = 0;
        }
        this.m_selectedIndex = Mathf.Clamp(this.m_selectedIndex, 0, this.items.Count - 1);

        if(type == UICommonDropdownListType.Text || type == UICommonDropdownListType.Both)
        {
            this.m_localeText.SetLocale(this.items[this.m_selectedIndex].text);
        }

        if(type == UICommonDropdownListType.Icon || type == UICommonDropdownListType.Both)
        {
            this.m_icon.sprite = this.items[this.m_selectedIndex].icon;
        }

        if(this.m_onSelectionChanged != null)
        {
            this.m_onSelectionChanged(this.m_selectedIndex, this.items[this.m_selectedIndex]);
        }
    }
    private System.Action<int, UICommonDropdownListItem> m_onSelectionChanged;

    [System.Serializable]
    public class UICommonDropdownListItem
    {
        public string text;
        public Sprite icon;
    }
}
