using UnityEngine;
using DB;

namespace MelroTia.UI
{
    // The workbench whose storage is upgraded and the tab the upgrade screen opens on (0 consoles, 1 games).
    [CreateAssetMenu(menuName = "UI/Data/Housing storage")]
    public class UIHousingStorageData : UIGenericData
    {
        public FurnitureItemType Workbench { get; private set; }
        public int Type { get; private set; }

        public void Reset(FurnitureItemType workbench)
        {
            Workbench = workbench;
            Type = 0;
        }

        public void SetType(int type)
        {
            Type = type;
        }

        public override void LoadGameData(DAO db)
        {
        }
    }
}
