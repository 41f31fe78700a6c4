// Stand-in for the Unity engine's Shader, Material and MaterialPropertyBlock: they hold property values, draw nothing.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Shader, MaterialPropertyBlock and Material keep property values in dictionaries keyed by ids
    /// that PropertyToID hands out as 1, 2, 3 in order of first request. Nothing reads these values
    /// to draw.
    /// </summary>
    public sealed class Shader : Object
    {
        static readonly Dictionary<string, int> s_ids = new Dictionary<string, int>();
        static readonly Dictionary<int, object> s_globals = new Dictionary<int, object>();

        public static int PropertyToID(string name)
        {
            if (!s_ids.TryGetValue(name, out int id)) s_ids[name] = id = s_ids.Count + 1;
            return id;
        }
        public static void SetGlobalColor(string name, Color value) => s_globals[PropertyToID(name)] = value;
        public static void SetGlobalFloat(int nameID, float value) => s_globals[nameID] = value;
        public static Color GetGlobalColor(string name) => s_globals.TryGetValue(PropertyToID(name), out object v) ? (Color)v : default;
        public static float GetGlobalFloat(string name) => s_globals.TryGetValue(PropertyToID(name), out object v) ? (float)v : 0f;
    }

    /// <summary>Property values by id; a Material keeps its own in one too.</summary>
    public sealed class MaterialPropertyBlock
    {
        internal Dictionary<int, object> m_values = new Dictionary<int, object>();

        public void SetFloat(int nameID, float value) => m_values[nameID] = value;
        public void SetColor(string name, Color value) => m_values[Shader.PropertyToID(name)] = value;
        public void SetVector(string name, Vector4 value) => m_values[Shader.PropertyToID(name)] = value;
        public float GetFloat(string name) => m_values.TryGetValue(Shader.PropertyToID(name), out object v) ? (float)v : 0f;
        public Color GetColor(string name) => m_values.TryGetValue(Shader.PropertyToID(name), out object v) ? (Color)v : Color.white;
    }

    public class Material : Object
    {
        readonly MaterialPropertyBlock m_props = new MaterialPropertyBlock();

        internal Material(string name) { this.name = name; }

        public Color color { get => GetColor("_Color"); set => m_props.SetColor("_Color", value); }
        public Color GetColor(string name) => m_props.GetColor(name);
    }
}
