/*
 * Adds an integer value and a lazily cached Item to a GameObject.
 */
using UnityEngine;

[RequireComponent(typeof(Item))]
public class KeyItem : MonoBehaviour
{
	public int value;

	private Item item;

	public Item Item
	{
		get
		{
			if (item == null)
			{
				item = GetComponent<Item>();
			}
			return item;
		}
	}
}
