/*
 * Streaming phases: Preparing = 0 is the default, then Streaming = 1.
 */
using System.Runtime.CompilerServices;

public enum StreamingPhaseMode
{
	Preparing,
	Streaming
}
