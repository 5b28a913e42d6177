// Stand-in for the Unity engine (UnityEngine): the player loop. It keeps the scene's objects, loads scenes
// through builders that the start program registers (Unity builds them from its scene files), sends the
// messages Unity sends (Awake, OnEnable, Start, Update, LateUpdate, OnPostRender, OnGUI, OnDisable,
// OnDestroy, OnApplicationPause/Focus/Quit), runs coroutines and destroys objects at the end of a frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Object> destroyQueue = new List<Object>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static string pendingLevel;
        static bool building;

        public static string loadedLevel { get; private set; }
        public static int frameCount { get; private set; }
        public static bool quitRequested { get; internal set; }
        // Every exception a script threw (Unity logs it and goes on with the next script).
        public static readonly List<Exception> exceptions = new List<Exception>();

        public static void RegisterScene(string name, Action build) { scenes[name] = build; }

        // A prefab: a template outside the scene (never found, updated or destroyed by a load); Instantiate
        // puts clones of it in the scene.
        public static GameObject NewPrefab(string name) { return new GameObject(name, false); }

        public static bool InScene(GameObject g) { return objects.Contains(g); }

        internal static void Register(GameObject g) { objects.Add(g); }
        internal static IEnumerable<GameObject> LiveObjects() { return objects.Where(g => !g.destroyed).ToArray(); }
        public static IEnumerable<GameObject> SceneObjects() { return LiveObjects(); }

        // Application.LoadLevel: the scene changes once the current frame is over.
        internal static void RequestLevel(string name) { pendingLevel = name; }

        public static void LoadScene(string name)
        {
            if (!scenes.TryGetValue(name, out Action build)) throw new ArgumentException("No builder registered for scene " + name);
            foreach (GameObject g in LiveObjects())
                if (!g.transform.root.gameObject.keepOnLoad) DestroyNow(g);
            objects.RemoveAll(g => g.destroyed);
            var before = new HashSet<GameObject>(objects);
            loadedLevel = name;
            building = true;
            try { build(); }
            finally { building = false; }
            GameObject[] built = objects.Where(g => !before.Contains(g)).ToArray();
            foreach (GameObject g in built) if (g.activeSelf) AwakeObject(g);
        }

        internal static void AwakeTree(GameObject root)
        {
            if (building) return;
            foreach (GameObject g in root.SelfAndDescendants().ToArray()) if (g.activeSelf) AwakeObject(g);
        }

        static void AwakeObject(GameObject g)
        {
            foreach (MonoBehaviour b in g.components.OfType<MonoBehaviour>().ToArray()) Awake(b);
        }

        static void Awake(MonoBehaviour b)
        {
            if (b.awoken || b.destroyed) return;
            b.awoken = true;
            Send(b, "Awake");
            if (b.enabled && b.gameObject.activeSelf) Send(b, "OnEnable");
        }

        internal static void ComponentAdded(Component c)
        {
            if (building || !(c is MonoBehaviour b) || !c.gameObject.activeSelf) return;
            if (objects.Contains(c.gameObject)) Awake(b);
        }

        internal static void ActiveChanged(GameObject g)
        {
            if (building || !objects.Contains(g)) return;
            foreach (MonoBehaviour b in g.components.OfType<MonoBehaviour>().ToArray())
            {
                if (g.activeSelf) { if (!b.awoken) Awake(b); else if (b.enabled) Send(b, "OnEnable"); }
                else if (b.awoken && b.enabled) Send(b, "OnDisable");
            }
        }

        internal static void EnabledChanged(Behaviour c)
        {
            if (building || !(c is MonoBehaviour b) || !b.awoken || !c.gameObject.activeSelf) return;
            Send(b, b.enabled ? "OnEnable" : "OnDisable");
        }

        internal static void QueueDestroy(Object o)
        {
            if ((object)o != null && !destroyQueue.Contains(o)) destroyQueue.Add(o);
        }

        static void DestroyNow(Object o)
        {
            if (o.destroyed) return;
            if (o is GameObject g)
            {
                foreach (Transform child in g.transform.children.ToArray()) DestroyNow(child.gameObject);
                foreach (Component c in g.components.ToArray()) DestroyComponent(c);
                g.transform.SetParentLocal(null);
                g.destroyed = true;
            }
            else if (o is Transform t) DestroyNow(t.gameObject);
            else if (o is Component c) { DestroyComponent(c); c.gameObject.components.Remove(c); }
            else o.destroyed = true;
        }

        static void DestroyComponent(Component c)
        {
            if (c is MonoBehaviour b && b.awoken)
            {
                if (b.enabled && b.gameObject.activeSelf) Send(b, "OnDisable");
                Send(b, "OnDestroy");
            }
            StopCoroutines(c as MonoBehaviour);
            c.destroyed = true;
        }

        static IEnumerable<MonoBehaviour> Active()
        {
            foreach (GameObject g in LiveObjects())
            {
                if (!g.activeSelf) continue;
                foreach (MonoBehaviour b in g.components.OfType<MonoBehaviour>().ToArray())
                    if (b.enabled && !b.destroyed && b.awoken) yield return b;
            }
        }

        // One frame of the player loop; deltaTime in seconds of game time.
        public static void RunFrame(float deltaTime)
        {
            Time.Advance(deltaTime);
            Input.BeginFrame();
            MonoBehaviour[] behaviours = Active().ToArray();
            foreach (MonoBehaviour b in behaviours)
                if (!b.started && IsLive(b)) { b.started = true; SendStart(b); }
            foreach (MonoBehaviour b in behaviours) if (IsLive(b)) Send(b, "Update");
            StepCoroutines();
            foreach (MonoBehaviour b in behaviours) if (IsLive(b)) Send(b, "LateUpdate");
            foreach (MonoBehaviour b in behaviours)
                if (IsLive(b) && b.GetComponent<Camera>() != null) Send(b, "OnPostRender");
            GUI.DoFrame(() =>
            {
                foreach (MonoBehaviour b in Active().ToArray())
                {
                    // A script that turns GUI layout off gets no Layout pass.
                    if (!b.started || (GUI.CurrentPass == GUI.Pass.Layout && !b.useGUILayout)) continue;
                    GUI.BeginOnGUI();
                    Send(b, "OnGUI");
                }
            });
            Input.EndFrame();
            // Queued Destroy calls take effect only here, after LateUpdate, OnPostRender and
            // OnGUI, so a script destroyed in Update still gets those messages this frame; Unity
            // destroys before rendering.
            while (destroyQueue.Count > 0)
            {
                Object[] queue = destroyQueue.ToArray();
                destroyQueue.Clear();
                foreach (Object o in queue) DestroyNow(o);
            }
            objects.RemoveAll(g => g.destroyed);
            frameCount++;
            if (pendingLevel != null)
            {
                string level = pendingLevel;
                pendingLevel = null;
                LoadScene(level);
            }
        }

        static bool IsLive(MonoBehaviour b) { return !b.destroyed && b.enabled && b.gameObject.activeSelf && !b.gameObject.destroyed; }

        static void SendStart(MonoBehaviour b)
        {
            MethodInfo m = Method(b.GetType(), "Start");
            if (m == null) return;
            if (typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
            {
                var routine = (IEnumerator)Invoke(b, m, null);
                if (routine != null) StartCoroutine(b, routine);
            }
            else Invoke(b, m, null);
        }

        // Application messages sent to every live script (pause, focus, quit).
        public static void SendToAll(string message, params object[] args)
        {
            foreach (MonoBehaviour b in Active().ToArray())
            {
                MethodInfo m = Method(b.GetType(), message);
                if (m == null) continue;
                Invoke(b, m, m.GetParameters().Length == args.Length ? args : null);
            }
        }

        static void Send(MonoBehaviour b, string message)
        {
            MethodInfo m = Method(b.GetType(), message);
            if (m != null) Invoke(b, m, null);
        }

        static object Invoke(MonoBehaviour b, MethodInfo m, object[] args)
        {
            try { return m.Invoke(b, args); }
            catch (TargetInvocationException e)
            {
                exceptions.Add(e.InnerException);
                Debug.LogError(e.InnerException);
                return null;
            }
        }

        static MethodInfo Method(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out MethodInfo m)) return m;
            for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
            methods[(type, name)] = m;
            return m;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine { owner = owner };
            co.stack.Push(routine);
            Step(co);
            if (!co.done) coroutines.Add(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            if ((object)owner == null) return;
            foreach (Coroutine co in coroutines.Where(c => c.owner == (object)owner)) co.done = true;
        }

        static void StepCoroutines()
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.done) continue;
                if (co.owner.destroyed || !co.owner.gameObject.activeSelf) { co.done = true; continue; }
                if (co.waitingFor is WWW www && !www.isDone) continue;
                if (co.waitingFor is Coroutine inner && !inner.done) continue;
                if (co.waitingFor is WaitForSeconds && Time.time < co.resumeAt) continue;
                Step(co);
            }
            coroutines.RemoveAll(c => c.done);
        }

        static void Step(Coroutine co)
        {
            while (co.stack.Count > 0)
            {
                IEnumerator top = co.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e)
                {
                    exceptions.Add(e);
                    Debug.LogError(e);
                    co.done = true;
                    return;
                }
                if (!more) { co.stack.Pop(); continue; }
                object y = top.Current;
                if (y is IEnumerator nested) { co.stack.Push(nested); continue; }
                co.waitingFor = y;
                if (y is WaitForSeconds w) co.resumeAt = Time.time + w.seconds;
                return;
            }
            co.done = true;
        }

        // Ends the run: every object is destroyed, persistent ones too (tests start each game afresh).
        public static void Reset()
        {
            foreach (GameObject g in LiveObjects()) DestroyNow(g);
            objects.Clear();
            destroyQueue.Clear();
            coroutines.Clear();
            exceptions.Clear();
            pendingLevel = null;
            loadedLevel = null;
            quitRequested = false;
            frameCount = 0;
            Time.Reset();
            PlayerPrefs.Reload();
        }
    }
}
