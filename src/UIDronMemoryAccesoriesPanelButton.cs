/*
 * Shows a drone feature's icon, fully white when active and as a half-transparent black silhouette
 * when not.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using MelroTia.UI;

public class UIDronMemoryAccesoriesPanelButton : MonoBehaviour
{
    [SerializeField] private Image icon = default;

    public void Init(DroneFeature feature, bool active)
    {
        icon.sprite = ManagerSingleton<IconsManager>.get.GetDroneFeatureIcon(feature);
        if (active)
        {
            icon.color = Color.white;
        }
        else
        {
            icon.color = new Color(0, 0, 0, 0.5f);
        }
    }
}
