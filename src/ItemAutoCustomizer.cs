/*
 * Builds an item's colour variants at runtime from the SettingsManager's variation data instead of
 * the inspector list, then applies them through the base ItemCustomizer. The first ApplyVariant
 * call triggers loading when no variants or predefined materials exist yet. Loading fills
 * _customizations, then records the renderer's current shared materials as the original state and
 * as _predefinedMats. The base class resets to that original state before laying the chosen
 * variant over it. Colour getters fall back to the original colours when the index is out of
 * range.
 */
using System.Collections.Generic;
using UnityEngine;

public class ItemAutoCustomizer : ItemCustomizer
{
	private ItemCustomization[] _customizations = new ItemCustomization[0];

	public override ItemCustomization[] ItemVariants
	{
		get
		{
			return _customizations;
		}
	}

	public override bool HasVariants
	{
		get
		{
			return true;
		}
	}

	public enum VariantStyle
	{
		OneColor,
		TwoColors,
		Gradient
	}

	/// <summary>
	/// Apply runs only once variants and predefined materials are both present, or once a lazy load
	/// succeeds. If no SettingsManager exists, nothing is applied.
	/// </summary>
	public override void ApplyVariant(int index)
	{
		// A successful load with zero variations still returns true, so the original materials are
		// reapplied.
		if ((_customizations != null && _customizations.Length != 0 && _predefinedMats != null && _predefinedMats.Length != 0) || LoadingAutoCustomizer())
		{
			base.ApplyVariant(index);
		}
	}

	/// <summary>
	/// Looks at every material of the variant for a shader whose lower-cased name contains "hair"
	/// or "eyes". On the first such shader, "gradient" gives Gradient and "2colors" gives
	/// TwoColors; a name containing both gives Gradient because it is checked first. A matching
	/// shader with neither word does not end the scan.
	/// </summary>
	public VariantStyle GetVariantStyle(int index)
	{
		if (0 <= index && index < ItemVariants.Length)
		{
			ItemCustomizationPiece[] customizations = ItemVariants[index].customizations;
			foreach (ItemCustomizationPiece itemCustomizationPiece in customizations)
			{
				for (int j = 0; j < itemCustomizationPiece.materials.Length; j++)
				{
					if (itemCustomizationPiece.materials[j].shader.name.ToLower().Contains("hair") || itemCustomizationPiece.materials[j].shader.name.ToLower().Contains("eyes"))
					{
						if (itemCustomizationPiece.materials[j].shader.name.ToLower().Contains("gradient"))
						{
							return VariantStyle.Gradient;
						}
						if (itemCustomizationPiece.materials[j].shader.name.ToLower().Contains("2colors"))
						{
							return VariantStyle.TwoColors;
						}
					}
				}
			}
		}
		// This value is also returned for an out-of-range index or when no matching shader is
		// found.
		return VariantStyle.OneColor;
	}

	/// <summary>
	/// Any index outside the variant range, including -1, returns the inspector's original colour.
	/// </summary>
	public Color GetColor1(int index)
	{
		if (0 <= index && index < ItemVariants.Length)
		{
			return ItemVariants[index].color;
		}
		return OriginalColor;
	}

	/// <summary>
	/// Unlike the base version, any out-of-range index returns OriginalColor2 rather than white.
	/// </summary>
	public override Color GetColor2(int index)
	{
		if (0 <= index && index < ItemVariants.Length)
		{
			return ItemVariants[index].color2;
		}
		return OriginalColor2;
	}

	public bool LoadingAutoCustomizer()
	{
		return LoadingCustomizations(OriginalColor, OriginalColor2);
	}

