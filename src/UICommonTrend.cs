/*
 * Displays a trend as a hashtag of its id, and links trends into a chain where each trend holds at
 * most one child.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UICommonTrend : MonoBehaviour
{
    [SerializeField]
    private TextMeshProUGUI trendNameText;

    [SerializeField]
    private Image icon;

    [SerializeField]
    private Image bg;

    public DB.TrendData videoTrend;
    public UICommonTrend childTrend;
    public UICommonTrend parentTrend;

    public void SetTrend(DB.TrendData _trend)
    {
        // A null trend leaves the current text and data unchanged.
        if (_trend == null)
            return;

        videoTrend = _trend;
        
        trendNameText.text = "#" + videoTrend.id;
    }

    public void FusionWithParent()
    {
    }

    public void AddChildTrend(UICommonTrend _childTrend)
    { 
        // Walks down the chain: a trend that already has a child passes the new one on, so the new
        // trend is appended at the end and parented to the last trend's transform.
        if (childTrend != null)
        {
            childTrend.AddChildTrend(_childTrend);
            return;
        }
        
        childTrend = _childTrend;
        childTrend.transform.SetParent(transform, false);
        childTrend.parentTrend = this;
    }
}
