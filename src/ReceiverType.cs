/*
 * Receiver choices; AllReceivers is 0 and is therefore the default value.
 */
using System.Runtime.CompilerServices;

public enum ReceiverType
{
	AllReceivers,
	NoneReceiver,
	SpecificReceiver,
	RoommatesOnly
}
