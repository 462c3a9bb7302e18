// Stand-in for the Unity engine's run time: the scene, the frame loop (Start, OnEnable on activation,
// FixedUpdate with the physics step, Update, coroutines), Time, WaitForSeconds and Instantiate's
// copying. Engine is the stand-in's own class: the host calls Step or Run where Unity would run its
// player loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Time
    {
        internal static double clock;

        public static float deltaTime { get; internal set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float time => (float)clock;
        public static float timeScale { get; set; } = 1f;
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string name;
        internal double until;
        internal int frame;
        internal bool stopped;
    }

    public static class Engine
    {
        /// <summary>One frame of the loop, in seconds of unscaled time.</summary>
        public const float Frame = 1f / 60f;

        internal const BindingFlags Any = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<Collider> colliders = new List<Collider>();
        static readonly List<Rigidbody> bodies = new List<Rigidbody>();
        static readonly List<Coroutine> routines = new List<Coroutine>();
        static HashSet<(Collider, Collider)> contacts = new HashSet<(Collider, Collider)>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        static double accumulator;
        static int frameCount;

        /// <summary>Set by Application.Quit.</summary>
        public static bool Ended { get; internal set; }

        internal static IEnumerable<GameObject> Live() => objects.Where(g => g.activeInHierarchy);

        internal static void Attach(GameObject go, Component c)
        {
            c.gameObject = go;
            go.components.Add(c);
            if (c is MonoBehaviour mb) behaviours.Add(mb);
            if (c is Collider col) colliders.Add(col);
            if (c is Rigidbody rb) bodies.Add(rb);
        }

        internal static void Detach(Component c)
        {
            c.destroyed = true;
            c.gameObject.components.Remove(c);
            behaviours.Remove(c as MonoBehaviour);
            colliders.Remove(c as Collider);
            bodies.Remove(c as Rigidbody);
            StopRoutines(r => r.owner == c);
        }

        /// <summary>
        /// Destruction happens at once here and sends no OnDisable or OnDestroy, unlike Unity,
        /// which delays Destroy until the end of the frame and sends both messages.
        /// </summary>
        internal static void Destroy(GameObject go)
        {
            if (!go) return;
            go.transform.SetParent(null);
            DestroyTree(go);
        }

        static void DestroyTree(GameObject go)
        {
            foreach (Transform child in go.transform.children.ToArray()) DestroyTree(child.gameObject);
            foreach (Component c in go.components.ToArray()) Detach(c);
            go.destroyed = true;
            objects.Remove(go);
        }

        /// <summary>Destroys every object and forgets the loop's state, as a scene load does.</summary>
        public static void Clear()
        {
            foreach (GameObject go in objects.ToArray()) DestroyTree(go);
            StopRoutines(r => true);
            contacts.Clear();
            accumulator = 0;
        }

        /// <summary>A fresh start for a new run in the same process: no scene, clock at zero.</summary>
        public static void Reset()
        {
            Clear();
            Time.clock = 0;
            Time.timeScale = 1f;
            Ended = false;
            PlayerPrefs.Unload();
        }

        internal static void ActiveChanged(GameObject go, bool nowActive)
        {
            foreach (MonoBehaviour mb in go.GetComponentsBelow())
            {
                // Deactivation only stops the coroutines here, whereas Unity also sends OnDisable
                // to each behaviour that was running, a message this stub never sends.
                if (!nowActive) StopRoutines(r => r.owner == mb);
                else if (mb.enabled && mb.gameObject.activeInHierarchy) Send(mb, "OnEnable");
            }
        }

        static IEnumerable<MonoBehaviour> GetComponentsBelow(this GameObject go) =>
            go.components.OfType<MonoBehaviour>().Concat(go.transform.children.SelectMany(t => t.gameObject.GetComponentsBelow())).ToArray();

        static bool Runs(MonoBehaviour mb) => !mb.destroyed && mb.enabled && mb.gameObject.activeInHierarchy;

        /// <summary>Calls the named message of a behaviour, private or public, if it has one.</summary>
        internal static void Send(MonoBehaviour mb, string message, object arg = null)
        {
            var key = (mb.GetType(), message);
            if (!messages.TryGetValue(key, out MethodInfo method))
            {
                method = mb.GetType().GetMethods(Any).FirstOrDefault(m => m.Name == message && m.GetParameters().Length == (arg == null ? 0 : 1));
                messages[key] = method;
            }
            if (method == null) return;
            try
            {
                method.Invoke(mb, arg == null ? null : new[] { arg });
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(e.InnerException);
            }
        }

        /// <summary>One frame: Start, fixed steps with physics, Update, then coroutines.</summary>
        public static void Step()
        {
            frameCount++;
            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (!mb.started && Runs(mb))
                {
                    mb.started = true;
                    Send(mb, "Start");
                }
            }

            accumulator += Frame * Time.timeScale;
            while (accumulator >= Time.fixedDeltaTime - 1e-7)
            {
                accumulator -= Time.fixedDeltaTime;
                Time.deltaTime = Time.fixedDeltaTime;
                foreach (MonoBehaviour mb in behaviours.ToArray())
                    if (mb.started && Runs(mb)) Send(mb, "FixedUpdate");
                Physics();
            }

            Time.deltaTime = Frame * Time.timeScale;
            Time.clock += Time.deltaTime;
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (mb.started && Runs(mb)) Send(mb, "Update");

            foreach (Coroutine r in routines.ToArray())
            {
                if (r.stopped) continue;
                if (r.frame >= 0 ? frameCount > r.frame : Time.clock >= r.until - 1e-6) Advance(r);
            }
            routines.RemoveAll(r => r.stopped);
        }

        /// <summary>Runs whole frames for the given seconds, or until the game has quit.</summary>
        public static void Run(float seconds)
        {
            for (int n = (int)Math.Round(seconds / Frame); n > 0 && !Ended; n--) Step();
        }

        internal static Coroutine StartRoutine(MonoBehaviour owner, IEnumerator routine, string name)
        {
            var r = new Coroutine { owner = owner, routine = routine, name = name };
            routines.Add(r);
            Advance(r);
            return r;
        }

        static void Advance(Coroutine r)
        {
            try
            {
                if (!r.routine.MoveNext()) r.stopped = true;
            }
            catch (Exception e)
            {
                Debug.LogError(e);
                r.stopped = true;
            }
            if (r.routine.Current is WaitForSeconds wait)
            {
                r.frame = -1;
                r.until = Time.clock + wait.seconds;
            }
            else r.frame = frameCount;
        }

        internal static void StopRoutines(Predicate<Coroutine> match)
        {
            foreach (Coroutine r in routines)
                if (match(r)) r.stopped = true;
        }

        // As in Unity, a pair raises messages only when one of the two carries a Rigidbody.
        static bool Moves(Collider c) => c.gameObject.GetComponent<Rigidbody>() != null;

        /// <summary>Moves bodies, then sends enter messages for colliders that began to overlap.</summary>
        static void Physics()
        {
            foreach (Rigidbody rb in bodies.ToArray())
                if (rb.gameObject.activeInHierarchy) rb.transform.position += rb.velocity * Time.fixedDeltaTime;

            Collider[] live = colliders.Where(c => c.gameObject.activeInHierarchy).ToArray();
            var now = new List<(Collider, Collider)>();
            for (int i = 0; i < live.Length; i++)
                for (int j = i + 1; j < live.Length; j++)
                    if (live[i].transform.root != live[j].transform.root && (Moves(live[i]) || Moves(live[j])) && live[i].Overlaps(live[j]))
                        now.Add((live[i], live[j]));
            // Only enter messages are raised here, while Unity also sends the Stay and Exit forms
            // of the trigger and collision messages.
            var previous = contacts;
            contacts = new HashSet<(Collider, Collider)>(now);
            foreach (var (a, b) in now)
            {
                if (previous.Contains((a, b)) || !a.gameObject.activeInHierarchy || !b.gameObject.activeInHierarchy) continue;
                bool trigger = a.isTrigger || b.isTrigger;
                foreach (MonoBehaviour mb in a.gameObject.components.OfType<MonoBehaviour>().ToArray())
                    Send(mb, trigger ? "OnTriggerEnter" : "OnCollisionEnter", trigger ? b : new Collision(b.gameObject));
                foreach (MonoBehaviour mb in b.gameObject.components.OfType<MonoBehaviour>().ToArray())
                    Send(mb, trigger ? "OnTriggerEnter" : "OnCollisionEnter", trigger ? a : new Collision(a.gameObject));
            }
        }
    }

    /// <summary>Instantiate: copies an object's tree and its components field by field.</summary>
    static class Cloner
    {
        internal static T Clone<T>(T original) where T : Object
        {
            GameObject source = original as GameObject ?? (original as Component).gameObject;
            var map = new Dictionary<Object, Object>();
            GameObject copy = CopyTree(source, map);
            copy.name = source.name + "(Clone)";
            copy.transform.position = source.transform.position;
            copy.transform.rotation = source.transform.rotation;
            foreach (var pair in map.ToArray())
                if (pair.Key is Component c && !(c is Transform)) CopyFields(c, (Component)pair.Value, map);
            return (T)map[original];
        }

        static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.name) { tag = source.tag, active = source.active };
            go.transform.localPosition = source.transform.localPosition;
            go.transform.localRotation = source.transform.localRotation;
            map[source] = go;
            map[source.transform] = go.transform;
            foreach (Component c in source.components)
            {
                if (c is Transform) continue;
                var copy = (Component)Activator.CreateInstance(c.GetType());
                // The copies get no Awake or OnEnable call here, whereas Unity's Instantiate runs
                // both on an active clone before it returns.
                Engine.Attach(go, copy);
                map[c] = copy;
            }
            foreach (Transform child in source.transform.children)
            {
                GameObject childCopy = CopyTree(child.gameObject, map);
                childCopy.transform.SetParent(go.transform);
                childCopy.transform.localPosition = child.localPosition;
                childCopy.transform.localRotation = child.localRotation;
            }
            return go;
        }

        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            for (Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(Engine.Any | BindingFlags.DeclaredOnly))
                    f.SetValue(to, Remap(f.GetValue(from), map));
            if (from is Behaviour b) ((Behaviour)to).enabled = b.enabled;
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case Object o:
                    return map.TryGetValue(o, out Object copy) ? copy : o;
                case Array array:
                    var arrayCopy = (Array)array.Clone();
                    for (int i = 0; i < arrayCopy.Length; i++) arrayCopy.SetValue(Remap(arrayCopy.GetValue(i), map), i);
                    return arrayCopy;
                case IList list when value.GetType().IsGenericType:
                    var listCopy = (IList)Activator.CreateInstance(value.GetType());
                    foreach (object item in list) listCopy.Add(Remap(item, map));
                    return listCopy;
                default:
                    // Nested objects of serializable classes are shared by reference here, whereas
                    // Unity's Instantiate gives the clone its own copies of them.
                    return value;
            }
        }
    }
}
