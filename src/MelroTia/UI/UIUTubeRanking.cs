/*
 * Declares an empty component with no fields, state or behaviour.
 */
using UnityEngine;

namespace MelroTia.UI
{
    public class UIUTubeRanking : MonoBehaviour 
    {
    }
}
