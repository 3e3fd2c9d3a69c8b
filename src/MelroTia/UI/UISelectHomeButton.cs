/*
 * Stores a map spot and passes it to the callback given in Init when clicked; before Init a click
 * does nothing.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

namespace MelroTia.UI
{
    public class UISelectHomeButton : MonoBehaviour
    {
        public EMapSpot spot;

        private Action<EMapSpot> callback;

        public void Init(Action<EMapSpot> onSpotSelected)
        {
            callback = onSpotSelected;
        }

        public void OnClick()
        {
            callback?.Invoke(spot);
        }
    }
}
