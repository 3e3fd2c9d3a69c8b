/*
 * Switches an item's renderers between inspector-defined colour variants. Each ApplyVariant call
 * first restores itemVariantsOriginal and then lays the chosen variant over it. The original must
 * already exist before that call, built either by CreateOriginalVariant or by the auto subclass.
 * Colour getters treat index -1 as the original colours.
 */
using UnityEngine;

public class ItemCustomizer : MonoBehaviour
{
	[SerializeField]
	public Renderer Renderer;

	[SerializeField]
	private Color originalColor;

	[SerializeField]
	private Color originalColor2;

	[SerializeField]
	private ItemCustomization[] itemVariants;

	[SerializeField]
	[HideInInspector]
	private bool hasVariants;

	[SerializeField]
	[HideInInspector]
	protected ItemCustomization itemVariantsOriginal;

	[SerializeField]
	[HideInInspector]
	protected Material[] _predefinedMats;

	public virtual Color OriginalColor
	{
		get
		{
			return originalColor;
		}
		set
		{
			originalColor = value;
		}
	}

	public virtual Color OriginalColor2
	{
		get
		{
			return originalColor2;
		}
		set
		{
			originalColor2 = value;
		}
	}

	public virtual ItemCustomization[] ItemVariants
	{
		get
		{
			return itemVariants;
		}
	}

	public virtual bool HasVariants
	{
		get
		{
			return hasVariants;
		}
	}

	/// <summary>
	/// Returns the first material of the variant's first piece, or Renderer.sharedMaterial when the
	/// index, pieces or materials are missing.
	/// </summary>
	public Material GetFloorWallMaterialVariant(int index)
	{
		if (0 <= index && index < ItemVariants.Length)
		{
			ItemCustomization itemCustomization = ItemVariants[index];
			if (itemCustomization.customizations != null && itemCustomization.customizations.Length != 0)
			{
				ItemCustomizationPiece itemCustomizationPiece = itemCustomization.customizations[0];
				if (itemCustomizationPiece.materials != null && itemCustomizationPiece.materials.Length != 0)
				{
					return itemCustomizationPiece.materials[0];
				}
			}
		}
		return Renderer.sharedMaterial;
	}

	/// <summary>
	/// Requires itemVariantsOriginal to have at least one piece. Any index outside the variant
	/// range, such as -1, leaves only the original applied. Auto mode, with material copies, is
	/// chosen by checking the runtime type.
	/// </summary>
	public virtual void ApplyVariant(int index)
	{
		if (_predefinedMats == null || _predefinedMats.Length == 0)
		{
			_predefinedMats = itemVariantsOriginal.customizations[0].materials;
		}
		itemVariantsOriginal.Apply(_predefinedMats, this is ItemAutoCustomizer);
		if (0 <= index && index < ItemVariants.Length)
		{
			ItemVariants[index].Apply(_predefinedMats, this is ItemAutoCustomizer);
		}
	}

	/// <summary>
	/// Does nothing after the first successful call, or when there are no inspector variants. It
	/// collects each distinct non-null renderer used by any variant piece, in first-seen order. It
	/// then copies each renderer's shared materials into a new array. The second colour of this
	/// original is white.
	/// </summary>
	public void CreateOriginalVariant(Color color)
	{
		if (itemVariantsOriginal == null && itemVariants != null && itemVariants.Length != 0)
		{
			itemVariantsOriginal = new ItemCustomization(color);
			System.Collections.Generic.List<Renderer> renderers = new System.Collections.Generic.List<Renderer>();
			foreach (ItemCustomization itemCustomization in itemVariants)
			{
				foreach (ItemCustomizationPiece itemCustomizationPiece in itemCustomization.customizations)
				{
					if (itemCustomizationPiece.renderer != null && !renderers.Contains(itemCustomizationPiece.renderer))
					{
						renderers.Add(itemCustomizationPiece.renderer);
					}
				}
			}
			itemVariantsOriginal.customizations = new ItemCustomizationPiece[renderers.Count];
			for (int j = 0; j < renderers.Count; j++)
			{
				Renderer renderer = renderers[j];
				Material[] materials = ((renderer.sharedMaterials == null) ? new Material[0] : new Material[renderer.sharedMaterials.Length]);
				for (int l = 0; l < materials.Length; l++)
				{
					materials[l] = renderer.sharedMaterials[l];
				}
				itemVariantsOriginal.customizations[j] = new ItemCustomizationPiece(renderer, materials);
			}
		}
	}

	/// <summary>
	/// -1 returns the original colour. Any other out-of-range index returns white.
	/// </summary>
	public virtual Color GetColor(int index)
	{
		if (index == -1)
		{
			return OriginalColor;
		}
		if (0 <= index && index < ItemVariants.Length)
		{
			return ItemVariants[index].color;
		}
		return Color.white;
	}

	public virtual Color GetColor2(int index)
	{
		if (index == -1)
		{
			return OriginalColor2;
		}
		if (0 <= index && index < ItemVariants.Length)
		{
			return ItemVariants[index].color2;
		}
		return Color.white;
	}
}
