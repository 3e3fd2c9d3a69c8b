/*
 * Composite data asset that forwards LoadGameData to each listed asset in list order, so nested
 * composites load recursively.
 */
using System.Collections.Generic;
using UnityEngine;
using DB;
using UnityEngine.Events;

[CreateAssetMenu(menuName = "UI/Data/Multi Data")]
public class UIGenericDataMulti : UIGenericData
{
	public List<UIGenericData> datas;
	public override void LoadGameData(DAO db)
	{
		foreach (var item in datas)
		{
			item.LoadGameData(db);
		}
	}
}
