// Unity stand-in: UnityEngine.SceneManagement (SceneManager, Scene, LoadSceneMode), UnityEngine.UI (Text, Slider),
// UnityEngine.EventSystems (EventSystem) and UnityEngine.Events (UnityAction, UnityEvent).
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    public struct Scene
    {
        internal string sceneName; internal int index;
        public string name => sceneName;
        public int buildIndex => index;
        /// <summary>
        /// Even a default Scene reports loaded and valid, where Unity gives false for an invalid
        /// scene.
        /// </summary>
        public bool isLoaded => true;
        public bool IsValid() => true;
        public string path => "Assets/Scenes/" + sceneName + ".unity";
        public int rootCount => Engine.roots.Count;
        public GameObject[] GetRootGameObjects() => Engine.roots.ToArray();
    }

    /// <summary>Scenes are not written: loading one (Single) destroys what DontDestroyOnLoad does not keep, at the end of
    /// the frame, then calls UnityPlayer.SceneStart, which rebuilds what the scene held (the scene's name is GetActiveScene().name).</summary>
    public static class SceneManager
    {
        internal static Scene active = new Scene { sceneName = UnityPlayer.FirstSceneName, index = 0 };
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
        /// <summary>
        /// Fixed at 1, so additive loads never raise it.
        /// </summary>
        public static int sceneCount => 1;
        public static int sceneCountInBuildSettings => 1;
        public static Scene GetActiveScene() => active;
        public static void LoadScene(int sceneBuildIndex) => LoadScene(sceneBuildIndex, LoadSceneMode.Single);
        public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);
        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode) => Request(new Scene { sceneName = sceneBuildIndex == 0 ? UnityPlayer.FirstSceneName : "Scene" + sceneBuildIndex, index = sceneBuildIndex }, mode);
        public static void LoadScene(string sceneName, LoadSceneMode mode) => Request(new Scene { sceneName = sceneName, index = sceneName == UnityPlayer.FirstSceneName ? 0 : -1 }, mode);
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) => LoadSceneAsync(sceneBuildIndex, LoadSceneMode.Single);
        public static AsyncOperation LoadSceneAsync(string sceneName) => LoadSceneAsync(sceneName, LoadSceneMode.Single);
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode) { LoadScene(sceneBuildIndex, mode); return pendingOp; }
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) { LoadScene(sceneName, mode); return pendingOp; }

        static Scene? pending;
        static LoadSceneMode pendingMode;
        static AsyncOperation pendingOp;
        static void Request(Scene s, LoadSceneMode mode)
        {
            pending = s; pendingMode = mode;
            pendingOp = new AsyncOperation();
        }
        internal static bool HasPending => pending.HasValue;
        internal static void Reset() { pending = null; pendingOp = null; active = new Scene { sceneName = UnityPlayer.FirstSceneName, index = 0 }; }
        /// <summary>Runs at the end of a frame.</summary>
        internal static void ProcessPending()
        {
            if (!pending.HasValue) return;
            var s = pending.Value; var mode = pendingMode; var op = pendingOp;
            pending = null;
            // An Additive load adds no objects and leaves the active scene as it was; it only
            // completes the operation and raises sceneLoaded.
            if (mode == LoadSceneMode.Single)
            {
                Engine.LoadScene();
                active = s;
                try { UnityPlayer.SceneStart?.Invoke(); } catch (Exception e) { Debug.LogException(e); }
            }
            op?.Complete();
            sceneLoaded?.Invoke(s, mode);
        }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
    }
    public class Text : Graphic, IScreenInfo
    {
        [SerializeField] protected string m_Text = "";
        public virtual string text { get => m_Text; set => m_Text = value ?? ""; }
        public int fontSize = 14;
        public FontStyle fontStyle;
        public Font font;
        string IScreenInfo.ScreenInfo() => "text=\"" + m_Text + "\"";
    }
    public class Slider : MonoBehaviour, IScreenInfo
    {
        [SerializeField] float m_Value;
        public float minValue = 0f, maxValue = 1f;
        /// <summary>
        /// Setting the value raises no onValueChanged event, since this stub has none.
        /// </summary>
        public float value { get => m_Value; set => m_Value = Mathf.Clamp(value, minValue, maxValue); }
        public float normalizedValue { get => maxValue > minValue ? (m_Value - minValue) / (maxValue - minValue) : 0f; set => value = minValue + (maxValue - minValue) * value; }
        string IScreenInfo.ScreenInfo() => "value=" + m_Value.ToString(System.Globalization.CultureInfo.InvariantCulture);
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current { get; set; }
        public GameObject currentSelectedGameObject { get; private set; }
        public GameObject firstSelectedGameObject;
        public bool sendNavigationEvents = true;
        public void SetSelectedGameObject(GameObject selected) => currentSelectedGameObject = selected;
        /// <summary>No uGUI raycasting here: the pointer is never over a uGUI object.</summary>
        public bool IsPointerOverGameObject() => false;
        public bool IsPointerOverGameObject(int pointerId) => false;
        void OnEnable() { if (current == null) current = this; }
        void OnDisable() { if (current == this) current = null; }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    [Serializable]
    public class UnityEvent
    {
        readonly List<UnityAction> calls = new List<UnityAction>();
        public void AddListener(UnityAction call) => calls.Add(call);
        public void RemoveListener(UnityAction call) => calls.Remove(call);
        public void RemoveAllListeners() => calls.Clear();
        public void Invoke() { foreach (var c in calls.ToArray()) c(); }
    }
    [Serializable]
    public class UnityEvent<T0>
    {
        readonly List<UnityAction<T0>> calls = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) => calls.Add(call);
        public void RemoveListener(UnityAction<T0> call) => calls.Remove(call);
        public void RemoveAllListeners() => calls.Clear();
        public void Invoke(T0 arg0) { foreach (var c in calls.ToArray()) c(arg0); }
    }
}
