using System.Collections.Generic;

[System.Serializable]
public class StringList
{
	public List<string> data;
}

[System.Serializable]
public class StringListStringDictionary : SerializableDictionary<string, StringList> { }
