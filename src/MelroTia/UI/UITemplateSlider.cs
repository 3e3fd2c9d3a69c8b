/*
 * Declares an empty component with no fields, state or behavior.
 */
using UnityEngine;
using TMPro;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;

namespace MelroTia.UI
{
    public class UITemplateSlider : MonoBehaviour
    {

    }
}
