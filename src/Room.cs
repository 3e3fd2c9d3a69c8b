/*
 * Four room identifiers, used as the room key of each RoomReferences definition.
 */
using System.Runtime.CompilerServices;

public enum Room
{
	A,
	B,
	C,
	D
}
