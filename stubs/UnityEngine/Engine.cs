// Stand-in for the Unity engine's player loop (Unity is not rebuilt): the host loads a scene and runs
// its frames; each frame wakes and starts new components, then FixedUpdate, Update, coroutines,
// end-of-frame coroutines and destroys. Also time, input, PlayerPrefs, logging and device calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        const float FrameStep = 1f / 60;
        public static List<GameObject> objects = new List<GameObject>();
        internal static List<Component> pending = new List<Component>();
        internal static List<Object> destroying = new List<Object>();
        internal static List<Routine> routines = new List<Routine>();
        static int frame;
        static Dictionary<(Type, string, Type), MethodInfo> methods = new Dictionary<(Type, string, Type), MethodInfo>();

        internal class Routine
        {
            public Component owner;
            public IEnumerator body;
            public int frame;
            public float wakeAt;
            public bool realtime;
            public bool endOfFrame;
        }

        public static void NewScene()
        {
            foreach (GameObject o in objects.ToArray())
            {
                Remove(o);
            }
            pending.Clear();
            routines.Clear();
            destroying.Clear();
            Time.time = 0;
            Time.timeScale = 1;
            frame = 0;
        }

        public static void Frame()
        {
            frame++;
            // Always 1/60 s times timeScale, and realtimeSinceStartup grows 1/60 s a frame
            // whatever the wall clock, where Unity measures real frame time.
            Time.deltaTime = FrameStep * Time.timeScale;
            Time.time += Time.deltaTime;
            Time.realtimeSinceStartup += FrameStep;
            foreach (Component c in pending.ToArray())
            {
                if (c.state == 0 && c.gameObject.activeInHierarchy)
                {
                    c.state = 1;
                    Call(c, "Awake");
                    Call(c, "OnEnable");
                }
            }
            foreach (Component c in pending.ToArray())
            {
                if (c.state == 1 && c.gameObject.activeInHierarchy)
                {
                    pending.Remove(c);
                    c.state = 2;
                    Call(c, "Start");
                }
            }
            // FixedUpdate runs exactly once a frame, right before Update; Unity runs it on its own
            // fixed step, zero or more times a frame.
            Broadcast("FixedUpdate");
            Broadcast("Update");
            Resume(false);
            Resume(true);
            foreach (Object o in destroying.ToArray())
            {
                Remove(o);
            }
            destroying.Clear();
        }

        public static void Run(float seconds)
        {
            for (int i = 0; i < Math.Round(seconds / FrameStep); i++)
            {
                Frame();
            }
        }

        public static void Press(KeyCode key)
        {
            Input.keys.Add(key);
            Frame();
            Input.keys.Remove(key);
        }

        static void Broadcast(string message)
        {
            foreach (GameObject o in objects.ToArray())
            {
                foreach (Component c in o.components.ToArray())
                {
                    if (c.state == 2 && o.activeInHierarchy && !c.destroyed)
                    {
                        Call(c, message);
                    }
                }
            }
        }

        static void Resume(bool endOfFrame)
        {
            foreach (Routine r in routines.ToArray())
            {
                if (r.endOfFrame == endOfFrame && (endOfFrame || r.frame < frame && (r.realtime ? Time.realtimeSinceStartup : Time.time) >= r.wakeAt))
                {
                    routines.Remove(r);
                    if (r.owner != null)
                    {
                        Step(r);
                    }
                }
            }
        }

        internal static void Step(Routine r)
        {
            try
            {
                if (!r.body.MoveNext())
                {
                    return;
                }
            }
            catch (Exception e)
            {
                Debug.LogError(e);
                return;
            }
            r.frame = frame;
            r.realtime = r.body.Current is WaitForSecondsRealtime;
            r.wakeAt = r.body.Current is WaitForSeconds wait ? Time.time + wait.seconds
                : r.body.Current is WaitForSecondsRealtime real ? Time.realtimeSinceStartup + real.seconds : 0;
            r.endOfFrame = r.body.Current is WaitForEndOfFrame;
            routines.Add(r);
        }

        // Calls the component's method of that name, public or private, taking no argument or the one
        // given; a coroutine that it returns is started. False where the component has no such method.
        internal static bool Call(Component c, string name, object arg = null)
        {
            var key = (c.GetType(), name, arg?.GetType());
            if (!methods.TryGetValue(key, out MethodInfo method))
            {
                method = methods[key] = c.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == (arg == null ? 0 : 1)
                        && (arg == null || m.GetParameters()[0].ParameterType.IsInstanceOfType(arg)));
            }
            if (method == null)
            {
                return false;
            }
            try
            {
                if (method.Invoke(c, arg == null ? null : new[] { arg }) is IEnumerator routine)
                {
                    ((MonoBehaviour)c).StartCoroutine(routine);
                }
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(e.InnerException);
            }
            return true;
        }

        static void Remove(Object obj)
        {
            obj.destroyed = true;
            if (obj is GameObject o)
            {
                foreach (Transform child in o.transform.children.ToArray())
                {
                    Remove(child.gameObject);
                }
                o.transform.parent = null;
                objects.Remove(o);
                o.components.ForEach(c => c.destroyed = true);
                pending.RemoveAll(o.components.Contains);
            }
            else if (obj is Component c)
            {
                c.gameObject.components.Remove(c);
                pending.Remove(c);
            }
        }
    }

    public static class Time
    {
        public static float time;
        public static float deltaTime;
        public static float timeScale = 1;
        public static float realtimeSinceStartup;
    }

    public enum KeyCode
    {
        Space,
        T
    }

    public static class Input
    {
        internal static HashSet<KeyCode> keys = new HashSet<KeyCode>();

        public static bool GetKeyDown(KeyCode key)
        {
            return keys.Contains(key);
        }

        public static bool GetKeyUp(KeyCode key)
        {
            // True in the same frame as GetKeyDown, the one frame a key is pressed; Unity reports
            // key up in the frame the key is released.
            return keys.Contains(key);
        }
    }

    public class WaitForSeconds
    {
        public float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public class WaitForSecondsRealtime
    {
        public float seconds;

        public WaitForSecondsRealtime(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public class WaitForEndOfFrame
    {
    }

    // Kept in memory, read from the saved file on first use; Save writes the file (the host saves on quit).
    public static class PlayerPrefs
    {
        static string file = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "TractorSim", "PlayerPrefs.txt");
        static Dictionary<string, int> prefs;

        static Dictionary<string, int> Prefs
        {
            get
            {
                return prefs ??= File.Exists(file)
                    ? File.ReadAllLines(file).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1]))
                    : new Dictionary<string, int>();
            }
        }

        public static int GetInt(string key)
        {
            return Prefs.TryGetValue(key, out int value) ? value : 0;
        }

        public static void SetInt(string key, int value)
        {
            Prefs[key] = value;
        }

        public static void DeleteAll()
        {
            Prefs.Clear();
        }

        public static void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllLines(file, Prefs.Select(p => p.Key + "=" + p.Value));
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void LogError(object message)
        {
            Console.WriteLine("Error: " + message);
        }
    }

    public static class Application
    {
        /// <summary>
        /// Prints the address instead of opening it as Unity does.
        /// </summary>
        public static void OpenURL(string url)
        {
            Console.WriteLine("Open URL: " + url);
        }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 1920 by 1080, where Unity reports the actual screen size.
        /// </summary>
        public const int width = 1920;
        public const int height = 1080;
    }

    public static class Random
    {
        static System.Random random = new System.Random();

        public static float Range(float min, float max)
        {
            // Never returns max here, while Unity's float Range can.
            return min + (float)random.NextDouble() * (max - min);
        }
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);
    }
}
