// Unity stand-in: engine components as plain components holding their values: Renderer family, MeshFilter, Camera,
// Animation/Animator, ParticleSystem, AudioSource/AudioListener, Light, Collider/BoxCollider, Rigidbody.
// Playing things (animations, particles, sounds) count as playing for their length in simulated time.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum PlayMode { StopSameLayer = 0, StopAll = 4 }
    public enum QueueMode { CompleteOthers = 0, PlayNow = 2 }
    public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }
    public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }
    public enum LightType { Spot = 0, Directional = 1, Point = 2, Area = 3 }

    public class Renderer : Component
    {
        [SerializeField] bool m_Enabled = true;
        [SerializeField] Material[] m_Materials = new Material[0];
        bool instanced;
        public bool enabled { get => m_Enabled; set => m_Enabled = value; }
        /// <summary>
        /// True whenever the renderer is enabled and its object active, whereas Unity reports
        /// whether any camera actually sees the renderer.
        /// </summary>
        public bool isVisible => m_Enabled && gameObject.activeInHierarchy;
        public string sortingLayerName { get; set; } = "Default";
        public int sortingLayerID { get; set; }
        public int sortingOrder { get; set; }
        public bool receiveShadows { get; set; }
        /// <summary>
        /// Bounds are centred on the transform with the lossy scale as their size, not taken from a
        /// mesh as in Unity.
        /// </summary>
        public Bounds bounds => new Bounds(transform.position, transform.lossyScale);
        public Material sharedMaterial
        {
            get => m_Materials.Length > 0 ? m_Materials[0] : null;
            set { if (m_Materials.Length == 0) m_Materials = new Material[1]; m_Materials[0] = value; }
        }
        public Material[] sharedMaterials { get => (Material[])m_Materials.Clone(); set => m_Materials = value != null ? (Material[])value.Clone() : new Material[0]; }
        /// <summary>Like Unity: the first access makes per-renderer copies of the shared materials.</summary>
        public Material material
        {
            get { Instance(); if (m_Materials.Length == 0) m_Materials = new[] { new Material((Shader)null) { name = "Default-Material (Instance)" } }; return m_Materials[0]; }
            set { sharedMaterial = value; instanced = true; }
        }
        public Material[] materials { get { Instance(); return (Material[])m_Materials.Clone(); } set { m_Materials = value != null ? (Material[])value.Clone() : new Material[0]; instanced = true; } }
        void Instance()
        {
            if (instanced) return;
            instanced = true;
            for (int i = 0; i < m_Materials.Length; i++)
                if (m_Materials[i] != null) m_Materials[i] = new Material(m_Materials[i]) { name = m_Materials[i].name + " (Instance)" };
        }
    }
    public class MeshRenderer : Renderer { }
    public class SkinnedMeshRenderer : Renderer { public Mesh sharedMesh { get; set; } }
    public sealed class MeshFilter : Component
    {
        [SerializeField] Mesh m_Mesh;
        public Mesh sharedMesh { get => m_Mesh; set => m_Mesh = value; }
        /// <summary>
        /// Unlike Unity, which makes and returns a per-filter copy of the shared mesh on first
        /// access, this returns the shared mesh itself, creating an empty one only when none is
        /// set.
        /// </summary>
        public Mesh mesh { get => m_Mesh ?? (m_Mesh = new Mesh { name = "Mesh" }); set => m_Mesh = value; }
    }

    public sealed class Camera : Behaviour
    {
        /// <summary>
        /// These defaults (orthographic, size 1, clip planes at -2 and 2, depth-only clear) differ
        /// from a new Unity camera, which is perspective with a near plane of 0.3 and a far plane
        /// of 1000.
        /// </summary>
        public float orthographicSize = 1f;
        public bool orthographic = true;
        public float fieldOfView = 60f;
        public float nearClipPlane = -2f, farClipPlane = 2f;
        public float depth;
        public int cullingMask = -1;
        public int eventMask = -1;
        public CameraClearFlags clearFlags = CameraClearFlags.Depth;
        public Color backgroundColor = Color.black;
        public Rect rect = new Rect(0, 0, 1, 1);
        public RenderTexture targetTexture;
        public bool useOcclusionCulling;
        /// <summary>
        /// Always gives the main camera, unlike Unity, where current is only set while a camera is
        /// rendering.
        /// </summary>
        public static Camera current => main;
        /// <summary>
        /// With no enabled camera tagged MainCamera this falls back to the first enabled camera,
        /// where Unity gives null.
        /// </summary>
        public static Camera main
        {
            get
            {
                Camera first = null;
                foreach (var o in Engine.FindObjects(typeof(Camera)))
                {
                    var c = (Camera)o;
                    if (!c.enabled) continue;
                    if (c.CompareTag("MainCamera")) return c;
                    if (first == null) first = c;
                }
                return first;
            }
        }
        public static Camera[] allCameras { get { var l = new List<Camera>(); foreach (var o in Engine.FindObjects(typeof(Camera))) if (((Camera)o).enabled) l.Add((Camera)o); return l.ToArray(); } }
        public static int allCamerasCount => allCameras.Length;
        public float aspect => pixelHeight > 0 ? (float)pixelWidth / pixelHeight : 1f;
        public Rect pixelRect => new Rect(rect.x * TargetW, rect.y * TargetH, rect.width * TargetW, rect.height * TargetH);
        public int pixelWidth => (int)(rect.width * TargetW);
        public int pixelHeight => (int)(rect.height * TargetH);
        int TargetW => targetTexture != null ? targetTexture.width : Screen.width;
        int TargetH => targetTexture != null ? targetTexture.height : Screen.height;
        /// <summary>
        /// Empty in this stub, so nothing is drawn into targetTexture.
        /// </summary>
        public void Render() { }

        float HalfH(float dist) => orthographic ? orthographicSize : Math.Abs(dist) * (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
        public Vector3 WorldToViewportPoint(Vector3 p)
        {
            var l = transform.InverseTransformPoint(p);
            float hh = HalfH(l.z), hw = hh * aspect;
            if (hh == 0) hh = hw = 1;
            return new Vector3(l.x / hw * 0.5f + 0.5f, l.y / hh * 0.5f + 0.5f, l.z);
        }
        public Vector3 ViewportToWorldPoint(Vector3 v)
        {
            float hh = HalfH(v.z), hw = hh * aspect;
            return transform.TransformPoint(new Vector3((v.x - 0.5f) * 2f * hw, (v.y - 0.5f) * 2f * hh, v.z));
        }
        public Vector3 ViewportToScreenPoint(Vector3 v) { var r = pixelRect; return new Vector3(r.x + v.x * r.width, r.y + v.y * r.height, v.z); }
        public Vector3 ScreenToViewportPoint(Vector3 s) { var r = pixelRect; return new Vector3(r.width != 0 ? (s.x - r.x) / r.width : 0, r.height != 0 ? (s.y - r.y) / r.height : 0, s.z); }
        public Vector3 WorldToScreenPoint(Vector3 p) => ViewportToScreenPoint(WorldToViewportPoint(p));
        public Vector3 ScreenToWorldPoint(Vector3 s) => ViewportToWorldPoint(ScreenToViewportPoint(s));
        public Ray ScreenPointToRay(Vector3 s) => ViewportPointToRay(ScreenToViewportPoint(s));
        public Ray ViewportPointToRay(Vector3 v)
        {
            var near = ViewportToWorldPoint(new Vector3(v.x, v.y, nearClipPlane));
            var far = ViewportToWorldPoint(new Vector3(v.x, v.y, farClipPlane));
            return new Ray(near, far - near);
        }
    }

    public sealed class AnimationClip : Object
    {
        public float length = 1f;
        public float frameRate = 30f;
        public WrapMode wrapMode;
        public bool legacy = true;
        [SerializeField] List<AnimationEvent> m_Events = new List<AnimationEvent>();
        /// <summary>The clip's events, in time order; each calls its function on the playing object (SendMessage).</summary>
        public AnimationEvent[] events { get => m_Events.ToArray(); set { m_Events = new List<AnimationEvent>(value ?? new AnimationEvent[0]); m_Events.Sort((a, b) => a.time.CompareTo(b.time)); } }
        public void AddEvent(AnimationEvent evt) { m_Events.Add(evt); m_Events.Sort((a, b) => a.time.CompareTo(b.time)); }
    }
    public sealed class AnimationEvent
    {
        public float time;
        public string functionName;
        public string stringParameter;
        public float floatParameter;
        public int intParameter;
        public Object objectReferenceParameter;
        public SendMessageOptions messageOptions = SendMessageOptions.DontRequireReceiver;
    }
    public sealed class AnimationState
    {
        public string name;
        public AnimationClip clip;
        public float speed = 1f;
        public float weight = 1f;
        public bool enabled;
        public WrapMode wrapMode;
        internal float startTime;
        internal float fired = -1f;   // clip time up to which its events have fired
        public float length => clip != null ? clip.length : 0f;
        public float time { get => enabled ? (Time.time - startTime) * speed : 0f; set => startTime = Time.time - (speed != 0 ? value / speed : value); }
        public float normalizedTime { get => length > 0 ? time / length : 1f; set => time = value * length; }
    }
    public sealed class Animation : Behaviour, IEnumerable
    {
        [SerializeField] AnimationClip m_Animation;
        [SerializeField] List<AnimationClip> m_Animations = new List<AnimationClip>();
        public bool playAutomatically = true;
        public WrapMode wrapMode;
        readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
        readonly Queue<string> queued = new Queue<string>();

        public AnimationClip clip { get => m_Animation; set => m_Animation = value; }
        public AnimationState this[string name] => State(name);
        AnimationState State(string name)
        {
            if (name == null) return null;
            if (!states.TryGetValue(name, out var s))
            {
                // An unknown name gets an empty clip of length 1, so the indexer and Play succeed
                // for it, whereas Unity gives null and Play returns false when no clip has that
                // name.
                var c = GetClip(name) ?? new AnimationClip { name = name };
                states[name] = s = new AnimationState { name = name, clip = c, wrapMode = c.wrapMode };
            }
            return s;
        }
        bool Running(AnimationState s)
        {
            if (!s.enabled) return false;
            var wm = s.wrapMode != WrapMode.Default ? s.wrapMode : wrapMode;
            if (wm == WrapMode.Loop || wm == WrapMode.PingPong || wm == WrapMode.ClampForever) return true;
            if (s.time < s.length) return true;
            s.enabled = false;
            if (queued.Count > 0) { var n = queued.Dequeue(); var q = State(n); q.enabled = true; q.startTime = s.startTime + s.length / Math.Max(0.0001f, s.speed); return Running(q); }
            return false;
        }
        public bool isPlaying { get { foreach (var s in new List<AnimationState>(states.Values)) if (Running(s)) return true; return false; } }
        public bool IsPlaying(string name) => states.TryGetValue(name, out var s) && Running(s);
        public bool Play() => Play(m_Animation != null ? m_Animation.name : null, PlayMode.StopSameLayer);
        /// <summary>
        /// The play mode is ignored here.
        /// </summary>
        public bool Play(PlayMode mode) => Play();
        public bool Play(string animation) => Play(animation, PlayMode.StopSameLayer);
        public bool Play(string animation, PlayMode mode)
        {
            if (animation == null) return false;
            Stop(); queued.Clear();
            var s = State(animation); s.enabled = true; s.startTime = Time.time; s.fired = -1f;
            if (!playing.Contains(this)) playing.Add(this);
            return true;
        }

        // Animation events: each frame (after Update, before LateUpdate, as the engine samples
        // animations) a playing clip fires the events its time has passed, up to the clip's end.
        static readonly List<Animation> playing = new List<Animation>();
        internal static void Reset() => playing.Clear();
        internal static void Tick()
        {
            foreach (var a in playing.ToArray())
            {
                if (!Object.Alive(a)) { playing.Remove(a); continue; }
                if (a.isActiveAndEnabled) a.FireEvents();
                if (!a.isPlaying) playing.Remove(a);
            }
        }
        void FireEvents()
        {
            foreach (var s in new List<AnimationState>(states.Values))
            {
                if (!s.enabled || s.clip == null) continue;
                var wm = s.wrapMode != WrapMode.Default ? s.wrapMode : wrapMode;
                bool loop = wm == WrapMode.Loop || wm == WrapMode.PingPong;
                float t = s.time, len = s.length;
                if (!loop) t = Math.Min(t, len);
                else if (len > 0 && t - s.fired > len) s.fired = t - len;   // at most one round a frame
                float start = s.startTime;
                foreach (var e in s.clip.events)
                {
                    float et = e.time;
                    if (loop && len > 0) { et += (float)Math.Floor(Math.Max(0f, s.fired) / len) * len; if (et <= s.fired) et += len; }
                    if (et <= s.fired || et > t) continue;
                    s.fired = et;
                    object arg = e.objectReferenceParameter != null ? e.objectReferenceParameter : e.stringParameter != null ? e.stringParameter : null;
                    if (arg != null) gameObject.SendMessage(e.functionName, arg, e.messageOptions);
                    else gameObject.SendMessage(e.functionName, null, e.messageOptions);
                    if (!s.enabled || s.startTime != start || !isActiveAndEnabled) break;   // the event played another clip
                }
                if (s.enabled && s.startTime == start) s.fired = Math.Max(s.fired, t);
            }
        }
        public AnimationState PlayQueued(string animation) => PlayQueued(animation, QueueMode.CompleteOthers);
        public AnimationState PlayQueued(string animation, QueueMode queue)
        {
            if (queue == QueueMode.PlayNow || !isPlaying) { Play(animation); return State(animation); }
            queued.Enqueue(animation);
            return State(animation);
        }
        /// <summary>
        /// Both overloads switch clips at once with no blend, and fadeLength is ignored.
        /// </summary>
        public void CrossFade(string animation) => Play(animation);
        public void CrossFade(string animation, float fadeLength) => Play(animation);
        public void Stop() { foreach (var s in states.Values) s.enabled = false; queued.Clear(); }
        public void Stop(string name) { if (states.TryGetValue(name, out var s)) s.enabled = false; }
        public void Rewind() { foreach (var s in states.Values) { s.startTime = Time.time; s.fired = -1f; } }
        public void Rewind(string name) { if (states.TryGetValue(name, out var s)) { s.startTime = Time.time; s.fired = -1f; } }
        /// <summary>
        /// Empty in this stub.
        /// </summary>
        public void Sample() { }
        public AnimationClip GetClip(string name)
        {
            if (m_Animation != null && m_Animation.name == name) return m_Animation;
            foreach (var c in m_Animations) if (c != null && c.name == name) return c;
            return null;
        }
        public void AddClip(AnimationClip clip, string newName) { if (clip != null) { var c = (AnimationClip)Object.Instantiate(clip); c.name = newName; m_Animations.Add(c); } }
        public void RemoveClip(string name) { m_Animations.RemoveAll(c => c != null && c.name == name); states.Remove(name); }
        public int GetClipCount() => m_Animations.Count;
        public IEnumerator GetEnumerator() { foreach (var c in m_Animations) if (c != null) State(c.name); return new List<AnimationState>(states.Values).GetEnumerator(); }
        internal override void EngineEnable() { if (playAutomatically && m_Animation != null) Play(); }
    }

    public struct AnimatorStateInfo
    {
        internal int hash;
        internal float norm, len;
        public bool IsName(string name) => hash == Animator.StringToHash(name);
        /// <summary>
        /// All three hashes are the same string hash of the bare state name, unlike Unity, where
        /// the full-path hash also covers the layer.
        /// </summary>
        public int fullPathHash => hash;
        public int shortNameHash => hash;
        public int nameHash => hash;
        public float normalizedTime => norm;
        public float length => len;
        /// <summary>
        /// Fixed values in this stub: no state loops and no tag matches.
        /// </summary>
        public bool loop => false;
        public bool IsTag(string tag) => false;
    }
    public sealed class Animator : Behaviour
    {
        /// <summary>
        /// Parameters are only stored here; no state machine reads them, so they never change the
        /// current state.
        /// </summary>
        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        string state = "";
        float stateStart;
        public float speed { get; set; } = 1f;
        public bool applyRootMotion { get; set; }
        public static int StringToHash(string name) { unchecked { int h = 23; foreach (var ch in name ?? "") h = h * 31 + ch; return h; } }
        public void SetBool(string name, bool value) => parameters[name] = value;
        public bool GetBool(string name) => parameters.TryGetValue(name, out var v) && v is bool b && b;
        public void SetInteger(string name, int value) => parameters[name] = value;
        public int GetInteger(string name) => parameters.TryGetValue(name, out var v) && v is int i ? i : 0;
        public void SetFloat(string name, float value) => parameters[name] = value;
        public float GetFloat(string name) => parameters.TryGetValue(name, out var v) && v is float f ? f : 0f;
        public void SetTrigger(string name) => parameters[name] = true;
        public void ResetTrigger(string name) => parameters.Remove(name);
        public void Play(string stateName) => Play(stateName, -1, 0f);
        public void Play(string stateName, int layer) => Play(stateName, layer, 0f);
        /// <summary>
        /// The normalized time is subtracted from Time.time as seconds, and the layer is ignored.
        /// </summary>
        public void Play(string stateName, int layer, float normalizedTime) { state = stateName ?? ""; stateStart = Time.time - normalizedTime; }
        public void CrossFade(string stateName, float transitionDuration) => Play(stateName);
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo { hash = StringToHash(state), norm = (Time.time - stateStart) * speed, len = 1f };
    }

    public sealed class ParticleSystem : Component
    {
        public float duration = 1f;
        public bool loop;
        public bool playOnAwake = true;
        public float playbackSpeed = 1f;
        public float startSize = 1f;
        public float startLifetime = 1f;
        public float startSpeed = 1f;
        public Color startColor = Color.white;
        public float emissionRate = 10f;
        [SerializeField] bool m_EnableEmission = true;
        bool playing, paused;
        float startTime, pausedAt;
        public bool enableEmission { get => m_EnableEmission; set => m_EnableEmission = value; }
        float Elapsed => (paused ? pausedAt : Time.time) - startTime;
        public bool isPlaying => playing && !paused && (loop || Elapsed * playbackSpeed < duration + startLifetime);
        public bool isPaused => paused;
        public bool isStopped => !isPlaying && !paused;
        public bool isEmitting => isPlaying && m_EnableEmission;
        /// <summary>
        /// Gives only 0 or 1 here; there are no real particles.
        /// </summary>
        public int particleCount => isEmitting ? 1 : 0;
        public float time => playing ? Elapsed * playbackSpeed : 0f;
        IEnumerable<ParticleSystem> Tree(bool withChildren) => withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };
        public void Play() => Play(true);
        public void Play(bool withChildren) { foreach (var p in Tree(withChildren)) { if (!p.paused) p.startTime = Time.time; else p.startTime += Time.time - p.pausedAt; p.playing = true; p.paused = false; } }
        public void Stop() => Stop(true);
        public void Stop(bool withChildren) { foreach (var p in Tree(withChildren)) { p.playing = false; p.paused = false; } }
        public void Pause() => Pause(true);
        public void Pause(bool withChildren) { foreach (var p in Tree(withChildren)) if (p.playing && !p.paused) { p.paused = true; p.pausedAt = Time.time; } }
        public void Clear() => Clear(true);
        /// <summary>
        /// Clear, Simulate and Emit have empty bodies in this stub.
        /// </summary>
        public void Clear(bool withChildren) { }
        public void Simulate(float t) { }
        public void Emit(int count) { }
        public bool IsAlive() => IsAlive(true);
        public bool IsAlive(bool withChildren) { foreach (var p in Tree(withChildren)) if (p.isPlaying || p.paused) return true; return false; }
        internal override void EngineEnable() { if (playOnAwake) Play(false); }
        internal override void EngineDisable() { playing = false; }
    }

    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public bool playOnAwake = true;
        public bool mute;
        public float volume = 1f;
        public float pitch = 1f;
        public int priority = 128;
        bool playing, paused;
        float startTime, pausedAt;
        float Elapsed => (paused ? pausedAt : Time.time) - startTime;
        public bool isPlaying => playing && !paused && clip != null && (loop || Elapsed < clip.length);
        public float time { get => playing && clip != null && clip.length > 0 ? (loop ? Elapsed % clip.length : Math.Min(Elapsed, clip.length)) : 0f; set => startTime = (paused ? pausedAt : Time.time) - value; }
        public void Play() { startTime = Time.time; playing = true; paused = false; }
        /// <summary>
        /// Both overloads ignore the delay and start at once.
        /// </summary>
        public void Play(ulong delay) => Play();
        public void PlayDelayed(float delay) => Play();
        /// <summary>
        /// Both PlayOneShot overloads do nothing here, so no play state changes.
        /// </summary>
        public void PlayOneShot(AudioClip c) { }
        public void PlayOneShot(AudioClip c, float volumeScale) { }
        public void Pause() { if (playing && !paused) { paused = true; pausedAt = Time.time; } }
        public void UnPause() { if (paused) { startTime += Time.time - pausedAt; paused = false; } }
        public void Stop() { playing = false; paused = false; }
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position) => PlayClipAtPoint(clip, position, 1f);
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume)
        {
            if (clip == null) return;
            var go = new GameObject("One shot audio");
            go.transform.position = position;
            var s = go.AddComponent<AudioSource>();
            s.clip = clip; s.volume = volume; s.Play();
            Object.Destroy(go, Math.Max(clip.length, 0.01f));
        }
        internal override void EngineEnable() { if (playOnAwake && clip != null) Play(); }
        internal override void EngineDisable() { playing = false; }
    }
    public sealed class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
        public static bool pause { get; set; }
    }

    public sealed class Light : Behaviour
    {
        public Color color = Color.white;
        public float intensity = 1f;
        public float range = 10f;
        public LightType type = LightType.Point;
    }

    public class Collider : Component
    {
        [SerializeField] bool m_Enabled = true;
        public bool isTrigger;
        public bool enabled { get => m_Enabled; set => m_Enabled = value; }
        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();
        /// <summary>
        /// A zero-size box at the object's position; SphereCollider keeps this, unlike Unity, where
        /// sphere bounds cover the radius.
        /// </summary>
        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
    }
    public sealed class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;
        public override Bounds bounds => new Bounds(transform.TransformPoint(center), Vector3.Scale(size, transform.lossyScale));
    }
    public sealed class SphereCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public float radius = 0.5f;
    }
    public sealed class Rigidbody : Component
    {
        public bool isKinematic;
        public bool useGravity = true;
        public float mass = 1f;
        public Vector3 velocity;
    }
}
