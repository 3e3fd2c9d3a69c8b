/*
 * Declares an empty MonoBehaviour with no fields or behaviour of its own.
 */
using UnityEngine;

namespace MelroTia.UI
{
    public class UICommonTierImage : MonoBehaviour
    {
    }
}
