/*
 * Shows a trend badge over a target, by default hiding after three seconds, and redraws it with
 * the stored trend whenever endedHackingEvent is broadcast. The listener is added on enable and
 * removed on disable, so it receives broadcasts only while the object is active.
 */
using UnityEngine;
using MelroTia.UI;

public class UIWorldTooltipsTrend : UIWorldTooltipsBase, IGameEventListener
{
    [SerializeField]
    private UICommonTrendingPanelTrend trend;

    [SerializeField]
    private GenericEvent endedHackingEvent;

    TrendName currentTrend;

    private Coroutine hideCoroutine;

    private void OnEnable()
    {
        if (endedHackingEvent != null)
        {
            endedHackingEvent.AddListener(this);
        }
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        if (endedHackingEvent != null)
        {
            endedHackingEvent.RemoveListener(this);
        }
    }

    public void SetTooltipTrend(GameObject reference, TrendName trendName, bool autoHide = true)
    {
        SetTooltip(reference);
        currentTrend = trendName;
        trend.SetTrend(currentTrend, true, forceTrend: true);

        if (hideCoroutine != null)
        {
            StopCoroutine(hideCoroutine);
            hideCoroutine = null;
        }

        if (autoHide)
        {
            hideCoroutine = StartCoroutine(Utils.DelayedFunction(() => { Hide(); }, 3));
        }
    }

    public void RefreshTrend()
    {
        trend.SetTrend(currentTrend, true, forceTrend: true);
    }

    public void OnBroadcast(GameEventData data)
    {
        // Any other event reaching this listener is ignored.
        if(data.GetEvent() == endedHackingEvent)
        {
            RefreshTrend();
        }
    }

    public string GetObjectName()
    {
        return name;
    }
}
