/*
 * Creatable UI data asset whose database load step does nothing.
 */
using UnityEngine;

namespace MelroTia.UI
{
    [CreateAssetMenu(menuName = "UI/Data/Metro")]
    public class UIMetroData : UIGenericData
    {
        public override void LoadGameData(DB.DAO db)
        {
        }
    }
}
