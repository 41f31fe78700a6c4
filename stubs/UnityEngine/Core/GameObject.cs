// Stand-in for the Unity engine's GameObject (name, tag, layer, active state, components, Find).
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_components = new List<Component>();
        internal Transform m_transform;
        internal bool m_activeSelf = true;
        internal string m_tag = "Untagged";
        internal SceneData m_scene;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, new Type[0]) { }
        public GameObject(string name, params Type[] components)
        {
            m_name = name;
            bool rect = Array.IndexOf(components, typeof(RectTransform)) >= 0;
            Engine.Register(this);
            Engine.BeginBuild();
            try
            {
                Engine.CreateComponent(this, rect ? typeof(RectTransform) : typeof(Transform));
                foreach (Type t in components) if (t != typeof(RectTransform) && t != typeof(Transform)) AddComponent(t);
            }
            finally { Engine.EndBuild(); }
        }
        internal GameObject(string name, bool raw) { m_name = name; }

        public GameObject gameObject => this;
        public Transform transform => m_transform;
        /// <summary>
        /// Any string is stored as the tag here, unlike Unity, which throws when the tag is not
        /// defined in the project's tag list.
        /// </summary>
        public string tag { get => m_tag; set => m_tag = value; }
        public int layer { get; set; }
        public bool activeSelf => m_activeSelf;
        public bool activeInHierarchy => m_activeSelf && (m_transform.m_parent == null || m_transform.m_parent.m_gameObject.activeInHierarchy);
        public Scene scene => new Scene(m_scene);
        public bool CompareTag(string t) => m_tag == t;
        public void SetActive(bool value) => Engine.SetActive(this, value);

        public Component AddComponent(Type t) => Engine.AddComponent(this, t);
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component GetComponent(Type t) { foreach (Component c in m_components) if (t.IsInstanceOfType(c) && !c.m_destroyed) return c; return null; }
        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        /// <summary>
        /// Components of an inactive object come back empty here, because the walk skips objects
        /// that are not active in the hierarchy; Unity's GetComponents returns them whether or not
        /// the object is active.
        /// </summary>
        public T[] GetComponents<T>() => Cast<T>(Collect(typeof(T), false, false, false));

        public T GetComponentInChildren<T>(bool includeInactive = false) { List<Component> l = Collect(typeof(T), true, false, includeInactive, true); return l.Count > 0 ? (T)(object)l[0] : default; }
        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => Cast<T>(Collect(typeof(T), true, false, includeInactive));
        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
        public T GetComponentInParent<T>() { List<Component> l = Collect(typeof(T), false, true, false, true); return l.Count > 0 ? (T)(object)l[0] : default; }

        static T[] Cast<T>(List<Component> l) { T[] a = new T[l.Count]; for (int i = 0; i < a.Length; i++) a[i] = (T)(object)l[i]; return a; }

        List<Component> Collect(Type t, bool children, bool parents, bool includeInactive, bool first = false)
        {
            List<Component> res = new List<Component>();
            Walk(this, t, children, includeInactive, first, res);
            if (parents)
                for (Transform p = m_transform.m_parent; p != null && !(first && res.Count > 0); p = p.m_parent)
                    Walk(p.m_gameObject, t, false, includeInactive, first, res);
            return res;
        }

        static void Walk(GameObject go, Type t, bool children, bool includeInactive, bool first, List<Component> res)
        {
            if (includeInactive || go.activeInHierarchy)
                foreach (Component c in go.m_components)
                    if (!c.m_destroyed && t.IsInstanceOfType(c)) { res.Add(c); if (first) return; }
            if (!children) return;
            foreach (Transform ch in go.m_transform.m_children.ToArray())
            {
                if (first && res.Count > 0) return;
                if (includeInactive || ch.m_gameObject.m_activeSelf) Walk(ch.m_gameObject, t, true, includeInactive, first, res);
            }
        }

        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) => Engine.Send(this, methodName, value, options, false);
        public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);
        public void BroadcastMessage(string methodName, object parameter = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) => Engine.Send(this, methodName, parameter, options, true);

        public static GameObject Find(string name) => Engine.Find(name);
        public static GameObject FindWithTag(string tag) => FindGameObjectWithTag(tag);
        /// <summary>
        /// A tag that is not defined gives null in this stub, unlike Unity, which throws a
        /// UnityException.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag) { foreach (GameObject g in Engine.Live()) if (g.m_tag == tag && g.activeInHierarchy) return g; return null; }
        public static GameObject[] FindGameObjectsWithTag(string tag) { List<GameObject> l = new List<GameObject>(); foreach (GameObject g in Engine.Live()) if (g.m_tag == tag && g.activeInHierarchy) l.Add(g); return l.ToArray(); }
    }
}
