// Stand-in for the Unity engine: renderers and mesh filters. They keep materials and flags; nothing is drawn.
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
        public int sortingOrder { get; set; }
        public bool isVisible => false;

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

        Bounds m_LocalBounds;
        public Bounds bounds
        {
            get
            {
                Bounds b = new Bounds(transform.TransformPoint(m_LocalBounds.center), Vector3.zero);
                Vector3 e = m_LocalBounds.extents;
                for (int i = 0; i < 8; i++)
                    b.Encapsulate(transform.TransformPoint(m_LocalBounds.center + new Vector3((i & 1) == 0 ? -e.x : e.x, (i & 2) == 0 ? -e.y : e.y, (i & 4) == 0 ? -e.z : e.z)));
                return b;
            }
        }
        public Bounds localBounds { get => m_LocalBounds; set => m_LocalBounds = value; }
    }

    public class MeshRenderer : Renderer { }

    public class SkinnedMeshRenderer : Renderer
    {
        public Transform[] bones { get; set; } = new Transform[0];
        public Transform rootBone { get; set; }
    }

    public class MeshFilter : Component { }
}
