// Stand-in of the Unity engine, not Unity itself: the frame loop, time, input, scenes and the few
// services the scripts call. A host (example/, tests/) lists the scenes, sets the input and steps
// the frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        public static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<GameObject> destroyed = new List<GameObject>();
        internal static readonly List<(MonoBehaviour owner, string method, float due)> invokes = new List<(MonoBehaviour, string, float)>();
        internal static readonly List<(MonoBehaviour owner, IEnumerator routine, int frame)> coroutines = new List<(MonoBehaviour, IEnumerator, int)>();
        internal static int frameCount;
        static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();
        static double clock, fixedClock;

        // One frame of 0.02 s real time, in the order the engine sends its messages.
        public static void Frame()
        {
            frameCount++;
            foreach (MonoBehaviour behaviour in Behaviours().Where(b => !b.started))
            {
                behaviour.started = true;
                Send(behaviour, "Start");
            }
            Time.deltaTime = 0.02f * Time.timeScale;
            clock += Time.deltaTime;
            while (fixedClock + Time.fixedDeltaTime <= clock + 1e-6)
            {
                fixedClock += Time.fixedDeltaTime;
                Time.time = (float)fixedClock;
                SendAll("FixedUpdate");
                Contacts();
            }
            Time.time = (float)clock;
            SendAll("Update");
            List<(MonoBehaviour owner, string method, float due)> due = invokes.FindAll(call => call.due <= Time.time + 1e-4f);
            invokes.RemoveAll(due.Contains);
            due.ForEach(call => Send(call.owner, call.method));
            List<(MonoBehaviour owner, IEnumerator routine, int frame)> resumed = coroutines.FindAll(c => c.frame < frameCount);
            coroutines.RemoveAll(c => c.frame < frameCount);
            foreach ((MonoBehaviour owner, IEnumerator routine, int frame) in resumed)
            {
                // Whatever a step yields, the next step comes one frame later here, unlike Unity,
                // where a yielded WaitForSeconds waits that long.
                if (owner.gameObject.activeSelf && routine.MoveNext())
                {
                    coroutines.Add((owner, routine, frameCount));
                }
            }
            SendAll("LateUpdate");
            SceneManager.Apply();
            objects.RemoveAll(destroyed.Contains);
            destroyed.Clear();
            invokes.RemoveAll(call => !objects.Contains(call.owner.gameObject));
            coroutines.RemoveAll(c => !objects.Contains(c.owner.gameObject));
            Input.EndFrame();
        }

        public static List<MonoBehaviour> Behaviours() =>
            objects.Where(o => o.activeSelf).SelectMany(o => o.GetComponents<MonoBehaviour>()).ToList();

        static void SendAll(string message) => Behaviours().ForEach(behaviour => Send(behaviour, message));

        // Messages go by name, public or not, and only to behaviours of active objects.
        internal static void Send(Component target, string message, params object[] args)
        {
            // Only activeSelf is checked, so a behaviour whose enabled is false still gets Start,
            // Update and the rest. Unity skips these for disabled behaviours.
            if (target is MonoBehaviour && target.gameObject.activeSelf)
            {
                target.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    ?.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
            }
        }

        // Trigger contacts: a pair of active colliders that starts to overlap tells both objects.
        static void Contacts()
        {
            List<Collider2D> colliders = objects.Where(o => o.activeSelf).Select(o => o.GetComponent<Collider2D>()).Where(c => c != null).ToList();
            HashSet<(Collider2D, Collider2D)> before = touching;
            touching = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider2D a = colliders[i], b = colliders[j];
                    // Any two overlapping colliders count, with no Rigidbody2D or trigger flag
                    // needed. Unity sends OnTriggerEnter2D only for trigger colliders where a
                    // Rigidbody2D is involved.
                    if (((Vector2)a.transform.position - (Vector2)b.transform.position).magnitude < a.radius + b.radius
                        && touching.Add((a, b)) && !before.Contains((a, b)))
                    {
                        TriggerEnter(a, b);
                        TriggerEnter(b, a);
                    }
                }
            }
        }

        static void TriggerEnter(Collider2D self, Collider2D other) =>
            Array.ForEach(self.gameObject.GetComponents<MonoBehaviour>(), behaviour => Send(behaviour, "OnTriggerEnter2D", other));
    }

    public static class Time
    {
        public static float time, deltaTime, fixedDeltaTime = 0.02f, timeScale = 1;
    }

    public enum KeyCode
    {
        Space,
        A,
        D,
        Escape,
        LeftShift,
        LeftControl
    }

    // The host sets the state; GetKeyDown and GetKeyUp hold in the frame in which it changed.
    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), before = new HashSet<KeyCode>();
        static readonly bool[] buttons = new bool[3];
        public static Vector3 mousePosition;
        public static Vector2 mouseScrollDelta;

        public static void SetKey(KeyCode key, bool down)
        {
            if (down)
            {
                held.Add(key);
            }
            else
            {
                held.Remove(key);
            }
        }

        public static void SetMouseButton(int button, bool down) => buttons[button] = down;

        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => held.Contains(key) && !before.Contains(key);
        public static bool GetKeyUp(KeyCode key) => !held.Contains(key) && before.Contains(key);
        public static bool GetMouseButton(int button) => buttons[button];

        internal static void EndFrame()
        {
            before.Clear();
            before.UnionWith(held);
        }
    }

    public static class Application
    {
        public static bool isPlaying = true;

        /// <summary>
        /// Here isPlaying is a writable field that Quit clears. In Unity isPlaying is read-only,
        /// and Quit does nothing in the editor.
        /// </summary>
        public static void Quit() => isPlaying = false;
    }

    public static class PlayerPrefs
    {
        /// <summary>
        /// Values live in memory only and are gone when the process ends, unlike Unity, which saves
        /// them on the device.
        /// </summary>
        static readonly Dictionary<string, string> values = new Dictionary<string, string>();

        public static string GetString(string key) => values.TryGetValue(key, out string value) ? value : "";

        public static void SetString(string key, string value) => values[key] = value;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);

        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
        public int buildIndex;
    }

    public static class SceneManager
    {
        // Build order, set by the host: each scene is a builder of the objects its file would hold.
        public static readonly List<(string name, Action build)> scenes = new List<(string, Action)>();
        static int active = -1, pending = -1;

        public static Scene GetActiveScene() => new Scene { name = scenes[active].name, buildIndex = active };

        public static void LoadScene(int sceneBuildIndex) => pending = sceneBuildIndex;

        public static void LoadScene(string sceneName)
        {
            int index = scenes.FindIndex(scene => scene.name == sceneName);
            if (index < 0)
            {
                Debug.Log("Error: scene '" + sceneName + "' is not in the build");
                return;
            }
            pending = index;
        }

        // At the end of the frame: all but the kept objects go, then the scene's builder runs.
        internal static void Apply()
        {
            if (pending < 0)
            {
                return;
            }
            active = pending;
            pending = -1;
            Engine.objects.RemoveAll(o => !o.kept);
            scenes[active].build();
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
    }
}
