/*
 * Dialog asset holding locale keys for a message, a title and two answers; it loads nothing from
 * the database.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "UI/Data/Dialog")]
public class UIDialogData : UIGenericData
{
    public LocaleKey message;
    public LocaleKey title;
    public LocaleKey positiveAnswer;
    public LocaleKey negativeAnswer;

    public override void LoadGameData(DB.DAO db) { }
}
