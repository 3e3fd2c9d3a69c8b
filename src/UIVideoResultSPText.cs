/*
 * Holds a label used to show an increment on the video result screen.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using MelroTia.UI;
using UnityEngine.InputSystem;
using XNode;

public class UIVideoResultSPText : MonoBehaviour
{
    public TextMeshProUGUI incrementLabel;
}
