// Stand-in for the Unity engine's player loop: the facade that the player and the tests drive, and the life cycle.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.SceneManagement;

namespace UnityEngine.StandIn
{
    public interface IFrameTick { void Tick(); }

    public static class Engine
    {
        public static Func<string, bool> SceneBuilder;
        public static Func<string, Object> PrefabProvider;
        public static readonly List<string> Log = new List<string>();
        public static string DataPath = Path.Combine(Path.GetTempPath(), "standin-data");
        public static SystemLanguage Language = SystemLanguage.English;
        public static bool QuitRequested;

        internal static readonly List<GameObject> s_objects = new List<GameObject>();
        static readonly List<Component> s_components = new List<Component>();
        static readonly List<Component> s_pending = new List<Component>();
        static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
        static readonly List<InvokeEntry> s_invokes = new List<InvokeEntry>();
        static readonly List<(Object obj, double time)> s_destroyQueue = new List<(Object, double)>();
        static readonly Dictionary<string, Object> s_placeholders = new Dictionary<string, Object>();
        static readonly Dictionary<(Type, string), MethodInfo> s_methods = new Dictionary<(Type, string), MethodInfo>();
        internal static int s_prefabDepth, s_buildDepth;

        sealed class InvokeEntry { public MonoBehaviour target; public string method; public double time; public float repeat; }

        // ---- facade ----

        public static void Write(string line) { lock (Log) { Log.Add(line); Console.WriteLine(line); } }

        public static GameObject Prefab(string name, Action<GameObject> build)
        {
            s_prefabDepth++;
            try { GameObject go = new GameObject(name); Guard(() => build?.Invoke(go)); return go; }
            finally { s_prefabDepth--; }
        }

        public static void Frame()
        {
            // Each frame adds the fixed step Time.Frame, times timeScale, to game time, and adds
            // the same unscaled step to unscaled and real time. Real time here never follows the
            // wall clock as realtimeSinceStartup does in Unity, so WaitForSecondsRealtime counts
            // simulated frames.
            Time.s_frame++;
            Time.s_delta = (float)(Time.Frame * Time.s_timeScale);
            Time.s_time += Time.s_delta;
            Time.s_unscaled += Time.Frame;
            Time.s_real += Time.Frame;
            Input.NextFrame();
            foreach (Component c in s_components.ToArray()) if (!c.m_startCalled && Ready(c, false)) DoStart(c);
            // This stub runs fixed steps until they catch up with scaled time, with no limit per
            // frame. Unity caps this catch-up with Time.maximumDeltaTime.
            while (Time.s_fixedTime + Time.fixedDeltaTime <= Time.s_time + 1e-9)
            {
                Time.s_fixedTime += Time.fixedDeltaTime;
                Time.s_inFixed = true;
                Each("FixedUpdate");
                Guard(Physics2D.Step);
                Time.s_inFixed = false;
            }
            Each("Update");
            RunCoroutines(0);
            RunInvokes();
            foreach (Component c in s_components.ToArray()) if (c is IFrameTick t && Ready(c, true)) Guard(t.Tick);
            Each("LateUpdate");
            RunCoroutines(1);
            // Queued destroys are applied only after the end-of-frame coroutines have run. In
            // Unity, destruction is done before rendering, so objects are already gone when
            // WaitForEndOfFrame resumes.
            for (int i = 0; i < s_destroyQueue.Count; i++)
                if (s_destroyQueue[i].time <= Time.s_time + 1e-9) { Object o = s_destroyQueue[i].obj; s_destroyQueue.RemoveAt(i--); DestroyNow(o); }
            SceneManager.Process();
            s_objects.RemoveAll(g => g.m_destroyed);
            s_components.RemoveAll(c => c.m_destroyed);
            s_coroutines.RemoveAll(c => c.m_done);
        }

        public static void Run(float seconds)
        {
            double t = 0;
            while (t < seconds - 1e-6) { Frame(); t += Time.s_timeScale > 0 ? Time.s_delta : Time.Frame; }
        }

        public static void Reset()
        {
            // Reset only flags objects and components as destroyed: no OnDisable or OnDestroy is
            // called, unlike Unity unloading a scene.
            foreach (GameObject g in s_objects) { g.m_destroyed = true; foreach (Component c in g.m_components) c.m_destroyed = true; }
            s_objects.Clear(); s_components.Clear(); s_pending.Clear(); s_coroutines.Clear(); s_invokes.Clear(); s_destroyQueue.Clear(); s_placeholders.Clear();
            s_prefabDepth = s_buildDepth = 0;
            QuitRequested = false;
            Log.Clear();
            SceneManager.Reset();
            Time.Reset();
            Input.Reset();
            PlayerPrefs.Reload();
            // The random seed is fixed at 0 on every reset, so sequences repeat, whereas a Unity
            // player starts each run with a different seed.
            Random.InitState(0);
        }

