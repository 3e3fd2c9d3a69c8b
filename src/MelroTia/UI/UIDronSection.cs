using UnityEngine;

namespace MelroTia.UI
{
    // A section of the drone screens; in store mode its items can be bought.
    public abstract class UIDronSection : MonoBehaviour
    {
        public abstract void SetActive(bool active, bool storeMode);
    }
}
