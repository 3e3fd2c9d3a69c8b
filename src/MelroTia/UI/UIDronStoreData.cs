using UnityEngine;

namespace MelroTia.UI
{
    // The section the drone store opens on.
    [CreateAssetMenu(menuName = "UI/Data/Drone store")]
    public class UIDronStoreData : UIGenericData
    {
        [HideInInspector] public EDroneStoreSection StoreSection = EDroneStoreSection.Memory;

        public override void LoadGameData(DB.DAO db)
        {
        }
    }
}
