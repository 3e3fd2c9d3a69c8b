/*
 * Navigation modes; Auto is 0 and the default.
 */
using System.Runtime.CompilerServices;

namespace UnityEngine.UI.Extensions
{
	public enum NavigationMode
	{
		Auto,
		Manual
	}
}