        public static void SetPointer(Vector3 screenPos, bool down)
        {
            Input.s_mouse = screenPos;
            if (down && !Input.s_pendingHeld) Input.s_pressEvent = true;
            if (!down && Input.s_pendingHeld) Input.s_releaseEvent = true;
            Input.s_pendingHeld = down;
        }

        public static void SetKey(KeyCode k, bool down)
        {
            if (down && Input.s_pendingKeys.Add(k)) Input.s_keyPress.Add(k);
            if (!down && Input.s_pendingKeys.Remove(k)) Input.s_keyRelease.Add(k);
        }

        public static void ApplicationPause(bool paused) => SendAll("OnApplicationPause", paused);
        public static void ApplicationQuit() { SendAll("OnApplicationQuit", null); QuitRequested = true; }

        static void SendAll(string method, object arg)
        {
            foreach (Component c in s_components.ToArray())
                if (c is MonoBehaviour && !c.m_destroyed && c.m_gameObject.activeInHierarchy) CallMethod(c, method, arg, out _);
        }

        // ---- objects ----

        internal static IEnumerable<GameObject> Live()
        {
            for (int i = 0; i < s_objects.Count; i++) if (!s_objects[i].m_destroyed) yield return s_objects[i];
        }

        internal static IEnumerable<Object> FindObjects(Type t)
        {
            if (t == typeof(GameObject)) { foreach (GameObject g in Live()) if (g.activeInHierarchy) yield return g; yield break; }
            foreach (Component c in s_components.ToArray()) if (!c.m_destroyed && t.IsInstanceOfType(c) && c.m_gameObject.activeInHierarchy) yield return c;
        }

        internal static GameObject Find(string path)
        {
            bool rooted = path.StartsWith("/");
            string[] parts = path.Trim('/').Split('/');
            foreach (GameObject g in Live())
            {
                if (!g.activeInHierarchy) continue;
                Transform t = g.m_transform;
                int i = parts.Length - 1;
                while (i >= 0 && t != null && t.m_gameObject.m_name == parts[i]) { t = t.m_parent; i--; }
                if (i < 0 && (!rooted || t == null)) return g;
            }
            return null;
        }

        internal static void Register(GameObject go)
        {
            go.m_scene = s_prefabDepth > 0 ? null : SceneManager.s_active;
            if (go.m_scene != null) s_objects.Add(go);
        }

        internal static Component CreateComponent(GameObject go, Type t)
        {
            Component c = (Component)RuntimeHelpers.GetUninitializedObject(t);
            c.m_gameObject = go;
            ConstructorInfo ctor = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            ctor?.Invoke(c, null);
            go.m_components.Add(c);
            if (c is Transform tr) go.m_transform = tr;
            Track(c);
            return c;
        }

        internal static void Track(Component c)
        {
            if (c.m_gameObject.m_scene == null) return;
            s_components.Add(c);
            if (c is Transform) return;
            if (s_buildDepth > 0) s_pending.Add(c);
            else if (c.m_gameObject.activeInHierarchy) Awaken(c);
        }

        internal static Component AddComponent(GameObject go, Type t)
        {
            if (t == null || !typeof(Component).IsAssignableFrom(t) || t.IsAbstract) { Debug.LogError($"AddComponent asking for invalid type '{t}'"); return null; }
            if (t == typeof(RectTransform))
            {
                Transform old = go.m_transform;
                if (old is RectTransform) return old;
                RectTransform rt = (RectTransform)CreateComponent(go, t);
                go.m_components.Remove(rt);
                go.m_components[0] = rt;
                rt.m_pos = old.m_pos; rt.m_rot = old.m_rot; rt.m_scale = old.m_scale; rt.m_parent = old.m_parent; rt.m_children = old.m_children;
                foreach (Transform ch in rt.m_children) ch.m_parent = rt;
                if (old.m_parent != null) old.m_parent.m_children[old.m_parent.m_children.IndexOf(old)] = rt;
                old.m_destroyed = true;
                return rt;
            }
            if (typeof(Transform).IsAssignableFrom(t)) return go.m_transform;
            return CreateComponent(go, t);
        }

