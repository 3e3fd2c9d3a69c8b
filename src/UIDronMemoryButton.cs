/*
 * Holds a reference to an image for other code to set.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIDronMemoryButton : MonoBehaviour
{
    public Image img;
}
