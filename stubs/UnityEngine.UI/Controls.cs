// Stand-in for Unity UI: ScrollRect, InputField and Dropdown (its list of options shown as toggles).
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ScrollRect : UIBehaviour
    {
        [Serializable] public class ScrollRectEvent : UnityEvent<Vector2> { }
        public RectTransform content { get; set; }
        public RectTransform viewport { get; set; }
        public bool horizontal { get; set; } = true;
        public bool vertical { get; set; } = true;
        public Scrollbar horizontalScrollbar { get; set; }
        public Scrollbar verticalScrollbar { get; set; }
        public ScrollRectEvent onValueChanged { get; set; } = new ScrollRectEvent();
    }

    public class InputField : Selectable
    {
        public enum LineType { SingleLine, MultiLineSubmit, MultiLineNewline }
        string m_Text = string.Empty;
        public string text { get => m_Text; set => m_Text = value ?? string.Empty; }
        public LineType lineType { get; set; }
        public bool multiLine => lineType != LineType.SingleLine;
    }

    public class Dropdown : Selectable, IPointerClickHandler, ISubmitHandler
    {
        [Serializable]
        public class OptionData
        {
            public OptionData() { }
            public OptionData(string text) { this.text = text; }
            public string text { get; set; }
        }
        [Serializable] public class DropdownEvent : UnityEvent<int> { }
        int m_Value;
        public Text captionText { get; set; }
        public List<OptionData> options { get; } = new List<OptionData>();
        public DropdownEvent onValueChanged { get; set; } = new DropdownEvent();

        // Setting the value clamps it to the options, shows the chosen option and tells the listeners.
        public int value
        {
            get => m_Value;
            set
            {
                int v = Mathf.Clamp(value, 0, options.Count - 1);
                if (m_Value == v) return;
                m_Value = v;
                RefreshShownValue();
                onValueChanged.Invoke(m_Value);
            }
        }

        public void RefreshShownValue()
        {
            if (captionText != null) captionText.text = m_Value < options.Count ? options[m_Value].text : "";
        }
        // Clicked or submitted, it shows its options under it, a toggle each (the chosen one on and selected), each the one under the one
        // before as the stick moves; an option toggled is chosen, the list goes and the dropdown is selected again.
        GameObject m_List;
        public void Show()
        {
            if (!IsActive() || !IsInteractable() || m_List != null || options.Count == 0) return;
            (m_List = new GameObject("Dropdown List")).transform.SetParent(transform, false);
            var items = new List<Toggle>();
            for (int i = 0; i < options.Count; i++)
            {
                int index = i;
                var item = new GameObject("Item " + i + ": " + options[i].text).AddComponent<Toggle>();
                item.transform.SetParent(m_List.transform, false);
                item.transform.localPosition = new Vector3(0f, -50f * (i + 1), 0f);
                item.SetIsOnWithoutNotify(i == m_Value);
                item.onValueChanged.AddListener(_ => { value = index; Hide(); });
                items.Add(item);
            }
            for (int i = 0; i < items.Count; i++)
                items[i].navigation = new Navigation { mode = Navigation.Mode.Explicit, selectOnUp = i > 0 ? items[i - 1] : null, selectOnDown = i + 1 < items.Count ? items[i + 1] : null };
            items[m_Value].Select();
        }
        public void Hide()
        {
            if (m_List != null) Destroy(m_List);
            m_List = null;
            Select();
        }
        public virtual void OnPointerClick(PointerEventData eventData) => Show();
        public virtual void OnSubmit(BaseEventData eventData) => Show();

        public void AddOptions(List<OptionData> options) { this.options.AddRange(options); RefreshShownValue(); }
        public void AddOptions(List<string> options) => AddOptions(options.ConvertAll(o => new OptionData(o)));
        public void ClearOptions() { options.Clear(); m_Value = 0; RefreshShownValue(); }
    }
}
