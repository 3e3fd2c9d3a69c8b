using TMPro;
using UnityEngine;
using UnityEngine.UI;
using MelroTia.UI;
using UnityEngine.InputSystem;
using MelroTia.Utils.Extensions;
using XNode;

public class UIVideoResultSPText : MonoBehaviour
{
    public TextMeshProUGUI incrementLabel;
}
