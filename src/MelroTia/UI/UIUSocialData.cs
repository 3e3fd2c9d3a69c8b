using UnityEngine;
using DB;

namespace MelroTia.UI
{
    // The post open in the social editor: the photo just taken, before it is published.
    [CreateAssetMenu(menuName = "UI/Data/USocial")]
    public class UIUSocialData : UIGenericData
    {
        [HideInInspector] public USocialPostDB SelectedPost;

        public override void LoadGameData(DAO db)
        {
        }
    }
}
