// Stand-in for the Unity engine's renderers (Sprite, Mesh, Line, Trail), MeshFilter and Mesh: they hold values, draw nothing.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Renderers and meshes only store what is set on them. A material set on a renderer is
    /// returned as it is, with no per-renderer copy like the one Unity's material getter makes, and
    /// property blocks are copied both in and out.
    /// </summary>
    public class Renderer : Component
    {
        Material m_material;
        MaterialPropertyBlock m_block;

        public bool enabled { get; set; } = true;
        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";

        /// <summary>The material given, or a default one made on first read when none was given.</summary>
        public Material material { get => m_material ?? (m_material = new Material("Default-Material")); set => m_material = value; }

        public void SetPropertyBlock(MaterialPropertyBlock properties)
        {
            m_block = new MaterialPropertyBlock { m_values = new Dictionary<int, object>(properties.m_values) };
        }

        public void GetPropertyBlock(MaterialPropertyBlock dest)
        {
            dest.m_values.Clear();
            if (m_block != null) foreach (var kv in m_block.m_values) dest.m_values[kv.Key] = kv.Value;
        }
    }

    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public sealed class MeshRenderer : Renderer { }

    public sealed class LineRenderer : Renderer
    {
        Vector3[] m_positions = new Vector3[0];

        public Gradient colorGradient { get; set; }
        public int positionCount
        {
            get => m_positions.Length;
            set { Vector3[] p = new Vector3[Math.Max(0, value)]; Array.Copy(m_positions, p, Math.Min(p.Length, m_positions.Length)); m_positions = p; }
        }
        public void SetPosition(int index, Vector3 position) => m_positions[index] = position;
        public Vector3 GetPosition(int index) => m_positions[index];
        public int GetPositions(Vector3[] positions)
        {
            int n = Math.Min(positions.Length, m_positions.Length);
            Array.Copy(m_positions, positions, n);
            return n;
        }
        public void SetPositions(Vector3[] positions) => Array.Copy(positions, m_positions, Math.Min(positions.Length, m_positions.Length));
    }

    public sealed class TrailRenderer : Renderer
    {
        public float time { get; set; } = 5f;
        public Gradient colorGradient { get; set; }
    }

    public sealed class MeshFilter : Component
    {
        public Mesh mesh { get; set; }
    }

    public sealed class Mesh : Object
    {
        public Vector3[] vertices { get; set; } = new Vector3[0];
        public Vector2[] uv { get; set; } = new Vector2[0];
        public Color[] colors { get; set; } = new Color[0];
        public int[] triangles { get; set; } = new int[0];

        public void Clear() { vertices = new Vector3[0]; uv = new Vector2[0]; colors = new Color[0]; triangles = new int[0]; }
    }
}
