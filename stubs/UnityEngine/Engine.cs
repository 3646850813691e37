// Unity stand-in: the engine core behind the object model: scene roots, lifecycle calls by reflection
// (Awake/OnEnable/Start/Update/LateUpdate/OnDisable/OnDestroy), activation, destruction, cloning, messages.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Engine
    {
        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<Object> pendingDestroy = new List<Object>();
        static readonly List<KeyValuePair<float, Object>> timedDestroy = new List<KeyValuePair<float, Object>>();
        internal static bool startsPending;

        internal static void Reset()
        {
            foreach (var r in roots.ToArray()) { try { DestroyNow(r); } catch (Exception e) { Debug.LogException(e); } }
            roots.Clear(); behaviours.Clear(); pendingDestroy.Clear(); timedDestroy.Clear();
        }

        // ---------- registry ----------
        internal static void Register(GameObject go) { roots.Add(go); }
        internal static void AddRoot(GameObject go) { if (!go.isAsset && !go.destroyed && !roots.Contains(go)) roots.Add(go); }
        internal static void RemoveRoot(GameObject go) { roots.Remove(go); }
        internal static int RootIndex(GameObject go) => roots.IndexOf(go);

        /// <summary>The object and its descendants, pre-order; inactive branches skipped unless asked.</summary>
        internal static IEnumerable<GameObject> Walk(GameObject root, bool includeInactive)
        {
            if (!includeInactive && !root.activeInHierarchy && !root.isAsset) yield break;
            var stack = new Stack<Transform>();
            stack.Push(root.transform);
            while (stack.Count > 0)
            {
                var t = stack.Pop();
                if (t.destroyed) continue;
                if (!includeInactive && !t.go.selfActive) continue;
                yield return t.go;
                for (int i = t.children.Count - 1; i >= 0; i--) stack.Push(t.children[i]);
            }
        }
        internal static IEnumerable<GameObject> AllActiveObjects()
        {
            foreach (var r in roots.ToArray()) foreach (var g in Walk(r, false)) yield return g;
        }
        internal static IEnumerable<Object> FindObjects(Type type)
        {
            foreach (var g in AllActiveObjects())
            {
                if (type.IsInstanceOfType(g)) yield return g;
                foreach (var c in g.components.ToArray()) if (!c.destroyed && type.IsInstanceOfType(c)) yield return c;
            }
        }
        internal static GameObject FindGameObject(string path)
        {
            if (string.IsNullOrEmpty(path)) return null;
            if (path.Contains("/"))
            {
                var parts = path.TrimStart('/');
                int i = parts.IndexOf('/');
                string first = i < 0 ? parts : parts.Substring(0, i), rest = i < 0 ? null : parts.Substring(i + 1);
                foreach (var r in roots.ToArray())
                {
                    if (r.name != first || !r.activeInHierarchy) continue;
                    if (rest == null) return r;
                    var t = r.transform.Find(rest);
                    if (t != null && t.go.activeInHierarchy) return t.go;
                }
                if (!path.StartsWith("/"))
                    foreach (var g in AllActiveObjects()) { var t = g.transform.Find(path); if (t != null && t.go.activeInHierarchy) return t.go; }
                return null;
            }
            foreach (var g in AllActiveObjects()) if (g.name == path) return g;
            return null;
        }

        // ---------- reflection helpers ----------
        static readonly Dictionary<(Type, string), MethodInfo[]> methodCache = new Dictionary<(Type, string), MethodInfo[]>();
        static MethodInfo[] Methods(Type type, string name)
        {
            var key = (type, name);
            if (methodCache.TryGetValue(key, out var ms)) return ms;
            var list = new List<MethodInfo>();
            for (var t = type; t != null && t != typeof(object); t = t.BaseType)
                foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1
                        && !list.Exists(x => x.GetBaseDefinition() == m.GetBaseDefinition() && x.GetParameters().Length == m.GetParameters().Length))
                        list.Add(m);
            ms = list.ToArray();
            methodCache[key] = ms;
            return ms;
        }
        internal static MethodInfo FindMethod(Type type, string name, object value)
        {
            MethodInfo zero = null, one = null;
            foreach (var m in Methods(type, name))
            {
                var ps = m.GetParameters();
                if (ps.Length == 0) { if (zero == null) zero = m; }
                else if (one == null && (value == null ? !ps[0].ParameterType.IsValueType || Nullable.GetUnderlyingType(ps[0].ParameterType) != null : ps[0].ParameterType.IsInstanceOfType(value))) one = m;
            }
            if (value != null) return one ?? zero;
            return zero ?? one;
        }
        internal static bool HasMethod(Type type, string name) => Methods(type, name).Length > 0;

        /// <summary>Calls a message method by name (any access) like Unity does; returns true when there was one.</summary>
        internal static bool CallMessage(object target, string name, object value = null, bool withValue = false)
        {
            var m = FindMethod(target.GetType(), name, value);
            if (m == null) return false;
            var ps = m.GetParameters();
            object[] args = ps.Length == 0 ? null : new[] { value ?? (ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null) };
            try
            {
                var r = m.Invoke(target, args);
                if (r is IEnumerator e && target is MonoBehaviour mb) Coroutines.Start(mb, e, null);
            }
            catch (TargetInvocationException ex) { Debug.LogException(ex.InnerException ?? ex); }
            return true;
        }
        internal static bool SendMessage(GameObject go, string name, object value)
        {
            if (!go.activeInHierarchy) return false;
            bool any = false;
            foreach (var c in go.components.ToArray())
                if (c is MonoBehaviour && !c.destroyed) any |= CallMessage(c, name, value, true);
            return any;
        }
        static readonly Dictionary<string, Type> typeCache = new Dictionary<string, Type>();
        static int assembliesSeen;
        static readonly HashSet<string> misses = new HashSet<string>();
        /// <summary>Loads the assemblies the loaded ones reference and those beside the program that use the engine
        /// (a stand-in library may not be loaded yet when a prefab names its first type).</summary>
        static void LoadReferences()
        {
            var seen = new HashSet<string>();
            var queue = new Queue<Assembly>(AppDomain.CurrentDomain.GetAssemblies());
            try
            {
                foreach (var f in System.IO.Directory.GetFiles(AppContext.BaseDirectory, "*.dll"))
                {
                    var n = System.IO.Path.GetFileNameWithoutExtension(f);
                    if (n.StartsWith("System") || n.StartsWith("Microsoft") || n.StartsWith("xunit") || n.StartsWith("testhost") || n.StartsWith("NuGet")) continue;
                    try { queue.Enqueue(Assembly.Load(AssemblyName.GetAssemblyName(f))); } catch (Exception) { }
                }
            }
            catch (Exception) { }
            while (queue.Count > 0)
            {
                var a = queue.Dequeue();
                if (!seen.Add(a.FullName)) continue;
                foreach (var r in a.GetReferencedAssemblies())
                {
                    if (seen.Contains(r.FullName) || r.Name.StartsWith("System") || r.Name.StartsWith("Microsoft") || r.Name == "netstandard" || r.Name == "mscorlib") continue;
                    try { queue.Enqueue(Assembly.Load(r)); } catch (Exception) { }
                }
            }
        }
        internal static Type FindType(string name)
        {
            if (typeCache.TryGetValue(name, out var t)) return t;
            int count = AppDomain.CurrentDomain.GetAssemblies().Length;
            if (count != assembliesSeen) { misses.Clear(); LoadReferences(); assembliesSeen = AppDomain.CurrentDomain.GetAssemblies().Length; }
            if (misses.Contains(name)) return null;
            t = SearchType(name);
            if (t != null) typeCache[name] = t; else misses.Add(name);
            return t;
        }
        static Type SearchType(string name)
        {
            Type t = null;
            foreach (var a in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] types;
                try { types = a.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types; }
                foreach (var x in types)
                    if (x != null && (x.FullName == name || x.Name == name))
                        if (t == null || x.FullName == name || (!typeof(Object).IsAssignableFrom(t) && typeof(Object).IsAssignableFrom(x))) t = x;
                if (t != null && t.FullName == name) break;
            }
            return t;
        }

        // ---------- lifecycle ----------
        internal static Component AddComponent(GameObject go, Type type)
        {
            if (go.destroyed) throw new MissingReferenceException("The object of type 'GameObject' has been destroyed but you are still trying to access it.");
            if (type == null || !typeof(Component).IsAssignableFrom(type) || type.IsAbstract) { Debug.LogError("AddComponent: '" + type + "' is not a component type"); return null; }
            if (type == typeof(Transform)) return go.transform;
            foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var rt in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
                    if (rt != null && go.GetComponent(rt) == null && !rt.IsAbstract) AddComponent(go, rt);
            var c = Attach(go, type);
            if (!go.isAsset && go.activeInHierarchy) Activate(c);
            return c;
        }
        internal static Component Attach(GameObject go, Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.go = go;
            go.components.Add(c);
            if (!go.isAsset && c is MonoBehaviour mb) behaviours.Add(mb);
            return c;
        }
        static void Activate(Component c)
        {
            if (c.destroyed) return;
            if (!c.awoken) { c.awoken = true; if (c is MonoBehaviour) CallMessage(c, "Awake"); }
            if (c.destroyed || !c.go.activeInHierarchy) return;
            if ((!(c is Behaviour b) || b.enabledSelf) && !c.enabledCalled)
            {
                c.enabledCalled = true;
                c.EngineEnable();
                if (c is MonoBehaviour) { startsPending = true; CallMessage(c, "OnEnable"); }
            }
        }
        static void Deactivate(Component c)
        {
            if (c.enabledCalled)
            {
                c.enabledCalled = false;
                c.EngineDisable();
                if (c is MonoBehaviour) CallMessage(c, "OnDisable");
            }
        }
        internal static void SetActive(GameObject go, bool value)
        {
            if (go.selfActive == value) return;
            bool was = go.activeInHierarchy;
            go.selfActive = value;
            if (go.isAsset) return;
            bool now = go.activeInHierarchy;
            if (was != now) HierarchyActiveChanged(go, now);
        }
        internal static void ParentChanged(GameObject go, bool wasActive)
        {
            if (go.isAsset) return;
            bool now = go.activeInHierarchy;
            if (wasActive != now) HierarchyActiveChanged(go, now);
        }
        static void HierarchyActiveChanged(GameObject go, bool now)
        {
            if (now)
            {
                foreach (var g in new List<GameObject>(Walk(go, false)))
                    foreach (var c in g.components.ToArray()) { if (g.activeInHierarchy) Activate(c); }
            }
            else
            {
                var list = new List<GameObject>(Walk(go, true));
                foreach (var g in list)
                    foreach (var c in g.components.ToArray())
                    {
                        Deactivate(c);
                        if (c is MonoBehaviour mb) Coroutines.StopAll(mb);
                    }
            }
        }
        internal static void SetEnabled(Behaviour b, bool value)
        {
            if (b.enabledSelf == value) return;
            b.enabledSelf = value;
            if (ReferenceEquals(b.go, null) || b.go.isAsset || !b.go.activeInHierarchy) return;
            if (value) Activate(b); else Deactivate(b);
        }

        internal static void RunStarts()
        {
            for (int pass = 0; pass < 10 && startsPending; pass++)
            {
                startsPending = false;
                foreach (var b in behaviours.ToArray())
                {
                    if (b.started || b.destroyed || !b.enabledCalled) continue;
                    b.started = true;
                    CallMessage(b, "Start");
                }
            }
        }
        static readonly Dictionary<(Type, string), bool> hasCache = new Dictionary<(Type, string), bool>();
        internal static void RunPhase(string name)
        {
            int removed = 0;
            foreach (var b in behaviours.ToArray())
            {
                if (b.destroyed) { removed++; continue; }
                if (!b.started || !b.enabledCalled) continue;
                var key = (b.GetType(), name);
                if (!hasCache.TryGetValue(key, out var has)) hasCache[key] = has = FindMethod(b.GetType(), name, null) != null;
                if (has && !b.destroyed && b.enabledCalled) CallMessage(b, name);
            }
            if (removed > 0) behaviours.RemoveAll(x => x.destroyed);
        }

        // ---------- destruction ----------
        internal static void ScheduleDestroy(Object obj, float t)
        {
            if (t > 0) timedDestroy.Add(new KeyValuePair<float, Object>(Time.time + t, obj));
            else if (!pendingDestroy.Contains(obj)) pendingDestroy.Add(obj);
        }
        internal static void RunTimedDestroys()
        {
            for (int i = 0; i < timedDestroy.Count; i++)
                if (timedDestroy[i].Key <= Time.time) { var o = timedDestroy[i].Value; timedDestroy.RemoveAt(i--); if (Object.Alive(o)) DestroyNow(o); }
        }
        internal static void RunPendingDestroys()
        {
            while (pendingDestroy.Count > 0)
            {
                var list = pendingDestroy.ToArray(); pendingDestroy.Clear();
                foreach (var o in list) if (Object.Alive(o)) { try { DestroyNow(o); } catch (Exception e) { Debug.LogException(e); } }
            }
        }
        internal static bool HasPendingDestroys => pendingDestroy.Count > 0;
        internal static void DestroyNow(Object obj)
        {
            if (obj is GameObject go) DestroyGameObject(go);
            else if (obj is Component c)
            {
                if (c is Transform) { Debug.LogError("Destroying the Transform component is not allowed; destroying its GameObject."); DestroyGameObject(c.go); return; }
                Deactivate(c);
                if (c is MonoBehaviour mb) { Coroutines.StopAll(mb); Invoker.Cancel(mb, null); if (c.awoken) CallMessage(c, "OnDestroy"); }
                c.destroyed = true;
                c.go.components.Remove(c);
            }
            else obj.destroyed = true;
        }
        static void DestroyGameObject(GameObject go)
        {
            if (go.destroyed) return;
            var all = new List<GameObject>(Walk(go, true));
            if (!go.isAsset && go.activeInHierarchy)
                foreach (var g in all) foreach (var c in g.components.ToArray()) Deactivate(c);
            foreach (var g in all)
                foreach (var c in g.components.ToArray())
                    if (c is MonoBehaviour mb) { Coroutines.StopAll(mb); Invoker.Cancel(mb, null); if (c.awoken && !c.destroyed) CallMessage(c, "OnDestroy"); }
            foreach (var g in all) { foreach (var c in g.components) c.destroyed = true; g.destroyed = true; }
            var t = go.transform;
            if (!ReferenceEquals(t.parentT, null)) t.parentT.children.Remove(t);
            roots.Remove(go);
        }
        internal static void KeepOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (ReferenceEquals(go, null)) return;
            go.transform.root.go.keepOnLoad = true;
        }
        internal static void LoadScene()
        {
            foreach (var r in roots.ToArray()) if (!r.keepOnLoad) DestroyNow(r);
            Time.levelLoadTime = Time.time;
            foreach (var b in behaviours.ToArray()) if (!b.destroyed && b.go.activeInHierarchy) CallMessage(b, "OnLevelWasLoaded", 0);
        }

        // ---------- cloning ----------
        internal static Object Clone(Object original, Transform parent, bool worldStays, Vector3? pos, Quaternion? rot)
        {
            if (ReferenceEquals(original, null)) throw new ArgumentException("The Object you want to instantiate is null.");
            if (original.destroyed) throw new MissingReferenceException("The object of type '" + original.GetType().Name + "' has been destroyed but you are still trying to access it.");
            GameObject srcGo = original as GameObject ?? (original as Component)?.gameObject;
            if (ReferenceEquals(srcGo, null))
            {
                var copy = original.CloneShallow();
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<Object, Object>();
            var cloneRoot = CloneTree(srcGo, map);
            foreach (var kv in map)
                if (kv.Key is Component sc && !(sc is Transform)) Serialization.CopyFields(sc, (Component)kv.Value, map);
            cloneRoot.name = srcGo.name + "(Clone)";
            var ct = cloneRoot.transform;
            // make it a scene object
            foreach (var kv in map)
                if (kv.Value is GameObject g) { g.isAsset = false; foreach (var c in g.components) if (c is MonoBehaviour mb) behaviours.Add(mb); }
            if (!ReferenceEquals(parent, null) && !parent.destroyed)
            {
                ct.parentT = parent; parent.children.Add(ct);
                if (pos.HasValue) { ct.position = pos.Value; ct.rotation = rot ?? Quaternion.identity; }
                else if (worldStays) { ct.position = srcGo.transform.position; ct.rotation = srcGo.transform.rotation; }
            }
            else
            {
                roots.Add(cloneRoot);
                if (pos.HasValue) { ct.localPosition = pos.Value; ct.localRotation = rot ?? Quaternion.identity; }
                else if (!ReferenceEquals(srcGo.transform.parentT, null))
                {
                    var st = srcGo.transform;
                    ct.localPosition = st.position; ct.localRotation = st.rotation; ct.localScale = st.lossyScale;
                }
            }
            if (cloneRoot.activeInHierarchy) HierarchyActiveChanged(cloneRoot, true);
            return map[original];
        }
        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
        {
            var g = new GameObject(src.name, true) { layer = src.layer, tag = src.tag, isStatic = src.isStatic };
            g.selfActive = src.selfActive;
            g.hideFlags = src.hideFlags;
            map[src] = g;
            var st = src.transform; var dt = g.transform;
            map[st] = dt;
            dt.localPosition = st.localPosition; dt.localRotation = st.localRotation; dt.localScale = st.localScale;
            foreach (var c in src.components)
            {
                if (c is Transform || c.destroyed) continue;
                var nc = (Component)Activator.CreateInstance(c.GetType(), true);
                nc.go = g; g.components.Add(nc);
                if (c is Behaviour b) ((Behaviour)nc).enabledSelf = b.enabledSelf;
                map[c] = nc;
            }
            foreach (var ch in st.children)
            {
                if (ch.destroyed) continue;
                var cg = CloneTree(ch.go, map);
                cg.transform.parentT = dt; dt.children.Add(cg.transform);
            }
            return g;
        }
    }

    public class MissingReferenceException : Exception
    {
        public MissingReferenceException() { }
        public MissingReferenceException(string message) : base(message) { }
    }
    public class UnassignedReferenceException : Exception
    {
        public UnassignedReferenceException() { }
        public UnassignedReferenceException(string message) : base(message) { }
    }
}
