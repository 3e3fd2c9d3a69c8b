/*
 * Fills a debug panel with one relation box per contact returned by the relations data. Each box
 * gets a default CheatTemplate, the contact's localized name as its label and the contact's id,
 * and every spawned box is kept in relationList.
 */
using System.Collections.Generic;
using CheatTemplateType = CheatTemplate.CheatTemplateType;
using DB;
using Sirenix.OdinInspector;
using UnityEngine;

public class UICheatsRelations : MonoBehaviour
{
    public UICheatsBoxRelation relationCheat;
    public Transform RelationAnchor;
    private List<UICheatsBoxBase> relationList;

	#region Unity
	void Start()
    {
        relationList = new List<UICheatsBoxBase>();

        List<Youtuber> list = ManagerSingleton<DataManager>.get.relations.GetContactsList();
        for (int i = 0; i < list.Count; i++)
        {
            var cheat = GameObject.Instantiate<UICheatsBoxRelation>(relationCheat, RelationAnchor);
            cheat.InitCheat(new CheatTemplate(), LocaleManager.getLiteral(list[i].name), list[i].id);
            relationList.Add(cheat);
        }
    }

	#endregion

	#region Cheat Buttons



	#endregion
}
