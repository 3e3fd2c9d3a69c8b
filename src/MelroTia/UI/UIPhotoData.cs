using System.Collections.Generic;
using UnityEngine;

namespace MelroTia.UI
{
    // How a photo is taken and the youtubers it is meant to show.
    public class UIPhotoData : UIGenericData
    {
        public PhotoMode Mode;
        public List<YoutuberID> Youtubers = new List<YoutuberID>();

        public override void LoadGameData(DB.DAO db)
        {
        }
    }
}
