/*
 * Each time it is enabled, asks the trending panel to add active trends, passing 10.
 */
using UnityEngine;
using UnityEngine.UI;

public class UINewtubeTrends : MonoBehaviour
{
    [SerializeField]
    private MelroTia.UI.UICommonTrendingPanel UICommonTrendingPanel;

    bool active;
    private void OnEnable()
    {
        Init();
    }
    private void Init()
    {
        UICommonTrendingPanel.AddActiveTrens(10);
    }
}
