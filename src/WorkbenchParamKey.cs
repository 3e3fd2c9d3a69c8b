/*
 * Workbench storage keys run from GamingStorageSpace = 0 to ComputerStorageSpace = 5.
 */
using System.Runtime.CompilerServices;

public enum WorkbenchParamKey
{
	GamingStorageSpace,
	CookingStorageSpace,
	ClosetStorageSpace,
	DecorationSpace,
	ConsoleStorageSpace,
	ComputerStorageSpace
}
