/*
 * Shows the player's render points and broadcasts upgradedPC on disable if the value rose while
 * shown. OnEnable asks the inventory to compute the points and records the result as the start
 * value. Render-points-updated events recompute them and record the result as the end value.
 */
using UnityEngine;
using TMPro;

namespace MelroTia.UI
{
    public class UICommonRenderPoints : MonoBehaviour
    {
        public TextMeshProUGUI renderPointsText;
        public GenericEvent upgradedPC;

        private int startRenderPoints = 0;
        private int endRenderPoints = 0;

        void Start()
        {

        }

        void OnEnable()
        {
             // Both callbacks also write the label, so either path keeps the displayed number
             // current.
             if(DataManager.get != null && DataManager.get.db.Inventory != null)
                DataManager.get.inventory.UpdateRenderPoints( GetStartRenderPoints );
        }

        void OnDisable()
        {
            // Broadcasts only when the last updated value exceeds the value recorded on enable;
            // equal or lower values do nothing.
            if(endRenderPoints > startRenderPoints && upgradedPC != null )
            {
                upgradedPC.Broadcast();
            }
        }

        public void OnRenderPointsUpdated( GameEventData data )
        {
            UpdateRenderPoints();
        }

        void UpdateRenderPoints()
        {
            DataManager.get.inventory.UpdateRenderPoints( OnUpdateRenderPoints );
        }

        private void GetStartRenderPoints( int renderPoints )
        {
            renderPointsText.text = LocaleManager.formatNumber( renderPoints );
            this.startRenderPoints = renderPoints;
        }

        private void OnUpdateRenderPoints( int renderPoints )
        {
            renderPointsText.text = LocaleManager.formatNumber( renderPoints );
            this.endRenderPoints = renderPoints;
        }
    }
}
