//stand-in for the Unity engine and its UNET networking: not the engine, only what these scripts call
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine.SceneManagement { }
namespace UnityEngine.Events { }
namespace UnityEngine.EventSystems { }

namespace UnityEngine
{
    public class SerializeField : Attribute { }
    public enum KeyCode { A, B, D, S, W }

    public record struct Vector2(float x, float y)
    {
        public static Vector2 zero => default;
        public static Vector2 operator -(Vector2 a, Vector2 b) => new(a.x - b.x, a.y - b.y);
        public static implicit operator Vector2(Vector3 v) => new(v.x, v.y);
    }

    public record struct Vector3(float x, float y, float z)
    {
        public static Vector3 zero => default;
        public static Vector3 operator +(Vector3 a, Vector3 b) => new(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator /(Vector3 a, float d) => new(a.x / d, a.y / d, a.z / d);
        public override string ToString() => $"({x:0.##}, {y:0.##})";
    }

    public struct Quaternion { public static Quaternion identity => default; }

    public record struct Color(float r, float g, float b)
    {
        public static Color white => new(1, 1, 1);
        public static Color red => new(1, 0, 0);
        public static Color green => new(0, 1, 0);
        public static Color cyan => new(0, 1, 1);
        public static Color magenta => new(1, 0, 1);
        public override string ToString() => $"rgb({r}, {g}, {b})";
    }

    public class Object
    {
        internal bool dead;
        public virtual string name { get; set; }
        public static implicit operator bool(Object o) => o != null && !o.dead && (o as Component)?.gameObject.dead != true;
        /// <summary>
        /// Takes only GameObjects: passing a Component throws InvalidCastException in this stub,
        /// unlike Unity, which removes just that component.
        /// </summary>
        public static void Destroy(Object obj, float t = 0) => Host.due.Add(((GameObject)obj, Time.time + t));

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            var copy = Copy((GameObject)original, null);
            copy.transform.position = position;
            return copy;
        }

        static GameObject Copy(GameObject o, Transform parent)
        {
            var c = new GameObject(o.name) { tag = o.tag };
            c.transform.SetParent(parent);
            c.transform.local = o.transform.local;
            // These are shallow copies, so a field pointing at another object still points into
            // the original, unlike Unity, which remaps references within the copied hierarchy.
            foreach (var k in o.components.Skip(1)) { var m = (Component)k.MemberwiseClone(); m.gameObject = c; c.components.Add(m); }
            foreach (var child in o.transform.children) Copy(child.gameObject, c.transform);
            foreach (var m in c.components.ToList()) Host.Send(m, "Awake");
            return c;
        }
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public List<Component> components = new();
        public Transform transform => (Transform)components[0];

        public GameObject(string name, params Type[] types)
        {
            this.name = name;
            Host.scene.Add(this);
            foreach (var t in types.Prepend(typeof(Transform))) AddComponent(t);
        }

