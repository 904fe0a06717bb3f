/*
 * Stands in for the Unity engine: its player loop and services. The host registers scenes, loads
 * one, holds input axes, presses keys and runs frames of Time.fixedDeltaTime game time. Each frame
 * runs Start on behaviours not yet started, FixedUpdate, OnTriggerEnter for trigger pairs that
 * began to touch, Update, due coroutines, due destroys, then a pending level load.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        private class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator steps;
            public double due;
        }

        private const double Slack = 1e-4;
        private static long frames;
        public static double time;
        public static bool quit;
        internal static bool keyDown;
        public static List<GameObject> scene = new List<GameObject>();
        public static Dictionary<string, float> axes = new Dictionary<string, float>();
        private static List<Tuple<int, string, Action>> levels = new List<Tuple<int, string, Action>>();
        internal static object pendingLevel;
        private static List<Routine> routines = new List<Routine>();
        internal static List<KeyValuePair<GameObject, double>> destroys = new List<KeyValuePair<GameObject, double>>();
        private static HashSet<MonoBehaviour> started = new HashSet<MonoBehaviour>();
        private static HashSet<Tuple<Collider, Collider>> touching = new HashSet<Tuple<Collider, Collider>>();

        public static void Print(string line)
        {
            Console.WriteLine(time.ToString("0.00", CultureInfo.InvariantCulture) + " " + line);
        }

        public static void Register(int index, string name, Action build)
        {
            levels.Add(Tuple.Create(index, name, build));
        }

        /// <summary>Destroys the loaded scene's objects and builds the level with that index or name.</summary>
        public static void Load(object level)
        {
            Tuple<int, string, Action> entry = levels.First(l => l.Item1.Equals(level) || l.Item2.Equals(level));
            foreach (GameObject obj in scene.ToList()) Remove(obj);
            routines.Clear();
            destroys.Clear();
            touching.Clear();
            Print("load " + entry.Item2);
            entry.Item3();
        }

        /// <summary>Takes an object and its children out of the scene, to be instantiated later.</summary>
        public static GameObject Prefab(GameObject obj)
        {
            scene.Remove(obj);
            foreach (Transform child in obj.transform.children) Prefab(child.gameObject);
            return obj;
        }

        public static void Press()
        {
            keyDown = true;
            Frame();
        }

        public static void Run(float seconds)
        {
            for (int i = (int)Math.Round(seconds / Time.fixedDeltaTime); i > 0; i--) Frame();
        }

        /// <summary>
        /// Unity runs Update once per rendered frame and FixedUpdate on its own fixed clock; this
        /// stub runs both exactly once per 0.02 s step, so Update-driven code advances at a steady
        /// 50 steps a second.
        /// </summary>
        public static void Frame()
        {
            for (List<MonoBehaviour> todo; (todo = Active<MonoBehaviour>().Where(b => !started.Contains(b)).ToList()).Count > 0;)
            {
                foreach (MonoBehaviour behaviour in todo)
                {
                    started.Add(behaviour);
                    Send(behaviour, "Start");
                }
            }
            foreach (MonoBehaviour behaviour in Active<MonoBehaviour>().Where(started.Contains)) Send(behaviour, "FixedUpdate");
            Triggers();
            foreach (MonoBehaviour behaviour in Active<MonoBehaviour>().Where(started.Contains)) Send(behaviour, "Update");
            foreach (Routine routine in routines.ToList())
            {
                if (routine.due <= time + Slack && !Step(routine)) routines.Remove(routine);
            }
            foreach (KeyValuePair<GameObject, double> due in destroys.Where(d => d.Value <= time + Slack).ToList())
            {
                destroys.Remove(due);
                Remove(due.Key);
            }
            // Coroutines end here only once their owner is destroyed; Unity also stops them when
            // the owner's GameObject is deactivated.
            routines.RemoveAll(r => !r.owner);
            if (pendingLevel != null)
            {
                object level = pendingLevel;
                pendingLevel = null;
                Load(level);
            }
            keyDown = false;
            time = ++frames * (double)Time.fixedDeltaTime;
        }

        internal static void Begin(MonoBehaviour owner, IEnumerator steps)
        {
            Routine routine = new Routine { owner = owner, steps = steps };
            if (Step(routine)) routines.Add(routine);
        }

        /// <summary>Runs a coroutine up to its next yield; false once it has ended.</summary>
        private static bool Step(Routine routine)
        {
            try
            {
                if (!routine.steps.MoveNext()) return false;
            }
            catch (Exception e)
            {
                Print(e.GetType().Name + ": " + e.Message);
                return false;
            }
            WaitForSeconds wait = routine.steps.Current as WaitForSeconds;
            routine.due = time + (wait == null ? 0 : wait.seconds);
            return true;
        }

        /// <summary>The components of that type on the scene's active objects.</summary>
        public static List<T> Active<T>()
        {
            return scene.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<T>()).ToList();
        }

        /// <summary>Calls a Unity message, private or public, on a behaviour of an active object.</summary>
        private static void Send(MonoBehaviour behaviour, string message, params object[] args)
        {
            MethodInfo method = behaviour.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (method == null || !behaviour || !behaviour.gameObject.activeInHierarchy) return;
            try
            {
                method.Invoke(behaviour, args);
            }
            catch (TargetInvocationException e)
            {
                Print(e.InnerException.GetType().Name + ": " + e.InnerException.Message);
            }
        }

        /// <summary>
        /// Pairs come from overlap of axis-aligned bounds, with no Rigidbody needed and no layer
        /// filter, and only OnTriggerEnter is sent. Unity needs a Rigidbody on one side, honours
        /// the layer collision matrix, sends OnTriggerStay and OnTriggerExit, and gives pairs of
        /// solid colliders collision messages.
        /// </summary>
        private static void Triggers()
        {
            List<Collider> colliders = Active<Collider>();
            Bounds[] boxes = colliders.Select(c => c.bounds).ToArray();
            HashSet<Tuple<Collider, Collider>> now = new HashSet<Tuple<Collider, Collider>>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    if (a.gameObject != b.gameObject && (a.isTrigger || b.isTrigger) && boxes[i].Intersects(boxes[j])) now.Add(Tuple.Create(a, b));
                }
            }
            foreach (Tuple<Collider, Collider> pair in now.Where(p => !touching.Contains(p)).ToList())
            {
                foreach (MonoBehaviour behaviour in pair.Item1.gameObject.components.OfType<MonoBehaviour>().ToList()) Send(behaviour, "OnTriggerEnter", pair.Item2);
                foreach (MonoBehaviour behaviour in pair.Item2.gameObject.components.OfType<MonoBehaviour>().ToList()) Send(behaviour, "OnTriggerEnter", pair.Item1);
            }
            touching = now;
        }

        private static void Remove(GameObject obj)
        {
            obj.destroyed = true;
            foreach (Component component in obj.components) component.destroyed = true;
            scene.Remove(obj);
            foreach (Transform child in obj.transform.children.ToList()) Remove(child.gameObject);
            obj.transform.parent = null;
        }
    }

    public static class Input
    {
        public static float GetAxisRaw(string axisName)
        {
            float value;
            return Engine.axes.TryGetValue(axisName, out value) ? value : 0;
        }

        /// <summary>True while that axis is not 0.</summary>
        public static bool GetButton(string buttonName)
        {
            // Buttons are read from the same table as axes, not from Unity's input settings, so
            // any non-zero value set for that name counts as held.
            return GetAxisRaw(buttonName) != 0;
        }

        /// <summary>True only in the frame a key went down.</summary>
        public static bool anyKeyDown { get { return Engine.keyDown; } }
    }

    public static class Application
    {
        public static void LoadLevel(int index)
        {
            Engine.pendingLevel = index;
        }

        public static void LoadLevel(string name)
        {
            Engine.pendingLevel = name;
        }

        public static void Quit()
        {
            Engine.quit = true;
        }
    }

    public static class PlayerPrefs
    {
        /// <summary>
        /// Values live only in memory for this run, unlike Unity, which keeps PlayerPrefs between
        /// runs.
        /// </summary>
        private static Dictionary<string, string> values = new Dictionary<string, string>();

        public static string GetString(string key)
        {
            string value;
            return values.TryGetValue(key, out value) ? value : "";
        }

        public static void SetString(string key, string value)
        {
            values[key] = value;
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Engine.Print(message.ToString());
        }

        /// <summary>Draws only in Unity's scene view, so nothing is shown here.</summary>
        public static void DrawLine(Vector3 start, Vector3 end)
        {
        }
    }
}
