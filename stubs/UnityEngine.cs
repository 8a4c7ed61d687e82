// A plain stand-in for the Unity engine, which does not run here: only the members that the game's
// scripts call, and Engine, the frame loop that Unity hides and that a host drives.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine.UI
{
}

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }

    public class HideInInspector : Attribute
    {
    }

    public enum SendMessageOptions
    {
        RequireReceiver,
        DontRequireReceiver
    }

    public enum ScreenOrientation
    {
        LandscapeLeft
    }

    public enum KeyCode
    {
        /// <summary>
        /// Escape is 0 in this stub, while Unity's KeyCode.Escape is 27.
        /// </summary>
        Escape
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }
    }

    public struct Quaternion
    {
        public static Quaternion identity;
    }

    /// <summary>
    /// Only scale and translation, as GUI.matrix uses them.
    /// </summary>
    public struct Matrix4x4
    {
        Vector3 position, scale;

        /// <summary>
        /// The rotation argument is ignored here, unlike Unity's TRS, which applies it.
        /// </summary>
        public static Matrix4x4 TRS(Vector3 pos, Quaternion q, Vector3 s)
        {
            return new Matrix4x4 { position = pos, scale = s };
        }

        public Rect apply(Rect r)
        {
            return new Rect(position.x + r.x * scale.x, position.y + r.y * scale.y, r.width * scale.x, r.height * scale.y);
        }
    }

    public struct Rect
    {
        public float x, y, width, height;

        public Rect(float x, float y, float width, float height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }

        public bool contains(float px, float py)
        {
            return px >= x && px < x + width && py >= y && py < y + height;
        }
    }

    public class Object
    {
        public string name;

        public static T FindObjectOfType<T>() where T : class
        {
            return Engine.objects.Where(o => o.activeSelf).Select(o => o.GetComponent<T>()).FirstOrDefault(c => c != null);
        }
    }

    public class Texture2D : Object
    {
    }

    public class GUIStyle
    {
        public string name;
    }

    public class GUISkin : Object
    {
        public GUIStyle[] customStyles;
    }

    public class GameObject : Object
    {
        public string tag;
        bool active = true;
        internal List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            Engine.objects.Add(this);
        }

        public bool activeSelf
        {
            get { return active; }
        }

        public void SetActive(bool value)
        {
            active = value;
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            Engine.call(component, "Awake", null);
            return component;
        }

        public T GetComponent<T>() where T : class
        {
            return components.OfType<T>().FirstOrDefault();
        }

        /// <summary>
        /// Any tag with no active match gives null here; Unity gives null only for a defined tag
        /// and throws for one that is not defined.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag)
        {
            return Engine.objects.Find(o => o.active && o.tag == tag);
        }

        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            bool received = false;
            foreach (var component in components.ToArray())
            {
                received |= Engine.call(component, methodName, value);
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
            {
                Console.WriteLine("Error: SendMessage " + methodName + " has no receiver on " + name);
            }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public T GetComponent<T>() where T : class
        {
            return gameObject.GetComponent<T>();
        }

        public void SendMessage(string methodName, SendMessageOptions options)
        {
            gameObject.SendMessage(methodName, null, options);
        }
    }

    public class MonoBehaviour : Component
    {
        public static void print(object message)
        {
            Console.WriteLine(message);
        }

        public void StartCoroutine(IEnumerator routine)
        {
            Engine.resume(new Engine.Routine { steps = routine });
        }

        public void Invoke(string methodName, float time)
        {
            StartCoroutine(invoke_after(methodName, time));
        }

        IEnumerator invoke_after(string methodName, float time)
        {
            yield return new WaitForSeconds(time);
            Engine.call(this, methodName, null);
        }
    }

    public class Camera : MonoBehaviour
    {
        public static Camera main
        {
            get { return GameObject.FindGameObjectWithTag("MainCamera")?.GetComponent<Camera>(); }
        }
    }

    public class WaitForSeconds
    {
        internal float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public class AsyncOperation
    {
    }

    public static class Screen
    {
        /// <summary>
        /// Settable fields here, so a host can resize the screen; Unity's Screen.width and height
        /// are read-only and report the display.
        /// </summary>
        public static int width = 1280;
        public static int height = 800;
        public static int sleepTimeout;
        public static ScreenOrientation orientation;
    }

    public static class Time
    {
        public static float timeScale = 1;
    }

    public static class Input
    {
        public static bool GetKeyUp(KeyCode key)
        {
            return Engine.key == key;
        }
    }

    public static class Random
    {
        static System.Random generator = new System.Random();

        public static int Range(int min, int max)
        {
            return generator.Next(min, max);
        }
    }

    /// <summary>
    /// Saved in memory for the run.
    /// </summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, int> values = new Dictionary<string, int>();

        public static int GetInt(string key, int defaultValue = 0)
        {
            return values.TryGetValue(key, out var value) ? value : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            values[key] = value;
        }

        public static bool HasKey(string key)
        {
            return values.ContainsKey(key);
        }

        public static void DeleteAll()
        {
            values.Clear();
        }
    }

    public static class Application
    {
        public static int loadedLevel;

        /// <summary>
        /// The index goes on as its decimal text, so the host sees "3" as a level name; Unity loads
        /// the scene at that build index.
        /// </summary>
        public static void LoadLevel(int index)
        {
            LoadLevel(index.ToString());
        }

        public static void LoadLevel(string name)
        {
            // Only prints and records the name, and Engine.step unloads everything at the end of
            // that frame; Unity loads the scene itself.
            Console.WriteLine("LoadLevel " + name);
            Engine.level_load = name;
        }

        public static AsyncOperation LoadLevelAsync(string name)
        {
            // Loads just as LoadLevel does and returns an empty AsyncOperation; Unity loads in the
            // background and reports progress on it.
            LoadLevel(name);
            return new AsyncOperation();
        }

        public static void OpenURL(string url)
        {
            // Prints and records the address only; Unity hands it to the system to open.
            Console.WriteLine("OpenURL " + url);
            Engine.opened_url = url;
        }
    }

    public static class GUI
    {
        public static Matrix4x4 matrix;

        public static bool Button(Rect position, string text, GUIStyle style)
        {
            var screen = Engine.draw("Button", position, style.name, text);
            if (Engine.click_point == null || !screen.contains(Engine.click_point.Value.x, Engine.click_point.Value.y))
            {
                return false;
            }
            Engine.click_point = null;
            return true;
        }

        public static void Label(Rect position, string text, GUIStyle style)
        {
            Engine.draw("Label", position, style.name, text);
        }

        public static void DrawTexture(Rect position, Texture2D image)
        {
            Engine.draw("Texture", position, image.name, null);
        }
    }

    /// <summary>
    /// The host's side of the engine: the scene's objects, one frame at a time, and what each frame drew.
    /// </summary>
    public static class Engine
    {
        internal class Routine
        {
            public IEnumerator steps;
            public int after_frame;
            public float wait_until;
        }

        public class Drawn
        {
            public string kind, name, text;
            public Rect rect, screen;
        }

        public const float frame_time = 0.02f;
        static float time;
        static int frame;
        public static List<GameObject> objects = new List<GameObject>();
        public static List<Drawn> drawn = new List<Drawn>();
        public static string level_load;
        public static string opened_url;
        internal static KeyCode? key;
        internal static Vector3? click_point;
        static List<Routine> routines = new List<Routine>();
        static HashSet<Component> started = new HashSet<Component>();

        /// <summary>
        /// A click at a screen point, top left at 0 0, for the next frame.
        /// </summary>
        public static void click(float x, float y)
        {
            click_point = new Vector3(x, y, 0);
        }

        public static void release(KeyCode released)
        {
            key = released;
        }

        public static void step()
        {
            frame++;
            // Each frame adds a fixed 0.02 s times Time.timeScale, unlike Unity, whose frames
            // advance time by their measured length.
            time += frame_time * Time.timeScale;
            foreach (var component in active_components())
            {
                if (started.Add(component))
                {
                    call(component, "Start", null);
                }
            }
            foreach (var component in active_components())
            {
                call(component, "Update", null);
            }
            foreach (var routine in routines.ToArray())
            {
                if (frame > routine.after_frame && time >= routine.wait_until && routines.Remove(routine))
                {
                    resume(routine);
                }
            }
            // As in Unity, a click is its own OnGUI pass before the one that draws the frame.
            if (click_point != null)
            {
                on_gui();
            }
            click_point = null;
            on_gui();
            key = null;
            if (level_load != null)
            {
                unload();
            }
        }

        public static void unload()
        {
            objects.Clear();
            routines.Clear();
            started.Clear();
        }

        static void on_gui()
        {
            drawn.Clear();
            foreach (var component in active_components())
            {
                GUI.matrix = Matrix4x4.TRS(new Vector3(0, 0, 0), Quaternion.identity, new Vector3(1, 1, 1));
                call(component, "OnGUI", null);
            }
        }

        static Component[] active_components()
        {
            return objects.Where(o => o.activeSelf).SelectMany(o => o.components).ToArray();
        }

        internal static Rect draw(string kind, Rect rect, string name, string text)
        {
            var screen = GUI.matrix.apply(rect);
            drawn.Add(new Drawn { kind = kind, rect = rect, screen = screen, name = name, text = text });
            return screen;
        }

        /// <summary>
        /// Runs a routine up to its next yield, and keeps it until that wait is over.
        /// </summary>
        internal static void resume(Routine routine)
        {
            if (!routine.steps.MoveNext())
            {
                return;
            }
            // Only WaitForSeconds delays by time here; any other yield waits one frame, where
            // Unity gives other yield instructions their own waits.
            var wait = routine.steps.Current as WaitForSeconds;
            routine.after_frame = frame;
            routine.wait_until = time + (wait != null ? wait.seconds : 0);
            routines.Add(routine);
        }

        /// <summary>
        /// Calls a method by name, as Unity's messages do; one that returns IEnumerator starts as a coroutine.
        /// </summary>
        internal static bool call(Component target, string methodName, object value)
        {
            var method = target.GetType().GetMethod(methodName, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
            if (method == null)
            {
                return false;
            }
            var result = method.Invoke(target, method.GetParameters().Length == 0 ? null : new[] { value });
            if (result is IEnumerator routine)
            {
                ((MonoBehaviour)target).StartCoroutine(routine);
            }
            return true;
        }
    }
}
