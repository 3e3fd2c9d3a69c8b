/*
 * Component with no behaviour of its own; UIHUD only holds a reference to it.
 */
using UnityEngine;

namespace MelroTia.UI{
public class UIHUDMiniMap : MonoBehaviour
{
}

}