        public Component AddComponent(Type t)
        {
            var c = (Component)Activator.CreateInstance(t);
            c.gameObject = this;
            components.Add(c);
            Host.Send(c, "Awake");
            return c;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T[] GetComponentsInChildren<T>() => components.OfType<T>().Concat(transform.children.SelectMany(c => c.gameObject.GetComponentsInChildren<T>())).ToArray();
        public static GameObject[] FindGameObjectsWithTag(string tag) => Host.scene.Where(g => g.tag == tag).ToArray();

        public static GameObject Find(string path)
        {
            var parts = path.Split('/');
            // A name without a slash matches root objects only in this stub, unlike Unity, which
            // searches at any depth.
            var found = Host.scene.FirstOrDefault(g => g.transform.parent == null && g.name == parts[0]);
            foreach (var part in parts.Skip(1)) found = found?.transform.children.FirstOrDefault(c => c.name == part)?.gameObject;
            return found;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInParent<T>() where T : class => GetComponent<T>() ?? transform.parent?.GetComponentInParent<T>();
    }

    public class Transform : Component
    {
        public Transform parent;
        public List<Transform> children = new();
        internal Vector3 local;
        public Vector3 position { get => parent == null ? local : parent.position + local; set => local = parent == null ? value : value - parent.position; }
        /// <summary>
        /// The old parent keeps this child and the local offset stays, which moves the world
        /// position, unlike Unity, which detaches the child and keeps its world position by
        /// default.
        /// </summary>
        public void SetParent(Transform p) { parent = p; p?.children.Add(this); }
    }

    public class Behaviour : Component { public bool enabled = true; }
    public class MonoBehaviour : Behaviour { public void StartCoroutine(IEnumerator routine) => Host.Resume(this, routine); }
    public class Collider2D : Behaviour { }
    public class BoxCollider2D : Collider2D { }
    public class SpriteRenderer : Behaviour { public Color color = Color.white; }
    public class Rigidbody2D : Component { public Vector2 velocity; }
    public class Animator : Component { public List<string> triggers = new(); public void SetTrigger(string name) => triggers.Add(name); }

    public class ParticleSystem : Component
    {
        public bool isPlaying = true;
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    public class Camera
    {
        public static Camera main = new();
        /// <summary>
        /// Returns the point unchanged, unlike Unity, which maps screen pixels to world
        /// coordinates.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 point) => point;
    }

    public class WaitForSeconds { public float seconds; public WaitForSeconds(float s) => seconds = s; }
    public static class Time { public static float deltaTime, time; }
    public static class Debug { public static void Log(object message) => Console.WriteLine(message); }
    public static class Application { public static bool isQuitting; public static void Quit() => isQuitting = true; }
    /// <summary>
    /// The seed is fixed at 1, so every run draws the same numbers, unlike Unity, whose seed
    /// differs between runs.
    /// </summary>
    public static class Random { static System.Random random = new(1); public static int Range(int min, int max) => random.Next(min, max); }

    public static class Input
    {
        public static HashSet<KeyCode> held = new(), down = new();
        public static bool click;
        public static Vector3 mousePosition;
        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        public static bool GetMouseButtonDown(int button) => button == 0 && click;
    }

    public static class Physics2D
    {
        public static void IgnoreCollision(Collider2D a, Collider2D b, bool ignore)
        {
            foreach (var pair in new[] { (a, b), (b, a) }) if (ignore) Host.ignored.Add(pair); else Host.ignored.Remove(pair);
        }
    }

    //the engine's loop, which the host steps frame by frame
    public static class Host
    {
        public static List<GameObject> scene = new();
        internal static List<(GameObject g, float at)> due = new();
        internal static HashSet<(Collider2D, Collider2D)> ignored = new();
        static HashSet<(Collider2D, Collider2D)> touching = new();
        static List<(MonoBehaviour b, IEnumerator r, float at)> routines = new();
        static HashSet<MonoBehaviour> started = new();

        public static void Reset()
        {
            scene.Clear(); due.Clear(); ignored.Clear(); touching.Clear(); routines.Clear(); started.Clear();
            Time.time = 0;
            Application.isQuitting = false;
            Networking.NetworkServer.last = 0;
            Networking.NetworkServer.active = true;
        }

        internal static void Send(Component c, string message, params object[] args) =>
            c.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(c, args);

        internal static void Resume(MonoBehaviour b, IEnumerator r)
        {
            if (r.MoveNext()) routines.Add((b, r, Time.time + ((r.Current as WaitForSeconds)?.seconds ?? 0)));
        }

        static List<T> All<T>() => scene.SelectMany(g => g.components).OfType<T>().ToList();

        public static void Step(float dt)
        {
            Time.deltaTime = dt;
            var scripts = All<MonoBehaviour>();
            foreach (var s in scripts) if (started.Add(s)) Send(s, "Start");
            foreach (var s in scripts) Send(s, "FixedUpdate");
            foreach (var body in All<Rigidbody2D>()) body.transform.position += new Vector3(body.velocity.x * dt, body.velocity.y * dt, 0);
            var boxes = All<BoxCollider2D>();
            var now = new HashSet<(Collider2D, Collider2D)>();
            // Any two enabled boxes whose centres are less than one unit apart on both axes get
            // OnTriggerEnter2D, whatever their size, trigger flag or rigidbody, unlike Unity.
            foreach (var a in boxes) foreach (var b in boxes)
                if (a != b && a.enabled && b.enabled && !ignored.Contains((a, b))
                    && Math.Abs(a.transform.position.x - b.transform.position.x) < 1 && Math.Abs(a.transform.position.y - b.transform.position.y) < 1
                    && now.Add((a, b)) && !touching.Contains((a, b)))
                    foreach (var s in a.gameObject.components.OfType<MonoBehaviour>().ToList()) Send(s, "OnTriggerEnter2D", b);
            touching = now;
            foreach (var s in scripts) Send(s, "Update");
            foreach (var c in routines.ToList()) if (c.at <= Time.time) { routines.Remove(c); if (c.b.gameObject) Resume(c.b, c.r); }
            Time.time += dt;
            foreach (var d in due.ToList()) if (d.at <= Time.time) { due.Remove(d); d.g.dead = true; scene.Remove(d.g); }
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour { public string text = ""; public Color color = Color.white; }
}

namespace UnityEngine.Networking
{
    public class SyncVar : Attribute { }
    public class Command : Attribute { }
    public record struct NetworkInstanceId(uint Value);
    public class NetworkIdentity : Behaviour { public NetworkInstanceId netId; public bool isLocalPlayer; }
    public class NetworkManager : MonoBehaviour { }

    public class NetworkBehaviour : MonoBehaviour
    {
        public NetworkInstanceId netId => GetComponent<NetworkIdentity>().netId;
        /// <summary>
        /// True for any spawned object in this stub, unlike UNET, where it tells whether this
        /// instance runs on the server.
        /// </summary>
        public bool isServer => netId.Value != 0;
        public bool isLocalPlayer => GetComponent<NetworkIdentity>().isLocalPlayer;
    }

    public static class NetworkServer
    {
        internal static uint last;
        public static bool active;
        public static void Spawn(GameObject obj) => (obj.GetComponent<NetworkIdentity>() ?? (NetworkIdentity)obj.AddComponent(typeof(NetworkIdentity))).netId = new(++last);
    }
}
