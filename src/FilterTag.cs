/*
 * SuperEnum subtype whose constructor stores the given string through Set.
 */
using UnityEngine;

[System.Serializable]
public class FilterTag : SuperEnum
{

	public FilterTag(string s)
	{
		Set(s);
	}

}
