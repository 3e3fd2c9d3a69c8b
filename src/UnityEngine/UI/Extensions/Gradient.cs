/*
 * Gradient directions default to Vertical, and gradient modes are Global or Local.
 */
using System.Runtime.CompilerServices;

namespace UnityEngine.UI.Extensions
{
	public enum GradientDir
	{
		Vertical,
		Horizontal,
		DiagonalLeftToRight,
		DiagonalRightToLeft
	}

	public enum GradientMode
	{
		Global,
		Local
	}
}
