/*
 * Discovery modes; AlwaysAvailable is 0 and the default.
 */
using System.Runtime.CompilerServices;

public enum ScreenplayDiscoveryType
{
	AlwaysAvailable,
	NeedsLearning
}
