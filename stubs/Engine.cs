// Stand-in for what the Unity engine does around the scripts, driven by the host program: the scenes
// that LoadLevel builds, the frame loop (Start, FixedUpdate, Update, coroutines, OnGUI, found by name
// as Unity does) and the user's touches, keys and typing for one frame at a time.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        const float FrameTime = 0.02f;

        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<Coroutine> coroutines = new List<Coroutine>();
        internal static double time;
        internal static float deltaTime;
        internal static int? pendingScene;
        static int frameCount;
        static GameObject clicked;
        static Dictionary<int, KeyValuePair<string, Action>> scenes = new Dictionary<int, KeyValuePair<string, Action>>();

        public static string scene { get; private set; }
        public static bool quit { get; internal set; }

        public static void Reset()
        {
            objects.Clear();
            coroutines.Clear();
            scenes.Clear();
            time = 0;
            frameCount = 0;
            pendingScene = null;
            scene = null;
            quit = false;
            Input.mousePosition = new Vector3();
            Event.current = new Event();
            PlayerPrefs.Forget();
        }

        public static void AddScene(int index, string name, Action build)
        {
            scenes[index] = new KeyValuePair<string, Action>(name, build);
        }

        internal static int SceneIndex(string name)
        {
            return scenes.First(s => s.Value.Key == name).Key;
        }

        // A prefab is kept out of the scene: never found, never updated; Instantiate copies it in.
        public static T Prefab<T>(T obj) where T : Object
        {
            Remove(obj as GameObject ?? ((Component)(Object)obj).gameObject);
            return obj;
        }

        internal static void Remove(GameObject obj)
        {
            objects.Remove(obj);
            foreach (Transform child in obj.transform.children)
                Remove(child.gameObject);
        }

        // The active objects of the loaded scene.
        public static List<GameObject> Shown()
        {
            return objects.Where(o => o.activeInHierarchy).ToList();
        }

        public static void Run(float seconds)
        {
            for (float t = 0; t < seconds - FrameTime / 2 && !quit; t += FrameTime)
                Frame();
        }

        public static void Touch(float x, float y)
        {
            Input.touchList = new[] { new Touch { phase = TouchPhase.Began, position = new Vector2(x, y) } };
            Input.mousePosition = new Vector3(x, y, 0);
            Input.mouseDown = true;
            Frame();
            Input.touchList = new Touch[0];
            Input.mouseDown = false;
        }

        public static void Press(KeyCode key)
        {
            Input.key = key;
            Frame();
            Input.key = null;
        }

        // As Unity calls OnMouseDown on the scripts of an object whose enabled collider was clicked.
        public static void Click(GameObject target)
        {
            clicked = target;
            Frame();
            clicked = null;
        }

        public static void Type(char character)
        {
            Event.current = new Event { isKey = true, character = character };
            Frame();
        }

        public static void Frame()
        {
            frameCount++;
            time += FrameTime;
            deltaTime = FrameTime;
            foreach (MonoBehaviour b in Behaviours())
            {
                if (!b.started && Live(b))
                {
                    b.started = true;
                    // A Start that returns IEnumerator is only invoked here, so its body never
                    // runs; Unity runs such a Start as a coroutine.
                    Call(b, "Start");
                }
            }
            if (clicked != null && clicked.collider != null && clicked.collider.enabled)
                clicked.components.OfType<MonoBehaviour>().ToList().ForEach(b => Call(b, "OnMouseDown"));
            // FixedUpdate runs once per frame here, just before Update; Unity runs it on its own
            // fixed step, which can be zero or several times in one frame.
            Behaviours().ForEach(b => Call(b, "FixedUpdate"));
            Behaviours().ForEach(b => Call(b, "Update"));
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (coroutines.Contains(c) && c.frame < frameCount && time >= c.until && Live(c.owner))
                    Resume(c);
            }
            // OnGUI is called once per frame here; Unity calls it several times a frame, at least
            // once for layout and once for repaint.
            Behaviours().ForEach(b => Call(b, "OnGUI"));
            Event.current = new Event();
            if (pendingScene != null)
                LoadScene((int)pendingScene);
        }

        static void LoadScene(int index)
        {
            pendingScene = null;
            foreach (GameObject o in objects.ToArray())
            {
                Transform root = o.transform;
                while (root.parent != null)
                    root = root.parent;
                if (!root.gameObject.kept)
                    objects.Remove(o);
            }
            coroutines.RemoveAll(c => !objects.Contains(c.owner.gameObject));
            scene = scenes[index].Key;
            scenes[index].Value();
        }

        static bool Live(MonoBehaviour b)
        {
            return b.gameObject.components.Contains(b) && objects.Contains(b.gameObject) && b.gameObject.activeInHierarchy;
        }

        static List<MonoBehaviour> Behaviours()
        {
            return Shown().SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();
        }

        static void Call(MonoBehaviour b, string name)
        {
            MethodInfo method = b.GetType().GetMethod(name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, System.Type.EmptyTypes, null);
            if (method != null && b.started && Live(b))
                Report(() => method.Invoke(b, null));
        }

        // As Unity does, an exception in a script is printed and the frame goes on.
        static void Report(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Console.WriteLine((e is TargetInvocationException ? e.InnerException : e).ToString());
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, string name, System.Collections.IEnumerator routine)
        {
            Coroutine c = new Coroutine { owner = owner, name = name, routine = routine };
            coroutines.Add(c);
            Resume(c);
            return c;
        }

        static void Resume(Coroutine c)
        {
            bool running = false;
            Report(() => running = c.routine.MoveNext());
            if (!running)
            {
                coroutines.Remove(c);
                return;
            }
            c.frame = frameCount;
            WaitForSeconds wait = c.routine.Current as WaitForSeconds;
            // A yielded value other than WaitForSeconds, including a nested Coroutine, resumes the
            // routine on the next frame; Unity waits for a yielded Coroutine to finish.
            c.until = wait == null ? 0 : time + wait.seconds;
        }

        // As the EZ GUI plug-in calls a button's method on its script.
        internal static void Invoke(MonoBehaviour target, string name)
        {
            MethodInfo method = target.GetType().GetMethod(name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, System.Type.EmptyTypes, null);
            Report(() => method.Invoke(target, null));
        }
    }
}
