/*
 * Page dot for the version update panel; it switches its image between a default and a selected
 * color.
 */
using UnityEngine;
using UnityEngine.UI;

public class VersionUpdateDotButton : MonoBehaviour
{
    [SerializeField]
    private Image _image;

    [SerializeField]
    private Color _defaultColor = Color.white;

    [SerializeField]
    private Color _selectedColor;

    public void Selected()
    {
        _image.color = _selectedColor;
    }

    public void Deselected()
    {
        _image.color = _defaultColor;
    }
}
