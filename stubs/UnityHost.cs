// Stand-in for the Unity player loop (the engine's own side, no Unity API): it runs the scripts'
// lifecycle by reflection, the 0.02 s frame, coroutines, deferred destruction, additive scenes from
// builders the host registers, Instantiate's cloning, messages and the contacts the host delivers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// Drives scripts by reflection through a fixed-step frame, keeping every live object,
    /// coroutine, pending destruction and scene request in static lists that Reset clears. Scene
    /// builders and Instantiate create objects while the suspended counter holds the lifecycle
    /// back, and Refresh then runs Awake and OnEnable. Frame runs Start and the update methods and
    /// steps coroutines after Update. Only at its end does it apply destructions, unloads, loads
    /// and a requested quit.
    /// </summary>
    public static class Host
    {
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Object> pendingDestroys = new List<Object>();
        static readonly List<KeyValuePair<double, Object>> delayedDestroys = new List<KeyValuePair<double, Object>>();
        static readonly Dictionary<string, Action> sceneBuilders = new Dictionary<string, Action>();
        static readonly List<KeyValuePair<string, LoadSceneMode>> pendingLoads = new List<KeyValuePair<string, LoadSceneMode>>();
        static readonly List<string> pendingUnloads = new List<string>();
        static readonly Dictionary<string, Object> resources = new Dictionary<string, Object>();
        static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
        internal static readonly List<string> loadedScenes = new List<string>();
        static string loadingScene;
        static int suspended;
        static bool quitRequested;

        /// <summary>Messages from the scripts' exceptions, as Unity's console would show them.</summary>
        public static readonly List<string> Errors = new List<string>();
        public static bool Quitted { get; private set; }

        /// <summary>Every object of the loaded scenes, active or not, in creation order.</summary>
        public static IEnumerable<GameObject> Objects { get { return objects.Where(g => !g.destroyed); } }
        internal static IEnumerable<GameObject> ActiveObjects { get { return objects.Where(g => g.activeInHierarchy); } }

        /// <summary>A clean engine: no objects, scenes, resources or input; time and preferences anew.</summary>
        public static void Reset()
        {
            foreach (Object o in objects.SelectMany(g => g.components).Cast<Object>().Concat(objects))
                o.destroyed = true;
            objects.Clear();
            coroutines.Clear();
            pendingDestroys.Clear();
            delayedDestroys.Clear();
            sceneBuilders.Clear();
            pendingLoads.Clear();
            pendingUnloads.Clear();
            resources.Clear();
            loadedScenes.Clear();
            Errors.Clear();
            SceneManager.Clear();
            loadingScene = null;
            suspended = 0;
            quitRequested = false;
            Quitted = false;
            Time.Reset();
            Input.Reset();
            Physics.gravity = new Vector3(0, -9.81f, 0);
            PlayerPrefs.loaded = false;
        }

        public static void RegisterScene(string name, Action builder) { sceneBuilders[name] = builder; }
        public static void RegisterResource(string path, Object asset) { resources[path] = asset; }
        internal static Object LoadResource(string path)
        {
            Object asset;
            return resources.TryGetValue(path, out asset) ? asset : null;
        }

        /// <summary>Makes an object and its children an asset outside the scene, as a prefab is.</summary>
        public static GameObject MakePrefab(GameObject prefab)
        {
            foreach (GameObject g in Hierarchy(prefab).ToList())
            {
                g.isAsset = true;
                objects.Remove(g);
            }
            return prefab;
        }

        internal static void Register(GameObject g)
        {
            g.scene = loadingScene ?? loadedScenes.FirstOrDefault();
            objects.Add(g);
        }

        internal static IEnumerable<GameObject> Hierarchy(GameObject root)
        {
            yield return root;
            foreach (Transform child in root.transform.children.ToList())
                foreach (GameObject g in Hierarchy(child.gameObject))
                    yield return g;
        }

        internal static IEnumerable<Component> AllComponents(bool includeInactive)
        {
            return objects.Where(g => !g.destroyed && (includeInactive || g.activeInHierarchy)).SelectMany(g => g.Live).ToList();
        }

        // ---- lifecycle ----

        static MethodInfo Method(Type type, string name)
        {
            string key = type.FullName + ":" + name;
            MethodInfo found;
            if (methods.TryGetValue(key, out found))
                return found;
            // The most derived declaration wins, as Unity calls a hidden Start and not the base one.
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= 1);
                if (found != null)
                    break;
            }
            methods[key] = found;
            return found;
        }

        internal static bool Call(MonoBehaviour mb, string name, object arg = null)
        {
            MethodInfo m = Method(mb.GetType(), name);
            if (m == null)
                return false;
            try
            {
                object result = m.Invoke(mb, m.GetParameters().Length == 0 ? null : new[] { arg });
                IEnumerator routine = result as IEnumerator;
                if (routine != null)
                    StartCoroutine(mb, routine);
            }
            catch (TargetInvocationException e)
            {
                LogException(e.InnerException);
            }
            return true;
        }

        public static void LogException(Exception e)
        {
            Errors.Add(e.ToString());
            Console.Error.WriteLine("[error] " + e);
        }

        /// <summary>Brings every script under the object in line with its active and enabled state.</summary>
        internal static void Refresh(GameObject root)
        {
            if (suspended > 0 || root.isAsset || root.destroyed)
                return;
            foreach (GameObject g in Hierarchy(root).ToList())
                foreach (MonoBehaviour mb in g.components.OfType<MonoBehaviour>().ToList())
                    RefreshBehaviour(mb);
        }

        static void RefreshBehaviour(MonoBehaviour mb)
        {
            if (mb.destroyed || mb.gameObject.isAsset)
                return;
            if (!mb.awoken && mb.gameObject.activeInHierarchy)
            {
                mb.awoken = true;
                Call(mb, "Awake");
            }
            bool enable = mb.isActiveAndEnabled && !mb.destroyed;
            if (enable && !mb.enabledState)
            {
                mb.enabledState = true;
                Call(mb, "OnEnable");
            }
            else if (!enable && mb.enabledState)
            {
                mb.enabledState = false;
                Call(mb, "OnDisable");
            }
            if (!mb.gameObject.activeInHierarchy)
                StopCoroutines(c => c.owner == mb);
        }

        static void ForEach(string name)
        {
            foreach (MonoBehaviour mb in AllComponents(false).OfType<MonoBehaviour>())
                if (mb.started && mb.enabledState && !mb.destroyed)
                    Call(mb, name);
        }

        // ---- the frame ----

        /// <summary>One frame: Start, FixedUpdate and physics, Update, coroutines, LateUpdate, then
        /// destruction, scene loads and unloads, and a requested quit.</summary>
        public static void Frame()
        {
            if (Quitted)
                return;
            Time.Advance();
            List<MonoBehaviour> starting;
            while ((starting = AllComponents(false).OfType<MonoBehaviour>().Where(mb => mb.enabledState && !mb.started).ToList()).Count > 0)
                foreach (MonoBehaviour mb in starting)
                {
                    mb.started = true;
                    Call(mb, "Start");
                }
            // FixedUpdate and the physics step run exactly once per frame here, whereas Unity may
            // run them zero or several times in a frame, depending on how long the frame is.
            ForEach("FixedUpdate");
            Physics.Step(Time.deltaTime);
            ForEach("Update");
            foreach (Coroutine c in coroutines.ToList())
                if (!c.done && Ready(c))
                    Step(c);
            ForEach("LateUpdate");
            EndOfFrame();
            Input.EndFrame();
        }

        /// <summary>Runs frames for that many seconds of unscaled time.</summary>
        public static void Wait(float seconds)
        {
            // Every frame here lasts one fixed step, so two seconds at the default 0.02 s step
            // gives Math.Round(2 / 0.02) = 100 frames.
            int frames = (int)Math.Round(seconds / Time.fixedDeltaTime);
            for (int i = 0; i < frames && !Quitted; i++)
                Frame();
        }

        static void EndOfFrame()
        {
            foreach (var d in delayedDestroys.Where(d => d.Key <= Time.timeAsDouble).ToList())
            {
                delayedDestroys.Remove(d);
                pendingDestroys.Add(d.Value);
            }
            while (pendingDestroys.Count > 0)
            {
                Object o = pendingDestroys[0];
                pendingDestroys.RemoveAt(0);
                DestroyNow(o);
            }
            foreach (string scene in pendingUnloads.ToList())
            {
                pendingUnloads.Remove(scene);
                SceneManager.RaiseUnloaded(scene);
            }
            foreach (var load in pendingLoads.ToList())
            {
                pendingLoads.Remove(load);
                LoadScene(load.Key, load.Value);
            }
            // Unlike Unity, no OnApplicationQuit message is sent before the root objects are
            // destroyed.
            if (quitRequested)
            {
                quitRequested = false;
                foreach (GameObject g in objects.Where(g => g.transform.parent == null).ToList())
                    DestroyNow(g);
                PlayerPrefs.Save();
                Quitted = true;
                Console.WriteLine("[app] quit");
            }
        }

        internal static void RequestQuit() { quitRequested = true; }

        // ---- destruction ----

        internal static void Destroy(Object o, float t)
        {
            if (!o)
                return;
            if (t > 0)
                delayedDestroys.Add(new KeyValuePair<double, Object>(Time.timeAsDouble + t, o));
            else if (!pendingDestroys.Contains(o))
                pendingDestroys.Add(o);
        }

        static void DestroyNow(Object o)
        {
            if (o.destroyed)
                return;
            GameObject go = o as GameObject;
            if (go == null)
            {
                DestroyComponent((Component)o);
                return;
            }
            foreach (GameObject g in Hierarchy(go).ToList())
            {
                foreach (Component c in g.components.ToList())
                    DestroyComponent(c);
                g.destroyed = true;
                objects.Remove(g);
            }
            if (go.transform.parent != null)
                go.transform.parent.children.Remove(go.transform);
        }

        static void DestroyComponent(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null)
            {
                if (mb.enabledState)
                {
                    mb.enabledState = false;
                    Call(mb, "OnDisable");
                }
                if (mb.awoken)
                    Call(mb, "OnDestroy");
                StopCoroutines(r => r.owner == mb);
            }
            c.destroyed = true;
            // A Transform is marked destroyed but stays in the component list, whereas Unity
            // refuses to destroy a Transform and logs an error.
            if (!(c is Transform))
                c.gameObject.components.Remove(c);
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because " + owner.name + " is inactive");
                return null;
            }
            var c = new Coroutine { owner = owner, root = routine };
            c.stack.Push(routine);
            coroutines.Add(c);
            Step(c);
            return c;
        }

        internal static void StopCoroutines(Func<Coroutine, bool> which)
        {
            foreach (Coroutine c in coroutines.Where(which).ToList())
            {
                c.done = true;
                coroutines.Remove(c);
            }
        }

        static bool Ready(Coroutine c)
        {
            if (Time.frameCount <= c.waitFrame)
                return false;
            if (c.waitFor != null)
                return c.waitFor.done;
            return (c.realtime ? Time.unscaledTimeAsDouble : Time.timeAsDouble) >= c.waitUntil - 1e-6;
        }

        static void Step(Coroutine c)
        {
            while (!c.done)
            {
                IEnumerator top = c.stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    LogException(e);
                    moved = false;
                    c.stack.Clear();
                }
                if (c.done)
                    return;
                if (!moved)
                {
                    if (c.stack.Count > 0)
                        c.stack.Pop();
                    if (c.stack.Count == 0)
                    {
                        c.done = true;
                        coroutines.Remove(c);
                    }
                    continue;
                }
                object y = top.Current;
                c.waitFrame = Time.frameCount;
                c.waitUntil = 0;
                c.waitFor = null;
                if (y is IEnumerator)
                {
                    c.stack.Push((IEnumerator)y);
                    continue;
                }
                if (y is WaitForSeconds)
                {
                    c.realtime = false;
                    c.waitUntil = Time.timeAsDouble + ((WaitForSeconds)y).seconds;
                }
                else if (y is WaitForSecondsRealtime)
                {
                    c.realtime = true;
                    c.waitUntil = Time.unscaledTimeAsDouble + ((WaitForSecondsRealtime)y).seconds;
                }
                else if (y is Coroutine)
                {
                    c.waitFor = (Coroutine)y;
                }
                // Any other yielded value, such as WaitForEndOfFrame, WaitForFixedUpdate or an
                // AsyncOperation, resumes on the next frame here. Unity resumes these at the end
                // of the same frame, after the next fixed step, or when the operation finishes.
                return;
            }
        }

        // ---- scenes ----

        /// <summary>Runs a registered scene builder with the lifecycle held back, then wakes its
        /// objects in creation order, as Unity loads a scene. Scenes are only ever added: the host
        /// loads the first one and the game loads levels additively.</summary>
        public static void LoadScene(string name, LoadSceneMode mode = LoadSceneMode.Additive)
        {
            Action builder;
            if (!sceneBuilders.TryGetValue(name, out builder))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded: it is not registered");
                return;
            }
            int first = objects.Count;
            loadingScene = name;
            suspended++;
            try
            {
                builder();
            }
            finally
            {
                suspended--;
                loadingScene = null;
            }
            loadedScenes.Add(name);
            foreach (GameObject g in objects.Skip(first).Where(g => g.transform.parent == null).ToList())
                Refresh(g);
            Console.WriteLine("[scene] loaded " + name);
            SceneManager.RaiseLoaded(name, mode);
        }

        internal static void RequestLoad(string name, LoadSceneMode mode)
        {
            pendingLoads.Add(new KeyValuePair<string, LoadSceneMode>(name, mode));
        }

        internal static void RequestUnload(string name)
        {
            if (!loadedScenes.Remove(name))
                return;
            foreach (GameObject g in objects.Where(g => g.scene == name && g.transform.parent == null).ToList())
                Destroy(g, 0);
            pendingUnloads.Add(name);
        }

        // ---- Instantiate ----

        internal static Object Instantiate(Object original, Transform parent, bool worldPositionStays, Action<GameObject> place)
        {
            Component component = original as Component;
            GameObject source = component != null ? component.gameObject : (GameObject)original;
            var map = new Dictionary<Object, Object>();
            suspended++;
            GameObject clone;
            try
            {
                clone = CloneObject(source, map);
                foreach (var pair in map.ToList())
                    if (pair.Key is Component && !(pair.Key is Transform))
                        CopyFields((Component)pair.Key, (Component)pair.Value, map);
                clone.name = source.name + "(Clone)";
                if (parent != null)
                    clone.transform.SetParent(parent, worldPositionStays);
                if (place != null)
                    place(clone);
            }
            finally
            {
                suspended--;
            }
            Refresh(clone);
            return component != null ? map[component] : clone;
        }

        static GameObject CloneObject(GameObject source, Dictionary<Object, Object> map)
        {
            var g = new GameObject(source.name) { tag = source.tag, active = source.active };
            map[source] = g;
            map[source.transform] = g.transform;
            g.transform.localPosition = source.transform.localPosition;
            g.transform.localRotation = source.transform.localRotation;
            g.transform.localScale = source.transform.localScale;
            foreach (Component c in source.Live.Where(c => !(c is Transform)))
            {
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.gameObject = g;
                g.components.Add(copy);
                map[c] = copy;
            }
            foreach (Transform child in source.transform.children)
            {
                GameObject childCopy = CloneObject(child.gameObject, map);
                childCopy.transform.parentTransform = g.transform;
                g.transform.children.Add(childCopy.transform);
            }
            return g;
        }

        /// <summary>Engine and plug-in components keep all their state; scripts keep their public and
        /// [SerializeField] fields. References into the cloned hierarchy point at the clones.</summary>
        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            Behaviour b = from as Behaviour;
            if (b != null)
                ((Behaviour)to).isEnabled = b.isEnabled;
            bool native = from.GetType().Assembly == typeof(Host).Assembly;
            for (Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    bool serialized = f.IsPublic || f.IsDefined(typeof(SerializeField), false);
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false) || !(native || serialized))
                        continue;
                    f.SetValue(to, Remap(f.GetValue(from), map));
                }
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            Object o = value as Object;
            Object mapped;
            if (!ReferenceEquals(o, null))
                return map.TryGetValue(o, out mapped) ? mapped : o;
            Array array = value as Array;
            if (array != null && typeof(Object).IsAssignableFrom(array.GetType().GetElementType()))
            {
                Array copy = (Array)array.Clone();
                for (int i = 0; i < copy.Length; i++)
                    copy.SetValue(Remap(copy.GetValue(i), map), i);
                return copy;
            }
            ICloneable cloneable = value as ICloneable;
            // A List<T> field is not ICloneable, so the clone shares the original's list, whereas
            // Unity gives a clone its own copy of a serialized list.
            return cloneable != null && !(value is string) && array == null ? cloneable.Clone() : value;
        }

        // ---- messages and contacts ----

        internal static bool Send(GameObject g, string method, object value)
        {
            bool any = false;
            foreach (MonoBehaviour mb in g.components.OfType<MonoBehaviour>().ToList())
                if (!mb.destroyed)
                    any |= Call(mb, method, value);
            return any;
        }

        /// <summary>Delivers a touch between two objects: OnTriggerEnter when either collider is a
        /// trigger, else OnCollisionEnter with their relative velocity; 2D colliders get
        /// OnTriggerStay2D.</summary>
        public static void Contact(GameObject a, GameObject b)
        {
            Collider2D a2 = a.GetComponent<Collider2D>(), b2 = b.GetComponent<Collider2D>();
            // 2D pairs get OnTriggerStay2D whether or not either collider is a trigger. Unity
            // would instead send the Enter or Collision2D messages.
            if (a2 != null && b2 != null)
            {
                Send(a, "OnTriggerStay2D", b2);
                Send(b, "OnTriggerStay2D", a2);
                return;
            }
            Collider ac = a.GetComponent<Collider>(), bc = b.GetComponent<Collider>();
            if (ac == null || bc == null)
            {
                Debug.LogError("No colliders to touch between " + a.name + " and " + b.name);
                return;
            }
            // Unity sends trigger and collision messages only when at least one of the two objects
            // has a Rigidbody, but this stub sends them without one.
            if (ac.isTrigger || bc.isTrigger)
            {
                Send(a, "OnTriggerEnter", bc);
                Send(b, "OnTriggerEnter", ac);
                return;
            }
            Vector3 va = Velocity(a), vb = Velocity(b);
            Send(a, "OnCollisionEnter", new Collision(b, va - vb));
            Send(b, "OnCollisionEnter", new Collision(a, vb - va));
        }

        static Vector3 Velocity(GameObject g)
        {
            Rigidbody rb = g.GetComponent<Rigidbody>();
            return rb != null ? rb.velocity : Vector3.zero;
        }
    }
}
