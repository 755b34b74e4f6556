// Stand-in for the Unity engine, which is not available here: the object model, messages found by
// reflection, the frame loop, maths, input, scenes, JSON and the few modules the game's scripts call.
// Plain behaviour only: nothing is rendered, played or simulated beyond what the scripts read.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.Json.Serialization.Metadata;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>Host side, not Unity's API: scenes by name, the frame loop and the keys held.</summary>
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static readonly List<(Object obj, float time)> toDestroy = new List<(Object, float)>();
        internal static string activeScene = "", pendingScene;
        internal static bool loading;
        public static bool quit;

        public static void Register(string scene, Action build) => scenes[scene] = build;

        /// <summary>Creates a prefab: an asset that Instantiate copies, outside the scene.</summary>
        public static GameObject Prefab(string name) => new GameObject(name) { asset = true };

        /// <summary>Forgets every object and static state, then loads the scene at once.</summary>
        public static void Start(string scene)
        {
            foreach (var go in objects.ToArray()) DestroyNow(go);
            toDestroy.Clear();
            Time.frame = 0;
            quit = false;
            Input.Hold();
            Input.NextFrame();
            SceneManager.LoadScene(scene);
            EndOfFrame();
        }

        public static void Hold(params KeyCode[] keys) => Input.Hold(keys);

        public static void Frames(int n)
        {
            for (int i = 0; i < n && !quit; i++)
            {
                Input.NextFrame();
                Time.frame++;
                Starts();
                Broadcast("FixedUpdate");
                foreach (var rb in Live<Rigidbody2D>()) rb.Step(Time.fixedDeltaTime);
                Starts();
                // Each frame here sends FixedUpdate exactly once and never sends LateUpdate, while
                // Unity may run FixedUpdate zero or several times per frame and calls LateUpdate
                // after Update.
                Broadcast("Update");
                GUI.labels.Clear();
                Broadcast("OnGUI");
                EndOfFrame();
            }
        }

        internal static IEnumerable<T> Live<T>() where T : Component =>
            objects.ToArray().Where(g => g.activeInHierarchy).SelectMany(g => g.components.ToArray()).OfType<T>().Where(IsLive);

        static bool IsLive(Component c) => !c.destroyed && c.gameObject.activeInHierarchy && (!(c is Behaviour b) || b.enabled);

        static void Starts()
        {
            foreach (var c in Live<Behaviour>())
                if (!c.started && IsLive(c)) { c.started = true; Send(c, "Start"); }
        }

        internal static void Broadcast(string message, params object[] args)
        {
            foreach (var c in Live<Component>())
                if (IsLive(c)) Send(c, message, args);
        }

        /// <summary>Calls a message on a component, whatever its access, as Unity does; errors are logged.</summary>
        internal static void Send(Component c, string message, params object[] args)
        {
            var type = c.GetType();
            if (!methods.TryGetValue((type, message), out var m))
            {
                for (var t = type; m == null && t != null; t = t.BaseType)
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(x => x.Name == message && x.GetParameters().Length <= 1);
                methods[(type, message)] = m;
            }
            if (m == null) return;
            try { m.Invoke(c, m.GetParameters().Length == 0 ? null : new[] { args.FirstOrDefault() }); }
            catch (TargetInvocationException e) { Debug.LogError(e.InnerException); }
        }

        /// <summary>Awake once, then OnEnable, for a component whose object has become active.</summary>
        internal static void Awaken(Component c)
        {
            if (loading || c.destroyed) return;
            if (!c.awoken) { c.awoken = true; Send(c, "Awake"); }
            if (c is Behaviour b && b.enabled && !c.destroyed) Send(c, "OnEnable");
        }

        internal static void Destroy(Object obj, float t)
        {
            if (!(obj is null)) toDestroy.Add((obj, Time.time + t));
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                foreach (Transform child in go.transform) DestroyNow(child.gameObject);
                foreach (var c in go.components.ToArray()) DestroyNow(c);
                go.transform.parent?.children.Remove(go.transform);
                objects.Remove(go);
            }
            else if (obj is Component c)
            {
                if (c is Behaviour b && b.enabled && c.awoken && c.gameObject.activeInHierarchy) Send(c, "OnDisable");
                c.gameObject.components.Remove(c);
            }
            obj.destroyed = true;
        }

        static void EndOfFrame()
        {
            do
            {
                foreach (var d in toDestroy.Where(d => d.time <= Time.time).ToList()) { toDestroy.Remove(d); DestroyNow(d.obj); }
                if (pendingScene == null) continue;
                string scene = pendingScene;
                pendingScene = null;
                foreach (var go in objects.Where(g => g.transform.parent == null && g.sceneName != "DontDestroyOnLoad").ToList()) DestroyNow(go);
                activeScene = scene;
                Time.levelFrame = Time.frame;
                int first = objects.Count;
                loading = true;
                try { scenes[scene](); }
                finally { loading = false; }
                foreach (var go in objects.Skip(first).ToList())
                    if (go.activeInHierarchy) foreach (var c in go.components.ToArray()) Awaken(c);
                SceneManager.Loaded(scene);
                Starts();
            } while (pendingScene != null || toDestroy.Any(d => d.time <= Time.time));
        }

        internal static T Clone<T>(T original, Transform parent) where T : Object
        {
            var source = original is Component oc ? oc.gameObject : (GameObject)(Object)original;
            var map = new Dictionary<Object, Object>();
            var copy = Copy(source, parent, map);
            copy.name = source.name + "(Clone)";
            foreach (var pair in map.Where(p => p.Key is Component && !(p.Key is Transform)).ToList())
                for (var t = pair.Key.GetType(); t != typeof(Component); t = t.BaseType)
                    foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        f.SetValue(pair.Value, CloneValue(f.GetValue(pair.Key), map));
            if (!loading)
                foreach (var go in map.Values.OfType<GameObject>().ToList())
                    if (go.activeInHierarchy) foreach (var c in go.components.ToArray()) Awaken(c);
            return (T)map[original];
        }

        static GameObject Copy(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.name) { tag = source.tag };
            go.SetActive(source.activeSelf);
            if (source.transform is RectTransform rect) go.AddComponent<RectTransform>().anchoredPosition = rect.anchoredPosition;
            go.transform.SetParent(parent, false);
            go.transform.localPosition = source.transform.localPosition;
            go.transform.localRotation = source.transform.localRotation;
            map[source] = go;
            map[source.transform] = go.transform;
            foreach (var c in source.components.Where(c => !(c is Transform)))
            {
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.gameObject = go;
                go.components.Add(copy);
                map[c] = copy;
            }
            foreach (Transform child in source.transform) Copy(child.gameObject, go.transform, map);
            return go;
        }

        /// <summary>Serialized data is copied, and references inside the copied tree point at the copies.</summary>
        static object CloneValue(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out var copy) ? copy : o;
                case string _: return value;
                case Array array:
                    var newArray = (Array)array.Clone();
                    for (int i = 0; i < array.Length; i++) newArray.SetValue(CloneValue(array.GetValue(i), map), i);
                    return newArray;
                case IList list when value.GetType().IsGenericType:
                    var newList = (IList)Activator.CreateInstance(value.GetType());
                    foreach (var item in list) newList.Add(CloneValue(item, map));
                    return newList;
            }
            var type = value.GetType();
            if (type.IsValueType || !Attribute.IsDefined(type, typeof(SerializableAttribute)) || value is Delegate) return value;
            var clone = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
            for (var t = type; t != null; t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    f.SetValue(clone, CloneValue(f.GetValue(value), map));
            return clone;
        }
    }

    public class Object
    {
        string _name;
        internal bool destroyed;

        public string name
        {
            get => this is Component c ? c.gameObject.name : _name;
            set { if (this is Component c) c.gameObject.name = value; else _name = value; }
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => other is Object o ? this == o : other == null && destroyed;
        public override int GetHashCode() => base.GetHashCode();
        public override string ToString() => name;

        public static void Destroy(Object obj, float t = 0) => Engine.Destroy(obj, t);

        /// <summary>
        /// Here the root of the target's hierarchy is kept across loads, while Unity only accepts a
        /// root object and logs a warning for a child.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
            var t = target is Component c ? c.transform : ((GameObject)target).transform;
            while (t.parent != null) t = t.parent;
            t.gameObject.sceneName = "DontDestroyOnLoad";
        }

        public static T[] FindObjectsOfType<T>() where T : Object =>
            Engine.objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<T>().ToArray();

        public static T Instantiate<T>(T original, Transform parent) where T : Object => Engine.Clone(original, parent);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            var copy = Engine.Clone(original, null);
            var t = copy is Component c ? c.transform : ((GameObject)(Object)copy).transform;
            t.position = position;
            t.rotation = rotation;
            return copy;
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool asset;
        internal string sceneName = Engine.activeScene;

        public Transform transform { get; private set; }
        public string tag { get; set; } = "Untagged";
        public bool activeSelf { get; private set; } = true;
        public GameObject gameObject => this;

        public bool activeInHierarchy =>
            !destroyed && activeSelf && !asset && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public GameObject(string name = "New Game Object")
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            components.Add(transform);
            Engine.objects.Add(this);
        }

        IEnumerable<GameObject> Tree() => new[] { this }.Concat(transform.children.SelectMany(c => c.gameObject.Tree()));

        public T AddComponent<T>() where T : Component, new()
        {
            var c = new T { gameObject = this };
            if (c is Transform t)
            {
                t.SetParent(transform.parent, false);
                t.localPosition = transform.localPosition;
                foreach (Transform child in transform) child.SetParent(t, false);
                transform.parent?.children.Remove(transform);
                components.Remove(transform);
                transform = t;
            }
            components.Add(c);
            if (activeInHierarchy) Engine.Awaken(c);
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (var c in components) if (c is T t) return t;
            return default;
        }

        public T[] GetComponents<T>() => components.OfType<T>().ToArray();

        public void SetActive(bool value)
        {
            if (activeSelf == value || destroyed) return;
            var tree = Tree().ToList();
            var before = tree.Select(g => g.activeInHierarchy).ToList();
            activeSelf = value;
            if (Engine.loading) return;
            for (int i = 0; i < tree.Count; i++)
            {
                if (tree[i].activeInHierarchy == before[i]) continue;
                foreach (var c in tree[i].components.ToArray())
                {
                    if (value) Engine.Awaken(c);
                    else if (c is Behaviour b && b.enabled && c.awoken) Engine.Send(c, "OnDisable");
                }
            }
        }

        public bool CompareTag(string tag) => this.tag == tag;

        public void SendMessage(string methodName, object value = null)
        {
            foreach (var c in components.ToArray()) Engine.Send(c, methodName, value);
        }

        public static GameObject FindWithTag(string tag) => Engine.objects.FirstOrDefault(g => g.activeInHierarchy && g.tag == tag);

        public static GameObject Find(string name) => Engine.objects.FirstOrDefault(g => g.activeInHierarchy && g.name == name);
    }

    public class Component : Object
    {
        internal bool awoken, started;
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public bool CompareTag(string tag) => gameObject.CompareTag(tag);
    }

    public class Behaviour : Component
    {
        bool _enabled = true;

        public bool enabled
        {
            get => _enabled;
            set
            {
                if (_enabled == value) return;
                _enabled = value;
                if (!destroyed && awoken && !Engine.loading && gameObject.activeInHierarchy) Engine.Send(this, value ? "OnEnable" : "OnDisable");
            }
        }
    }

    public class MonoBehaviour : Behaviour { }

    public class ScriptableObject : Object
    {
        /// <summary>
        /// The instance gets no Awake or OnEnable here, which Unity sends on creation.
        /// </summary>
        public static T CreateInstance<T>() where T : ScriptableObject => (T)Activator.CreateInstance(typeof(T), true);
    }

    public class Transform : Component, IEnumerable
    {
        Transform _parent;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition { get; set; }
        public Quaternion localRotation { get; set; } = Quaternion.identity;

        /// <summary>
        /// This Transform has no scale, so world positions combine only the parents' positions and
        /// rotations, where Unity also applies the parents' scale.
        /// </summary>
        public Vector3 position
        {
            get => _parent == null ? localPosition : _parent.position + _parent.rotation * localPosition;
            set => localPosition = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * (value - _parent.position);
        }

        public Quaternion rotation
        {
            get => _parent == null ? localRotation : _parent.rotation * localRotation;
            set => localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value;
        }

        public Vector3 eulerAngles => rotation.eulerAngles;

        public Transform parent { get => _parent; set => SetParent(value); }

        public void SetParent(Transform parent, bool worldPositionStays = true)
        {
            var pos = position;
            var rot = rotation;
            _parent?.children.Remove(this);
            _parent = parent;
            parent?.children.Add(this);
            if (worldPositionStays) { position = pos; rotation = rot; }
        }

        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
    }

    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition;
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Class)]
    public class CreateAssetMenuAttribute : Attribute
    {
        public string fileName { get; set; }
        public string menuName { get; set; }
    }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static Vector2 zero => new Vector2(0, 0);
        public float sqrMagnitude => x * x + y * y;
        public float magnitude => (float)Math.Sqrt(sqrMagnitude);
        public Vector2 normalized => magnitude > 1e-5f ? this / magnitude : zero;
        public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
        public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
        public static Vector2 operator -(Vector2 a) => new Vector2(-a.x, -a.y);
        public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
        public static Vector2 operator /(Vector2 a, float d) => new Vector2(a.x / d, a.y / d);
        public static bool operator ==(Vector2 a, Vector2 b) => (a - b).sqrMagnitude < 1e-10f;
        public static bool operator !=(Vector2 a, Vector2 b) => !(a == b);
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
        public override bool Equals(object o) => o is Vector2 v && this == v;
        public override int GetHashCode() => (x, y).GetHashCode();
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z = 0) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 zero => new Vector3(0, 0, 0);
        public float sqrMagnitude => x * x + y * y + z * z;
        public float magnitude => (float)Math.Sqrt(sqrMagnitude);
        public Vector3 normalized => magnitude > 1e-5f ? this * (1 / magnitude) : zero;
        public static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;
        public static Vector3 Project(Vector3 v, Vector3 normal)
        {
            float d = Dot(normal, normal);
            return d < 1e-15f ? zero : normal * (Dot(v, normal) / d);
        }
        public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * Mathf.Clamp01(t);
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static bool operator ==(Vector3 a, Vector3 b) => (a - b).sqrMagnitude < 1e-10f;
        public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);
        public override bool Equals(object o) => o is Vector3 v && this == v;
        public override int GetHashCode() => (x, y, z).GetHashCode();
    }

    public struct Quaternion
    {
        public float x, y, z, w;
        public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
        public static Quaternion identity => new Quaternion(0, 0, 0, 1);

        /// <summary>Unity's order: z, then x, then y, in degrees.</summary>
        public static Quaternion Euler(float x, float y, float z)
        {
            float h = Mathf.Deg2Rad / 2;
            var qx = new Quaternion(Mathf.Sin(x * h), 0, 0, Mathf.Cos(x * h));
            var qy = new Quaternion(0, Mathf.Sin(y * h), 0, Mathf.Cos(y * h));
            var qz = new Quaternion(0, 0, Mathf.Sin(z * h), Mathf.Cos(z * h));
            return qy * qx * qz;
        }

        public static Quaternion Euler(Vector3 e) => Euler(e.x, e.y, e.z);

        public Vector3 eulerAngles
        {
            get
            {
                float ex = Mathf.Asin(Mathf.Clamp(2 * (w * x - y * z), -1, 1));
                float ey = Mathf.Atan2(2 * (w * y + x * z), 1 - 2 * (x * x + y * y));
                float ez = Mathf.Atan2(2 * (w * z + x * y), 1 - 2 * (x * x + z * z));
                return new Vector3(Mathf.Repeat(ex * Mathf.Rad2Deg, 360), Mathf.Repeat(ey * Mathf.Rad2Deg, 360), Mathf.Repeat(ez * Mathf.Rad2Deg, 360));
            }
        }

        public static Quaternion Inverse(Quaternion q) => new Quaternion(-q.x, -q.y, -q.z, q.w);

        public static Quaternion Lerp(Quaternion a, Quaternion b, float t)
        {
            t = Mathf.Clamp01(t);
            if (a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w < 0) b = new Quaternion(-b.x, -b.y, -b.z, -b.w);
            var q = new Quaternion(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t, a.w + (b.w - a.w) * t);
            float n = Mathf.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
            return n < 1e-6f ? identity : new Quaternion(q.x / n, q.y / n, q.z / n, q.w / n);
        }

        public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
            a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
            a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
            a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
            a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

        public static Vector3 operator *(Quaternion q, Vector3 v)
        {
            var r = q * new Quaternion(v.x, v.y, v.z, 0) * Inverse(q);
            return new Vector3(r.x, r.y, r.z);
        }
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color white => new Color(1, 1, 1);
        public static Color black => new Color(0, 0, 0);
        /// <summary>
        /// Colours compare exactly here, while Unity's == on Color treats tiny differences as
        /// equal.
        /// </summary>
        public static bool operator ==(Color x, Color y) => x.r == y.r && x.g == y.g && x.b == y.b && x.a == y.a;
        public static bool operator !=(Color x, Color y) => !(x == y);
        public override bool Equals(object o) => o is Color c && this == c;
        public override int GetHashCode() => (r, g, b, a).GetHashCode();
    }

    public struct Rect
    {
        public float x, y, width, height;
        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
    }

    public static class Mathf
    {
        public const float Deg2Rad = (float)(Math.PI / 180), Rad2Deg = (float)(180 / Math.PI);
        public static float Abs(float f) => Math.Abs(f);
        public static float Sqrt(float f) => (float)Math.Sqrt(f);
        public static float Pow(float f, float p) => (float)Math.Pow(f, p);
        public static float Log10(float f) => (float)Math.Log10(f);
        public static float Floor(float f) => (float)Math.Floor(f);
        public static float Sin(float f) => (float)Math.Sin(f);
        public static float Cos(float f) => (float)Math.Cos(f);
        public static float Asin(float f) => (float)Math.Asin(f);
        public static float Atan2(float y, float x) => (float)Math.Atan2(y, x);
        public static float Sign(float f) => f >= 0 ? 1 : -1;
        public static float Clamp(float v, float min, float max) => v < min ? min : v > max ? max : v;
        public static float Clamp01(float v) => Clamp(v, 0, 1);
        public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);
        public static float Repeat(float t, float length) => Clamp(t - Floor(t / length) * length, 0, length);
        public static float MoveTowards(float current, float target, float maxDelta) =>
            Abs(target - current) <= maxDelta ? target : current + Sign(target - current) * maxDelta;
        public static float DeltaAngle(float current, float target)
        {
            float d = Repeat(target - current, 360);
            return d > 180 ? d - 360 : d;
        }
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();
        /// <summary>
        /// Here max is never returned, as NextDouble stays below 1, while Unity's float Range can
        /// return max.
        /// </summary>
        public static float Range(float min, float max) => min + (float)random.NextDouble() * (max - min);
        public static int Range(int min, int max) => max <= min ? min : random.Next(min, max);
    }

    public static class Time
    {
        /// <summary>
        /// deltaTime is always the 0.02 s fixed step and time advances exactly that much per frame,
        /// unlike Unity, where both follow the real time between frames.
        /// </summary>
        public static float deltaTime => fixedDeltaTime;
        public static float fixedDeltaTime => 0.02f;
        internal static int frame, levelFrame;
        public static float time => (float)(frame * 0.02);
        public static float timeSinceLevelLoad => (float)((frame - levelFrame) * 0.02);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
    }

    public static class Application
    {
        /// <summary>
        /// Here the folder comes from the PERSISTENT_DATA_PATH variable or a folder under the
        /// user's home, and is created on read, while Unity picks a per-platform folder named after
        /// the company and product.
        /// </summary>
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(path)) path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".rolling-game");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static void Quit()
        {
            Engine.Broadcast("OnApplicationQuit");
            Engine.quit = true;
        }
    }

    public static class QualitySettings
    {
        public static int vSyncCount { get; set; }
    }

    public static class JsonUtility
    {
        /// <summary>
        /// Built on System.Text.Json, only public fields are read and written here, while Unity's
        /// JsonUtility also handles private fields marked SerializeField.
        /// </summary>
        static readonly JsonSerializerOptions options = new JsonSerializerOptions
        {
            IncludeFields = true,
            NumberHandling = JsonNumberHandling.AllowNamedFloatingPointLiterals,
            TypeInfoResolver = new DefaultJsonTypeInfoResolver { Modifiers = { FieldsOnly } },
        };

        /// <summary>Like Unity, only fields are serialized, not properties.</summary>
        static void FieldsOnly(JsonTypeInfo info)
        {
            if (info.Kind != JsonTypeInfoKind.Object) return;
            for (int i = info.Properties.Count - 1; i >= 0; i--)
                if (!(info.Properties[i].AttributeProvider is FieldInfo)) info.Properties.RemoveAt(i);
        }

        public static string ToJson(object obj) => JsonSerializer.Serialize(obj, obj.GetType(), options);
        public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, options);

        /// <summary>Overwrites only the fields that the JSON names.</summary>
        public static void FromJsonOverwrite(string json, object target)
        {
            var read = JsonSerializer.Deserialize(json, target.GetType(), options);
            foreach (var property in JsonDocument.Parse(json).RootElement.EnumerateObject())
            {
                var field = target.GetType().GetField(property.Name);
                field?.SetValue(target, field.GetValue(read));
            }
        }
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32, Comma = 44, Minus = 45, Period = 46, Slash = 47,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        Semicolon = 59, Equals = 61, LeftBracket = 91, Backslash = 92, RightBracket = 93, BackQuote = 96,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z, Delete = 127,
        Keypad0 = 256, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9,
        KeypadPeriod, KeypadDivide, KeypadMultiply, KeypadMinus, KeypadPlus, KeypadEnter, KeypadEquals,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow, Insert, Home, End, PageUp, PageDown,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        Numlock = 300, CapsLock, ScrollLock, RightShift, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt,
    }

    /// <summary>Keys held this frame, and the legacy axes and buttons of Data/InputManager.json.</summary>
    public static class Input
    {
        class Axis { public string name = "", positive = "", negative = ""; public float gravity = 3, sensitivity = 3, value; }

        static HashSet<KeyCode> held = new HashSet<KeyCode>(), previous = new HashSet<KeyCode>(), next = new HashSet<KeyCode>();
        static List<Axis> axes;

        internal static void Hold(params KeyCode[] keys) => next = new HashSet<KeyCode>(keys);

        internal static void NextFrame()
        {
            previous = held;
            held = new HashSet<KeyCode>(next);
            foreach (var a in Axes())
            {
                float raw = GetAxisRaw(a.name);
                a.value = raw != 0 ? Mathf.Clamp(a.value + raw * a.sensitivity * Time.deltaTime, -1, 1) : Mathf.MoveTowards(a.value, 0, a.gravity * Time.deltaTime);
            }
        }

        static List<Axis> Axes()
        {
            if (axes != null) return axes;
            string file = Path.Combine(AppContext.BaseDirectory, "Data", "InputManager.json");
            return axes = File.Exists(file) ? JsonSerializer.Deserialize<List<Axis>>(File.ReadAllText(file), new JsonSerializerOptions { IncludeFields = true }) : new List<Axis>();
        }

        static bool Held(string key) => !string.IsNullOrEmpty(key) && GetKey((KeyCode)Enum.Parse(typeof(KeyCode), key));

        public static bool anyKey => held.Count > 0;
        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => held.Contains(key) && !previous.Contains(key);
        public static bool GetKeyUp(KeyCode key) => !held.Contains(key) && previous.Contains(key);
        public static float GetAxis(string axisName) => Axes().FirstOrDefault(a => a.name == axisName)?.value ?? 0;
        public static bool GetButton(string buttonName) => Axes().Any(a => a.name == buttonName && Held(a.positive));

        public static float GetAxisRaw(string axisName)
        {
            var a = Axes().FirstOrDefault(x => x.name == axisName);
            return a == null ? 0 : (Held(a.positive) ? 1 : 0) - (Held(a.negative) ? 1 : 0);
        }
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60;
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public float pitch = 1, volume = 1;
        /// <summary>Host side: the clips played, oldest first.</summary>
        public List<AudioClip> played = new List<AudioClip>();
        public void PlayOneShot(AudioClip clip) => played.Add(clip);
    }

    public enum TextureFormat { RGBA32 = 4 }

    public class Texture2D : Object
    {
        public int width, height;
        public Texture2D(int width, int height, TextureFormat format, bool mipChain) { this.width = width; this.height = height; }
        /// <summary>
        /// The bytes are dropped and Apply does nothing here, while Unity copies the data into the
        /// texture and uploads it on Apply.
        /// </summary>
        public void LoadRawTextureData(byte[] data) { }
        public void Apply() { }
    }

    public class Sprite : Object
    {
        public Texture2D texture;
        /// <summary>
        /// The rect and pivot are ignored here and the sprite keeps only the texture and its name,
        /// while Unity's sprite covers the given rect around the pivot.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture, name = texture?.name };
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity, centerOfMass;
        public float angularVelocity, inertia, gravityScale = 1;
        public bool isKinematic;
        Vector2 force;

        public void AddForce(Vector2 f) => force += f;

        /// <summary>
        /// Bodies move only by gravity, forces and velocity here: nothing collides, so no collision
        /// or trigger messages are sent, and there is no mass, so a force acts as on a body of
        /// Unity's default mass of 1.
        /// </summary>
        internal void Step(float dt)
        {
            if (!isKinematic) velocity += (new Vector2(0, -9.81f) * gravityScale + force) * dt;
            force = Vector2.zero;
            transform.position += (Vector3)(velocity * dt);
            if (angularVelocity != 0) transform.rotation = Quaternion.Euler(0, 0, transform.eulerAngles.z + angularVelocity * dt);
        }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
    }

    public struct ContactPoint2D
    {
        public Vector2 normal;
    }

    public class Collision2D
    {
        public GameObject gameObject { get; }
        public ContactPoint2D[] contacts { get; }
        public Collision2D(GameObject other, Vector2 normal) { gameObject = other; contacts = new[] { new ContactPoint2D { normal = normal } }; }
    }

    public class AnimationEvent
    {
        public float time;
        public string functionName, stringParameter;
    }

    public class AnimationClip : Object
    {
        public readonly List<AnimationEvent> events = new List<AnimationEvent>();
        public void AddEvent(AnimationEvent e) => events.Add(e);
    }

    /// <summary>Plays clips by name; their events are sent to this object as frames pass.</summary>
    public class Animator : Behaviour
    {
        /// <summary>Host side: the scene's clips, and the one that starts when the Animator is enabled.</summary>
        public List<AnimationClip> clips = new List<AnimationClip>();
        public AnimationClip defaultClip;
        AnimationClip playing;
        float clipTime;
        int nextEvent;

        public void Play(string stateName)
        {
            playing = clips.Concat(new[] { defaultClip }).FirstOrDefault(c => !(c is null) && c.name == stateName);
            clipTime = 0;
            nextEvent = 0;
        }

        void OnEnable()
        {
            if (!(defaultClip is null)) Play(defaultClip.name);
        }

        void Update()
        {
            if (playing is null) return;
            var clip = playing;
            clipTime += Time.deltaTime;
            while (playing == clip && nextEvent < clip.events.Count && clip.events[nextEvent].time <= clipTime + 1e-4f)
            {
                var e = clip.events[nextEvent++];
                gameObject.SendMessage(e.functionName, e.stringParameter);
            }
        }
    }

    public static class GUI
    {
        /// <summary>Host side: the labels drawn this frame.</summary>
        public static readonly List<string> labels = new List<string>();
        public static void Label(Rect position, string text) => labels.Add(text);
    }

    public static class GUIUtility
    {
        public static string systemCopyBuffer { get; set; }
    }

    public class TextEditor
    {
        public string text;
        bool selected;
        public void SelectAll() => selected = true;
        public void Copy() { if (selected) GUIUtility.systemCopyBuffer = text; }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single }

    public struct Scene
    {
        public string name { get; }
        public Scene(string name) { this.name = name; }
    }

    public static class SceneManager
    {
        /// <summary>Raised after a scene is built and its objects have had Awake and OnEnable.</summary>
        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        internal static void Loaded(string scene) => sceneLoaded?.Invoke(new Scene(scene), LoadSceneMode.Single);

        public static Scene GetActiveScene() => new Scene(Engine.activeScene);

        /// <summary>Loads at the end of the frame.</summary>
        public static void LoadScene(string sceneName) => Engine.pendingScene = sceneName;

        public static void MoveGameObjectToScene(GameObject go, Scene scene) => go.sceneName = scene.name;
    }
}

namespace UnityEngine.Audio
{
    /// <summary>Exposed parameters in dB, 0 until set.</summary>
    public class AudioMixer : Object
    {
        readonly Dictionary<string, float> parameters = new Dictionary<string, float>();

        /// <summary>
        /// Any name is accepted here, while Unity's SetFloat returns false for a name that is not
        /// an exposed parameter.
        /// </summary>
        public bool SetFloat(string name, float value)
        {
            parameters[name] = value;
            return true;
        }

        /// <summary>
        /// This always returns true here, giving 0 for a name never set, while Unity's GetFloat
        /// returns false for a name that is not exposed.
        /// </summary>
        public bool GetFloat(string name, out float value)
        {
            parameters.TryGetValue(name, out value);
            return true;
        }
    }
}
