/*
 * Fills a score bar and blends its color from the worst color through the mid color to the best
 * color as the percentage rises. Init resets the bar to empty with the worst color.
 */
using UnityEngine;
using UnityEngine.UI;
using MelroTia.UI;

public class UIReactionsScore : MonoBehaviour
{
    [SerializeField] private Color bestScore = default;
    [SerializeField] private Color midScore = default;
    [SerializeField] private Color worstScore = default;

    [SerializeField] private Image scoreFill = default;
    
    public void Init()
    {
        scoreFill.fillAmount = 0;
        scoreFill.color = worstScore;
    }

    public void ChangePercent(float percent)
    {
        scoreFill.fillAmount = percent;

        // Each half maps onto its own 0–1 blend: 0.25 is halfway from worst to mid, and 0.75 is
        // halfway from mid to best.
        if (percent < 0.5f)
        {
            scoreFill.color = Color.Lerp(worstScore, midScore, percent * 2f);
        }
        else
        {
            scoreFill.color = Color.Lerp(midScore, bestScore, (percent - 0.5f) * 2f);
        }
    }
    
}
