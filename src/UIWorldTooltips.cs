using System;
using System.Collections.Generic;
using UnityEngine;

// The canvas of the tooltips drawn over world objects: one widget of each kind per id, made from
// its prefab on first use and placed again at each request.
public class UIWorldTooltips : MonoBehaviour
{
    [SerializeField] private Canvas canvas;
    [SerializeField] private UIWorldTooltipsHeart prefabHeart;
    [SerializeField] private UIWorldTooltipsSlider prefabSlider;
    [SerializeField] private UIWorldTooltipsIcon prefabIcon;
    [SerializeField] private UIWorldTooltipsIconNoBackground prefabIconNoBackground;
    [SerializeField] private UIWorldTooltipsText prefabText;
    [SerializeField] private UIWorldTooltipsMessage prefabMessage;
    [SerializeField] private UIWorldTooltipsTrend prefabTrend;
    [SerializeField] private UIWorldTooltipsArrow prefabArrow;
    [SerializeField] private UIWorldTooltipsQuest prefabQuest;
    [SerializeField] private UIWorldTooltipsStoryOrder prefabStoryOrder;
    [SerializeField] private UIWorldTooltipsStoryUnknown prefabStoryUnknown;

    private readonly Dictionary<Type, Dictionary<int, UIWorldTooltipsBase>> _tooltips = new Dictionary<Type, Dictionary<int, UIWorldTooltipsBase>>();

    public void SetCanvasCamera(Camera camera)
    {
        if (canvas != null)
        {
            canvas.worldCamera = camera;
        }
    }

    // How long a text tooltip of this locale key stays on screen.
    public float GetTextTime(string localeKey)
    {
        return prefabText.GetTextTime(LocaleManager.getLiteral(localeKey));
    }

    public UIWorldTooltipsHeart GetWorldHeart(int id, Vector3 position) => GetTooltip(prefabHeart, id, position);
    public UIWorldTooltipsSlider GetWorldSlider(int id, Vector3 position) => GetTooltip(prefabSlider, id, position);
    public UIWorldTooltipsIcon GetWorldIcon(int id, Vector3 position) => GetTooltip(prefabIcon, id, position);
    public UIWorldTooltipsIconNoBackground GetWorldIconNoBackground(int id, Vector3 position) => GetTooltip(prefabIconNoBackground, id, position);
    public UIWorldTooltipsText GetWorldText(int id, Vector3 position) => GetTooltip(prefabText, id, position);
    public UIWorldTooltipsMessage GetWorldMessage(int id, Vector3 position) => GetTooltip(prefabMessage, id, position);
    public UIWorldTooltipsTrend GetWorldTrend(int id, Vector3 position) => GetTooltip(prefabTrend, id, position);
    public UIWorldTooltipsArrow GetWorldArrow(int id, Vector3 position) => GetTooltip(prefabArrow, id, position);
    public UIWorldTooltipsQuest GetWorldQuestIcon(int id, Vector3 position) => GetTooltip(prefabQuest, id, position);
    public UIWorldTooltipsStoryOrder GetWorldStoryOrderIcon(int id, Vector3 position) => GetTooltip(prefabStoryOrder, id, position);
    public UIWorldTooltipsStoryUnknown GetWorldStoryUnknownIcon(int id, Vector3 position) => GetTooltip(prefabStoryUnknown, id, position);

    // The widget comes back active, following no object and pinned at position.
    private T GetTooltip<T>(T prefab, int id, Vector3 position) where T : UIWorldTooltipsBase
    {
        if (!_tooltips.TryGetValue(typeof(T), out Dictionary<int, UIWorldTooltipsBase> byId))
        {
            _tooltips[typeof(T)] = byId = new Dictionary<int, UIWorldTooltipsBase>();
        }
        if (!byId.TryGetValue(id, out UIWorldTooltipsBase tooltip) || tooltip == null)
        {
            byId[id] = tooltip = Instantiate(prefab, canvas != null ? canvas.transform : transform);
        }
        tooltip.gameObject.SetActive(true);
        tooltip.SetTooltip(null);
        tooltip.ChangePivot(position);
        return (T)tooltip;
    }
}
