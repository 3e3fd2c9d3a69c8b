/*
 * Asset type, created from the UI/Data/Mobile menu, whose LoadGameData does nothing.
 */
using UnityEngine;

namespace MelroTia.UI
{
    [CreateAssetMenu(menuName = "UI/Data/Mobile")]
    public class UIMobileData : UIGenericData
    {
        public override void LoadGameData(DB.DAO db)
        {
            
        }
    }
}
