// Stand-in for the Unity engine (namespace UnityEngine): the members that the game's scripts call, doing
// their work on plain objects. Nothing is drawn or heard. The frame loop, the scenes and the user's input
// are driven by the host through Engine (Engine.cs).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// With no == overload here, a destroyed object still compares unequal to null, whereas Unity's
    /// Object reports a destroyed object as equal to null.
    /// </summary>
    public class Object
    {
        public static Object Instantiate(Object original)
        {
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            GameObject copy = Copy(source, null);
            copy.name = source.name + "(Clone)";
            return original is Component ? copy.GetComponent(original.GetType()) : copy;
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            // The rotation argument is ignored in this stub, while Unity gives the clone that
            // rotation.
            Object copy = Instantiate(original);
            (copy as GameObject ?? ((Component)copy).gameObject).transform.position = position;
            return copy;
        }

        // Public fields are copied (a list into a new list), private ones start as in a new instance.
        static GameObject Copy(GameObject source, Transform parent)
        {
            GameObject copy = new GameObject(source.name);
            copy.tag = source.tag;
            copy.active = source.active;
            copy.transform.parent = parent;
            copy.transform.position = source.transform.position;
            copy.transform.localScale = source.transform.localScale;
            foreach (Component component in source.components.Where(c => !(c is Transform)))
            {
                Component added = copy.Add(component.GetType());
                foreach (FieldInfo field in component.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
                {
                    // A field that refers to an object inside the copied hierarchy still points at
                    // the original here; Unity points such references at the matching copies.
                    object value = field.GetValue(component);
                    if (value is IList && value.GetType().IsGenericType)
                        value = Activator.CreateInstance(value.GetType(), value);
                    else if (value is ICloneable && !(value is string))
                        value = ((ICloneable)value).Clone();
                    field.SetValue(added, value);
                }
            }
            foreach (Transform child in source.transform.children)
                Copy(child.gameObject, copy.transform);
            return copy;
        }

        public static void Destroy(Object obj)
        {
            if (obj == null)
                return;
            // Destruction happens at once in this stub, so the object is gone for the rest of the
            // frame; Unity delays it until after the current Update loop.
            if (obj is GameObject)
                Engine.Remove((GameObject)obj);
            else
                ((Component)obj).gameObject.components.Remove((Component)obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            if (target != null)
                (target as GameObject ?? ((Component)target).gameObject).kept = true;
        }
    }

    public class GameObject : Object
    {
        public string name;
        public string tag = "Untagged";
        internal bool active = true;
        internal bool kept;
        internal List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            transform = (Transform)Add(typeof(Transform));
            Engine.objects.Add(this);
        }

        public Transform transform { get; private set; }
        public GameObject gameObject { get { return this; } }
        public Renderer renderer { get { return GetComponent<Renderer>(); } }
        public Collider collider { get { return GetComponent<Collider>(); } }
        public AudioSource audio { get { return GetComponent<AudioSource>(); } }

        internal bool activeInHierarchy
        {
            get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)Add(typeof(T));
        }

        internal Component Add(Type type)
        {
            Component component = (Component)Activator.CreateInstance(type);
            component.owner = this;
            components.Add(component);
            return component;
        }

        public Component GetComponent(string type)
        {
            return components.FirstOrDefault(c => c.GetType().Name == type);
        }

        public Component GetComponent(Type type)
        {
            return components.FirstOrDefault(type.IsInstanceOfType);
        }

        public T GetComponent<T>() where T : Component
        {
            return (T)GetComponent(typeof(T));
        }

        public void SetActiveRecursively(bool state)
        {
            active = state;
            foreach (Transform child in transform.children)
                child.gameObject.SetActiveRecursively(state);
        }

        public static GameObject Find(string name)
        {
            return Engine.Shown().FirstOrDefault(o => o.name == name);
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            return Engine.Shown().FirstOrDefault(o => o.tag == tag);
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return Engine.Shown().Where(o => o.tag == tag).ToArray();
        }
    }

    public class Component : Object
    {
        internal GameObject owner;

        public GameObject gameObject { get { return owner; } }
        public Transform transform { get { return owner.transform; } }
        public Renderer renderer { get { return owner.renderer; } }
        public Collider collider { get { return owner.collider; } }
        public AudioSource audio { get { return owner.audio; } }

        public Component GetComponent(string type)
        {
            return owner.GetComponent(type);
        }

        public T GetComponent<T>() where T : Component
        {
            return owner.GetComponent<T>();
        }
    }

    public class Behaviour : Component
    {
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return Engine.StartCoroutine(this, null, routine);
        }

        public Coroutine StartCoroutine(string methodName)
        {
            return StartCoroutine(methodName, null);
        }

        public Coroutine StartCoroutine(string methodName, object value)
        {
            MethodInfo method = GetType().GetMethod(methodName, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
            object[] arguments = method.GetParameters().Length == 0 ? null : new[] { value };
            return Engine.StartCoroutine(this, methodName, (IEnumerator)method.Invoke(this, arguments));
        }

        public void StopCoroutine(string methodName)
        {
            Engine.coroutines.RemoveAll(c => c.owner == this && c.name == methodName);
        }
    }

    public class Coroutine
    {
        internal MonoBehaviour owner;
        internal string name;
        internal IEnumerator routine;
        internal double until;
        internal int frame;
    }

    public class WaitForSeconds
    {
        internal float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public class Transform : Component
    {
        internal List<Transform> children = new List<Transform>();
        Transform parentTransform;
        Vector3 place;

        public Vector3 localScale = new Vector3(1, 1, 1);

        // A child keeps its place relative to its parent: moving the parent moves it too.
        public Vector3 position
        {
            get { return place; }
            set
            {
                Vector3 move = value - place;
                place = value;
                foreach (Transform child in children)
                    child.position += move;
            }
        }

        public Transform parent
        {
            get { return parentTransform; }
            set
            {
                if (parentTransform != null)
                    parentTransform.children.Remove(this);
                parentTransform = value;
                if (value != null)
                    value.children.Add(this);
            }
        }

        public int childCount { get { return children.Count; } }

        public int GetChildCount()
        {
            return children.Count;
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        public void Translate(Vector3 translation)
        {
            position += translation;
        }
    }

    public class Material : ICloneable
    {
        public Color color = new Color(1, 1, 1, 1);

        public object Clone()
        {
            return MemberwiseClone();
        }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material material = new Material();
    }

    public class MeshRenderer : Renderer
    {
    }

    public class Collider : Component
    {
        public bool enabled = true;
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = new Vector3(1, 1, 1);

        internal bool Covers(Vector3 point)
        {
            Vector3 at = transform.position;
            Vector3 scale = transform.localScale;
            return Math.Abs(point.x - at.x) < scale.x * size.x / 2 && Math.Abs(point.y - at.y) < scale.y * size.y / 2;
        }
    }

    public class AudioClip : Object
    {
        public float length;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        public float time;

        public bool isPlaying { get; private set; }

        /// <summary>
        /// isPlaying stays true until Stop is called, since no clip ever ends here; Unity clears it
        /// when a non-looping clip finishes.
        /// </summary>
        public void Play()
        {
            isPlaying = true;
        }

        public void Stop()
        {
            isPlaying = false;
            time = 0;
        }

        public void PlayOneShot(AudioClip clip)
        {
            isPlaying = true;
        }
    }

    public class TextAsset : Object
    {
        public TextAsset(string text)
        {
            this.text = text;
        }

        public string text { get; private set; }
    }

    public static class Resources
    {
        /// <summary>
        /// The type argument is ignored: only a .txt file under Assets/Resources is read, and it is
        /// returned as a TextAsset.
        /// </summary>
        public static Object Load(string path, Type systemTypeInstance)
        {
            string file = Path.Combine("Assets", "Resources", path + ".txt");
            return File.Exists(file) ? new TextAsset(File.ReadAllText(file)) : null;
        }
    }

    // Kept in a plain file in the working folder, so that it outlasts a restart.
    public static class PlayerPrefs
    {
        const string FileName = "PlayerPrefs.txt";
        static Dictionary<string, int> values;

        static Dictionary<string, int> Values
        {
            get
            {
                if (values == null)
                {
                    values = new Dictionary<string, int>();
                    if (File.Exists(FileName))
                        foreach (string line in File.ReadAllLines(FileName).Where(l => l.Contains('=')))
                            values[line.Substring(0, line.LastIndexOf('='))] = int.Parse(line.Substring(line.LastIndexOf('=') + 1));
                }
                return values;
            }
        }

        internal static void Forget()
        {
            values = null;
        }

        public static bool HasKey(string key)
        {
            return Values.ContainsKey(key);
        }

        public static int GetInt(string key)
        {
            int value;
            return Values.TryGetValue(key, out value) ? value : 0;
        }

        public static void SetInt(string key, int value)
        {
            Values[key] = value;
            // Each SetInt rewrites the whole file at once; Unity keeps changes in memory until
            // PlayerPrefs.Save or until the application quits.
            File.WriteAllLines(FileName, Values.Select(p => p.Key + "=" + p.Value));
        }
    }

    public enum RuntimePlatform
    {
        OSXPlayer,
        WindowsPlayer,
        WindowsWebPlayer,
        LinuxPlayer
    }

    public static class Application
    {
        public static RuntimePlatform platform
        {
            get
            {
                return OperatingSystem.IsWindows() ? RuntimePlatform.WindowsPlayer
                    : OperatingSystem.IsMacOS() ? RuntimePlatform.OSXPlayer : RuntimePlatform.LinuxPlayer;
            }
        }

        public static void LoadLevel(int index)
        {
            Engine.pendingScene = index;
        }

        public static void LoadLevel(string name)
        {
            Engine.pendingScene = Engine.SceneIndex(name);
        }

        public static void Quit()
        {
            Engine.quit = true;
        }

        public static void OpenURL(string url)
        {
            // This only prints the address; Unity opens it in a browser.
            Console.WriteLine("open " + url);
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }
    }

    public static class Time
    {
        public static float time { get { return (float)Engine.time; } }
        public static float deltaTime { get { return Engine.deltaTime; } }
    }

    public enum KeyCode
    {
        Escape
    }

    public enum TouchPhase
    {
        Began
    }

    public struct Touch
    {
        public TouchPhase phase;
        public Vector2 position;
    }

    public static class Input
    {
        internal static Touch[] touchList = new Touch[0];
        internal static KeyCode? key;
        internal static bool mouseDown;

        public static Touch[] touches { get { return touchList; } }
        public static Vector3 mousePosition { get; internal set; }

        public static bool GetKey(KeyCode code)
        {
            return key == code;
        }

        public static bool GetMouseButtonDown(int button)
        {
            return button == 0 && mouseDown;
        }
    }

    public class Event
    {
        public static Event current { get; internal set; } = new Event();

        public bool isKey { get; internal set; }
        public char character { get; internal set; }
    }

    // The screen shows the world one to one: a screen point is the world point with the same x and y.
    public class Camera
    {
        public static Camera main { get; } = new Camera();

        public Ray ScreenPointToRay(Vector3 position)
        {
            return new Ray(new Vector3(position.x, position.y, -10), new Vector3(0, 0, 1));
        }
    }

    public struct Ray
    {
        Vector3 origin;
        Vector3 direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction;
        }

        public Vector3 GetPoint(float distance)
        {
            return origin + direction * distance;
        }
    }

    public static class Physics
    {
        public static bool Raycast(Ray ray)
        {
            Vector3 point = ray.GetPoint(0);
            // Only the ray's origin is tested, by x and y alone, against enabled box colliders of
            // shown objects; Unity casts along the ray and hits any kind of collider.
            return Engine.Shown().Any(o => o.collider is BoxCollider && o.collider.enabled && ((BoxCollider)o.collider).Covers(point));
        }
    }

    public class WWW
    {
        public static string EscapeURL(string s)
        {
            return System.Net.WebUtility.UrlEncode(s);
        }
    }

    public static class Random
    {
        static System.Random random = new System.Random();

        public static float Range(float min, float max)
        {
            // Max is never returned here because NextDouble stays below 1; Unity's float Range can
            // return max.
            return min + (float)random.NextDouble() * (max - min);
        }

        public static int Range(int min, int max)
        {
            return random.Next(min, max);
        }
    }
}
