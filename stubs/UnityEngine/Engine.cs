// Stand-in for Unity's player loop, scenes, time, input, screen and resources (UnityEngine).
// Engine is this stand-in's own face to the host program: the host registers tags, layers, assets and the
// scene build list, then calls Boot and one Frame per step.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        public static readonly List<string> Tags = new List<string>();
        public static readonly List<string> Layers = new List<string>();
        /// <summary>While true, new GameObjects are assets (prefabs): in no scene, no life cycle.</summary>
        public static bool BuildingAssets;
        public static bool Quitting;
        internal static bool Loading;
        internal static readonly List<GameObject> Objects = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<(string name, Action build)> scenes = new List<(string, Action)>();
        internal static AsyncOperation Pending;
        static int counter;
        static float fixedTime;

        public static void AddScene(string name, Action build) => scenes.Add((name, build));

        /// <summary>Runs the [RuntimeInitializeOnLoadMethod] methods, then loads the first scene of the build list.</summary>
        public static void Boot()
        {
            // Each marked method runs before the first scene is built, and no load type is read,
            // unlike Unity, whose default runs such methods after the first scene has loaded.
            foreach (Assembly asm in AppDomain.CurrentDomain.GetAssemblies())
                foreach (Type t in SafeTypes(asm))
                    foreach (MethodInfo m in t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (m.IsDefined(typeof(RuntimeInitializeOnLoadMethodAttribute))) m.Invoke(null, null);
            LoadScene(0);
        }
        static Type[] SafeTypes(Assembly asm) { try { return asm.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null).ToArray(); } }

        internal static int SceneIndex(string name) => scenes.FindIndex(s => s.name == name);
        internal static string SceneName(int index) => scenes[index].name;

        static void LoadScene(int index)
        {
            foreach (GameObject go in Objects.ToArray())
                if (go.transform.parent == null && !go.dontDestroy) DestroyTree(go);
            Routines.RemoveAll(r => !Object.Alive(r.owner));
            Application.loadedLevel = index;
            Application.loadedLevelName = scenes[index].name;
            Loading = true;
            try { scenes[index].build(); } finally { Loading = false; }
            foreach (GameObject go in Objects.ToArray()) if (go.transform.parent == null) AwakeTree(go);
        }

        internal static void DestroyTree(GameObject go)
        {
            if (go.destroyed) return;
            foreach (Transform child in go.transform.children.ToArray()) DestroyTree(child.gameObject);
            go.transform._parent?.children.Remove(go.transform);
            go.destroyed = true;
            foreach (Component c in go.components) c.destroyed = true;
            Objects.Remove(go);
        }

        internal static void Register(MonoBehaviour mb) { mb.order = counter++; behaviours.Add(mb); }
        internal static void Awake(MonoBehaviour mb) { if (mb.awoken) return; mb.awoken = true; Call(mb, "Awake", null); }
        internal static void AwakeTree(GameObject go)
        {
            if (go.isAsset || Loading || !go.activeInHierarchy) return;
            foreach (Component c in go.components.ToArray()) if (c is MonoBehaviour mb && !mb.awoken && !mb.destroyed) Awake(mb);
            foreach (Transform child in go.transform.children.ToArray()) AwakeTree(child.gameObject);
        }

        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        internal static MethodInfo Method(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out MethodInfo found)) return found;
            for (Type t = type; t != null && found == null; t = t.BaseType)
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= 1);
            return methods[(type, name)] = found;
        }
        internal static void Call(MonoBehaviour mb, string name, object arg)
        {
            MethodInfo m = Method(mb.GetType(), name);
            if (m == null) return;
            try
            {
                object result = m.Invoke(mb, m.GetParameters().Length == 1 ? new[] { arg } : null);
                if (result is IEnumerator e) StartRoutine(mb, e);
            }
            catch (TargetInvocationException e) { LogException(e.InnerException); }
        }
        /// <summary>As Unity's console does: the exception is printed and the frame goes on.</summary>
        internal static void LogException(Exception e) => Console.WriteLine("EXCEPTION " + e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
        static bool Live(MonoBehaviour mb) => !mb.destroyed && mb.gameObject.activeInHierarchy;
        static void Each(string message)
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (mb.started && mb.enabled && Live(mb)) Call(mb, message, null);
        }

        // Coroutines and invokes.
        internal class Routine { public MonoBehaviour owner; public Stack<IEnumerator> stack = new Stack<IEnumerator>(); public float until; public bool endOfFrame; }
        internal class Invoker { public MonoBehaviour owner; public string method; public float next, rate; }
        internal static readonly List<Routine> Routines = new List<Routine>();
        internal static readonly List<Invoker> Invokes = new List<Invoker>();

        internal static Coroutine StartRoutine(MonoBehaviour owner, IEnumerator e)
        {
            var r = new Routine { owner = owner };
            r.stack.Push(e);
            Routines.Add(r);
            Step(r);
            // The returned Coroutine is empty, so a routine that yields it resumes on the next
            // frame, unlike Unity, where it waits for this routine to finish.
            return new Coroutine();
        }
        static void Step(Routine r)
        {
            r.until = 0; r.endOfFrame = false;
            while (r.stack.Count > 0)
            {
                IEnumerator top = r.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { LogException(e); break; }
                if (!more) { r.stack.Pop(); continue; }
                object y = top.Current;
                if (y is IEnumerator nested) { r.stack.Push(nested); continue; }
                if (y is WaitForSeconds w) r.until = Time.time + w.seconds;
                else if (y is WaitForEndOfFrame) r.endOfFrame = true;
                return;
            }
            Routines.Remove(r);
        }
        static void RunRoutines(bool endOfFrame)
        {
            foreach (Routine r in Routines.ToArray())
            {
                if (!Routines.Contains(r)) continue;
                if (!Live(r.owner)) { Routines.Remove(r); continue; }
                if (r.endOfFrame == endOfFrame && Time.time >= r.until) Step(r);
            }
        }

        /// <summary>One frame of dt seconds: scene switch, Start, FixedUpdate and physics, Update, invokes, coroutines, OnGUI.</summary>
        public static void Frame(float dt)
        {
            if (Pending != null && Pending.allowSceneActivation)
            {
                AsyncOperation op = Pending; Pending = null;
                LoadScene(op.scene);
            }
            Time.unscaledDeltaTime = dt;
            Time.deltaTime = dt * Time.timeScale;
            Time.time += Time.deltaTime;
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (!mb.started && mb.awoken && mb.enabled && Live(mb)) { mb.started = true; Call(mb, "Start", null); }
            behaviours.RemoveAll(b => b.destroyed);
            fixedTime += Time.deltaTime;
            float frameDelta = Time.deltaTime;
            while (fixedTime >= Time.fixedDeltaTime - 1e-6f)
            {
                fixedTime -= Time.fixedDeltaTime;
                Time.deltaTime = Time.fixedDeltaTime;
                Each("FixedUpdate");
                Physics.Step(Time.fixedDeltaTime);
            }
            Time.deltaTime = frameDelta;
            // No LateUpdate is sent in this stub, unlike Unity, which sends it to enabled scripts
            // after Update and the per-frame coroutines.
            Each("Update");
            foreach (Invoker i in Invokes.ToArray())
            {
                if (!Object.Alive(i.owner)) { Invokes.Remove(i); continue; }
                if (Time.time < i.next || !Live(i.owner)) continue;
                i.next += Math.Max(i.rate, 1e-4f);
                Call(i.owner, i.method, null);
            }
            RunRoutines(false);
            GUI.Begin();
            Each("OnGUI");
            GUI.End();
            RunRoutines(true);
            Input.EndFrame();
        }

        /// <summary>Sends OnApplicationPause to every live script, as a phone does when the app goes to the background.</summary>
        public static void ApplicationPause(bool paused)
        {
            foreach (MonoBehaviour mb in behaviours.ToArray()) if (Live(mb)) Call(mb, "OnApplicationPause", paused);
        }

        /// <summary>Scene objects, for the host's show command.</summary>
        public static IEnumerable<GameObject> Roots => Objects.Where(o => o.transform.parent == null).ToArray();

        // Instantiate: copies the hierarchy and every component's fields; references into the copied
        // hierarchy are pointed at the copies.
        internal static GameObject Clone(GameObject original)
        {
            var map = new Dictionary<object, object>();
            GameObject copy = Copy(original, null, map);
            foreach (object o in map.Values) if (o is Component c && !(c is Transform)) Remap(c, map);
            AwakeTree(copy);
            return copy;
        }
        static GameObject Copy(GameObject src, Transform parent, Dictionary<object, object> map)
        {
            var go = new GameObject(parent == null ? src.name + "(Clone)" : src.name) { layer = src.layer, active = src.active };
            go.tag = src.tag;
            map[src] = go; map[src.transform] = go.transform;
            if (parent != null) { go.transform._parent = parent; parent.children.Add(go.transform); }
            go.transform.localPosition = src.transform.localPosition;
            go.transform.localRotation = src.transform.localRotation;
            go.transform.localScale = src.transform.localScale;
            foreach (Component c in src.components)
            {
                if (c is Transform || c.destroyed) continue;
                // Every field, private or not, is copied shallowly, so a List or other reference
                // object is shared by the original and the copy. Arrays are copied in Remap. Unity
                // instead copies only serialized fields and gives the copy its own lists.
                var clone = (Component)typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(c, null);
                if (clone is MonoBehaviour mb) { mb.awoken = mb.started = false; }
                go.Attach(clone);
                map[c] = clone;
            }
            foreach (Transform child in src.transform.children) Copy(child.gameObject, go.transform, map);
            return go;
        }
        static void Remap(Component c, Dictionary<object, object> map)
        {
            for (Type t = c.GetType(); t != typeof(Component) && t != null; t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object v = f.GetValue(c);
                    if (v is Object && map.TryGetValue(v, out object mapped)) f.SetValue(c, mapped);
                    else if (v is Array a)
                    {
                        var copy = (Array)a.Clone();
                        for (int i = 0; i < copy.Length; i++)
                            if (copy.GetValue(i) is Object e && map.TryGetValue(e, out object m)) copy.SetValue(m, i);
                        f.SetValue(c, copy);
                    }
                }
        }
    }

    public class AsyncOperation
    {
        internal int scene;
        public bool allowSceneActivation = true;
    }

    public static class Application
    {
        public static int loadedLevel { get; internal set; }
        public static string loadedLevelName { get; internal set; }
        /// <summary>The folder for saved files; the host or a test sets it.</summary>
        public static string persistentDataPath { get; set; } = Path.Combine(Path.GetTempPath(), "bowling-save");
        public static AsyncOperation LoadLevelAsync(string name)
        {
            int i = Engine.SceneIndex(name);
            if (i < 0) throw new ArgumentException("Scene '" + name + "' is not in the build list.");
            return LoadLevelAsync(i);
        }
        public static AsyncOperation LoadLevelAsync(int index)
        {
            Engine.SceneName(index);
            return Engine.Pending = new AsyncOperation { scene = index };
        }
        /// <summary>
        /// Only sets the flag for the host, and frames keep running, unlike Unity, where the player
        /// closes.
        /// </summary>
        public static void Quit() { Engine.Quitting = true; }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get; set; } = 1;
    }

    /// <summary>Set by the host from its typed commands; the Set methods are the stand-in's own.</summary>
    public static class Input
    {
        static readonly bool[] held = new bool[3], down = new bool[3], up = new bool[3];
        static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        public static Vector3 mousePosition { get; set; }
        public static void SetMouseButton(int button, bool pressed)
        {
            if (pressed && !held[button]) down[button] = true;
            if (!pressed && held[button]) up[button] = true;
            held[button] = pressed;
        }
        public static void SetKeyDown(KeyCode key) => keys.Add(key);
        public static bool GetMouseButtonDown(int button) => down[button];
        public static bool GetMouseButtonUp(int button) => up[button];
        public static bool GetKeyDown(KeyCode key) => keys.Contains(key);
        internal static void EndFrame() { Array.Clear(down, 0, 3); Array.Clear(up, 0, 3); keys.Clear(); }
    }

    public static class Screen
    {
        /// <summary>
        /// The size stays 720 by 1280 unless the host sets it, unlike Unity, where these report the
        /// real screen and cannot be set.
        /// </summary>
        public static int width { get; set; } = 720;
        public static int height { get; set; } = 1280;
    }

    public static class LayerMask
    {
        public static int NameToLayer(string layerName) => Engine.Layers.IndexOf(layerName);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    /// <summary>Assets the host registers, and TextAssets read from the Resources folder next to the game.</summary>
    public static class Resources
    {
        static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

        public static void Add(string path, Object asset)
        {
            asset.name = path.Substring(path.LastIndexOf('/') + 1);
            assets[path] = asset;
        }
        public static Object Load(string path)
        {
            if (assets.TryGetValue(path, out Object o)) return o;
            string dir = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path) ?? "");
            string file = Directory.Exists(dir) ? Directory.GetFiles(dir, Path.GetFileName(path) + ".*").FirstOrDefault() : null;
            if (file == null) return null;
            return assets[path] = new TextAsset { name = Path.GetFileName(path), bytes = File.ReadAllBytes(file) };
        }
        public static T Load<T>(string path) where T : Object => Load(path) as T;
        public static T[] LoadAll<T>(string folder) where T : Object =>
            assets.Where(a => a.Key.StartsWith(folder + "/") && a.Key.IndexOf('/', folder.Length + 1) < 0 && a.Value is T)
                .OrderBy(a => a.Value.name, StringComparer.Ordinal).Select(a => (T)a.Value).ToArray();
        /// <summary>
        /// Frees nothing in this stub, unlike Unity, which unloads assets that nothing references.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation();
    }
}