        internal static void BeginBuild() => s_buildDepth++;

        internal static void EndBuild()
        {
            if (--s_buildDepth > 0) return;
            while (s_pending.Count > 0)
            {
                Component[] list = s_pending.ToArray();
                s_pending.Clear();
                foreach (Component c in list)
                    if (!c.m_destroyed && c.m_gameObject.m_scene != null && c.m_gameObject.activeInHierarchy)
                    {
                        if (!c.m_awoken) Awaken(c);
                        else if (c.IsEnabled) Enable(c);
                    }
            }
        }

        // ---- life cycle ----

        static void Awaken(Component c)
        {
            if (c.m_awoken) return;
            c.m_awoken = true;
            Call(c, "Awake");
            if (c.IsEnabled && !c.m_destroyed && c.m_gameObject.activeInHierarchy) Enable(c);
        }

        static void Enable(Component c) { if (c.m_onEnabled) return; c.m_onEnabled = true; Call(c, "OnEnable"); }
        static void Disable(Component c) { if (!c.m_onEnabled) return; c.m_onEnabled = false; Call(c, "OnDisable"); }

        static bool Ready(Component c, bool started) => !c.m_destroyed && c.m_awoken && c.m_startCalled == started && c.IsEnabled && c.m_gameObject.activeInHierarchy && !(c is Transform);

        static void DoStart(Component c)
        {
            c.m_startCalled = true;
            if (Call(c, "Start") is IEnumerator e && c is MonoBehaviour mb) StartCoroutine(mb, e, "Start");
        }

        static void Each(string method)
        {
            foreach (Component c in s_components.ToArray())
            {
                if (!c.m_startCalled && Ready(c, false)) DoStart(c);
                if (Ready(c, true)) Call(c, method);
            }
        }

        internal static void SetActive(GameObject go, bool value)
        {
            if (go.m_activeSelf == value) return;
            bool was = go.activeInHierarchy;
            go.m_activeSelf = value;
            Changed(go, was);
        }

        static void Changed(GameObject go, bool was)
        {
            bool now = go.activeInHierarchy;
            if (go.m_scene == null || was == now) return;
            if (now) Activate(go); else Deactivate(go);
        }

        static void Activate(GameObject go)
        {
            foreach (Component c in go.m_components.ToArray())
            {
                if (c is Transform || c.m_destroyed) continue;
                if (!go.activeInHierarchy) return;
                if (s_buildDepth > 0) { if (!s_pending.Contains(c)) s_pending.Add(c); }
                else if (!c.m_awoken) Awaken(c);
                else if (c.IsEnabled) Enable(c);
            }
            foreach (Transform ch in go.m_transform.m_children.ToArray()) if (ch.m_gameObject.m_activeSelf && go.activeInHierarchy) Activate(ch.m_gameObject);
        }

        static void Deactivate(GameObject go)
        {
            foreach (Component c in go.m_components.ToArray())
            {
                if (c.m_destroyed) continue;
                Disable(c);
                if (c is MonoBehaviour mb) StopCoroutines(mb, x => true);
            }
            foreach (Transform ch in go.m_transform.m_children.ToArray()) Deactivate(ch.m_gameObject);
        }

        internal static void SetEnabled(Behaviour b, bool value)
        {
            if (b.m_enabled == value) return;
            b.m_enabled = value;
            if (b.m_destroyed || !b.m_awoken || b.m_gameObject.m_scene == null) return;
            if (value && b.m_gameObject.activeInHierarchy) Enable(b);
            else if (!value) Disable(b);
        }

        internal static void SetParent(Transform t, Transform p, bool stays)
        {
            if (p == t.m_parent) return;
            if (p != null && p.IsChildOf(t)) { Debug.LogError("Cannot set the parent of a Transform to itself or its child"); return; }
            GameObject go = t.m_gameObject;
            bool was = go.activeInHierarchy;
            Vector3 pos = t.position, scale = t.lossyScale;
            Quaternion rot = t.rotation;
            t.m_parent?.m_children.Remove(t);
            t.m_parent = p;
            p?.m_children.Add(t);
            if (stays)
            {
                t.position = pos;
                t.rotation = rot;
                Vector3 ps = p == null ? Vector3.one : p.lossyScale;
                t.m_scale = new Vector3(ps.x == 0 ? 0 : scale.x / ps.x, ps.y == 0 ? 0 : scale.y / ps.y, ps.z == 0 ? 0 : scale.z / ps.z);
            }
            if (p != null && go.m_scene != null && p.m_gameObject.m_scene != null) SetScene(go, p.m_gameObject.m_scene);
            Changed(go, was);
        }