	/// <summary>
	/// The original variant is a single piece wrapping Renderer's current shared materials, or an
	/// empty array when Renderer is null. Those same materials become _predefinedMats, which the
	/// base class resets every slot to before applying a variant.
	/// </summary>
	private bool LoadingCustomizations(Color color1, Color color2)
	{
		if (LoadingInternalCustomizations())
		{
			itemVariantsOriginal = new ItemCustomization(color1, color2);
			itemVariantsOriginal.customizations = new ItemCustomizationPiece[1];
			itemVariantsOriginal.customizations[0] = new ItemCustomizationPiece(Renderer, (!(Renderer != null)) ? new Material[0] : Renderer.sharedMaterials);
			_predefinedMats = itemVariantsOriginal.customizations[0].materials;
			return true;
		}
		return false;
	}

	/// <summary>
	/// Only variations with Gradients of 1 or 2 become variants, so positions in _customizations
	/// can differ from variation positions. For example, Gradients [1, 0, 2] gives two variants,
	/// and variant 1 comes from variation 2. Returns false only when no SettingsManager exists.
	/// </summary>
	private bool LoadingInternalCustomizations()
	{
		if (ManagerSingleton<SettingsManager>.get == null)
		{
			return false;
		}
		VariationData.Variation[] variations = GetVariations();
		List<ItemCustomization> variants = new List<ItemCustomization>();
		for (int i = 0; i < variations.Length; i++)
		{
			if (0 < variations[i].Gradients && variations[i].Gradients <= 2)
			{
				if (variations[i].Gradients == 1)
				{
					variants.Add(new ItemCustomization(variations[i].Color1));
				}
				else if (variations[i].Gradients == 2)
				{
					variants.Add(new ItemCustomization(variations[i].Color1, variations[i].Color2));
				}
				Material[] materials = LoadingMaterials(variations[i]);
				// A variant gets one piece per gradient. All of its pieces share the same Renderer
				// and the same materials array.
				variants[variants.Count - 1].customizations = new ItemCustomizationPiece[variations[i].Gradients];
				for (int j = 0; j < variations[i].Gradients; j++)
				{
					variants[variants.Count - 1].customizations[j] = new ItemCustomizationPiece(Renderer, materials);
				}
			}
		}
		// Replaces any earlier list; it is not merged with it.
		_customizations = variants.ToArray();
		return true;
	}

	private VariationData.Variation[] GetVariations()
	{
		Item item = GetComponent<Item>();
		if (!(item == null))
		{
			return ManagerSingleton<SettingsManager>.get.GetVariations(item.itemType);
		}
		return new VariationData.Variation[0];
	}

	/// <summary>
	/// Expects the renderer to have at least one shared material, because slot 0 is always written.
	/// Slot 0 is a new material using the variation's shader, with the first shared material's
	/// properties copied over, then one or two textures and an optional highlight colour set on it.
	/// The other slots are copies of the renderer's own shared materials.
	/// </summary>
	private Material[] LoadingMaterials(VariationData.Variation variation)
	{
		if (Renderer != null)
		{
			Material[] materials = new Material[Renderer.sharedMaterials.Length];
			materials[0] = new Material(variation.Shader);
			materials[0].CopyPropertiesFromMaterial(Renderer.sharedMaterials[0]);
			if (1 <= variation.Gradients)
			{
				materials[0].SetTexture(variation.TextureKey1, variation.Texture1);
			}
			if (2 <= variation.Gradients)
			{
				materials[0].SetTexture(variation.TextureKey2, variation.Texture2);
			}
			if (materials[0].HasProperty(variation.HighlightKey))
			{
				materials[0].SetColor(variation.HighlightKey, variation.Highlighting);
			}
			for (int i = 1; i < materials.Length; i++)
			{
				materials[i] = new Material(Renderer.sharedMaterials[i]);
				materials[i].CopyPropertiesFromMaterial(Renderer.sharedMaterials[i]);
				// Registered so ItemCustomization.ClearSceneMemory can destroy these copies later.
				ItemCustomization.AddLoadedMaterial(materials[i]);
			}
			return materials;
		}
		Debug.LogError(base.gameObject.name + " :: Renderer cannot be null for materials can be loaded");
		return new Material[0];
	}
}
