// Stand-in for the Unity engine's Instantiate: clones an object tree, references inside the tree pointing at the clones.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine.StandIn
{
    internal static class Cloner
    {
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly MethodInfo s_memberwise = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);
        static readonly Dictionary<Type, bool> s_plain = new Dictionary<Type, bool>();

        internal static Object Instantiate(Object original, Transform parent, bool worldStays, Vector3? pos, Quaternion rot)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject src = original as GameObject ?? (original as Component)?.m_gameObject;
            if (src == null) { Object o = original.CloneRaw(); o.m_name = original.name + "(Clone)"; return o; }
            SceneData scene = Engine.s_prefabDepth > 0 ? null : parent != null ? parent.m_gameObject.m_scene : SceneManager.s_active;
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            List<Component> made = new List<Component>();
            Engine.BeginBuild();
            try
            {
                GameObject root = CloneTree(src, scene, map, made);
                root.m_name = src.m_name + "(Clone)";
                Transform t = root.m_transform, st = src.m_transform;
                if (pos == null && parent != null && !worldStays) Link(t, parent);
                else
                {
                    Vector3 p = pos ?? st.position;
                    Quaternion r = pos != null ? rot : st.rotation;
                    Vector3 s = st.lossyScale;
                    if (parent != null) Link(t, parent);
                    t.position = p;
                    t.rotation = r;
                    if (worldStays && parent != null) { Vector3 ps = parent.lossyScale; t.m_scale = new Vector3(ps.x == 0 ? 0 : s.x / ps.x, ps.y == 0 ? 0 : s.y / ps.y, ps.z == 0 ? 0 : s.z / ps.z); }
                }
                // Unity's Instantiate carries over only serialized fields; here every instance
                // field, public or private, of each cloned component's own types is copied, and
                // references to objects inside the tree are pointed at their clones.
                foreach (Component c in made)
                    for (Type ty = c.GetType(); !IsCore(ty); ty = ty.BaseType)
                        foreach (FieldInfo f in ty.GetFields(Fields)) CopyField(f, c, map);
                foreach (Component c in made) Engine.Track(c);
                return original is GameObject ? root : (Object)map[original];
            }
            finally { Engine.EndBuild(); }
        }

        static void Link(Transform t, Transform parent) { t.m_parent = parent; parent.m_children.Add(t); }

        static GameObject CloneTree(GameObject src, SceneData scene, Dictionary<object, object> map, List<Component> made)
        {
            GameObject go = new GameObject(src.m_name, true) { m_tag = src.m_tag, layer = src.layer, m_activeSelf = src.m_activeSelf, m_scene = scene };
            map[src] = go;
            if (scene != null) Engine.s_objects.Add(go);
            foreach (Component c in src.m_components)
            {
                if (c.m_destroyed) continue;
                Component c2 = (Component)c.CloneRaw();
                c2.m_gameObject = go;
                c2.m_awoken = c2.m_onEnabled = c2.m_startCalled = false;
                if (c2 is Transform t2) { t2.m_children = new List<Transform>(); t2.m_parent = null; go.m_transform = t2; }
                go.m_components.Add(c2);
                map[c] = c2;
                made.Add(c2);
            }
            foreach (Transform ch in src.m_transform.m_children) Link(CloneTree(ch.m_gameObject, scene, map, made).m_transform, go.m_transform);
            return go;
        }

        static bool IsCore(Type t) => t == typeof(MonoBehaviour) || t == typeof(Behaviour) || t == typeof(Component) || t == typeof(Transform) || t == typeof(RectTransform) || t == typeof(Object) || t == typeof(object);

        static void CopyField(FieldInfo f, object owner, Dictionary<object, object> map)
        {
            if (IsPlain(f.FieldType)) return;
            object v = f.GetValue(owner), v2 = Copy(v, map);
            if (!ReferenceEquals(v, v2) || f.FieldType.IsValueType) f.SetValue(owner, v2);
        }

        static bool IsPlain(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal)) return true;
            if (!t.IsValueType) return false;
            if (s_plain.TryGetValue(t, out bool p)) return p;
            s_plain[t] = true;
            p = true;
            for (Type ty = t; ty != null && ty != typeof(ValueType); ty = ty.BaseType)
                foreach (FieldInfo f in ty.GetFields(Fields)) p &= IsPlain(f.FieldType);
            return s_plain[t] = p;
        }

        static object Copy(object v, Dictionary<object, object> map)
        {
            if (v == null) return null;
            if (map.TryGetValue(v, out object m)) return m;
            if (v is Object) return v;
            Type t = v.GetType();
            if (IsPlain(t)) return v;
            if (v is Delegate d)
            {
                Delegate[] list = d.GetInvocationList();
                bool changed = false;
                for (int i = 0; i < list.Length; i++)
                    if (list[i].Target != null && map.TryGetValue(list[i].Target, out object nt)) { list[i] = Delegate.CreateDelegate(d.GetType(), nt, list[i].Method); changed = true; }
                return changed ? Delegate.Combine(list) : d;
            }
            if (v is Array a)
            {
                Array b = (Array)a.Clone();
                map[v] = b;
                if (a.Rank == 1 && !IsPlain(t.GetElementType())) for (int i = 0; i < a.Length; i++) b.SetValue(Copy(a.GetValue(i), map), i);
                return b;
            }
            if (t.IsGenericType && (t.GetGenericTypeDefinition() == typeof(List<>) || t.GetGenericTypeDefinition() == typeof(Dictionary<,>)))
            {
                object c = Activator.CreateInstance(t);
                map[v] = c;
                if (v is IDictionary dict) foreach (DictionaryEntry e in dict) ((IDictionary)c)[e.Key] = Copy(e.Value, map);
                else foreach (object x in (IList)v) ((IList)c).Add(Copy(x, map));
                return c;
            }
            // Unity's serialization does not carry Dictionary fields, delegates or fields of
            // non-serializable classes; here dictionaries and delegates are copied, and an
            // instance of a class neither marked Serializable nor from the engine's UnityEngine
            // namespace stays shared between original and clone.
            bool deep = t.IsValueType || t.IsDefined(typeof(SerializableAttribute), false) && !(t.Namespace ?? "").StartsWith("System") || t.Assembly == typeof(Object).Assembly && (t.Namespace ?? "").StartsWith("UnityEngine");
            if (!deep) return v;
            object o = t.IsValueType ? v : s_memberwise.Invoke(v, null);
            if (!t.IsValueType) map[v] = o;
            for (Type ty = t; ty != null && ty != typeof(object) && ty != typeof(ValueType); ty = ty.BaseType)
                foreach (FieldInfo f in ty.GetFields(Fields)) CopyField(f, o, map);
            return o;
        }
    }
}
