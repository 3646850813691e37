// Unity stand-in: the player. It runs the frame loop on simulated time and stands in for the renderer and the
// touch screen: it reads typed commands (click, type, press, key, wait, screen, quit) and prints the active UI as text.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>A component that shows something on screen says what, for the `screen` command.</summary>
    public interface IScreenInfo { string ScreenInfo(); }

    public static class UnityPlayer
    {
        /// <summary>Simulated seconds per frame.</summary>
        public static float FrameDeltaTime = 1f / 30f;
        /// <summary>Simulated seconds run after each command (and after the last network reply).</summary>
        public static float SettleTime = 1f;
        /// <summary>Real seconds a command waits at most for HTTP replies.</summary>
        public static float NetworkTimeout = 30f;
        /// <summary>The name GetActiveScene() reports for scene 0.</summary>
        public const string FirstSceneName = "Start";

        /// <summary>Set by the start: builds what the scene held. Called by LoadFirstScene/Run and on every SceneManager.LoadScene
        /// (SceneManager.GetActiveScene().name tells which scene).</summary>
        public static Action SceneStart;
        /// <summary>`click`: default sends OnClick to the object.</summary>
        public static Action<GameObject> ClickHandler;
        /// <summary>`type`: default sets a `value`/`text` string property of the object's first component that has one, then sends OnSubmit.</summary>
        public static Action<GameObject, string> TypeHandler;
        /// <summary>Where Debug writes (null: standard output). Run sets it to its output.</summary>
        public static TextWriter LogWriter;

        internal static volatile bool quitRequested;
        static StringBuilder capture;
        static readonly ConcurrentQueue<Action> posted = new ConcurrentQueue<Action>();
        static readonly SemaphoreSlim postedSignal = new SemaphoreSlim(0);

        public static bool QuitRequested => quitRequested;

        static readonly List<System.Threading.Tasks.Task> tracked = new List<System.Threading.Tasks.Task>();
        /// <summary>Background work (e.g. an HTTP request made without WWW) that commands wait for, like WWW requests:
        /// while it runs, frames keep pace with real time and a command does not return before it ends.</summary>
        public static void Track(System.Threading.Tasks.Task task)
        {
            if (task == null || task.IsCompleted) return;
            lock (tracked) tracked.Add(task);
            task.ContinueWith(_ => postedSignal.Release());
        }
        /// <summary>True while WWW requests or tracked tasks are running, or their results wait for the next frame.</summary>
        public static bool Busy
        {
            get
            {
                if (WWW.InFlight > 0 || !posted.IsEmpty || NetWatch.Busy) return true;
                lock (tracked) { tracked.RemoveAll(t => t.IsCompleted); return tracked.Count > 0; }
            }
        }

        /// <summary>Runs an action on the main thread before the next frame (used by background work such as WWW).</summary>
        public static void Post(Action action) { posted.Enqueue(action); postedSignal.Release(); }
        internal static void Print(string line)
        {
            if (capture != null) capture.AppendLine(line);
            else { var w = LogWriter ?? Console.Out; lock (w) w.WriteLine(line); }
        }

        // ---------------- frame loop ----------------
        static void Pump() { while (posted.TryDequeue(out var a)) { try { a(); } catch (Exception e) { Debug.LogException(e); } } }

        static UnityPlayer() { NetWatch.Start(); }

        static void Frame()
        {
            if (posted.IsEmpty && Busy) postedSignal.Wait(TimeSpan.FromSeconds(FrameDeltaTime));
            while (postedSignal.CurrentCount > 0 && postedSignal.Wait(0)) { }
            Pump();
            Time.Advance(FrameDeltaTime);
            Input.BeginFrame();
            Engine.RunPhase("FixedUpdate");
            Coroutines.RunFixed();
            Engine.RunStarts();
            Engine.RunPhase("Update");
            Invoker.Run();
            Coroutines.RunUpdate();
            Animation.Tick();
            Engine.RunTimedDestroys();
            Engine.RunPhase("LateUpdate");
            GUI.BeginPass();
            Engine.RunPhase("OnGUI");
            GUI.EndPass();
            Coroutines.RunEndOfFrame();
            Engine.RunPendingDestroys();
            SceneManager.ProcessPending();
            Input.EndFrame();
        }

        /// <summary>Runs frames.</summary>
        public static void Step(int frames = 1) { for (int i = 0; i < frames && !quitRequested; i++) Frame(); }
        /// <summary>Runs frames for the given simulated (unscaled) seconds.</summary>
        public static void Advance(float seconds)
        {
            float until = Time.unscaledTime + seconds - FrameDeltaTime * 0.5f;
            while (Time.unscaledTime < until && !quitRequested) Frame();
        }
        /// <summary>Runs frames for at least `seconds`, then on while HTTP replies are awaited (and SettleTime after the last).</summary>
        public static void RunUntilIdle(float seconds)
        {
            var sw = Stopwatch.StartNew();
            float until = Time.unscaledTime + seconds - FrameDeltaTime * 0.5f;
            while (!quitRequested)
            {
                bool busy = Busy;
                if (!busy && Time.unscaledTime >= until)
                {
                    // requests started by the last frames may take a moment to show up
                    postedSignal.Wait(TimeSpan.FromMilliseconds(20));
                    busy = Busy;
                    if (!busy) break;
                }
                if (busy) until = Math.Max(until, Time.unscaledTime + SettleTime);
                if (busy && sw.Elapsed.TotalSeconds > NetworkTimeout) { Print("error: network timeout"); break; }
                Frame();
            }
        }

        /// <summary>Loads the first scene: calls SceneStart, then lets it settle.</summary>
        public static void LoadFirstScene()
        {
            SceneManager.active = new Scene { sceneName = FirstSceneName, index = 0 };
            try { SceneStart?.Invoke(); } catch (Exception e) { Debug.LogException(e); }
            RunUntilIdle(SettleTime);
        }

        /// <summary>Destroys every object and clears the engine's state (time, coroutines, caches, input); keeps the hooks.</summary>
        public static void Reset()
        {
            Engine.Reset();
            Coroutines.Reset();
            Animation.Reset();
            Invoker.Reset();
            while (posted.TryDequeue(out _)) { }
            Time.Reset();
            Input.Reset();
            Resources.Reset();
            Prefabs.Reset();
            GUI.drawn.Clear(); GUI.pendingClick = null;
            PlayerPrefs.Reset();
            SceneManager.Reset();
            Application.isQuitting = false;
            quitRequested = false;
        }

        /// <summary>Runs the game: the first scene, then one typed command a line until `quit` or the end of input.</summary>
        public static void Run(TextReader input, TextWriter output)
        {
            var prev = LogWriter;
            LogWriter = output;
            try
            {
                LoadFirstScene();
                string line;
                while (!quitRequested && (line = input.ReadLine()) != null)
                {
                    var text = Execute(line);
                    if (text.Length > 0) { lock (output) output.Write(text); }
                    output.Flush();
                }
                if (!Application.isQuitting) Application.Quit();
                output.Flush();
            }
            finally { LogWriter = prev; }
        }

        /// <summary>Runs one typed command and the frames after it; returns what it printed.</summary>
        public static string Execute(string command)
        {
            var outer = capture;
            capture = new StringBuilder();
            try
            {
                var line = (command ?? "").Trim();
                if (line.Length == 0 || line.StartsWith("#")) return "";
                string rest = line;
                string verb = Token(ref rest).ToLowerInvariant();
                switch (verb)
                {
                    case "click":
                        {
                            var name = Unquote(rest.Trim());
                            var go = FindTarget(name);
                            if (go == null && GUI.HasButton(name)) { GUI.pendingClick = name; RunUntilIdle(SettleTime); break; }
                            if (go == null) { Print("error: no active object '" + name + "' or GUI button"); break; }
                            Input.Press(KeyCode.Mouse0);
                            try { (ClickHandler ?? DefaultClick)(go); } catch (Exception e) { Debug.LogException(e); }
                            RunUntilIdle(SettleTime);
                            break;
                        }
                    case "type":
                        {
                            var name = Token(ref rest);
                            var text = Unquote(rest.Trim());
                            var go = FindTarget(name);
                            if (go == null) { Print("error: no active object '" + name + "'"); break; }
                            try { (TypeHandler ?? DefaultType)(go, text); } catch (Exception e) { Debug.LogException(e); }
                            RunUntilIdle(SettleTime);
                            break;
                        }
                    case "press":   // a held touch, as UICamera gives it: OnPress(true), the seconds pass, OnPress(false)
                        {
                            var name = Token(ref rest);
                            var go = FindTarget(name);
                            if (go == null || !float.TryParse(rest.Trim(), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out var held)) { Print("error: press <name or path> <seconds>"); break; }
                            go.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
                            RunUntilIdle(held);
                            go.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
                            RunUntilIdle(SettleTime);
                            break;
                        }
                    case "key":
                        {
                            var k = rest.Trim();
                            if (!Enum.TryParse<KeyCode>(k, true, out var key)) { Print("error: unknown key '" + k + "'"); break; }
                            Input.Press(key);
                            RunUntilIdle(SettleTime);
                            break;
                        }
                    case "wait":
                        {
                            if (!float.TryParse(rest.Trim(), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out var s)) { Print("error: wait <seconds>"); break; }
                            RunUntilIdle(s);
                            break;
                        }
                    case "screen": Print(ScreenText()); break;
                    case "quit": Application.Quit(); break;
                    default: Print("error: unknown command '" + verb + "' (click, type, press, key, wait, screen, quit)"); break;
                }
                return capture.ToString();
            }
            catch (Exception e)
            {
                capture.AppendLine("error: " + e);
                return capture.ToString();
            }
            finally { capture = outer; }
        }

        static string Token(ref string rest)
        {
            rest = rest.TrimStart();
            if (rest.StartsWith("\""))
            {
                int e = rest.IndexOf('"', 1);
                if (e < 0) e = rest.Length;
                var t = rest.Substring(1, Math.Max(0, e - 1));
                rest = e + 1 < rest.Length ? rest.Substring(e + 1) : "";
                return t;
            }
            int i = rest.IndexOf(' ');
            var w = i < 0 ? rest : rest.Substring(0, i);
            rest = i < 0 ? "" : rest.Substring(i + 1);
            return w;
        }
        static string Unquote(string s) => s.Length >= 2 && s[0] == '"' && s[s.Length - 1] == '"' ? s.Substring(1, s.Length - 2) : s;

        static void DefaultClick(GameObject go) => go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
        static void DefaultType(GameObject go, string text)
        {
            foreach (var c in go.GetComponents<Component>())
                foreach (var n in new[] { "value", "text" })
                {
                    var p = c.GetType().GetProperty(n, typeof(string));
                    if (p != null && p.CanWrite) { p.SetValue(c, text); go.SendMessage("OnSubmit", SendMessageOptions.DontRequireReceiver); return; }
                }
            Print("error: nothing to type into on '" + PathOf(go) + "'");
        }

        // ---------------- finding and printing ----------------
        /// <summary>The object's full path from its root, `Root/Child/Grandchild`; numbered, a segment whose name an earlier
        /// active sibling shares gets its place among them, `Item(Clone)#2`.</summary>
        public static string PathOf(GameObject go, bool numbered = false)
        {
            var parts = new List<string>();
            for (var t = go.transform; !ReferenceEquals(t, null); t = t.parentT)
            {
                int n = numbered ? Nth(t.go) : 1;
                parts.Insert(0, n > 1 ? t.go.name + "#" + n : t.go.name);
            }
            return string.Join("/", parts);
        }

        /// <summary>The object's place (from 1) among the active objects of its name under its parent (or among the roots).</summary>
        static int Nth(GameObject go)
        {
            int n = 0;
            var parent = go.transform.parentT;
            foreach (var s in ReferenceEquals(parent, null) ? Engine.roots : parent.children.ConvertAll(c => c.go))
            {
                if (!s.destroyed && s.selfActive && s.name == go.name) n++;
                if (ReferenceEquals(s, go)) return n;
            }
            return n;
        }

        /// <summary>Whether a path segment names the object: its name, or `name#N`, the Nth active object of that name under one parent.</summary>
        static bool Names(GameObject g, string part)
        {
            if (g.name == part) return true;
            int h = part.LastIndexOf('#');
            return h > 0 && int.TryParse(part.Substring(h + 1), out int n) && g.name == part.Substring(0, h) && Nth(g) == n;
        }

        /// <summary>An active object by full path, else by bare name (first active match, breadth-first); a segment or
        /// bare name `name#N` takes the Nth active object of that name under its parent, as `screen` numbers them.</summary>
        public static GameObject FindTarget(string nameOrPath)
        {
            if (string.IsNullOrEmpty(nameOrPath)) return null;
            var parts = nameOrPath.Trim('/').Split('/');
            foreach (var r in Engine.roots.ToArray())
            {
                var hit = Descend(r, parts, 0);
                if (hit != null) return hit;
            }
            var queue = new Queue<GameObject>();
            foreach (var r in Engine.roots.ToArray()) if (r.activeInHierarchy) queue.Enqueue(r);
            while (queue.Count > 0)
            {
                var g = queue.Dequeue();
                if (Names(g, nameOrPath)) return g;
                foreach (var c in g.transform.children) if (!c.destroyed && c.go.selfActive) queue.Enqueue(c.go);
            }
            if (parts.Length > 1)
            {
                // a path that starts below the root
                queue.Clear();
                foreach (var r in Engine.roots.ToArray()) if (r.activeInHierarchy) queue.Enqueue(r);
                while (queue.Count > 0)
                {
                    var g = queue.Dequeue();
                    var hit = Descend(g, parts, 0);
                    if (hit != null) return hit;
                    foreach (var c in g.transform.children) if (!c.destroyed && c.go.selfActive) queue.Enqueue(c.go);
                }
            }
            return null;
        }
        static GameObject Descend(GameObject g, string[] parts, int i)
        {
            if (g.destroyed || !g.activeInHierarchy || !Names(g, parts[i])) return null;
            if (i == parts.Length - 1) return g;
            foreach (var c in g.transform.children.ToArray())
            {
                var hit = Descend(c.go, parts, i + 1);
                if (hit != null) return hit;
            }
            return null;
        }

        /// <summary>Every active object's path (numbered where names repeat), with what its components show and whether it can be clicked.</summary>
        public static string ScreenText()
        {
            var sb = new StringBuilder();
            foreach (var go in Engine.AllActiveObjects())
            {
                sb.Append(PathOf(go, true));
                bool clickable = false;
                var infos = new List<string>();
                foreach (var c in go.components.ToArray())
                {
                    if (c.destroyed) continue;
                    if (c is MonoBehaviour && Engine.HasMethod(c.GetType(), "OnClick")) clickable = true;
                    if (c is IScreenInfo si && (!(c is Behaviour b) || b.enabled))
                    {
                        string s;
                        try { s = si.ScreenInfo(); } catch (Exception e) { s = "<" + e.GetType().Name + ">"; }
                        if (!string.IsNullOrEmpty(s)) infos.Add(s);
                    }
                }
                if (clickable) sb.Append(" [click]");
                foreach (var s in infos) sb.Append(' ').Append(s.Replace("\n", "\\n").Replace("\r", ""));
                sb.Append('\n');
            }
            foreach (var s in GUI.drawn) sb.Append("GUI ").Append(s).Append(s.StartsWith("button") ? " [click]\n" : "\n");
            return sb.ToString().TrimEnd('\n');
        }
    }
}
