/*
 * Serializable data pairing a money cost with a slot count.
 */
using System;

[Serializable]
public class BagLevel
{
	public int costMoney;

	public int numSlots;
}
