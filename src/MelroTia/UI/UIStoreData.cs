using UnityEngine;

namespace MelroTia.UI
{
    // The catalogue the store screen opens with, and whether it is a clothing store.
    [CreateAssetMenu(menuName = "UI/Data/Store")]
    public class UIStoreData : UIGenericData
    {
        [HideInInspector] public StoreCatalogue Catalogue;
        [HideInInspector] public bool IsClothingStore;

        public override void LoadGameData(DB.DAO db)
        {
        }
    }
}
