using System.Collections.Generic;
using UnityEngine;
using DB;

namespace MelroTia.UI
{
    // The edited video being published and the clips it was cut from.
    [CreateAssetMenu(menuName = "UI/Data/Video result")]
    public class UIVideoResultData : UIGenericData
    {
        [HideInInspector] public Video Video;
        [HideInInspector] public List<VideoClip> VideoClips;

        public override void LoadGameData(DAO db)
        {
        }
    }
}
