/*
 * Creatable data asset with localized title and message keys and an after-closing action field.
 */
using DB;
using UnityEngine;
using UnityEngine.Events;

[CreateAssetMenu(fileName = "MessageData", menuName = "UI/Data/MessageData")]
public class UIMessageData : UIGenericData
{
    public LocaleKey title;
    public LocaleKey message;

    public UnityAction afterClosing;

    /// <summary>
    /// Empty override, so this asset reads nothing from the database.
    /// </summary>
    public override void LoadGameData(DAO db)
    {
    }
}
