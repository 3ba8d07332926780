/*
 * Stand-in for the Unity engine, which can't be had here: the members that the scripts in src/ call,
 * plain but real (objects, frames, coroutines, transforms, box raycasts, input, resources, scenes).
 * Engine is the host's side of it, used by the example and the tests.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using N = System.Numerics;

namespace UnityEngine
{
    public static class Engine
    {
        class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator it;
            public int frame;
            public float wake;
        }

        public static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        public static List<GameObject> objects = new List<GameObject>();
        public static bool quit;
        public static int frameCount;
        internal static List<MonoBehaviour> scripts = new List<MonoBehaviour>();
        internal static List<AsyncOperation> loads = new List<AsyncOperation>();
        internal static string nextScene;
        static List<Routine> routines = new List<Routine>();

        // Takes an object and its children out of the scene; with a path, Resources.Load finds it.
        public static GameObject Asset(GameObject o, string path = null)
        {
            foreach (var t in o.GetComponentsInChildren<Transform>())
            {
                t.gameObject.inScene = false;
                objects.Remove(t.gameObject);
            }
            if (path != null)
            {
                Resources.assets[path] = o;
            }
            return o;
        }

        public static void Load(string scene)
        {
            if (!scenes.ContainsKey(scene))
            {
                Debug.LogError("Scene '" + scene + "' couldn't be loaded: it is not in the build");
                return;
            }
            objects.ForEach(o => o.inScene = false);
            objects.Clear();
            scripts.Clear();
            routines.Clear();
            loads.Clear();
            scenes[scene]();
        }

        public static void Frame()
        {
            frameCount++;
            // Only Start, FixedUpdate and Update are called, and FixedUpdate exactly once a frame.
            // Unity also calls Awake and OnEnable, which no script gets here, and may run
            // FixedUpdate zero or several times a frame.
            foreach (var step in new[] { "Start", "FixedUpdate", "Update" })
            {
                foreach (var m in scripts.ToArray())
                {
                    // Start runs once for a script not yet started; the other steps only after it.
                    if (m.enabled && m.gameObject.inScene && m.gameObject.activeInHierarchy && (step == "Start") != m.started)
                    {
                        m.started = true;
                        Call(m, step);
                    }
                }
            }
            foreach (var r in routines.ToArray())
            {
                if (r.owner.gameObject.inScene && r.frame < frameCount && Time.time >= r.wake)
                {
                    Step(r);
                }
            }
            foreach (var op in loads.ToArray())
            {
                // Progress climbs 0.225 a frame up to 0.9, and the scene loads on the fifth frame
                // after LoadSceneAsync; Unity's progress follows the real loading instead.
                if (op.progress < 0.9f)
                {
                    op.progress = Mathf.Min(0.9f, op.progress + 0.225f);
                }
                else
                {
                    op.isDone = true;
                    Load(op.scene);
                }
            }
            if (nextScene != null)
            {
                string scene = nextScene;
                nextScene = null;
                Load(scene);
            }
            Input.Clear();
        }

        internal static void Call(MonoBehaviour m, string name, object arg = null)
        {
            var f = m.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            try
            {
                f?.Invoke(m, f.GetParameters().Length == 0 ? null : new[] { arg });
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(e.InnerException);
            }
        }

        internal static void Start(MonoBehaviour owner, IEnumerator it)
        {
            var r = new Routine { owner = owner, it = it };
            routines.Add(r);
            Step(r);
        }

        static void Step(Routine r)
        {
            if (!r.it.MoveNext())
            {
                routines.Remove(r);
                return;
            }
            r.frame = frameCount;
            r.wake = Time.time + (r.it.Current is WaitForSeconds w ? w.seconds : 0);
        }
    }

    public class Object
    {
        public virtual string name { get; set; }

        public static GameObject Instantiate(GameObject original, Transform parent = null)
        {
            var copy = Copy(original);
            copy.name += "(Clone)";
            copy.transform.SetParent(parent);
            return copy;
        }

        static GameObject Copy(GameObject o)
        {
            var c = new GameObject(o.name) { tag = o.tag, layer = o.layer };
            c.SetActive(o.activeSelf);
            c.transform.localPosition = o.transform.localPosition;
            c.transform.localRotation = o.transform.localRotation;
            foreach (var k in o.components.Where(k => !(k is Transform)))
            {
                // The copy is shallow: fields that point at objects in the original still point
                // there, whereas Unity's Instantiate redirects references inside the copied
                // hierarchy to the copy.
                var n = (Component)k.MemberwiseClone();
                if (n is MonoBehaviour m)
                {
                    m.started = false;
                }
                c.Add(n);
            }
            foreach (var t in o.transform.children)
            {
                Copy(t.gameObject).transform.SetParent(c.transform);
            }
            return c;
        }
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public int layer;
        public Transform transform;
        internal List<Component> components = new List<Component>();
        internal bool inScene = true;
        bool active = true;

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        public void SetActive(bool value) => active = value;
        public T AddComponent<T>() where T : Component, new() => (T)Add(new T());
        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();
        public T[] GetComponentsInChildren<T>() => components.OfType<T>().Concat(transform.children.SelectMany(c => c.gameObject.GetComponentsInChildren<T>())).ToArray();
        public static GameObject Find(string name) => Engine.objects.Find(o => o.name == name && o.activeInHierarchy);

        public void SendMessage(string method, object arg = null)
        {
            // A method that none of the scripts defines is skipped silently here, whereas Unity's
            // SendMessage with its default options logs an error.
            foreach (var m in components.OfType<MonoBehaviour>().ToArray())
            {
                Engine.Call(m, method, arg);
            }
        }

        internal Component Add(Component c)
        {
            c.gameObject = this;
            components.Add(c);
            if (c is MonoBehaviour m)
            {
                Engine.scripts.Add(m);
            }
            return c;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;
        public bool enabled = true;
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class MonoBehaviour : Component
    {
        internal bool started;
        public void StartCoroutine(IEnumerator routine) => Engine.Start(this, routine);
    }

    public class Transform : Component
    {
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        internal List<Transform> children = new List<Transform>();
        Transform _parent;

        public Transform parent => _parent;

        // Keeps the local pose, as Unity's SetParent(parent, false).
        public void SetParent(Transform p)
        {
            _parent?.children.Remove(this);
            _parent = p;
            p?.children.Add(this);
        }

        public Vector3 position
        {
            get => parent == null ? localPosition : parent.position + parent.rotation * localPosition;
            set => localPosition = parent == null ? value : Quaternion.Inverse(parent.rotation) * (value - parent.position);
        }

        public Quaternion rotation
        {
            get => parent == null ? localRotation : parent.rotation * localRotation;
            set => localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value;
        }

        public Vector3 up => rotation * Vector3.up;
        public Vector3 forward => rotation * Vector3.forward;
        public Vector3 TransformDirection(Vector3 d) => rotation * d;
        public void Rotate(Vector3 euler) => localRotation = localRotation * Quaternion.Euler(euler.x, euler.y, euler.z);
        public void Rotate(Vector3 axis, float angle) => localRotation = localRotation * Quaternion.AngleAxis(angle, axis);
        public void Translate(Vector3 v) => position += rotation * v;
        public void LookAt(Transform target) => LookAt(target.position);
        public void LookAt(Vector3 point) => rotation = Quaternion.LookRotation(point - position);

        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            var q = Quaternion.AngleAxis(angle, axis);
            position = point + q * (position - point);
            rotation = q * rotation;
        }
    }

    /// <summary>
    /// Nothing here sends OnTriggerEnter or OnTriggerExit by itself as Unity's physics does;
    /// scripts get them only when the host sends them.
    /// </summary>
    public class Collider : Component
    {
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = new Vector3(1, 1, 1);
    }

    public class CharacterController : Collider
    {
        public bool isGrounded;

        // A move down stops on the top of the collider below.
        public void Move(Vector3 motion)
        {
            var p = transform.position + motion;
            RaycastHit hit = default;
            // Only a downward move is checked, with a short ray from just above the current
            // height. Sideways and upward moves pass through colliders, which Unity's
            // CharacterController would stop at.
            isGrounded = motion.y < 0 && Physics.Raycast(new Ray(new Vector3(p.x, transform.position.y + 0.01f, p.z), Vector3.down), out hit, 0.01f - motion.y);
            transform.position = isGrounded ? hit.point : p;
        }
    }

    public class Camera : Component
    {
        // A perspective camera with a 60 degree field of view on an 800 x 600 screen.
        static readonly float tan = MathF.Tan(MathF.PI / 6);

        /// <summary>
        /// Any active object tagged MainCamera that has a Camera counts, even when that Camera is
        /// disabled; Unity takes only an enabled camera.
        /// </summary>
        public static Camera main => Engine.objects.Where(o => o.tag == "MainCamera" && o.activeInHierarchy).Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null);

        public Ray ScreenPointToRay(Vector3 s) => new Ray(transform.position, transform.rotation * new Vector3((s.x - 400) / 300 * tan, (s.y - 300) / 300 * tan, 1));

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            var l = Quaternion.Inverse(transform.rotation) * (p - transform.position);
            return new Vector3(400 + l.x / l.z / tan * 300, 300 + l.y / l.z / tan * 300, l.z);
        }
    }

    public class Renderer : Component
    {
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
    }

    public class Sprite : Object
    {
    }

    public class TextMesh : Component
    {
        public string text;
        public int fontSize;
    }

    public class Animation : Component
    {
        /// <summary>
        /// Like AudioSource.Play below, this logs a line and does nothing else; no animation or
        /// clip plays.
        /// </summary>
        public void Play() => Debug.Log(name + " plays its animation");
    }

    public class AudioSource : Component
    {
        public void Play() => Debug.Log(name + " plays");
    }

    public class WaitForSeconds
    {
        public float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public class AsyncOperation
    {
        public float progress;
        public bool isDone;
        internal string scene;
    }

    public struct Ray
    {
        public Vector3 origin, direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction.normalized;
        }
    }

    public struct RaycastHit
    {
        public Vector3 point, normal;
        public Collider collider;
        public float distance;
    }

    public struct LayerMask
    {
        public int value;
        public static implicit operator LayerMask(int v) => new LayerMask { value = v };
        public static implicit operator int(LayerMask m) => m.value;
    }

    public static class Physics
    {
        // The nearest box collider of an active object on a layer of the mask; -5 leaves out layer 2.
        public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance = Mathf.Infinity, int layerMask = -5)
        {
            hit = new RaycastHit { distance = maxDistance };
            foreach (var o in Engine.objects.Where(o => o.activeInHierarchy && (layerMask & 1 << o.layer) != 0))
            {
                // Only box colliders can be hit; Unity's Raycast also hits sphere, capsule, mesh
                // and character controller colliders.
                foreach (var b in o.components.OfType<BoxCollider>())
                {
                    var inverse = Quaternion.Inverse(o.transform.rotation);
                    Vector3 p = inverse * (ray.origin - o.transform.position) - b.center, d = inverse * ray.direction;
                    float near = 0, far = hit.distance;
                    int face = -1;
                    for (int i = 0; i < 3; i++)
                    {
                        float h = b.size[i] / 2, t1 = (-h - p[i]) / d[i], t2 = (h - p[i]) / d[i];
                        if (d[i] == 0)
                        {
                            far = Math.Abs(p[i]) > h ? -1 : far;
                            continue;
                        }
                        if (Math.Min(t1, t2) > near)
                        {
                            near = Math.Min(t1, t2);
                            face = i;
                        }
                        far = Math.Min(far, Math.Max(t1, t2));
                    }
                    if (face >= 0 && near <= far)
                    {
                        var n = new Vector3(face == 0 ? 1 : 0, face == 1 ? 1 : 0, face == 2 ? 1 : 0) * -Math.Sign(d[face]);
                        hit = new RaycastHit { point = ray.origin + ray.direction * near, normal = o.transform.rotation * n, collider = b, distance = near };
                    }
                }
            }
            return hit.collider != null;
        }
    }

    public enum KeyCode
    {
        None, Space, Delete, Escape, A, D, R, S, W,
        Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        F1, F2, F3, F4, F5, F6, F7, F8, F9
    }

    // What the host set for this frame; Engine.Frame clears it at the end.
    public static class Input
    {
        public static HashSet<KeyCode> pressed = new HashSet<KeyCode>(), held = new HashSet<KeyCode>();
        public static Vector3 mousePosition;
        public static Vector2 mouseScrollDelta, mouseMove;
        public static bool click;

        public static bool GetKeyDown(KeyCode k) => pressed.Contains(k);
        public static bool GetKey(KeyCode k) => held.Contains(k) || pressed.Contains(k);
        public static bool GetMouseButtonDown(int button) => button == 0 && click;
        public static bool GetButton(string name) => name == "Jump" && GetKey(KeyCode.Space);
        /// <summary>
        /// The value jumps straight to -1, 0 or 1 with no smoothing, and an axis not handled here
        /// gives 0, where Unity smooths GetAxis and throws for an axis it lacks.
        /// </summary>
        public static float GetAxis(string name) => name == "Horizontal" ? Axis(KeyCode.D, KeyCode.A) : name == "Vertical" ? Axis(KeyCode.W, KeyCode.S) : 0;
        public static float GetAxisRaw(string name) => name == "Mouse X" ? mouseMove.x : name == "Mouse Y" ? mouseMove.y : GetAxis(name);
        static float Axis(KeyCode plus, KeyCode minus) => (GetKey(plus) ? 1 : 0) - (GetKey(minus) ? 1 : 0);

        internal static void Clear()
        {
            pressed.Clear();
            held.Clear();
            mouseScrollDelta = mouseMove = default;
            click = false;
        }
    }

    public static class Resources
    {
        internal static Dictionary<string, Object> assets = new Dictionary<string, Object>();
        public static T Load<T>(string path) where T : Object => assets.GetValueOrDefault(path) as T;
        public static T[] LoadAll<T>(string path) where T : Object => assets.Where(a => a.Key.StartsWith(path + "/")).Select(a => a.Value).OfType<T>().ToArray();
    }

    public static class Time
    {
        /// <summary>
        /// Each frame lasts exactly 0.02 seconds, so Time.time is 1 after 50 frames; Unity measures
        /// deltaTime from real time.
        /// </summary>
        public static float deltaTime = 0.02f;
        public static float time => Engine.frameCount * deltaTime;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
    }

    public static class Application
    {
        static string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "QuizGame");
        /// <summary>
        /// Unity's property can't be set and doesn't create the folder; this one can be redirected,
        /// and each read creates the folder.
        /// </summary>
        public static string persistentDataPath { get => Directory.CreateDirectory(path).FullName; set => path = value; }
        public static void Quit() => Engine.quit = true;
    }

    public enum CursorLockMode
    {
        None, Locked, Confined
    }

    public static class Cursor
    {
        public static CursorLockMode lockState;
    }

    public static class JsonUtility
    {
        static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };
        /// <summary>
        /// System.Text.Json writes public properties as well as fields, while Unity's JsonUtility
        /// leaves properties out.
        /// </summary>
        public static string ToJson(object obj) => JsonSerializer.Serialize(obj, obj.GetType(), options);
        public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, options);
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();
        public static int Range(int min, int max) => random.Next(min, max);
    }

    public static class Mathf
    {
        public const float Infinity = float.PositiveInfinity;
        public static float Min(float a, float b) => Math.Min(a, b);
        public static int Min(int a, int b) => Math.Min(a, b);
        public static float Clamp(float v, float min, float max) => Math.Clamp(v, min, max);
        public static float Clamp01(float v) => Clamp(v, 0, 1);
        public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);
    }

    public class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max)
        {
        }
    }

    public record struct Color(float r, float g, float b, float a)
    {
        public static Color yellow => new Color(1, 0.92f, 0.016f, 1);
        public static Color red => new Color(1, 0, 0, 1);
    }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) => (this.x, this.y) = (x, y);
        public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
        public static Vector2 operator *(Vector2 a, float k) => new Vector2(a.x * k, a.y * k);
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) => (this.x, this.y, this.z) = (x, y, z);
        public static Vector3 zero => default;
        public static Vector3 up => new Vector3(0, 1, 0);
        public static Vector3 down => new Vector3(0, -1, 0);
        public static Vector3 right => new Vector3(1, 0, 0);
        public static Vector3 forward => new Vector3(0, 0, 1);
        public static Vector3 back => new Vector3(0, 0, -1);
        public float this[int i] => i == 0 ? x : i == 1 ? y : z;
        public float magnitude => V.Length();
        public Vector3 normalized => From(N.Vector3.Normalize(V));
        internal N.Vector3 V => new N.Vector3(x, y, z);
        internal static Vector3 From(N.Vector3 v) => new Vector3(v.X, v.Y, v.Z);
        public static Vector3 operator +(Vector3 a, Vector3 b) => From(a.V + b.V);
        public static Vector3 operator -(Vector3 a, Vector3 b) => From(a.V - b.V);
        public static Vector3 operator *(Vector3 a, float k) => From(a.V * k);
        public static Vector3 operator /(Vector3 a, float k) => From(a.V / k);
        public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;
        public static Vector3 Cross(Vector3 a, Vector3 b) => From(N.Vector3.Cross(a.V, b.V));
        public override string ToString() => $"({x:0.00}, {y:0.00}, {z:0.00})";
    }

    public struct Quaternion
    {
        public float x, y, z, w;
        public Quaternion(float x, float y, float z, float w) => (this.x, this.y, this.z, this.w) = (x, y, z, w);
        public static Quaternion identity => new Quaternion(0, 0, 0, 1);
        N.Quaternion Q => new N.Quaternion(x, y, z, w);
        static Quaternion From(N.Quaternion q) => new Quaternion(q.X, q.Y, q.Z, q.W);
        public static Quaternion operator *(Quaternion a, Quaternion b) => From(a.Q * b.Q);
        public static Vector3 operator *(Quaternion q, Vector3 v) => Vector3.From(N.Vector3.Transform(v.V, q.Q));
        public static Quaternion Inverse(Quaternion q) => From(N.Quaternion.Inverse(q.Q));
        public static Quaternion AngleAxis(float angle, Vector3 axis) => From(N.Quaternion.CreateFromAxisAngle(axis.normalized.V, angle * MathF.PI / 180));
        public static Quaternion Euler(float x, float y, float z) => AngleAxis(y, Vector3.up) * AngleAxis(x, Vector3.right) * AngleAxis(z, Vector3.forward);

        public static Quaternion FromToRotation(Vector3 from, Vector3 to)
        {
            var axis = Vector3.Cross(from, to);
            float cos = N.Vector3.Dot(from.normalized.V, to.normalized.V);
            if (axis.magnitude < 1e-6f)
            {
                return cos > 0 ? identity : AngleAxis(180, Math.Abs(from.normalized.x) < 0.9f ? Vector3.Cross(from, Vector3.right) : Vector3.Cross(from, Vector3.up));
            }
            return AngleAxis(MathF.Acos(Math.Clamp(cos, -1, 1)) * 180 / MathF.PI, axis);
        }

        // Forward along f, up as near to world up as it can be.
        public static Quaternion LookRotation(Vector3 forward)
        {
            var f = forward.normalized;
            var r = Vector3.Cross(Vector3.up, f).normalized;
            var u = Vector3.Cross(f, r);
            return From(N.Quaternion.CreateFromRotationMatrix(new N.Matrix4x4(r.x, r.y, r.z, 0, u.x, u.y, u.z, 0, f.x, f.y, f.z, 0, 0, 0, 0, 1)));
        }

        public override string ToString() => $"({x:0.00}, {y:0.00}, {z:0.00}, {w:0.00})";
    }
}

namespace UnityEngine.UI
{
    public class Image : Component
    {
        public Sprite sprite;
    }

    public class Slider : Component
    {
        /// <summary>
        /// The value is kept as set, whereas Unity's Slider clamps it to its range, 0 to 1 by
        /// default.
        /// </summary>
        public float value;
    }

    public class Text : Component
    {
        public string text;
        public Color color;
    }

    public class Button : Component
    {
        public Image image;
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(string name) => Engine.nextScene = name;

        public static AsyncOperation LoadSceneAsync(string name)
        {
            var op = new AsyncOperation { scene = name };
            Engine.loads.Add(op);
            return op;
        }
    }
}
