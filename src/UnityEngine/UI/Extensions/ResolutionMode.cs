/*
 * Resolution modes None, PerSegment and PerLine, numbered 0 to 2.
 */
using System.Runtime.CompilerServices;
using UnityEngine.Events;

namespace UnityEngine.UI.Extensions
{
	public enum ResolutionMode
	{
		None,
		PerSegment,
		PerLine
	}
}
