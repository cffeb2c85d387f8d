// Stand-in for Unity's player loop: the scene, the frame, messages, the physics step, coroutines and
// Instantiate's copy. Run, Prefab and Reset are the host's calls, standing in for a loaded scene.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
    public static class Engine
    {
        const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly HashSet<GameObject> destroying = new HashSet<GameObject>();
        static readonly List<(MonoBehaviour owner, IEnumerator routine, double until)> routines = new List<(MonoBehaviour, IEnumerator, double)>();
        static readonly HashSet<(Component, Component)> touching = new HashSet<(Component, Component)>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        static double fixedDue;

        /// <summary>Takes the object out of the scene: it never wakes or updates; its copies do.</summary>
        public static GameObject Prefab(GameObject prefab)
        {
            prefab.prefab = true;
            return prefab;
        }

        /// <summary>Clears the scene, time and input.</summary>
        public static void Reset()
        {
            destroying.UnionWith(objects);
            DestroyPending();
            routines.Clear();
            touching.Clear();
            fixedDue = Time.real = Time.scaled = Time.fixedScaled = 0;
            Time.timeScale = 1;
            Input.held.Clear();
            Input.pressed.Clear();
            Input.mousePosition = Vector3.zero;
            (Screen.width, Screen.height) = (1920, 1080);
        }

        /// <summary>Each frame: Awake, Start, a FixedUpdate and physics step per 0.02 s of scaled time,
        /// Update, coroutines, then the objects destroyed during the frame go.</summary>
        public static void Run(int frames)
        {
            for (int i = 0; i < frames; i++)
            {
                Time.real += 0.02;
                Time.scaled += 0.02 * Time.timeScale;
                foreach (var g in Live().Where(g => g.transform.parent is null)) Wake(g);
                for (fixedDue += 0.02 * Time.timeScale; fixedDue > 0.02 - 1e-6; fixedDue -= 0.02)
                {
                    Time.fixedScaled += 0.02;
                    Send("FixedUpdate");
                    Step();
                }
                Send("Update");
                foreach (var r in routines.ToArray())
                {
                    if (Time.real < r.until - 1e-6) continue;
                    routines.Remove(r);
                    if (r.owner) Resume(r.owner, r.routine);
                }
                DestroyPending();
                Input.pressed.Clear();
            }
        }

        internal static IEnumerable<GameObject> Live() => objects.Where(g => g.inScene && g.activeInHierarchy).ToArray();

        static bool Enabled(MonoBehaviour b) => b.enabled && b.gameObject.inScene && b.gameObject.activeInHierarchy;

        internal static void Wake(GameObject g)
        {
            if (!g.inScene || !g.activeInHierarchy) return;
            foreach (var c in g.components.ToArray().Where(c => !c.awake))
            {
                c.awake = true;
                Call(c, "Awake");
            }
            foreach (var child in g.transform.children.ToArray()) Wake(child.gameObject);
        }

        static void Send(string message)
        {
            var behaviours = Live().SelectMany(g => g.components.OfType<MonoBehaviour>()).ToArray();
            foreach (var b in behaviours.Where(b => b.awake && !b.started && Enabled(b)))
            {
                b.started = true;
                Call(b, "Start");
            }
            foreach (var b in behaviours.Where(b => b.started && Enabled(b))) Call(b, message);
        }

        static void Call(Component target, string message, params object[] args)
        {
            var type = target.GetType();
            if (!messages.TryGetValue((type, message), out var method))
            {
                for (var t = type; method == null && t != null; t = t.BaseType) method = t.GetMethod(message, Declared);
                messages[(type, message)] = method;
            }
            try
            {
                method?.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Console.Error.WriteLine(e.InnerException);
            }
        }

        /// <summary>Rigid bodies move by their velocity; circles that start to overlap collide.</summary>
        static void Step()
        {
            var live = Live().SelectMany(g => g.components).ToArray();
            // Bodies only drift by their velocity, with no gravity, unlike Unity, where a
            // Rigidbody2D falls by default with gravity scale 1.
            foreach (var body in live.OfType<Rigidbody2D>()) body.transform.position += (Vector3)body.velocity * Time.fixedDeltaTime;
            var circles = live.OfType<CircleCollider2D>().ToArray();
            for (int i = 0; i < circles.Length; i++)
                for (int j = i + 1; j < circles.Length; j++)
                {
                    var (a, b) = (circles[i], circles[j]);
                    var gap = a.transform.position - b.transform.position;
                    // Any two live circles that start to overlap send OnCollisionEnter2D to both,
                    // then pass through each other. Unity needs a Rigidbody2D on one of them and
                    // pushes the bodies apart.
                    if (new Vector3(gap.x, gap.y, 0).magnitude >= a.radius + b.radius)
                        touching.Remove((a, b));
                    else if (touching.Add((a, b)))
                    {
                        Collide(a, b);
                        Collide(b, a);
                    }
                }
        }

        static void Collide(Component self, Component other)
        {
            foreach (var b in self.gameObject.components.OfType<MonoBehaviour>().ToArray())
                if (Enabled(b)) Call(b, "OnCollisionEnter2D", new Collision2D(other.gameObject));
        }

        internal static void Resume(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine.MoveNext())
                routines.Add((owner, routine, Time.real + ((routine.Current as WaitForSecondsRealtime)?.waitTime ?? 0.02)));
        }

        static void DestroyPending()
        {
            while (destroying.Count > 0)
            {
                var g = destroying.First();
                destroying.Remove(g);
                Kill(g);
            }
        }

        static void Kill(GameObject g)
        {
            if (g.destroyed) return;
            foreach (var child in g.transform.children.ToArray()) Kill(child.gameObject);
            foreach (var c in g.components)
            {
                if (c.awake) Call(c, "OnDestroy");
                c.destroyed = true;
            }
            g.destroyed = true;
            g.transform.SetParent(null);
            objects.Remove(g);
        }

        /// <summary>Copies the object with its children and their components' fields. References into
        /// the copied hierarchy, listeners' targets among them, point at the copy.</summary>
        internal static T Copy<T>(T original, Transform parent, bool wake = true) where T : Object
        {
            var source = (original as Component)?.gameObject ?? original as GameObject;
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var root = Clone(source, parent, map);
            root.name = source.name + "(Clone)";
            foreach (var (from, to) in map.Where(pair => pair.Key is Component && !(pair.Key is Transform)))
                for (var t = from.GetType(); t != typeof(Component); t = t.BaseType)
                    foreach (var f in t.GetFields(Declared)) f.SetValue(to, Map(f.GetValue(from), map));
            if (wake) Wake(root);
            return (T)map[original];
        }

        static GameObject Clone(GameObject source, Transform parent, Dictionary<object, object> map)
        {
            var copy = new GameObject(source.name) { tag = source.tag };
            copy.SetActive(source.activeSelf);
            copy.transform.SetParent(parent);
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localRotation = source.transform.localRotation;
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (var c in source.components.Where(c => !(c is Transform)))
            {
                var k = (Component)Activator.CreateInstance(c.GetType());
                k.gameObject = copy;
                copy.components.Add(k);
                map[c] = k;
            }
            foreach (var child in source.transform.children) Clone(child.gameObject, copy.transform, map);
            return copy;
        }

        static object Map(object value, Dictionary<object, object> map)
        {
            switch (value)
            {
                case Object o:
                    return map.TryGetValue(o, out var copy) ? copy : o;
                case Array array:
                    var newArray = (Array)array.Clone();
                    for (int i = 0; i < array.Length; i++) newArray.SetValue(Map(array.GetValue(i), map), i);
                    return newArray;
                case IList list:
                    var newList = (IList)Activator.CreateInstance(list.GetType());
                    foreach (var item in list) newList.Add(Map(item, map));
                    return newList;
                case UnityEvent e:
                    var newEvent = new UnityEvent();
                    foreach (var call in e.listeners)
                        newEvent.listeners.Add(call.Target is Object o && map.TryGetValue(o, out var bound)
                            ? (UnityAction)Delegate.CreateDelegate(typeof(UnityAction), bound, call.Method) : call);
                    return newEvent;
                default:
                    return value;
            }
        }
    }

    public static class Time
    {
        internal static double real, scaled, fixedScaled;
        public static float timeScale = 1;
        public static float time => (float)scaled;
        public static float fixedTime => (float)fixedScaled;
        /// <summary>
        /// Fixed at 0.02 s, unlike Unity, where fixedDeltaTime can be set.
        /// </summary>
        public static float fixedDeltaTime => 0.02f;
    }

    public static class Input
    {
        /// <summary>The host's: keys held, and the cursor in pixels.</summary>
        public static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        public static Vector3 mousePosition { get; set; }
        internal static readonly HashSet<string> pressed = new HashSet<string>();

        public static bool GetKey(KeyCode key) => held.Contains(key);
        /// <summary>
        /// Any name works and stays down for one frame, whereas Unity throws for a button that is
        /// not set up in its input manager.
        /// </summary>
        public static bool GetButtonDown(string buttonName) => pressed.Contains(buttonName);
        /// <summary>The host presses a button for the next frame.</summary>
        public static void PressButton(string buttonName) => pressed.Add(buttonName);
    }

    /// <summary>
    /// Only six keys, numbered from 0, unlike Unity's KeyCode, where A is 97 and Mouse0 is 323.
    /// </summary>
    public enum KeyCode { A, D, S, W, Mouse0, Mouse1 }

    public static class Screen
    {
        /// <summary>
        /// Plain settable fields, where Unity's Screen.width and height are read-only properties.
        /// </summary>
        public static int width = 1920, height = 1080;
    }

    public static class Physics
    {
        /// <summary>The nearest collider, each taken as the horizontal plane through its position.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            hitInfo = default;
            float nearest = float.MaxValue;
            foreach (var c in Object.FindObjectsOfType<Collider>())
            {
                float t = (c.transform.position.y - ray.origin.y) / ray.direction.y;
                if (t >= 0 && t < nearest)
                {
                    nearest = t;
                    hitInfo.point = ray.origin + ray.direction * t;
                }
            }
            return nearest < float.MaxValue;
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.Error.WriteLine(message);
        /// <summary>
        /// The context is ignored, whereas Unity uses it to highlight the object in the editor.
        /// </summary>
        public static void LogErrorFormat(Object context, string format, params object[] args) => Console.Error.WriteLine(format, args);
    }

    public class MissingReferenceException : Exception
    {
        public MissingReferenceException(string message) : base(message) { }
    }

    public class WaitForSecondsRealtime
    {
        public float waitTime;
        public WaitForSecondsRealtime(float time) => waitTime = time;
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public class TooltipAttribute : Attribute
    {
        public TooltipAttribute(string tooltip) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max) { }
    }
}
