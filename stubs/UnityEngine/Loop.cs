// Stand-in for the game engine's player loop: the scene, script messages (Awake, OnEnable,
// Start, Update), coroutines, Instantiate/Destroy, Time, Input, Screen, Application, Debug and
// the active scene. A plain replacement that lets this project's scripts run without the engine;
// EngineLoop is the stand-in's own entry point for the console host and the tests.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object waiting;
        internal double resumeAt;
        internal int frame;
        internal bool done;
    }

    /// <summary>
    /// Runs the scene: the host builds objects, then calls Step or Run. Objects built before the
    /// first Step get Awake/OnEnable there; later ones as soon as they are created or activated.
    /// </summary>
    public static class EngineLoop
    {
        internal static readonly List<GameObject> roots = new List<GameObject>();
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly List<Object> destroyQueue = new List<Object>();
        private static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        private static bool loaded;

        /// <summary>Exceptions thrown by scripts; they are logged and the frame goes on, as in the engine.</summary>
        public static readonly List<Exception> errors = new List<Exception>();

        /// <summary>Removes every object of the scene, so that a new one can be built.</summary>
        public static void Clear()
        {
            foreach (GameObject go in roots.ToList()) MarkDestroyed(go);
            roots.Clear();
            coroutines.Clear();
            destroyQueue.Clear();
            Physics2D.contacts.Clear();
            errors.Clear();
            loaded = false;
        }

        /// <summary>Takes an object out of the scene: it becomes an asset that Instantiate copies.</summary>
        public static void MakePrefab(GameObject go)
        {
            roots.Remove(go);
            go.isAsset = true;
        }

        public static void Run(float seconds, float deltaTime = 1f / 60f)
        {
            int frames = Math.Max(1, (int)Math.Round(seconds / deltaTime));
            for (int i = 0; i < frames; i++) Step(deltaTime);
        }

        /// <summary>
        /// Only Start and Update are sent from the frame loop, and FixedUpdate, LateUpdate and
        /// OnGUI are never called, unlike Unity. Physics2D.Simulate runs exactly once per Step,
        /// between the two, rather than on a fixed timestep.
        /// </summary>
        public static void Step(float deltaTime = 1f / 60f)
        {
            Time.frameCount++;
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            if (!loaded)
            {
                loaded = true;
                foreach (MonoBehaviour mb in Behaviours(roots)) Activate(mb);
            }
            foreach (MonoBehaviour mb in Behaviours(roots))
            {
                if (!mb.started && mb.isActiveAndEnabled && mb.gameObject.activeInHierarchy)
                {
                    mb.started = true;
                    Send(mb, "Start");
                }
            }
            Physics2D.Simulate();
            foreach (MonoBehaviour mb in Behaviours(roots))
            {
                if (mb.started && mb.isActiveAndEnabled && !mb.destroyed) Send(mb, "Update");
            }
            foreach (Coroutine co in coroutines.ToList())
            {
                if (co.done || co.frame == Time.frameCount || co.owner.destroyed || !co.owner.gameObject.activeInHierarchy) continue;
                bool ready = co.waiting is WaitForSeconds ? Time.time >= co.resumeAt - 1e-6
                    : co.waiting is Coroutine ? ((Coroutine)co.waiting).done : true;
                if (ready) Advance(co);
            }
            coroutines.RemoveAll(c => c.done);
            foreach (Object obj in destroyQueue.ToList()) DestroyNow(obj);
            destroyQueue.Clear();
        }

        internal static List<MonoBehaviour> Behaviours(IEnumerable<GameObject> from)
        {
            List<MonoBehaviour> list = new List<MonoBehaviour>();
            foreach (GameObject go in from.ToList())
            {
                if (!go.activeInHierarchy) continue;
                list.AddRange(go.GetComponents<MonoBehaviour>());
                list.AddRange(Behaviours(go.transform.children.Select(t => t.gameObject)));
            }
            return list;
        }

        private static bool InScene(GameObject go)
        {
            Transform t = go.transform;
            while (t.parent is not null) t = t.parent;
            return loaded && !t.gameObject.isAsset && !t.gameObject.destroyed;
        }

        private static void Activate(MonoBehaviour mb)
        {
            if (!mb.awoken)
            {
                mb.awoken = true;
                Send(mb, "Awake");
            }
            if (mb.enabled && !mb.destroyed) Send(mb, "OnEnable");
        }

        internal static void ComponentAdded(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb is not null && InScene(c.gameObject) && c.gameObject.activeInHierarchy) Activate(mb);
        }

        internal static void ActivationChanged(GameObject go, bool nowActive)
        {
            if (!InScene(go)) return;
            if (nowActive)
            {
                foreach (MonoBehaviour mb in Behaviours(new[] { go })) Activate(mb);
                return;
            }
            foreach (MonoBehaviour mb in go.GetComponentsInChildren<MonoBehaviour>(true))
            {
                StopCoroutines(mb);
                if (mb.enabled && mb.awoken) Send(mb, "OnDisable");
            }
        }

        internal static void EnabledChanged(Behaviour b)
        {
            MonoBehaviour mb = b as MonoBehaviour;
            if (mb is null || !InScene(b.gameObject) || !b.gameObject.activeInHierarchy) return;
            if (b.enabled) Activate(mb); else Send(mb, "OnDisable");
        }

        /// <summary>Calls a script message (public or private, declared anywhere in the type's chain).</summary>
        internal static void Send(Component target, string message, object arg = null)
        {
            Type type = target.GetType();
            MethodInfo method;
            if (!messages.TryGetValue((type, message), out method))
            {
                for (Type t = type; method is null && t is not null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == message && m.GetParameters().Length <= 1);
                }
                messages[(type, message)] = method;
            }
            if (method is null) return;
            try
            {
                method.Invoke(target, method.GetParameters().Length == 0 ? null : new[] { arg });
            }
            catch (TargetInvocationException e)
            {
                Fail(e.InnerException);
            }
        }

        private static void Fail(Exception e)
        {
            errors.Add(e);
            Debug.LogError(e);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine { owner = owner };
            co.stack.Push(routine);
            Advance(co);
            if (!co.done) coroutines.Add(co);
            return co;
        }

        private static void Advance(Coroutine co)
        {
            while (!co.done)
            {
                IEnumerator top = co.stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    co.done = true;
                    Fail(e);
                    return;
                }
                if (!moved)
                {
                    co.stack.Pop();
                    co.done = co.stack.Count == 0;
                    continue;
                }
                if (top.Current is IEnumerator)
                {
                    co.stack.Push((IEnumerator)top.Current);
                    continue;
                }
                co.waiting = top.Current;
                co.frame = Time.frameCount;
                WaitForSeconds wait = top.Current as WaitForSeconds;
                if (wait is not null) co.resumeAt = Time.time + wait.seconds;
                return;
            }
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine co in coroutines) if (ReferenceEquals(co.owner, owner)) co.done = true;
        }

        internal static void Destroy(Object obj)
        {
            // Unity refuses to destroy a Transform or an asset and logs an error, but this stub
            // queues either one like any other object.
            if (obj is not null && !destroyQueue.Contains(obj)) destroyQueue.Add(obj);
        }

        private static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            GameObject go = obj as GameObject;
            // No OnDestroy message is sent, and a component destroyed on its own gets no OnDisable
            // either, whereas Unity sends both.
            if (go is null)
            {
                Component c = (Component)obj;
                c.gameObject.components.Remove(c);
                c.destroyed = true;
                return;
            }
            if (go.activeInHierarchy) ActivationChanged(go, false);
            if (go.transform.parent is null) roots.Remove(go); else go.transform.parent.children.Remove(go.transform);
            MarkDestroyed(go);
        }

        private static void MarkDestroyed(GameObject go)
        {
            go.destroyed = true;
            foreach (Component c in go.components)
            {
                c.destroyed = true;
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb is not null) StopCoroutines(mb);
            }
            foreach (Transform child in go.transform.children) MarkDestroyed(child.gameObject);
        }

        /// <summary>
        /// Copies a GameObject with its children and components. Script fields that the engine
        /// would save (public ones) are copied, the engine's own component state too; references
        /// into the copied hierarchy point at the copies.
        /// </summary>
        internal static Object Clone(Object original)
        {
            GameObject source = original as GameObject;
            if (source is null) throw new NotSupportedException("Instantiate copies GameObjects only");
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject copy = CloneTree(source, map);
            foreach (KeyValuePair<Object, Object> pair in map)
            {
                if (pair.Key is Component && !(pair.Key is Transform)) CopyFields(pair.Key, pair.Value, map);
            }
            copy.name = source.name + "(Clone)";
            copy.isAsset = false;
            roots.Add(copy);
            if (InScene(copy)) foreach (MonoBehaviour mb in Behaviours(new[] { copy })) Activate(mb);
            return copy;
        }

        private static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(source.name, source.transform is RectTransform, false);
            copy.tag = source.tag;
            copy.SetActive(source.activeSelf);
            map[source] = copy;
            map[source.transform] = copy.transform;
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localRotation = source.transform.localRotation;
            copy.transform.localScale = source.transform.localScale;
            if (source.transform is RectTransform)
            {
                ((RectTransform)copy.transform).sizeDelta = ((RectTransform)source.transform).sizeDelta;
            }
            foreach (Component c in source.components.Where(c => !(c is Transform)))
            {
                Component cc = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.Attach(cc);
                map[c] = cc;
            }
            foreach (Transform child in source.transform.children)
            {
                GameObject childCopy = CloneTree(child.gameObject, map);
                childCopy.transform.SetParent(copy.transform, false);
            }
            return copy;
        }

        private static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            for (Type t = from.GetType(); t != typeof(Component); t = t.BaseType)
            {
                bool engine = t.Namespace != null && t.Namespace.StartsWith("UnityEngine");
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsDefined(typeof(NonSerializedAttribute)) || f.IsInitOnly || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    // Private fields of script types are not copied here even when Unity would
                    // serialize them (for example, those marked SerializeField), so a clone keeps
                    // their initial values instead.
                    if (engine || f.IsPublic) f.SetValue(to, CopyValue(f.GetValue(from), map));
                }
            }
        }

        private static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            Object obj = value as Object;
            if (obj is not null) return map.TryGetValue(obj, out Object copy) ? copy : obj;
            Array array = value as Array;
            if (array is not null)
            {
                Array copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) copy.SetValue(CopyValue(array.GetValue(i), map), i);
                return copy;
            }
            if (value is Events.UnityEventBase) return ((Events.UnityEventBase)value).Copy();
            if (value is IList && value.GetType().IsGenericType)
            {
                IList copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in (IList)value) copy.Add(CopyValue(item, map));
                return copy;
            }
            // Other reference values, such as instances of plain serializable classes, are shared
            // with the original here, whereas Unity serializes them so that a clone gets its own
            // copy.
            return value;
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static int frameCount { get; internal set; }
    }

    /// <summary>The mouse button state; the host presses and releases it between frames.</summary>
    public static class Input
    {
        private static readonly bool[] held = new bool[3];
        private static readonly int[] upFrame = new int[3];

        public static void SetMouseButton(int button, bool down)
        {
            if (held[button] == down) return;
            held[button] = down;
            if (!down) upFrame[button] = Time.frameCount + 1;
        }
        public static bool GetMouseButton(int button) { return held[button]; }
        public static bool GetMouseButtonUp(int button) { return upFrame[button] == Time.frameCount; }
    }

    public static class Screen
    {
        /// <summary>
        /// Screen reports a fixed 720 by 1280 until SetResolution is called, where Unity reports
        /// the real window size. SetResolution ignores fullscreen and takes effect at once here,
        /// while in Unity the switch happens when the current frame ends.
        /// </summary>
        public static int width { get; private set; } = 720;
        public static int height { get; private set; } = 1280;
        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
        }
    }

    public static class Application
    {
        private static string persistent = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "platform-game");

        /// <summary>The folder that holds the game's data: the program's own folder.</summary>
        public static string dataPath { get { return AppContext.BaseDirectory.TrimEnd('/', '\\'); } }
        public static string streamingAssetsPath { get { return dataPath + "/StreamingAssets"; } }
        /// <summary>Saved data lives here; tests point it at a folder of their own.</summary>
        public static string persistentDataPath
        {
            get
            {
                Directory.CreateDirectory(persistent);
                return persistent;
            }
            set { persistent = value; }
        }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.Error.WriteLine(message); }
        public static void LogWarning(object message) { Console.Error.WriteLine("Warning: " + message); }
        public static void LogError(object message) { Console.Error.WriteLine("Error: " + message); }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        /// <summary>
        /// This always reports a scene named Main, whereas Unity returns the scene that is actually
        /// active.
        /// </summary>
        public static Scene GetActiveScene() { return new Scene { name = "Main" }; }
    }
}
