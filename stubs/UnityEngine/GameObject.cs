// Unity stand-in: GameObject (components, activation, layer/tag, Find, messages).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool selfActive = true;
        internal bool isAsset;          // a loaded prefab: never in the scene, no lifecycle
        internal bool keepOnLoad;
        internal string assetPath;
        Transform trans;
        /// <summary>
        /// Any int is accepted here, whereas Unity only takes layers in the range 0 to 31 and
        /// reports an error for others.
        /// </summary>
        public int layer;
        string tagValue = "Untagged";
        public bool isStatic;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, false) { }
        public GameObject(string name, params Type[] components) : this(name, false)
        {
            foreach (var t in components) AddComponent(t);
        }
        internal GameObject(string name, bool asAsset)
        {
            base.name = name ?? "";
            isAsset = asAsset;
            trans = new Transform();
            trans.go = this;
            components.Add(trans);
            if (!asAsset) Engine.Register(this);
        }

        public Transform transform => trans;
        public GameObject gameObject => this;
        /// <summary>
        /// Any string is stored here, whereas Unity throws when the tag is not defined in the
        /// project's tag list; CompareTag and the tag searches below likewise never report
        /// undefined tags in this stub.
        /// </summary>
        public string tag { get => tagValue; set => tagValue = value ?? "Untagged"; }
        public bool CompareTag(string t) => tagValue == t;

        public bool activeSelf => selfActive;
        public bool activeInHierarchy
        {
            get
            {
                for (var t = trans; !ReferenceEquals(t, null); t = t.parentT) if (!t.go.selfActive) return false;
                return !isAsset && !destroyed;
            }
        }
        [Obsolete] public bool active { get => activeInHierarchy; set => SetActive(value); }
        public void SetActive(bool value) => Engine.SetActive(this, value);
        /// <summary>
        /// Only this object's own active flag is set here, whereas Unity's SetActiveRecursively
        /// also sets the flag on every descendant.
        /// </summary>
        [Obsolete] public void SetActiveRecursively(bool state) { SetActive(state); }

        // --- components ---
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type) => Engine.AddComponent(this, type);
        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(Type type)
        {
            foreach (var c in components) if (!c.destroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }
        public Component GetComponent(string type)
        {
            foreach (var c in components) if (!c.destroyed && (c.GetType().Name == type || c.GetType().FullName == type)) return c;
            return null;
        }
        public bool TryGetComponent<T>(out T component) { component = GetComponent<T>(); return component != null; }
        public T[] GetComponents<T>() { var l = new List<T>(); GetComponents(l); return l.ToArray(); }
        public void GetComponents<T>(List<T> results) { results.Clear(); foreach (var c in components) if (!c.destroyed && c is T t) results.Add(t); }
        public Component[] GetComponents(Type type) { var l = new List<Component>(); foreach (var c in components) if (!c.destroyed && type.IsInstanceOfType(c)) l.Add(c); return l.ToArray(); }
        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive) => (T)(object)GetComponentInChildren(typeof(T), includeInactive);
        public Component GetComponentInChildren(Type type) => GetComponentInChildren(type, false);
        public Component GetComponentInChildren(Type type, bool includeInactive)
        {
            foreach (var go in Engine.Walk(this, includeInactive))
            {
                var c = go.GetComponent(type);
                if (c != null) return c;
            }
            return null;
        }
        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) { var l = new List<T>(); GetComponentsInChildren(includeInactive, l); return l.ToArray(); }
        public void GetComponentsInChildren<T>(List<T> results) => GetComponentsInChildren(false, results);
        public void GetComponentsInChildren<T>(bool includeInactive, List<T> results)
        {
            results.Clear();
            foreach (var go in Engine.Walk(this, includeInactive))
                foreach (var c in go.components) if (!c.destroyed && c is T t) results.Add(t);
        }
        public Component[] GetComponentsInChildren(Type type) => GetComponentsInChildren(type, false);
        public Component[] GetComponentsInChildren(Type type, bool includeInactive)
        {
            var l = new List<Component>();
            foreach (var go in Engine.Walk(this, includeInactive))
                foreach (var c in go.components) if (!c.destroyed && type.IsInstanceOfType(c)) l.Add(c);
            return l.ToArray();
        }
        public T GetComponentInParent<T>() => (T)(object)GetComponentInParent(typeof(T));
        public Component GetComponentInParent(Type type)
        {
            for (var t = trans; !ReferenceEquals(t, null); t = t.parentT)
            {
                if (!t.go.activeInHierarchy && !isAsset) continue;
                var c = t.go.GetComponent(type);
                if (c != null) return c;
            }
            return null;
        }
        public T[] GetComponentsInParent<T>() => GetComponentsInParent<T>(false);
        public T[] GetComponentsInParent<T>(bool includeInactive)
        {
            var l = new List<T>();
            for (var t = trans; !ReferenceEquals(t, null); t = t.parentT)
            {
                if (!includeInactive && !t.go.activeInHierarchy && !isAsset) continue;
                foreach (var c in t.go.components) if (!c.destroyed && c is T x) l.Add(x);
            }
            return l.ToArray();
        }

        // --- messages ---
        public void SendMessage(string methodName) => SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, object value) => SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            if (!Engine.SendMessage(this, methodName, value) && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver! (" + name + ")");
        }
        public void BroadcastMessage(string methodName) => BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver);
        public void BroadcastMessage(string methodName, object parameter) => BroadcastMessage(methodName, parameter, SendMessageOptions.RequireReceiver);
        public void BroadcastMessage(string methodName, SendMessageOptions options) => BroadcastMessage(methodName, null, options);
        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
        {
            bool any = false;
            foreach (var go in Engine.Walk(this, false)) any |= Engine.SendMessage(go, methodName, parameter);
            if (!any && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("BroadcastMessage " + methodName + " has no receiver! (" + name + ")");
        }
        public void SendMessageUpwards(string methodName) => SendMessageUpwards(methodName, null, SendMessageOptions.RequireReceiver);
        public void SendMessageUpwards(string methodName, object value) => SendMessageUpwards(methodName, value, SendMessageOptions.RequireReceiver);
        public void SendMessageUpwards(string methodName, SendMessageOptions options) => SendMessageUpwards(methodName, null, options);
        public void SendMessageUpwards(string methodName, object value, SendMessageOptions options)
        {
            bool any = false;
            for (var t = trans; !ReferenceEquals(t, null); t = t.parentT) any |= Engine.SendMessage(t.go, methodName, value);
            if (!any && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessageUpwards " + methodName + " has no receiver! (" + name + ")");
        }

        // --- finding ---
        public static GameObject Find(string name) => Engine.FindGameObject(name);
        public static GameObject FindWithTag(string tag) => FindGameObjectWithTag(tag);
        public static GameObject FindGameObjectWithTag(string tag)
        {
            foreach (var go in Engine.AllActiveObjects()) if (go.tagValue == tag) return go;
            return null;
        }
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            var l = new List<GameObject>();
            foreach (var go in Engine.AllActiveObjects()) if (go.tagValue == tag) l.Add(go);
            return l.ToArray();
        }
        public static GameObject CreatePrimitive(PrimitiveType type)
        {
            var go = new GameObject(type.ToString());
            // Every primitive gets a BoxCollider here, whereas Unity gives a sphere a
            // SphereCollider, a capsule or cylinder a CapsuleCollider and a plane or quad a
            // MeshCollider. Unity also assigns the primitive's mesh to the MeshFilter, which this
            // stub does not do.
            go.AddComponent<MeshFilter>(); go.AddComponent<MeshRenderer>(); go.AddComponent<BoxCollider>();
            return go;
        }
    }

    public enum PrimitiveType { Sphere, Capsule, Cylinder, Cube, Plane, Quad }
}
