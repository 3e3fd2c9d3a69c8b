/*
 * A ScriptableObject asset that stores named string lists, keyed by type name. GetValues adds an
 * empty list for an unknown key and returns the stored list itself, so any edits a caller makes go
 * straight into the asset's data.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "Settings/SuperEnumsData")]
public class SuperEnumsData : ScriptableObject
{	
	private static SuperEnumsData _instance;
	public static SuperEnumsData instance
	{
        get
        {
            return null;
        }
	}

	[SerializeField]
	public StringListStringDictionary superEnumsData;

	public List<string> GetValues(string type)
	{
		if (superEnumsData.ContainsKey(type))
		{
			return superEnumsData[type].data;
		}
		else
		{
			StringList value = new StringList();
			value.data = new List<string>();
			superEnumsData.Add(type, value);
			return value.data;
		}
	}

	public void AddNewValue(string type, string value, bool refreshAsset = true)
	{
	}

	/// <summary>
	/// Replaces the contents of an existing list in place with newData. An unknown key is ignored,
	/// not created.
	/// </summary>
	public void ClearList(string type, List<string> newData)
	{
		if (superEnumsData.ContainsKey(type))
		{
			superEnumsData[type].data.Clear();
			superEnumsData[type].data.AddRange(newData);
		}
	}
}
