// Stand-in for the Unity engine (UnityEngine API subset that the game's scripts call).
// The engine's core: object registry, lifecycle by reflection, Instantiate cloning, coroutines,
// scene loading and the frame loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    internal static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();   // live scene + DontDestroyOnLoad objects
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Camera> cameras = new List<Camera>();
        internal static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static readonly List<KeyValuePair<string, Object>> assets = new List<KeyValuePair<string, Object>>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Object> pendingDestroy = new List<Object>();
        static readonly List<KeyValuePair<Object, double>> timedDestroy = new List<KeyValuePair<Object, double>>();
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        static HashSet<long> contacts = new HashSet<long>();
        internal static int building, frame;
        internal static bool buildingAssets;
        internal static double now;
        internal static string activeScene = "", pendingScene;
        internal static AsyncOperation pendingAsync;
        internal static readonly MainThreadContext context = new MainThreadContext();

        internal static void Register(GameObject go) { if (!go.isAsset) objects.Add(go); }
        static bool IsStandIn(Type t) { return t.Assembly == typeof(Engine).Assembly; }
        static bool Alive(Object o) { return !ReferenceEquals(o, null) && !o.destroyed; }

        // ---- lifecycle ----
        static MethodInfo FindMethod(Type type, string name, int args)
        {
            var key = (type, name, args);
            if (methods.TryGetValue(key, out MethodInfo found)) return found;
            for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && m.GetParameters().Length == args) { found = m; break; }
            return methods[key] = found;
        }

        internal static void Call(MonoBehaviour mb, string name, object arg = null)
        {
            MethodInfo m = FindMethod(mb.GetType(), name, arg == null ? 0 : 1);
            if (m == null) return;
            try
            {
                if (m.Invoke(mb, arg == null ? null : new[] { arg }) is IEnumerator e) mb.StartCoroutine(e);
            }
            catch (Exception ex) { Debug.LogException(ex is TargetInvocationException && ex.InnerException != null ? ex.InnerException : ex); }
        }

        static void Activate(Component c)
        {
            if (c.destroyed || c.go.isAsset || building > 0 || !c.go.activeInHierarchy) return;
            var mb = c as MonoBehaviour;
            if (!c.awoken) { c.awoken = true; if (mb != null) Call(mb, "Awake"); }
            if (c.enabledSent || c.destroyed || !c.go.activeInHierarchy) return;
            c.enabledSent = true;
            if (mb != null) Call(mb, "OnEnable");
            c.OnEnableInternal();
        }

        static void Deactivate(Component c)
        {
            if (c is MonoBehaviour owner) foreach (Coroutine co in coroutines) if (co.owner == owner) co.done = true;
            if (!c.enabledSent) return;
            c.enabledSent = false;
            if (c is MonoBehaviour mb) Call(mb, "OnDisable");
            c.OnDisableInternal();
        }

        static void Subtree(GameObject go, List<GameObject> list)
        {
            list.Add(go);
            foreach (Transform t in go.transform.children.ToArray()) Subtree(t.go, list);
        }

        // After SetActive / SetParent: send OnEnable/OnDisable for what changed state.
        internal static void RefreshActive(GameObject go)
        {
            if (go.isAsset || go.destroyed) return;
            var tree = new List<GameObject>();
            Subtree(go, tree);
            foreach (GameObject g in tree)
            {
                bool act = g.activeInHierarchy;
                foreach (Component c in g.components.ToArray())
                    if (act) Activate(c); else Deactivate(c);
            }
        }

        static void ActivateAll()
        {
            foreach (GameObject g in objects.ToArray())
                if (Alive(g)) foreach (Component c in g.components.ToArray()) if (!c.enabledSent) Activate(c);
        }

        internal static void Build(Action builder)
        {
            building++;
            try { builder(); } finally { building--; }
            if (building == 0) ActivateAll();
        }

        internal static void BuildAssets(Action builder)
        {
            bool was = buildingAssets;
            buildingAssets = true;
            try { builder(); } finally { buildingAssets = was; }
        }

        static Component Create(GameObject go, Type t)
        {
            var c = (Component)Activator.CreateInstance(t, true);
            c.go = go;
            go.components.Add(c);
            if (!go.isAsset)
            {
                if (c is MonoBehaviour mb) behaviours.Add(mb);
                if (c is Camera cam) cameras.Add(cam);
            }
            return c;
        }

        internal static Component AddComponent(GameObject go, Type t)
        {
            if (typeof(Transform).IsAssignableFrom(t)) return go.transform;
            foreach (RequireComponent rc in t.GetCustomAttributes(typeof(RequireComponent), true))
                if (rc.type != null && go.GetComponent(rc.type) == null) AddComponent(go, rc.type);
            Component c = Create(go, t);
            if (!IsStandIn(t))
                foreach (FieldInfo f in Fields(t, false))
                {
                    if (f.GetValue(c) != null) continue;
                    Type ft = f.FieldType;
                    if (ft == typeof(string)) f.SetValue(c, "");
                    else if (ft.IsArray) f.SetValue(c, Array.CreateInstance(ft.GetElementType(), 0));
                    else if (IsList(ft) || typeof(UnityEventBase).IsAssignableFrom(ft)) f.SetValue(c, Activator.CreateInstance(ft));
                }
            Activate(c);
            return c;
        }

        // ---- serialization (Instantiate / AddComponent) ----
        static bool IsList(Type t) { return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>); }

        static bool Serializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)
                || typeof(UnityEventBase).IsAssignableFrom(t) || (t.IsValueType && IsStandIn(t))) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && !t.GetElementType().IsArray && Serializable(t.GetElementType());
            if (IsList(t)) return Serializable(t.GetGenericArguments()[0]);
            return !t.IsGenericType && !t.IsAbstract && t.IsDefined(typeof(SerializableAttribute), false)
                && t.Assembly != typeof(object).Assembly && !typeof(Delegate).IsAssignableFrom(t) && !typeof(Exception).IsAssignableFrom(t);
        }

        // Script types: public or [SerializeField] fields Unity can serialize. Stand-in types: all their own state.
        static IEnumerable<FieldInfo> Fields(Type type, bool all)
        {
            Type stop = all ? typeof(Component) : typeof(MonoBehaviour);
            for (Type t = type; t != null && t != stop && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false)
                        && (all || ((f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && Serializable(f.FieldType))))
                        yield return f;
        }

        static object Copy(object v, Dictionary<Object, Object> map, int depth)
        {
            switch (v)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out Object m) ? m : o;
                // A cloned UnityEvent starts with no listeners here, while Unity's Instantiate
                // keeps its persistent listeners.
                case UnityEventBase e: return Activator.CreateInstance(e.GetType(), true);
                case string _: return v;
                case Array a:
                    Array na = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) na.SetValue(Copy(a.GetValue(i), map, depth), i);
                    return na;
                case IList l when IsList(v.GetType()):
                    var nl = (IList)Activator.CreateInstance(v.GetType());
                    foreach (object item in l) nl.Add(Copy(item, map, depth));
                    return nl;
            }
            Type t = v.GetType();
            if (t.IsValueType || !Serializable(t)) return v;
            if (depth > 7) return null;
            object n = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
            CopyFields(v, n, Fields(t, IsStandIn(t)), map, depth + 1);
            return n;
        }

        static void CopyFields(object src, object dst, IEnumerable<FieldInfo> fields, Dictionary<Object, Object> map, int depth)
        {
            foreach (FieldInfo f in fields) f.SetValue(dst, Copy(f.GetValue(src), map, depth));
        }

        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
        {
            var g = new GameObject(src.name) { tag = src.tag, isStatic = src.isStatic, active = src.active };
            map[src] = g;
            Transform st = src.transform, gt = g.transform;
            map[st] = gt;
            gt.lpos = st.lpos; gt.lrot = st.lrot; gt.lscale = st.lscale;
            ((RectTransform)gt).sizeDelta = ((RectTransform)st).sizeDelta;
            foreach (Component c in src.components)
                if (!(c is Transform) && !c.destroyed) map[c] = Create(g, c.GetType());
            foreach (Transform child in st.children)
                CloneTree(child.go, map).transform.Reparent(gt, false);
            return g;
        }

        internal static T Instantiate<T>(T original, Transform parent, bool worldStays, Vector3? pos, Quaternion rot) where T : Object
        {
            GameObject src = original as GameObject ?? (original as Component)?.go;
            if (!Alive(original) || src == null) throw new ArgumentException("The Object you want to instantiate is null or not a GameObject/Component.");
            var map = new Dictionary<Object, Object>();
            GameObject root = CloneTree(src, map);
            root.name = src.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> kv in map)
                if (kv.Key is Component c && !(c is Transform)) CopyFields(c, kv.Value, Fields(c.GetType(), IsStandIn(c.GetType())), map, 0);
            Transform rt = root.transform, st = src.transform;
            // When a position is given, the parent argument is not applied here, unlike Unity's
            // Instantiate(original, position, rotation, parent), which also sets the parent.
            if (pos.HasValue) { rt.lpos = pos.Value; rt.lrot = rot.Normalized(); }
            else if (parent != null)
            {
                if (worldStays) { rt.lpos = st.position; rt.lrot = st.rotation; rt.lscale = st.lossyScale; }
                rt.Reparent(parent, worldStays);
            }
            var tree = new List<GameObject>();
            Subtree(root, tree);
            foreach (GameObject g in tree)
                foreach (Component c in g.components.ToArray()) Activate(c);
            return (T)map[original];
        }

        internal static T[] FindAll<T>() where T : Object
        {
            var list = new List<T>();
            foreach (GameObject g in objects)
            {
                if (g.destroyed || !g.activeInHierarchy) continue;
                if (g is T tg) list.Add(tg);
                foreach (Component c in g.components) if (c is T tc && !c.destroyed) list.Add(tc);
            }
            return list.ToArray();
        }

        // ---- destruction ----
        internal static void Destroy(Object o, float t)
        {
            if (ReferenceEquals(o, null)) return;
            if (t > 0) timedDestroy.Add(new KeyValuePair<Object, double>(o, now + t));
            else if (!pendingDestroy.Contains(o)) pendingDestroy.Add(o);
        }

        static void DestroyNow(Object o)
        {
            if (o.destroyed) return;
            if (o is GameObject go)
            {
                var tree = new List<GameObject>();
                Subtree(go, tree);
                foreach (GameObject g in tree) foreach (Component c in g.components.ToArray()) Deactivate(c);
                foreach (GameObject g in tree)
                {
                    foreach (Component c in g.components.ToArray())
                    {
                        if (c.destroyed) continue;
                        if (c.awoken && c is MonoBehaviour mb) Call(mb, "OnDestroy");
                        c.destroyed = true;
                    }
                    g.destroyed = true;
                }
                Transform p = go.transform.parentT;
                if (p != null) p.children.Remove(go.transform);
            }
            else if (o is Transform) Debug.LogError("Can't destroy Transform component of '" + o.name + "'.");
            else if (o is Component c)
            {
                Deactivate(c);
                if (c.awoken && c is MonoBehaviour mb) Call(mb, "OnDestroy");
                c.destroyed = true;
                c.go.components.Remove(c);
            }
            else o.destroyed = true;
        }

        static void Sweep()
        {
            objects.RemoveAll(g => g.destroyed);
            behaviours.RemoveAll(b => b.destroyed);
            cameras.RemoveAll(c => c.destroyed);
            coroutines.RemoveAll(c => c.done);
        }

        // ---- coroutines ----
        internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (!mb.go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + mb.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { routine = routine, owner = mb };
            coroutines.Add(co);
            Resume(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine co in coroutines) if (co.owner == owner) co.done = true;
        }

        static void Resume(Coroutine co)
        {
            try
            {
                if (!co.routine.MoveNext()) { co.done = true; return; }
            }
            catch (Exception e) { co.done = true; Debug.LogException(e); return; }
            // A yielded wait object other than AsyncOperation, such as WaitForSeconds, resumes on
            // the next frame here, while Unity holds the coroutine until the wait is over.
            co.wait = co.routine.Current as AsyncOperation;   // anything else: next frame
            co.resumeFrame = frame + 1;
        }

        // ---- scenes ----
        internal static void LoadSceneNow(string name)
        {
            if (!scenes.TryGetValue(name, out Action builder))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been registered.");
                return;
            }
            foreach (GameObject g in objects.ToArray())
                if (!g.destroyed && g.transform.parentT == null && !g.dontDestroy) DestroyNow(g);
            Sweep();
            activeScene = name;
            Build(builder);
            SceneManager.RaiseLoaded(new Scene(name));
        }

        // ---- one frame ----
        internal static void Step(float dt)
        {
            frame++;
            Time.deltaTime = dt;
            now += dt;
            Input.BeginFrame();
            foreach (AudioSource a in FindAll<AudioSource>()) a.Advance(dt);   // playing clips move on with the frames

            if (pendingScene != null) { string s = pendingScene; pendingScene = null; LoadSceneNow(s); }
            if (pendingAsync != null)
            {
                AsyncOperation op = pendingAsync;
                // Progress rises by a fixed 0.3 a frame up to 0.9, and the scene loads on the
                // following frame. Unity's progress follows the real load instead.
                if (op.progress < 0.9f) op.progress = Math.Min(0.9f, op.progress + 0.3f);
                else { pendingAsync = null; LoadSceneNow(op.scene); op.progress = 1; op.isDone = true; }
            }

            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (!mb.destroyed && mb.enabledSent && !mb.started && !pendingDestroy.Contains(mb)) { mb.started = true; Call(mb, "Start"); }
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (!mb.destroyed && mb.enabledSent && mb.started) Call(mb, "Update");
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.done) continue;
                if (co.owner.destroyed || !co.owner.go.activeInHierarchy) { co.done = true; continue; }
                if (co.resumeFrame > frame || (co.wait != null && !co.wait.isDone)) continue;
                Resume(co);
            }
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (!mb.destroyed && mb.enabledSent && mb.started) Call(mb, "LateUpdate");
            Triggers();
            context.RunPending();

            for (int i = timedDestroy.Count - 1; i >= 0; i--)
                if (timedDestroy[i].Value <= now + 1e-6)
                {
                    if (!pendingDestroy.Contains(timedDestroy[i].Key)) pendingDestroy.Add(timedDestroy[i].Key);
                    timedDestroy.RemoveAt(i);
                }
            while (pendingDestroy.Count > 0)
            {
                Object[] batch = pendingDestroy.ToArray();
                pendingDestroy.Clear();
                foreach (Object o in batch) DestroyNow(o);
            }
            Sweep();
            Input.EndFrame();
        }

        /// <summary>
        /// Only overlapping CircleCollider2D pairs are tested, and only OnTriggerEnter2D is sent.
        /// Unity also needs a Rigidbody2D and an isTrigger collider in the pair, and it sends
        /// OnTriggerStay2D and OnTriggerExit2D as well.
        /// </summary>
        static void Triggers()
        {
            CircleCollider2D[] cols = FindAll<CircleCollider2D>();
            var current = new HashSet<long>();
            var started = new List<(CircleCollider2D, CircleCollider2D)>();
            for (int i = 0; i < cols.Length; i++)
                for (int j = i + 1; j < cols.Length; j++)
                {
                    CircleCollider2D a = cols[i], b = cols[j];
                    if (a.go == b.go) continue;
                    Vector3 d = a.transform.position - b.transform.position;
                    float r = a.WorldRadius + b.WorldRadius;
                    if (d.x * d.x + d.y * d.y >= r * r) continue;
                    long key = ((long)Math.Min(a.id, b.id) << 32) | (uint)Math.Max(a.id, b.id);
                    current.Add(key);
                    if (!contacts.Contains(key)) started.Add((a, b));
                }
            contacts = current;
            foreach (var (a, b) in started)
            {
                SendTrigger(a.go, b);
                SendTrigger(b.go, a);
            }
        }

        static void SendTrigger(GameObject go, Collider2D other)
        {
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour mb && !mb.destroyed && mb.enabledSent) Call(mb, "OnTriggerEnter2D", other);
        }

        internal static void QuitAll()
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (!mb.destroyed && mb.awoken) Call(mb, "OnApplicationQuit");
        }
    }
}
