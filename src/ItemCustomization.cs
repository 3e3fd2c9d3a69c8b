/*
 * Holds one colour variant of an item as colours plus per-renderer material sets, and writes those
 * sets onto renderers. ItemCustomization.Apply passes the predefined base materials to each of its
 * pieces. Each piece fills every slot with its own material when it has one, otherwise with the
 * base one. Materials created at runtime are collected in one static list until ClearSceneMemory
 * destroys them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class ItemCustomizationPiece
{
	private const string PROPERTY_ALBEDO_NAME = "_Albedo";

	public Renderer renderer;

	public Material[] materials;

	public ItemCustomizationPiece(Renderer renderer, Material[] materials)
	{
		this.renderer = renderer;
		this.materials = materials;
	}

	/// <summary>
	/// Returns early for renderers whose GameObject is not in a valid scene. The result always has
	/// predefinedMats.Length slots, whatever the length of the piece's own array.
	/// </summary>
	public void Apply(Material[] predefinedMats, bool isAuto)
	{
		if (renderer == null || renderer.gameObject == null || !renderer.gameObject.scene.IsValid())
		{
			return;
		}
		Material[] appliedMaterials = new Material[predefinedMats.Length];
		for (int i = 0; i < predefinedMats.Length; i++)
		{
			if (i < materials.Length && materials[i] != null)
			{
				// In auto mode the renderer's old slot material is destroyed and a fresh copy is
				// assigned, so shared material assets are not changed. The predefined material's
				// _Albedo texture is then carried onto the copy, so the variant keeps the base
				// texture.
				if (isAuto)
				{
					if (i < renderer.materials.Length && renderer.materials[i] != null && renderer.materials[i] != materials[i])
					{
						UnityEngine.Object.DestroyImmediate(renderer.materials[i]);
					}
					appliedMaterials[i] = new Material(materials[i]);
					ItemCustomization.AddLoadedMaterial(appliedMaterials[i]);
					if (predefinedMats[i].HasProperty("_Albedo"))
					{
						Texture texture = predefinedMats[i].GetTexture("_Albedo");
						if (texture != null && appliedMaterials[i].HasProperty("_Albedo"))
						{
							appliedMaterials[i].SetTexture("_Albedo", texture);
						}
					}
				}
				else
				{
					// Outside auto mode the shared references are assigned directly, with no
					// copies.
					appliedMaterials[i] = materials[i];
				}
			}
			else if (isAuto)
			{
				if (i < renderer.materials.Length && renderer.materials[i] != null && renderer.materials[i] != materials[i])
				{
					UnityEngine.Object.DestroyImmediate(renderer.materials[i]);
				}
				appliedMaterials[i] = new Material(predefinedMats[i]);
				ItemCustomization.AddLoadedMaterial(appliedMaterials[i]);
			}
			else
			{
				appliedMaterials[i] = predefinedMats[i];
			}
		}
		renderer.materials = appliedMaterials;
	}
}
[Serializable]
public class ItemCustomization
{
	public Color color;

	public Color color2;

	public ItemCustomizationPiece[] customizations;

	public bool lockForRandoms;

	/// <summary>
	/// Static, so it is shared by every instance. Entries stay until ClearSceneMemory runs.
	/// </summary>
	private static readonly List<Material> _loadedMats = new List<Material>();

	public ItemCustomization(Color color)
	{
		this.color = color;
		// A single-colour variant defaults its second colour to white.
		color2 = Color.white;
	}

	public ItemCustomization(Color color1, Color color2)
		: this(color1)
	{
		this.color2 = color2;
	}

	public void Apply(Material[] predefinedMats, bool isAuto)
	{
		foreach (ItemCustomizationPiece itemCustomizationPiece in customizations)
		{
			itemCustomizationPiece.Apply(predefinedMats, isAuto);
		}
	}

	public static void AddLoadedMaterial(Material loadedMaterial)
	{
		_loadedMats.Add(loadedMaterial);
	}

	public static void ClearSceneMemory()
	{
		for (int i = 0; i < _loadedMats.Count; i++)
		{
			UnityEngine.Object.DestroyImmediate(_loadedMats[i]);
		}
		_loadedMats.Clear();
	}
}
