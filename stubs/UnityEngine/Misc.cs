// Unity stand-in: immediate-mode GUI (recorded as text, no drawing), Social, the Android Java bridge (plain stand-ins, no Java),
// LayerMask, Hash128 and the inspector/serialization attributes.
using System;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    public class GUIContent { public string text; public Texture image; public GUIContent() { } public GUIContent(string text) { this.text = text; } }
    public class GUIStyle { public int fontSize; public FontStyle fontStyle; public Color normalTextColor; }
    public sealed class GUILayoutOption { }
    /// <summary>
    /// Immediate-mode GUI: each frame's OnGUI pass records the labels and buttons it draws (the `screen` command prints
    /// them); a typed `click <button text>` makes that button's next GUI.Button call return true.
    /// </summary>
    public static class GUI
    {
        public static Color color { get; set; } = Color.white;
        public static int depth { get; set; }
        internal static List<string> drawn = new List<string>(), drawing = new List<string>();
        internal static string pendingClick;
        internal static void BeginPass() { drawing = new List<string>(); }
        internal static void EndPass() { drawn = drawing; }
        internal static bool HasButton(string text) => drawn.Contains("button \"" + text + "\"");
        public static void Label(Rect position, string text) { drawing.Add("label \"" + text + "\""); }
        public static void Label(Rect position, string text, GUIStyle style) { Label(position, text); }
        /// <summary>
        /// An empty or null text records nothing, so a box with no text is invisible to the screen
        /// listing, and the style argument is ignored throughout.
        /// </summary>
        public static void Box(Rect position, string text) { if (!string.IsNullOrEmpty(text)) Label(position, text); }
        public static void Box(Rect position, string text, GUIStyle style) { Box(position, text); }
        public static bool Button(Rect position, string text)
        {
            drawing.Add("button \"" + text + "\"");
            // One typed click fires only the first button drawn with matching text, because the
            // match is cleared here; later buttons with the same text return false that pass.
            if (pendingClick != text) return false;
            pendingClick = null;
            return true;
        }
        public static bool Button(Rect position, string text, GUIStyle style) => Button(position, text);
    }
    public static class GUILayout
    {
        public static void Label(string text, params GUILayoutOption[] options) { GUI.Label(default, text); }
        public static bool Button(string text, params GUILayoutOption[] options) => GUI.Button(default, text);
    }
    public class GUIUtility
    {
        static string clipboard = "";
        /// <summary>
        /// The copy buffer is an in-process string, not the system clipboard that Unity reads and
        /// writes, and setting null stores an empty string.
        /// </summary>
        internal static string systemCopyBuffer { get => clipboard; set => clipboard = value ?? ""; }
    }

    public static class Social
    {
        static ISocialPlatform active;
        public static ISocialPlatform Active { get => active ?? (active = new Local()); set => active = value; }
        public static ILocalUser localUser => Active.localUser;

        /// <summary>The default platform: no social service on this machine, so sign-in fails.</summary>
        class Local : ISocialPlatform
        {
            readonly LocalUser user = new LocalUser();
            public ILocalUser localUser => user;
            public void Authenticate(ILocalUser u, Action<bool> callback) => callback?.Invoke(false);
        }
        class LocalUser : ILocalUser
        {
            public bool authenticated => false;
            public string id => "0";
            public string userName => "";
            public Texture2D image => null;
            public bool underage => false;
            public void Authenticate(Action<bool> callback) => callback?.Invoke(false);
            public void Authenticate(Action<bool, string> callback) => callback?.Invoke(false, "no social platform");
        }
    }

    public delegate void AndroidJavaRunnable();

    public class AndroidJavaObject : IDisposable
    {
        public AndroidJavaObject(string className, params object[] args) { }
        /// <summary>
        /// A runnable passed to runOnUiThread runs at once on the calling thread instead of being
        /// posted to the Android UI thread; every other call does nothing.
        /// </summary>
        public void Call(string methodName, params object[] args) { if (methodName == "runOnUiThread" && args.Length > 0 && args[0] is AndroidJavaRunnable r) r(); }
        public T Call<T>(string methodName, params object[] args) => default(T);
        public void CallStatic(string methodName, params object[] args) { }
        public T CallStatic<T>(string methodName, params object[] args) => default(T);
        public T Get<T>(string fieldName) => default(T);
        public void Set<T>(string fieldName, T val) { }
        /// <summary>There is no Java VM here: static fields read as null/zero.</summary>
        public T GetStatic<T>(string fieldName) => default(T);
        public void SetStatic<T>(string fieldName, T val) { }
        public void Dispose() { }
    }
    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
    public static class AndroidJNI
    {
        /// <summary>
        /// Nothing is attached; both calls just report success.
        /// </summary>
        public static int AttachCurrentThread() => 0;
        public static int DetachCurrentThread() => 0;
    }

    public struct LayerMask
    {
        /// <summary>
        /// Only the built-in layers 0 to 5 exist, so a project's own layer names give -1 from
        /// NameToLayer and are left out of GetMask.
        /// </summary>
        static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };
        public int value;
        public static implicit operator int(LayerMask m) => m.value;
        public static implicit operator LayerMask(int v) => new LayerMask { value = v };
        public static int NameToLayer(string layerName) => Array.IndexOf(names, layerName);
        public static string LayerToName(int layer) => layer >= 0 && layer < names.Length ? names[layer] : "";
        public static int GetMask(params string[] layerNames) { int m = 0; foreach (var n in layerNames) { int l = NameToLayer(n); if (l >= 0) m |= 1 << l; } return m; }
    }

    public struct Hash128 : IEquatable<Hash128>
    {
        readonly ulong a, b;
        public Hash128(uint u0, uint u1, uint u2, uint u3) { a = ((ulong)u0 << 32) | u1; b = ((ulong)u2 << 32) | u3; }
        public bool isValid => a != 0 || b != 0;
        public static Hash128 Parse(string hashString)
        {
            hashString = (hashString ?? "").PadRight(32, '0');
            uint P(int i) => Convert.ToUInt32(hashString.Substring(i * 8, 8), 16);
            try { return new Hash128(P(0), P(1), P(2), P(3)); } catch (FormatException) { return new Hash128(); }
        }
        public override string ToString() => a.ToString("x16") + b.ToString("x16");
        public bool Equals(Hash128 o) => a == o.a && b == o.b;
        public override bool Equals(object o) => o is Hash128 h && Equals(h);
        public override int GetHashCode() => a.GetHashCode() ^ b.GetHashCode();
        public static bool operator ==(Hash128 x, Hash128 y) => x.Equals(y);
        public static bool operator !=(Hash128 x, Hash128 y) => !x.Equals(y);
    }

    // ---- attributes ----
    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public sealed class DisallowMultipleComponent : Attribute { }
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)] public class PropertyAttribute : Attribute { }
    public sealed class TooltipAttribute : PropertyAttribute { public readonly string tooltip; public TooltipAttribute(string tooltip) { this.tooltip = tooltip; } }
    public sealed class HeaderAttribute : PropertyAttribute { public readonly string header; public HeaderAttribute(string header) { this.header = header; } }
    public sealed class RangeAttribute : PropertyAttribute { public readonly float min, max; public RangeAttribute(float min, float max) { this.min = min; this.max = max; } }
    public sealed class SpaceAttribute : PropertyAttribute { public readonly float height; public SpaceAttribute() { height = 8f; } public SpaceAttribute(float height) { this.height = height; } }
    /// <summary>
    /// The line counts are dropped; Unity keeps them in fields for the inspector.
    /// </summary>
    public sealed class MultilineAttribute : PropertyAttribute { public MultilineAttribute() { } public MultilineAttribute(int lines) { } }
    public sealed class TextAreaAttribute : PropertyAttribute { public TextAreaAttribute() { } public TextAreaAttribute(int minLines, int maxLines) { } }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0, m_Type1, m_Type2;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
        public RequireComponent(Type requiredComponent, Type requiredComponent2) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; }
        public RequireComponent(Type requiredComponent, Type requiredComponent2, Type requiredComponent3) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; m_Type2 = requiredComponent3; }
    }
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class AddComponentMenu : Attribute
    {
        public AddComponentMenu(string menuName) { componentMenu = menuName; }
        public AddComponentMenu(string menuName, int order) { componentMenu = menuName; componentOrder = order; }
        public string componentMenu { get; }
        public int componentOrder { get; }
    }
    /// <summary>
    /// The item name is not kept, unlike Unity's menuItem field.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)] public sealed class ContextMenu : Attribute { public ContextMenu(string itemName) { } }
    /// <summary>
    /// There is no constructor taking a RuntimeInitializeLoadType here.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)] public sealed class RuntimeInitializeOnLoadMethodAttribute : Attribute { }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser : IUserProfile
    {
        void Authenticate(Action<bool> callback);
        bool authenticated { get; }
        bool underage { get; }
    }
    public interface IUserProfile
    {
        string userName { get; }
        string id { get; }
        Texture2D image { get; }
    }
    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void Authenticate(ILocalUser user, Action<bool> callback);
    }
}
