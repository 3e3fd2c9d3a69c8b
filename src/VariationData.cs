/*
 * Asset holding a list of material variations. Each variation names a shader, up to two gradient
 * textures with their material property keys and colors, and a highlight color. Its constructors
 * chain, and each one adds its own arguments on top of the fields the shorter constructor has set.
 */
using System;
using UnityEngine;

[CreateAssetMenu(menuName = "Settings/VariationData", fileName = "VariationData")]
public class VariationData : ScriptableObject
{
	[Serializable]
	public class Variation
	{
		/// <summary>
		/// Editable from 0 to 2 in the inspector and read through Gradients; no constructor changes
		/// it, so it stays 1 unless edited.
		/// </summary>
		[SerializeField]
		[Range(0f, 2f)]
		private int _gradients = 1;

		public Shader Shader;

		public Texture2D Texture1;

		public string TextureKey1 = "_hair_gradient";

		public Color Color1 = Color.black;

		public Texture2D Texture2;

		public string TextureKey2 = "_hair_gradient2";

		public Color Color2 = Color.black;

		[Tooltip("Only works if material has property")]
		public string HighlightKey = "_highlight_color";

		[Tooltip("Only works if material has property")]
		public Color Highlighting = Color.white;

		public int Gradients => _gradients;

		public Variation()
		{
		}

		public Variation(Shader shader)
			: this()
		{
			Shader = shader;
		}

		public Variation(Shader shader, Texture2D texture, Color color)
			: this(shader)
		{
			Texture1 = texture;
			Color1 = color;
		}

		public Variation(Shader shader, Texture2D text1, Color color1, Color highlighting)
			: this(shader, text1, color1)
		{
			Highlighting = highlighting;
		}

		public Variation(Shader shader, Texture2D texture1, Color color1, Texture2D texture2, Color color2)
			: this(shader, texture1, color1)
		{
			Texture2 = texture2;
			Color2 = color2;
		}

		/// <summary>
		/// Example: this sets Shader, then Texture1 and Color1, then Texture2 and Color2, and
		/// finally Highlighting.
		/// </summary>
		public Variation(Shader shader, Texture2D text1, Color color1, Texture2D text2, Color color2, Color highlighting)
			: this(shader, text1, color1, text2, color2)
		{
			Highlighting = highlighting;
		}
	}

	public Variation[] Variations = new Variation[0];
}
