/*
 * Marked obsolete in favour of UICommonShortcuts; it keeps a clip and an editor controller hidden
 * from the inspector and adds no menu actions.
 */
using UnityEngine;
using UnityEngine.Events;
using DB;
using MelroTia.UI;
using MelroTia;

[System.Obsolete("Use UICommonShortcuts instead")]
public class ItemActionVideoClipEditor : ItemActions
{
    [HideInInspector]
    public VideoClip Clip;
    [HideInInspector]
    public UIEditorVideo UIController;

    protected override void LoadActionsImpl()
    {
    }
}
