/*
 * Search strategy choices; ArraySort is 0 and the default.
 */
using System.Runtime.CompilerServices;

namespace UnityEngine.UI.Extensions
{
	public enum AutoCompleteSearchType
	{
		ArraySort,
		Linq
	}
}