        static void SetScene(GameObject go, SceneData s)
        {
            go.m_scene = s;
            foreach (Transform ch in go.m_transform.m_children) SetScene(ch.m_gameObject, s);
        }

        internal static void KeepOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.m_gameObject;
            if (go == null || go.m_scene == null) return;
            if (go.m_transform.m_parent != null) { Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects."); return; }
            SetScene(go, SceneManager.s_ddol);
        }

        // ---- destroy ----

        internal static void QueueDestroy(Object obj, float t) => s_destroyQueue.Add((obj, Time.s_time + t));

        internal static void DestroyNow(Object obj)
        {
            if (obj == null || obj.m_destroyed) return;
            GameObject go = obj as GameObject ?? (obj as Component)?.m_gameObject;
            if (go != null && go.m_scene == null && s_prefabDepth == 0) { Debug.LogError("Destroying assets is not permitted to avoid data loss."); return; }
            if (obj is GameObject)
            {
                List<Component> all = new List<Component>();
                Gather(go, all);
                foreach (Component c in all) if (!c.m_destroyed) Disable(c);
                foreach (Component c in all) if (!c.m_destroyed && c.m_awoken && !(c is Transform)) Call(c, "OnDestroy");
                go.m_transform.m_parent?.m_children.Remove(go.m_transform);
                go.m_transform.m_parent = null;
                foreach (Component c in all) { c.m_destroyed = true; c.m_gameObject.m_destroyed = true; Forget(c); }
                go.m_destroyed = true;
            }
            else if (obj is Transform) Debug.LogError("Destroying the transform component is not allowed.");
            else if (obj is Component comp)
            {
                Disable(comp);
                if (comp.m_awoken) Call(comp, "OnDestroy");
                comp.m_destroyed = true;
                go.m_components.Remove(comp);
                Forget(comp);
            }
            else obj.m_destroyed = true;
        }

        static void Gather(GameObject go, List<Component> all)
        {
            all.AddRange(go.m_components);
            foreach (Transform ch in go.m_transform.m_children) Gather(ch.m_gameObject, all);
        }

        static void Forget(Component c)
        {
            if (!(c is MonoBehaviour mb)) return;
            StopCoroutines(mb, x => true);
            s_invokes.RemoveAll(e => e.target == mb);
        }

        // ---- reflection calls ----

        internal static void Guard(Action a)
        {
            try { a(); }
            catch (Exception e) { LogException(e); }
        }

        internal static void LogException(Exception e)
        {
            while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
            string trace = e.StackTrace ?? "";
            int cut = trace.IndexOf("   at System.Reflection.", StringComparison.Ordinal);
            Write($"Exception: {e.GetType().Name}: {e.Message}\n{(cut >= 0 ? trace.Substring(0, cut) : trace).TrimEnd()}");
        }

        static MethodInfo Method(Type type, string name)
        {
            if (s_methods.TryGetValue((type, name), out MethodInfo m)) return m;
            for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour) && t != typeof(Component); t = t.BaseType)
                foreach (MethodInfo mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (mi.Name == name && mi.GetParameters().Length <= 1 && !mi.IsGenericMethodDefinition) { m = mi; break; }
            s_methods[(type, name)] = m;
            return m;
        }

        static object Call(Component c, string name) => CallMethod(c, name, null, out _);

        internal static object CallMethod(Component c, string name, object arg, out bool found)
        {
            MethodInfo m = Method(c.GetType(), name);
            found = m != null;
            if (m == null) return null;
            ParameterInfo[] ps = m.GetParameters();
            object[] args = ps.Length == 0 ? null : new[] { arg ?? (ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null) };
            try { return m.Invoke(c, args); }
            catch (Exception e) { LogException(e); return null; }
        }

        internal static void Send(GameObject go, string method, object value, SendMessageOptions options, bool broadcast)
        {
            bool found = SendTo(go, method, value, broadcast);
            if (!found && options == SendMessageOptions.RequireReceiver) Debug.LogError($"SendMessage {method} has no receiver!");
        }

