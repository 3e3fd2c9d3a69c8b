/*
 * Shows the player's money floored to an integer through a number updater: enabling sets it
 * without animation, and money-updated events animate the change only while the object is active
 * in the hierarchy.
 */
using UnityEngine;

namespace MelroTia.UI
{
    public class UICommonMoney : MonoBehaviour
    {
        public UICommonNumberUpdater moneyUpdater;

        void OnEnable()
        {
            if (DataManager.get != null && DataManager.get.money != null)
            {
                moneyUpdater.SetStartValue(Mathf.FloorToInt(DataManager.get.money.GetMoney()));
            }
        }

        public void OnMoneyUpdated( GameEventData data )
        {
            if (gameObject.activeInHierarchy)
            {
                UpdateMoney();
            }
        }

        void UpdateMoney()
        {
            moneyUpdater.UpdateValue(Mathf.FloorToInt(DataManager.get.money.GetMoney()));
        }
    }
}
