/*
 * Color channels R, G, B and A take values 0 to 3, followed by Hue, Saturation and Value.
 */
namespace UnityEngine.UI.Extensions.ColorPicker
{
	public enum ColorValues
	{
		R,
		G,
		B,
		A,
		Hue,
		Saturation,
		Value
	}
}
