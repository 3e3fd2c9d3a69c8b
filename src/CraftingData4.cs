/*
 * Serializable data giving per-level slot counts for each hardware item type.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class HardwareTypeStorage
{
	public InventoryItemType hardwareType;

	public int numSlots;
}

[Serializable]
public class HardwareStorageLevel
{
	public int level;

	public List<HardwareTypeStorage> slots;
}