        static bool SendTo(GameObject go, string method, object value, bool broadcast)
        {
            bool found = false;
            if (!go.activeInHierarchy) return false;
            foreach (Component c in go.m_components.ToArray())
                if (c is MonoBehaviour && !c.m_destroyed) { CallMethod(c, method, value, out bool f); found |= f; }
            if (broadcast) foreach (Transform ch in go.m_transform.m_children.ToArray()) found |= SendTo(ch.m_gameObject, method, value, true);
            return found;
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine, string method)
        {
            if (routine == null) { Debug.LogError("Coroutine couldn't be started: routine is null"); return null; }
            if (mb.m_gameObject.m_scene == null || !mb.m_gameObject.activeInHierarchy || mb.m_destroyed)
            {
                Debug.LogError($"Coroutine couldn't be started because the the game object '{mb.name}' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine { m_owner = mb, m_root = routine, m_method = method };
            co.m_stack.Push(routine);
            s_coroutines.Add(co);
            Step(co);
            return co;
        }

        static void Step(Coroutine co)
        {
            while (!co.m_done)
            {
                IEnumerator top = co.m_stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { LogException(e); co.m_done = true; break; }
                if (co.m_done) break;
                if (!more)
                {
                    co.m_stack.Pop();
                    if (co.m_stack.Count == 0) co.m_done = true;
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested) { co.m_stack.Push(nested); continue; }
                co.m_wait = y;
                co.m_frame = Time.s_frame;
                if (y is WaitForSeconds w) co.m_until = Time.s_time + w.m_Seconds;
                break;
            }
        }

        static bool Due(Coroutine co, int phase)
        {
            switch (co.m_wait)
            {
                case WaitForEndOfFrame _: return phase == 1;
                case WaitForSeconds _: return phase == 0 && Time.s_frame > co.m_frame && Time.s_time >= co.m_until - 1e-9;
                case Coroutine c: return phase == 0 && c.m_done;
                case AsyncOperation a: return phase == 0 && a.isDone;
                default: return phase == 0 && Time.s_frame > co.m_frame;
            }
        }

        static void RunCoroutines(int phase)
        {
            foreach (Coroutine co in s_coroutines.ToArray())
                if (!co.m_done && Due(co, phase)) Step(co);
        }

        internal static void StopCoroutines(MonoBehaviour mb, Predicate<Coroutine> match)
        {
            foreach (Coroutine co in s_coroutines) if (co.m_owner == (object)mb && !co.m_done && match(co)) co.m_done = true;
        }

        // ---- invoke ----

        internal static void AddInvoke(MonoBehaviour mb, string method, float time, float repeat) => s_invokes.Add(new InvokeEntry { target = mb, method = method, time = Time.s_time + time, repeat = repeat });
        internal static void CancelInvokes(MonoBehaviour mb, string method) => s_invokes.RemoveAll(e => e.target == (object)mb && (method == null || e.method == method));
        internal static bool IsInvoking(MonoBehaviour mb, string method) => s_invokes.Exists(e => e.target == (object)mb && (method == null || e.method == method));

        static void RunInvokes()
        {
            foreach (InvokeEntry e in s_invokes.ToArray())
            {
                if (e.time > Time.s_time + 1e-9 || !s_invokes.Contains(e)) continue;
                if (e.repeat > 0) e.time += e.repeat; else s_invokes.Remove(e);
                if (e.target.m_destroyed) { s_invokes.Remove(e); continue; }
                CallMethod(e.target, e.method, null, out bool found);
                if (!found) Debug.LogError($"Trying to Invoke method: {e.target.GetType().Name}.{e.method} couldn't be called.");
            }
        }

        // ---- assets ----

        internal static Object Placeholder(string path, Type type)
        {
            bool sprite = type == typeof(Sprite), tex = !sprite && type.IsAssignableFrom(typeof(Texture2D)) && typeof(Texture).IsAssignableFrom(type);
            if (!sprite && !tex) return null;
            if (s_placeholders.TryGetValue(type.Name + ":" + path, out Object o)) return o;
            Texture2D t = new Texture2D(4, 4);
            o = sprite ? Sprite.Create(t, new Rect(0, 0, 4, 4), new Vector2(0.5f, 0.5f)) : t;
            o.m_name = t.m_name = path.Substring(path.LastIndexOf('/') + 1);
            return s_placeholders[type.Name + ":" + path] = o;
        }
    }
}

namespace UnityEngine
{
    public static partial class Physics2D
    {
        /// <summary>
        /// StepImpl is a partial method, and a partial method with no implementing declaration is
        /// dropped along with its calls. In that case Step does nothing, unlike Unity, where the 2D
        /// physics simulation advances here.
        /// </summary>
        internal static void Step() => StepImpl();
        static partial void StepImpl();
    }
}
