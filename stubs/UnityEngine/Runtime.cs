// Unity engine stand-in: the player loop. Not a Unity API; the player stand-in (stubs/Player) and the
// tests drive it: Init, LoadScene, Step (one frame), Pause, Quit. It calls the scripts' messages by
// reflection as Unity does (Awake/OnEnable on activation, Start before the first Update, Update,
// LateUpdate, coroutines, Invoke, OnDisable/OnDestroy, OnApplicationPause/Quit, OnLevelWasLoaded).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
    public static class Runtime
    {
        static readonly List<GameObject> s_objects = new List<GameObject>();
        static readonly List<MonoBehaviour> s_behaviours = new List<MonoBehaviour>();
        static readonly List<Animator> s_animators = new List<Animator>();
        static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
        static readonly List<Invocation> s_invokes = new List<Invocation>();
        static readonly List<KeyValuePair<Object, float>> s_pendingDestroys = new List<KeyValuePair<Object, float>>();
        static readonly Dictionary<string, MethodInfo> s_methods = new Dictionary<string, MethodInfo>();
        static string s_pendingScene;
        static AsyncOperation s_pendingSceneOp;

        class Invocation
        {
            public MonoBehaviour target;
            public string method;
            public float time;
            public float repeat;
        }

        /// <summary>True once Application.Quit was called; the player then ends its loop.</summary>
        public static bool QuitRequested { get; internal set; }

        /// <summary>Sets the player's folders, as a Unity build has them.</summary>
        public static void Init(string dataPath, string persistentDataPath)
        {
            Application.s_dataPath = Path.GetFullPath(dataPath).TrimEnd('/');
            Application.s_persistentDataPath = Path.GetFullPath(persistentDataPath).TrimEnd('/');
            Directory.CreateDirectory(Application.s_persistentDataPath);
            Time.Reset();
        }

        /// <summary>Loads the first scene at once, as the player does at start.</summary>
        public static void LoadScene(string name)
        {
            s_pendingScene = name;
            s_pendingSceneOp = new AsyncOperation();
            ActivatePendingScene();
        }

        public static IEnumerable<GameObject> SceneRoots
        {
            get
            {
                foreach (GameObject go in s_objects.ToArray())
                    if (!go.m_destroyed && go.transform.m_parent == null) yield return go;
            }
        }

        internal static IEnumerable<GameObject> AllSceneObjects()
        {
            foreach (GameObject go in s_objects.ToArray())
                if (!go.m_destroyed) yield return go;
        }

        /// <summary>Runs one frame.</summary>
        public static void Step()
        {
            Time.BeginFrame();
            Input.BeginFrame();

            foreach (MonoBehaviour mb in s_behaviours.ToArray())
            {
                if (!mb.m_started && mb.isActiveAndEnabled && !mb.m_destroyed)
                {
                    mb.m_started = true;
                    CallMessage(mb, "Start");
                }
            }

            Physics.Step();
            RunBehaviours("Update");
            foreach (Animator a in s_animators.ToArray())
            {
                if (a.m_destroyed) s_animators.Remove(a);
                else a.Tick();
            }
            RunInvokes();
            RunCoroutines(false);
            RunBehaviours("LateUpdate");
            ProcessDestroys();
            RunCoroutines(true);
            ProcessDestroys();
            if (s_pendingScene != null) ActivatePendingScene();
            Input.EndFrame();
        }

        /// <summary>Sends OnApplicationPause to every script, as a device does when the app goes to the background.</summary>
        public static void Pause(bool paused)
        {
            Broadcast("OnApplicationPause", paused);
        }

        /// <summary>The app goes to the background for a while and comes back, as on a device.</summary>
        public static void Background(float seconds)
        {
            Pause(true);
            Time.AddTimeAway(seconds);
            Pause(false);
        }

        /// <summary>Sends OnApplicationQuit and tears the scene down.</summary>
        public static void Quit()
        {
            Broadcast("OnApplicationQuit", null);
            foreach (GameObject go in SceneRoots) DestroyNow(go);
        }

        static void Broadcast(string message, object arg)
        {
            foreach (MonoBehaviour mb in s_behaviours.ToArray())
                if (!mb.m_destroyed) CallMessage(mb, message, arg);
        }

        static void RunBehaviours(string message)
        {
            foreach (MonoBehaviour mb in s_behaviours.ToArray())
                if (mb.m_started && !mb.m_destroyed && mb.isActiveAndEnabled) CallMessage(mb, message);
        }

        // ---------------------------------------------------------------- objects and activation

        internal static void Register(GameObject go) { s_objects.Add(go); }

        internal static void TrackAnimator(Animator a) { if (!s_animators.Contains(a)) s_animators.Add(a); }

        /// <summary>Moves a tree built as an asset (a layout, a clone) into the scene and activates it.</summary>
        internal static void AdoptIntoScene(GameObject root)
        {
            MarkScene(root.transform);
            if (root.activeInHierarchy) ActivateTree(root);
        }

        static void MarkScene(Transform t)
        {
            t.m_gameObject.m_isAsset = false;
            s_objects.Add(t.m_gameObject);
            foreach (Transform c in t.m_children) MarkScene(c);
        }

        internal static void Activate(Component c)
        {
            if (!c.m_awoken)
            {
                c.m_awoken = true;
                if (c is MonoBehaviour mb) s_behaviours.Add(mb);
                CallMessage(c, "Awake");
            }
            if (c is Behaviour b && b.enabled && !c.m_destroyed && c.m_gameObject.activeInHierarchy) CallMessage(c, "OnEnable");
        }

        internal static void OnActivationChanged(GameObject go, bool wasActive)
        {
            bool now = go.activeInHierarchy;
            if (now && !wasActive) ActivateTree(go);
            else if (!now && wasActive) DeactivateTree(go);
        }

        internal static void OnParentChanged(GameObject go, bool wasActive) { OnActivationChanged(go, wasActive); }

        static void ActivateTree(GameObject go)
        {
            foreach (Component c in go.m_components.ToArray())
            {
                if (c.m_destroyed || !go.activeInHierarchy) continue;
                Activate(c);
            }
            foreach (Transform child in go.transform.m_children.ToArray())
                if (child.m_gameObject.m_activeSelf && child.m_gameObject.activeInHierarchy) ActivateTree(child.m_gameObject);
        }

        static void DeactivateTree(GameObject go)
        {
            foreach (Component c in go.m_components.ToArray())
            {
                if (c is Behaviour b && b.enabled && c.m_awoken && !c.m_destroyed) CallMessage(c, "OnDisable");
                if (c is MonoBehaviour mb) StopCoroutines(mb, co => true);
            }
            foreach (Transform child in go.transform.m_children.ToArray())
                if (child.m_gameObject.m_activeSelf) DeactivateTree(child.m_gameObject);
        }

        // ---------------------------------------------------------------- destruction

        internal static void ScheduleDestroy(Object obj, float t)
        {
            s_pendingDestroys.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
        }

        static void ProcessDestroys()
        {
            if (s_pendingDestroys.Count == 0) return;
            float now = Time.time;
            List<KeyValuePair<Object, float>> due = s_pendingDestroys.FindAll(kv => kv.Value <= now);
            s_pendingDestroys.RemoveAll(kv => kv.Value <= now);
            foreach (KeyValuePair<Object, float> kv in due)
                if (!kv.Key.m_destroyed) DestroyNow(kv.Key);
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj is GameObject go) DestroyGameObject(go, true);
            else if (obj is Transform t) DestroyGameObject(t.gameObject, true);
            else if (obj is Component c) DestroyComponent(c, true);
            else
            {
                CallMessage(obj, "OnDestroy");
                obj.m_destroyed = true;
            }
        }

        static void DestroyGameObject(GameObject go, bool detach)
        {
            if (go.m_destroyed) return;
            bool active = go.activeInHierarchy;
            foreach (Transform child in go.transform.m_children.ToArray()) DestroyGameObject(child.m_gameObject, false);
            foreach (Component c in go.m_components.ToArray())
            {
                if (c is Transform) continue;
                if (active && c is Behaviour b && b.enabled && c.m_awoken) CallMessage(c, "OnDisable");
            }
            foreach (Component c in go.m_components.ToArray())
                if (!(c is Transform)) DestroyComponent(c, false);
            if (detach && go.transform.m_parent != null) go.transform.m_parent.m_children.Remove(go.transform);
            go.transform.m_destroyed = true;
            go.m_destroyed = true;
            s_objects.Remove(go);
        }

        static void DestroyComponent(Component c, bool disable)
        {
            if (c.m_destroyed) return;
            if (disable && c is Behaviour b && b.enabled && c.m_awoken && c.m_gameObject.activeInHierarchy) CallMessage(c, "OnDisable");
            if (c.m_awoken) CallMessage(c, "OnDestroy");
            if (c is MonoBehaviour mb)
            {
                StopCoroutines(mb, co => true);
                CancelInvoke(mb, null);
                s_behaviours.Remove(mb);
            }
            c.m_destroyed = true;
            c.m_gameObject.m_components.Remove(c);
        }

        // ---------------------------------------------------------------- scenes

        internal static AsyncOperation LoadLevel(string name)
        {
            AsyncOperation op = new AsyncOperation();
            if (!File.Exists(ScenePath(name)))
            {
                Debug.LogError("Level '" + name + "' (-1) couldn't be loaded because it has not been added to the build settings.");
                op.progress = 1f;
                op.isDone = true;
                return op;
            }
            op.progress = 0.9f;
            s_pendingScene = name;
            s_pendingSceneOp = op;
            return op;
        }

        internal static bool IsLoadingLevel { get { return s_pendingScene != null; } }

        static string ScenePath(string name) { return Path.Combine(Application.dataPath, "Scenes", name + ".json"); }

        static void ActivatePendingScene()
        {
            string name = s_pendingScene;
            AsyncOperation op = s_pendingSceneOp;
            s_pendingScene = null;
            s_pendingSceneOp = null;

            foreach (GameObject root in SceneRoots)
                if (!root.m_dontDestroyOnLoad) DestroyNow(root);

            List<GameObject> roots = Layout.ReadScene(File.ReadAllText(ScenePath(name)), name);
            foreach (GameObject root in roots) AdoptIntoScene(root);
            Application.s_loadedLevelName = name;
            op.progress = 1f;
            op.isDone = true;
            // OnLevelWasLoaded always gets 0 here, while Unity passes the index of the level that
            // was loaded.
            Broadcast("OnLevelWasLoaded", 0);
        }

        // ---------------------------------------------------------------- messages

        /// <summary>Finds a message method by name on a type or its bases, public or not.</summary>
        public static MethodInfo FindMethod(Type type, string name)
        {
            string key = type.FullName + ":" + name;
            MethodInfo found;
            if (s_methods.TryGetValue(key, out found)) return found;
            for (Type t = type; t != null && found == null; t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition) { found = m; break; }
                }
            }
            s_methods[key] = found;
            return found;
        }

        /// <summary>Calls a message if the target has it; an exception is logged and the frame goes on, as in Unity.</summary>
        internal static bool CallMessage(object target, string name, object arg = null)
        {
            MethodInfo m = FindMethod(target.GetType(), name);
            if (m == null) return false;
            object[] args = null;
            if (m.GetParameters().Length == 1)
            {
                Type pt = m.GetParameters()[0].ParameterType;
                args = new[] { arg != null && pt.IsInstanceOfType(arg) ? arg : (pt.IsValueType ? Activator.CreateInstance(pt) : null) };
            }
            try
            {
                object result = m.Invoke(target, args);
                if (result is IEnumerator routine && target is MonoBehaviour mb) StartCoroutine(mb, routine, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
            return true;
        }

        // ---------------------------------------------------------------- invoke

        internal static void AddInvoke(MonoBehaviour target, string method, float time, float repeat)
        {
            s_invokes.Add(new Invocation { target = target, method = method, time = Time.time + time, repeat = repeat });
        }

        internal static void CancelInvoke(MonoBehaviour target, string method)
        {
            s_invokes.RemoveAll(i => i.target == (object)target && (method == null || i.method == method));
        }

        static void RunInvokes()
        {
            foreach (Invocation i in s_invokes.ToArray())
            {
                if (i.time > Time.time || !s_invokes.Contains(i)) continue;
                if (i.repeat > 0f) i.time += i.repeat; else s_invokes.Remove(i);
                if (!i.target.m_destroyed) CallMessage(i.target, i.method);
            }
        }

        // ---------------------------------------------------------------- coroutines

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string method)
        {
            if (routine == null) return null;
            if (!owner.m_gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine(owner, routine, method);
            s_coroutines.Add(co);
            Advance(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Predicate<Coroutine> match)
        {
            foreach (Coroutine co in s_coroutines.ToArray())
            {
                if (co.m_owner == (object)owner && match(co))
                {
                    co.m_done = true;
                    s_coroutines.Remove(co);
                }
            }
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine co in s_coroutines.ToArray())
            {
                if (co.m_done || co.m_endOfFrame != endOfFrame) continue;
                if (!endOfFrame && !Ready(co)) continue;
                co.m_endOfFrame = false;
                Advance(co);
            }
        }

        static bool Ready(Coroutine co)
        {
            object w = co.m_wait;
            if (w == null) return co.m_frame < Time.frameCount;
            if (w is WaitForSeconds ws) return Time.time >= ws.m_until;
            if (w is Coroutine c) return c.m_done;
            if (w is WWW www) return www.isDone;
            if (w is AsyncOperation op) return op.isDone;
            return co.m_frame < Time.frameCount;
        }

        static void Advance(Coroutine co)
        {
            while (!co.m_done)
            {
                IEnumerator top = co.m_stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    moved = false;
                    co.m_stack.Clear();
                }
                if (!moved)
                {
                    if (co.m_stack.Count > 0) co.m_stack.Pop();
                    if (co.m_stack.Count == 0)
                    {
                        co.m_done = true;
                        s_coroutines.Remove(co);
                    }
                    continue;
                }
                object current = top.Current;
                co.m_frame = Time.frameCount;
                co.m_wait = null;
                if (current is IEnumerator nested)
                {
                    co.m_stack.Push(nested);
                    continue;
                }
                if (current is Coroutine other && other.m_done) continue;
                if (current is WaitForSeconds ws) ws.m_until = Time.time + ws.m_seconds;
                if (current is WaitForEndOfFrame) co.m_endOfFrame = true;
                else co.m_wait = current is YieldInstruction || current is WWW ? current : null;
                return;
            }
        }
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour m_owner;
        internal readonly IEnumerator m_root;
        internal readonly string m_method;
        internal readonly Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
        internal object m_wait;
        internal bool m_done;
        internal bool m_endOfFrame;
        internal int m_frame;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine, string method)
        {
            m_owner = owner;
            m_root = routine;
            m_method = method;
            m_stack.Push(routine);
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_seconds;
        internal float m_until;
        public WaitForSeconds(float seconds) { m_seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
        public float progress { get; internal set; }
    }
}
