// Stand-in of the Unity engine, not Unity itself: objects, components and what the scripts call on
// them. No renderer and no sound: renderers and audio sources only keep their state.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        public string name;

        // Takes effect at the end of the frame.
        public static void Destroy(GameObject obj) => Engine.destroyed.Add(obj);

        public static void DontDestroyOnLoad(GameObject target) => target.kept = true;
    }

    public class GameObject : Object
    {
        readonly List<Component> components = new List<Component>();
        internal bool kept;

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.objects.Add(this);
            foreach (Type type in components)
            {
                AddComponent(type);
            }
        }

        public Transform transform { get; }
        public bool activeSelf { get; private set; } = true;

        public static GameObject Find(string name) => Engine.objects.FirstOrDefault(o => o.activeSelf && o.name == name);

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T[] GetComponents<T>() => components.OfType<T>().ToArray();

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            Component component = (Component)Activator.CreateInstance(type);
            component.gameObject = this;
            components.Add(component);
            Engine.Send(component, "Awake");
            return component;
        }

        public void SetActive(bool value) => activeSelf = value;
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Transform : Component
    {
        public Vector3 position;
        public Quaternion rotation;
        public Vector3 localScale = new Vector3(1, 1, 1);
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        public void Invoke(string methodName, float time) => Engine.invokes.Add((this, methodName, Time.time + time));

        // Runs to the first yield now; each later step comes one frame after the one before.
        public void StartCoroutine(IEnumerator routine)
        {
            if (routine.MoveNext())
            {
                Engine.coroutines.Add((this, routine, Engine.frameCount));
            }
        }
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5;
        /// <summary>
        /// A fixed 800 by 600 screen, unlike Unity, where these follow the camera's pixel rect.
        /// </summary>
        public int pixelWidth => 800;
        public int pixelHeight => 600;

        /// <summary>
        /// The first camera on any active object counts, unlike Unity, which returns the first
        /// enabled camera tagged MainCamera.
        /// </summary>
        public static Camera main => Engine.objects.Where(o => o.activeSelf).Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null);

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float unitsPerPixel = orthographicSize * 2 / pixelHeight;
            return transform.position + new Vector3((position.x - pixelWidth / 2f) * unitsPerPixel, (position.y - pixelHeight / 2f) * unitsPerPixel, position.z);
        }
    }

    // A blank placeholder: a name, no image.
    public class Sprite : Object
    {
    }

    public class SpriteRenderer : Behaviour
    {
        public Sprite sprite;
        public Color color;
        public int sortingOrder;
    }

    public class LineRenderer : Behaviour
    {
        Vector3[] positions = new Vector3[0];

        public int positionCount
        {
            get => positions.Length;
            set => Array.Resize(ref positions, value);
        }

        public void SetPositions(Vector3[] points) => Array.Copy(points, positions, Math.Min(points.Length, positions.Length));

        // Douglas-Peucker: drops the points that lie within tolerance of the line kept around them.
        public void Simplify(float tolerance)
        {
            List<Vector3> kept = new List<Vector3> { positions[0] };
            Keep(0, positions.Length - 1, tolerance, kept);
            positions = kept.ToArray();
        }

        void Keep(int first, int last, float tolerance, List<Vector3> kept)
        {
            Vector2 start = positions[first];
            Vector2 chord = (Vector2)positions[last] - start;
            int farthest = -1;
            float deviation = tolerance;
            for (int i = first + 1; i < last; i++)
            {
                Vector2 offset = (Vector2)positions[i] - start;
                float distance = chord.sqrMagnitude > 0 ? Math.Abs(chord.x * offset.y - chord.y * offset.x) / chord.magnitude : offset.magnitude;
                if (distance > deviation)
                {
                    deviation = distance;
                    farthest = i;
                }
            }
            if (farthest < 0)
            {
                kept.Add(positions[last]);
                return;
            }
            Keep(first, farthest, tolerance, kept);
            Keep(farthest, last, tolerance, kept);
        }
    }

    public class AudioSource : Behaviour
    {
        public float volume = 1;
        public bool isPlaying { get; private set; }

        public void Play() => isPlaying = true;

        public void Stop() => isPlaying = false;
    }

    // The circle that the overlap test uses.
    public class Collider2D : Behaviour
    {
        public float radius = 0.5f;
    }

    public class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max)
        {
        }
    }

    public class HideInInspector : Attribute
    {
    }

    /// <summary>
    /// The argument is ignored and AddComponent never reads this attribute, unlike Unity, which
    /// adds the required component along with the one that asks for it.
    /// </summary>
    public class RequireComponent : Attribute
    {
        public RequireComponent(Type requiredComponent)
        {
        }
    }
}
