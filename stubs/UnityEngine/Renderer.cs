// Stand-in for the Unity engine: renderers and mesh filters. They keep materials and flags; nothing is drawn, so every enabled renderer of an active object counts as seen.
using System;
using System.Collections.Generic;
namespace UnityEngine
{
    public class Renderer : Component
    {
        Material[] m_Materials = new Material[0];
        [NonSerialized] readonly HashSet<Material> instanced = new HashSet<Material>();
        public bool enabled { get; set; } = true;
        public uint renderingLayerMask { get; set; } = 1;
        public bool isVisible => enabled && gameObject.activeInHierarchy; // nothing is drawn: an enabled renderer of an active object counts as seen

        public Material sharedMaterial
        {
            get => m_Materials.Length > 0 ? m_Materials[0] : null;
            set { if (m_Materials.Length == 0) m_Materials = new Material[1]; m_Materials[0] = value; }
        }
        public Material[] sharedMaterials { get => (Material[])m_Materials.Clone(); set => m_Materials = (Material[])(value ?? new Material[0]).Clone(); }

        Material Instance(int i)
        {
            Material m = m_Materials[i];
            if (m != null && !instanced.Contains(m))
            {
                m = new Material(m) { name = m.name + " (Instance)" };
                instanced.Add(m);
                m_Materials[i] = m;
            }
            return m;
        }
        public Material material
        {
            get => m_Materials.Length > 0 ? Instance(0) : null;
            set => sharedMaterial = value;
        }
        public Material[] materials
        {
            get { for (int i = 0; i < m_Materials.Length; i++) Instance(i); return sharedMaterials; }
            set => sharedMaterials = value;
        }

        // No mesh is loaded, so a renderer's bounds are the point at its position.
        public Bounds bounds => new Bounds(transform.position, Vector3.zero);
    }

    public class MeshRenderer : Renderer { }

    public class SkinnedMeshRenderer : Renderer
    {
        public Transform[] bones { get; set; } = new Transform[0];
        public Transform rootBone { get; set; }
    }

    public class MeshFilter : Component { }
}
