/*
 * Keeps a set of UI rows ordered by a numeric value, highest first. Init must run first: it sorts
 * the data, makes one prefab copy per entry and stores them in instaces. After values change,
 * UpdateNumbers refreshes the text and UpdatePositions re-sorts the rows, which either snap or
 * slide.
 */
using System.Collections.Generic;
using UnityEngine;

public class UICommonLifeSortItemData
{
	public int value;
}

public class UICommonLiveSort : MonoBehaviour
{
	public UICommonLiveSortItem prefab;

	List<UICommonLifeSortItemData> currentData;
	protected List<UICommonLiveSortItem> instaces;

	/// <summary>
	/// ConvertAll makes a new list, but the items in it are the caller's data objects, so later
	/// changes to those objects are seen by the rows.
	/// </summary>
	protected void Init<T>(List<T> data) where T:UICommonLifeSortItemData
	{
		instaces = new List<UICommonLiveSortItem>();
		currentData = data.ConvertAll(it => (UICommonLifeSortItemData)it);
		currentData.Sort((a, b) => b.value.CompareTo(a.value));

		int index = 0;
		foreach (UICommonLifeSortItemData it in currentData)
		{
			var boxStreamer = Instantiate(prefab, transform);
			boxStreamer.Init(it, index);
			instaces.Add(boxStreamer);
			index++;
		}
	}

	protected void UpdateNumbers()
	{
		for (int i = 0; i < instaces.Count; i++)
		{
			if (instaces[i] != null)
			{
				instaces[i].ShowDataValue();
			}
		}
	}

	/// <summary>
	/// timeToUpdate only picks between snapping (0) and sliding (any other value); the number
	/// itself is not used as a duration.
	/// </summary>
	protected void UpdatePositions(float timeToUpdate = 0f)
	{
		instaces.Sort((a, b) => b.data.value.CompareTo(a.data.value));

		int index = 0;
		foreach (UICommonLiveSortItem it in instaces)
		{
			if (timeToUpdate == 0)
				it.SetIndex(index);
			else
				it.SetNewIndex(index);
			index++;
		}
	}
}
