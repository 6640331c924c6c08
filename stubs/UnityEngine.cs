// Stand-in for the Unity engine (namespace UnityEngine), which cannot run here: the object model,
// the frame loop, box triggers and point raycasts, touch input, the camera, the animator,
// PlayerPrefs, audio and the platform calls, with only the members that the game's scripts, the
// start (example/) and the tests use. Engine is the stand-in's own: it plays the frames.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;

        /// <summary>
        /// A live copy of a template with copies of its components; a field that pointed into the
        /// template points into the copy.
        /// </summary>
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            // Unlike Unity, only the object's own components are copied, not its children, and
            // each copy is shallow, so arrays such as Clips stay shared with the template. Awake
            // waits for the next Frame instead of running during the call, and copying a live
            // object copies its scripts' awoken and started flags, so the copy gets no Awake or
            // Start, where Unity runs both.
            var copy = new GameObject(original.name) { tag = original.tag };
            var copies = new Dictionary<Object, Object> { [original] = copy, [original.transform] = copy.transform };
            foreach (var component in original.components.Skip(1))
            {
                var clone = (Component)component.MemberwiseClone();
                copy.components.Add(clone);
                copies[component] = clone;
            }
            foreach (var clone in copy.components.Skip(1))
                for (var type = clone.GetType(); type != typeof(Object); type = type.BaseType)
                    foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (field.GetValue(clone) is Object target && copies.TryGetValue(target, out var moved))
                            field.SetValue(clone, moved);
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            return copy;
        }

        /// <summary>Removes the object and its children at the end of the frame, or after t seconds of scaled time.</summary>
        public static void Destroy(GameObject obj, float t = 0)
        {
            if (obj != null)
                Engine.destroys.Add((obj, Engine.time + t));
        }

        public static void DontDestroyOnLoad(GameObject target) => target.kept = true;

        public static T[] FindObjectsOfType<T>() => Engine.Live<T>().ToArray();
    }

    public class GameObject : Object
    {
        internal static readonly List<GameObject> live = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();
        internal bool kept;
        public string tag = "Untagged";
        public bool activeSelf = true;
        public readonly Transform transform;

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            live.Add(this);
        }

        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value) => activeSelf = value;

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        /// <summary>Live, active scene objects only; prefab templates sit under an inactive holder.</summary>
        public static GameObject[] FindGameObjectsWithTag(string tag) => live.Where(g => g.tag == tag && g.activeInHierarchy).ToArray();

        /// <summary>
        /// A tag that is not defined gives null here, and FindGameObjectsWithTag gives an empty
        /// array, while Unity throws for such a tag.
        /// </summary>
        public static GameObject FindWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();
    }

    public class Component : Object
    {
        public GameObject gameObject;
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        internal bool awoken, started;

        public static void print(object message) => Debug.Log(message);

        /// <summary>Calls a message such as Update by name, private or public, as Unity does.</summary>
        internal void Send(string message, params object[] args)
        {
            var key = (GetType(), message);
            if (!messages.TryGetValue(key, out var method))
                messages[key] = method = GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            // DoNotWrapExceptions lets a script's exception leave Frame and stop it, whereas Unity
            // logs the exception and goes on with the other scripts.
            method?.Invoke(this, BindingFlags.DoNotWrapExceptions, null, args, null);
        }
    }

    public class Transform : Component
    {
        public Vector3 position;
        public Quaternion rotation = Quaternion.identity;
        public Transform parent;
        public Vector3 right => rotation * Vector3.right;

        public bool IsChildOf(Transform other) => this == other || (parent != null && parent.IsChildOf(other));
    }

    /// <summary>The frame loop that Unity's player runs; the start and the tests call Frame.</summary>
    public static class Engine
    {
        public static float frameTime = 0.02f;
        const float fixedStep = 0.02f;
        static float fixedTime;
        public static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        public static string sceneName;
        internal static string sceneToLoad;
        internal static float time;
        internal static readonly List<(GameObject obj, float at)> destroys = new List<(GameObject, float)>();
        static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        internal static List<T> Live<T>() =>
            GameObject.live.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToList();

        /// <summary>One frame; input, such as a button's click, is handled in it as the UI does, after the Starts.</summary>
        public static void Frame(Action input = null)
        {
            if (sceneToLoad != null)
                Load();
            // Only Awake, Start, FixedUpdate, Update and OnTriggerEnter2D are sent, while Unity
            // also sends OnEnable, LateUpdate and more; deltaTime is always frameTime times
            // timeScale, not measured time.
            var scripts = Live<MonoBehaviour>();
            foreach (var script in scripts.Where(s => !s.awoken))
            {
                script.awoken = true;
                script.Send("Awake");
            }
            foreach (var script in scripts.Where(s => !s.started && s.enabled))
            {
                script.started = true;
                script.Send("Start");
            }
            Time.deltaTime = frameTime * Time.timeScale;
            for (fixedTime += Time.deltaTime; fixedTime >= fixedStep; fixedTime -= fixedStep)
            {
                Send(scripts, "FixedUpdate");
                Triggers();
            }
            input?.Invoke();
            Send(scripts, "Update");
            foreach (var animator in Live<Animator>())
                animator.Step();
            time += Time.deltaTime;
            foreach (var due in destroys.Where(d => d.at <= time).ToList())
            {
                destroys.Remove(due);
                Remove(due.obj);
            }
        }

        static void Send(List<MonoBehaviour> scripts, string message)
        {
            foreach (var script in scripts)
                if (script.started && script.enabled && script.gameObject.activeInHierarchy)
                    script.Send(message);
        }

        /// <summary>OnTriggerEnter2D goes to both objects on the step where their boxes begin to overlap.</summary>
        static void Triggers()
        {
            var colliders = Live<Collider2D>();
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    var (a, b) = (colliders[i], colliders[j]);
                    // Boxes are axis-aligned at the transform's position, ignoring rotation and
                    // scale; disabled colliders still count, and no isTrigger flag or Rigidbody2D
                    // is needed, unlike in Unity.
                    if (!a.Overlaps(b))
                        continue;
                    now.Add((a, b));
                    if (touching.Contains((a, b)) || touching.Contains((b, a)))
                        continue;
                    foreach (var script in a.gameObject.components.OfType<MonoBehaviour>().ToList())
                        script.Send("OnTriggerEnter2D", b);
                    foreach (var script in b.gameObject.components.OfType<MonoBehaviour>().ToList())
                        script.Send("OnTriggerEnter2D", a);
                }
            touching = now;
        }

        static void Remove(GameObject obj) =>
            GameObject.live.RemoveAll(g => g.transform.IsChildOf(obj.transform));

        /// <summary>Every object not kept by DontDestroyOnLoad goes, and the registered scene is built.</summary>
        static void Load()
        {
            foreach (var obj in GameObject.live.Where(g => g.transform.parent == null && !g.kept).ToList())
                Remove(obj);
            destroys.RemoveAll(d => !GameObject.live.Contains(d.obj));
            touching.Clear();
            sceneName = sceneToLoad;
            sceneToLoad = null;
            scenes[sceneName]();
        }
    }

    public static class Time
    {
        public static float timeScale = 1;
        public static float deltaTime { get; internal set; }
    }

    public enum TouchPhase { Began, Moved, Ended }

    public struct Touch
    {
        public TouchPhase phase;
        public Vector2 position;
    }

    /// <summary>The touches are set by the start and the tests for each frame; the mouse follows touch 0.</summary>
    public static class Input
    {
        public static Touch[] touches = new Touch[0];
        public static int touchCount => touches.Length;
        public static Touch GetTouch(int index) => touches[index];
        /// <summary>
        /// The button argument is ignored, so every button reads touch 0, while Unity tells buttons
        /// apart.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => touchCount > 0 && touches[0].phase == TouchPhase.Began;
        public static bool GetMouseButtonUp(int button) => touchCount > 0 && touches[0].phase == TouchPhase.Ended;
        public static Vector3 mousePosition => touchCount > 0 ? touches[0].position : Vector2.zero;
    }

    public static class Screen
    {
        public const int width = 540, height = 960;
    }

    /// <summary>An orthographic camera: the screen's height in pixels spans twice orthographicSize.</summary>
    public class Camera : Behaviour
    {
        public float orthographicSize = 5;
        public static Camera main => GameObject.FindWithTag("MainCamera")?.GetComponent<Camera>();
        float unitsPerPixel => 2 * orthographicSize / Screen.height;

        /// <summary>
        /// The point's z is ignored and the result's z is always 0, while Unity takes z from the
        /// camera and point.z.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 point) => new Vector3(
            transform.position.x + (point.x - Screen.width / 2f) * unitsPerPixel,
            transform.position.y + (point.y - Screen.height / 2f) * unitsPerPixel);

        public Vector3 WorldToScreenPoint(Vector3 point) => new Vector3(
            (point.x - transform.position.x) / unitsPerPixel + Screen.width / 2f,
            (point.y - transform.position.y) / unitsPerPixel + Screen.height / 2f);
    }

    /// <summary>
    /// The scene gives each animator the length of its animation and the tag of the state it ends in:
    /// while an int parameter is not 0 it plays, and once length has passed its state has that tag;
    /// back at 0 it is idle and untagged.
    /// </summary>
    public class Animator : Behaviour
    {
        public float length;
        public string endTag;
        readonly Dictionary<string, int> parameters = new Dictionary<string, int>();
        float played;
        bool playing => parameters.Values.Any(v => v != 0);

        public void SetInteger(string name, int value) => parameters[name] = value;

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) =>
            new AnimatorStateInfo(playing && played >= length ? endTag : "");

        internal void Step() => played = playing ? played + Time.deltaTime : 0;
    }

    public struct AnimatorStateInfo
    {
        readonly string tag;
        public AnimatorStateInfo(string tag) => this.tag = tag;
        public bool IsTag(string tag) => this.tag == tag;
    }

    public class Collider2D : Behaviour
    {
        public Vector2 size = new Vector2(1, 1);

        internal bool Contains(Vector2 point) =>
            Math.Abs(point.x - transform.position.x) <= size.x / 2 && Math.Abs(point.y - transform.position.y) <= size.y / 2;

        internal bool Overlaps(Collider2D other) =>
            Math.Abs(other.transform.position.x - transform.position.x) < (size.x + other.size.x) / 2
            && Math.Abs(other.transform.position.y - transform.position.y) < (size.y + other.size.y) / 2;
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
    }

    public static class Physics2D
    {
        /// <summary>With a zero direction: the collider under the point, if any.</summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction) =>
            new RaycastHit2D { collider = Engine.Live<Collider2D>().FirstOrDefault(c => c.Contains(origin)) };
    }

    /// <summary>Kept in a plain text file, a line "key TAB int|string TAB value" each.</summary>
    public static class PlayerPrefs
    {
        public static string path = "playerprefs.txt";
        static string loadedFrom;
        static Dictionary<string, object> values;

        static Dictionary<string, object> Values
        {
            get
            {
                if (loadedFrom != path)
                {
                    loadedFrom = path;
                    values = new Dictionary<string, object>();
                    if (File.Exists(path))
                        foreach (var part in File.ReadAllLines(path).Select(line => line.Split('\t', 3)))
                            values[part[0]] = part[1] == "int" ? int.Parse(part[2], CultureInfo.InvariantCulture) : part[2];
                }
                return values;
            }
        }

        public static int GetInt(string key) => Values.TryGetValue(key, out var value) && value is int number ? number : 0;
        public static string GetString(string key) => Values.TryGetValue(key, out var value) && value is string text ? text : "";
        public static void SetInt(string key, int value) => Set(key, value);
        public static void SetString(string key, string value) => Set(key, value);

        public static void DeleteAll()
        {
            Values.Clear();
            Save();
        }

        static void Set(string key, object value)
        {
            Values[key] = value;
            Save();
        }

        /// <summary>
        /// Every Set and DeleteAll rewrites the whole file at once, while Unity writes on
        /// PlayerPrefs.Save or when the application quits.
        /// </summary>
        static void Save() =>
            File.WriteAllLines(path, Values.Select(p => p.Key + "\t" + (p.Value is int ? "int" : "string") + "\t" + p.Value));
    }

    public enum SystemLanguage { English, Russian, Ukrainian }

    public static class Application
    {
        /// <summary>From the current UI culture (LANG): ru is Russian, uk Ukrainian, anything else English.</summary>
        public static SystemLanguage systemLanguage => CultureInfo.CurrentUICulture.TwoLetterISOLanguageName switch
        {
            "ru" => SystemLanguage.Russian,
            "uk" => SystemLanguage.Ukrainian,
            _ => SystemLanguage.English,
        };

        public static void OpenURL(string url) => Debug.Log("open URL: " + url);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    /// <summary>Missing art: a sprite is a blank placeholder with a name.</summary>
    public class Sprite : Object
    {
        public Sprite(string name) => this.name = name;
    }

    public class SpriteRenderer : Behaviour
    {
        public Sprite sprite;
    }

    /// <summary>Missing sound: a clip is a placeholder with a name.</summary>
    public class AudioClip : Object
    {
        public AudioClip(string name) => this.name = name;
    }

    public static class AudioListener
    {
        public static float volume = 1;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;

        /// <summary>Says which clip it plays, unless the sound is off.</summary>
        public void Play()
        {
            if (AudioListener.volume > 0 && clip != null)
                Debug.Log("sound: " + clip.name);
        }
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();
        public static int Range(int min, int max) => random.Next(min, max);
        /// <summary>
        /// The result is always below max, while Unity's float Range can return max itself.
        /// </summary>
        public static float Range(float min, float max) => min + (float)random.NextDouble() * (max - min);
    }

    public static class Mathf
    {
        public const float Rad2Deg = (float)(180 / Math.PI);
        public static float Atan2(float y, float x) => (float)Math.Atan2(y, x);
        public static int RoundToInt(float f) => (int)Math.Round(f);
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a) => (this.r, this.g, this.b, this.a) = (r, g, b, a);
    }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) => (this.x, this.y) = (x, y);
        public static Vector2 zero => new Vector2(0, 0);
        public static float Distance(Vector2 a, Vector2 b) => (float)Math.Sqrt((a.x - b.x) * (a.x - b.x) + (a.y - b.y) * (a.y - b.y));

        public void Normalize()
        {
            float length = (float)Math.Sqrt(x * x + y * y);
            (x, y) = length > 1e-5f ? (x / length, y / length) : (0, 0);
        }

        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z = 0) => (this.x, this.y, this.z) = (x, y, z);
        public static Vector3 down => new Vector3(0, -1);
        public static Vector3 right => new Vector3(1, 0);
        public static Vector3 forward => new Vector3(0, 0, 1);
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
    }

    public struct Quaternion
    {
        public float x, y, z, w;
        public Quaternion(float x, float y, float z, float w) => (this.x, this.y, this.z, this.w) = (x, y, z, w);
        public static Quaternion identity => new Quaternion(0, 0, 0, 1);

        public static Quaternion AngleAxis(float angle, Vector3 axis)
        {
            double half = angle * Math.PI / 360, sin = Math.Sin(half);
            return new Quaternion((float)(axis.x * sin), (float)(axis.y * sin), (float)(axis.z * sin), (float)Math.Cos(half));
        }

        public static Quaternion Slerp(Quaternion a, Quaternion b, float t)
        {
            t = Math.Clamp(t, 0, 1);
            double dot = a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w, wa = 1 - t, wb = t;
            if (dot < 0)
                (dot, b) = (-dot, new Quaternion(-b.x, -b.y, -b.z, -b.w));
            if (dot < 0.9995)
            {
                double theta = Math.Acos(dot), sin = Math.Sin(theta);
                wa = Math.Sin((1 - t) * theta) / sin;
                wb = Math.Sin(t * theta) / sin;
            }
            var q = new Quaternion((float)(wa * a.x + wb * b.x), (float)(wa * a.y + wb * b.y), (float)(wa * a.z + wb * b.z), (float)(wa * a.w + wb * b.w));
            float length = (float)Math.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
            return new Quaternion(q.x / length, q.y / length, q.z / length, q.w / length);
        }

        public static Vector3 operator *(Quaternion rotation, Vector3 point)
        {
            var axis = new Vector3(rotation.x, rotation.y, rotation.z);
            var twice = Cross(axis, point) * 2;
            return point + twice * rotation.w + Cross(axis, twice);
        }

        static Vector3 Cross(Vector3 a, Vector3 b) => new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
    }
}
