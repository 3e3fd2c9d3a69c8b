/*
 * Serializable dictionary from workbench parameter keys to integers.
 */
using System;

[Serializable]
public class WorkbenchParamDictionary : SerializableDictionary<WorkbenchParamKey, int>
{
}
