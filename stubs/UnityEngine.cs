// A plain stand-in for the Unity engine, not the engine: only the members the scripts of src/
// call, plus the host's side (the scene, Engine.Frame, Resources.Add, SendMessage).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static Vector2 zero => new Vector2(0, 0);

        public void Normalize()
        {
            float length = Distance(this, zero);
            this = length > 1e-5f ? new Vector2(x / length, y / length) : zero;
        }

        public static float Distance(Vector2 a, Vector2 b) => MathF.Sqrt((a.x - b.x) * (a.x - b.x) + (a.y - b.y) * (a.y - b.y));
        public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
        public static bool operator ==(Vector2 a, Vector2 b) => Distance(a, b) < 1e-5f;
        public static bool operator !=(Vector2 a, Vector2 b) => !(a == b);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
        public override bool Equals(object other) => other is Vector2 v && this == v;
        public override int GetHashCode() => HashCode.Combine(x, y);
    }

    /// <summary>
    /// Unity's Vector3 has an == that allows a small tolerance. This one has no == and keeps the
    /// default field-by-field Equals, so Assert.Equal compares coordinates exactly.
    /// </summary>
    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 zero => new Vector3(0, 0, 0);
        public float magnitude => MathF.Sqrt(x * x + y * y + z * z);
        public Vector3 normalized => magnitude > 1e-5f ? this * (1 / magnitude) : zero;
        public static float Magnitude(Vector3 v) => v.magnitude;
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator -(Vector3 a) => new Vector3(-a.x, -a.y, -a.z);
        public static Vector3 operator *(Vector3 a, float f) => new Vector3(a.x * f, a.y * f, a.z * f);
        public static Vector3 operator *(float f, Vector3 a) => a * f;
        public override string ToString() => $"({x:F2}, {y:F2}, {z:F2})";
    }

    public struct Quaternion
    {
        public float x, y, z, w;

        public Quaternion(float x, float y, float z, float w)
        {
            this.x = x;
            this.y = y;
            this.z = z;
            this.w = w;
        }

        public static Quaternion identity => new Quaternion(0, 0, 0, 1);

        // Degrees; turns about z first, then x, then y.
        public static Quaternion Euler(float x, float y, float z) => Turn(0, 1, 0, y) * Turn(1, 0, 0, x) * Turn(0, 0, 1, z);

        static Quaternion Turn(float ax, float ay, float az, float degrees)
        {
            float half = degrees * MathF.PI / 360, sin = MathF.Sin(half);
            return new Quaternion(ax * sin, ay * sin, az * sin, MathF.Cos(half));
        }

        public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
            a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
            a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
            a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
            a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
    }

    public struct Color
    {
        public float r, g, b, a;
    }

    public class Material : Object
    {
        public Color color = new Color { r = 1, g = 1, b = 1, a = 1 };
    }

    public class Object
    {
        public virtual string name { get; set; }

        // Copies the components: public fields are copied, a reference to one of the original's own
        // components points at the clone's, and private fields start fresh.
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
            GameObject clone = new GameObject(source.name + "(Clone)");
            clone.transform.position = position;
            clone.transform.rotation = rotation;
            clone.transform.localScale = source.transform.localScale;
            List<Component> from = source.components;
            foreach (Component c in from.Skip(1))
            {
                clone.Attach((Component)Activator.CreateInstance(c.GetType()));
            }
            for (int i = 1; i < from.Count; i++)
            {
                foreach (FieldInfo field in from[i].GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
                {
                    object value = field.GetValue(from[i]);
                    if (value is Component own && own.gameObject == source)
                    {
                        value = clone.components[from.IndexOf(own)];
                    }
                    field.SetValue(clone.components[i], value);
                }
            }
            clone.components.ForEach(c => c.Send("Awake"));
            int index = from.IndexOf(original as Component);
            return (T)(index < 0 ? clone : (Object)clone.components[index]);
        }

        public static void Destroy(Object obj)
        {
            // Here a component passed in is ignored, and a GameObject leaves the scene at once
            // while its children stay in the scene. Unity also destroys components, delays
            // destruction to the end of the frame, and destroys children with their parent.
            if (!(obj is GameObject go) || !GameObject.scene.Remove(go))
            {
                return;
            }
            go.components.ForEach(c => c.Send("OnDestroy"));
            go.transform.SetParent(null);
        }

        public static T[] FindObjectsOfType<T>() where T : Object => GameObject.scene.SelectMany(go => go.components).OfType<T>().ToArray();
    }

    public class GameObject : Object
    {
        internal static readonly List<GameObject> scene = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            Attach(new Transform());
            scene.Add(this);
        }

        public Transform transform => (Transform)components[0];

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            Attach(component);
            component.Send("Awake");
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        // Calls the method of that name, private or public, on each behaviour of this object.
        public void SendMessage(string methodName, object value = null)
        {
            // A message that no component handles is dropped silently here. Unity's SendMessage by
            // default requires a receiver and logs an error.
            components.ToList().ForEach(c => c.Send(methodName, value));
        }

        internal void Attach(Component component)
        {
            component.gameObject = this;
            components.Add(component);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        internal void Send(string methodName, object value = null)
        {
            MethodInfo method = GetType().GetMethod(methodName, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
            object[] args = method?.GetParameters().Length > 0 ? new[] { value } : null;
            method?.Invoke(this, BindingFlags.DoNotWrapExceptions, null, args, null);
        }
    }

    public class Transform : Component
    {
        public Vector3 position;
        public Quaternion rotation = Quaternion.identity;
        public Vector3 localScale = new Vector3(1, 1, 1);
        readonly List<Transform> children = new List<Transform>();

        // Parents here are plain containers at the origin, so local and world rotation agree.
        public Quaternion localRotation { get => rotation; set => rotation = value; }
        public Transform parent { get; private set; }
        public int childCount => children.Count;

        public Transform GetChild(int index) => children[index];

        public void SetParent(Transform newParent)
        {
            parent?.children.Remove(this);
            parent = newParent;
            newParent?.children.Add(this);
        }
    }

    public class MonoBehaviour : Component
    {
        internal bool started;
    }

    [Flags]
    public enum RigidbodyConstraints
    {
        None = 0,
        FreezePosition = 14,
        FreezeRotation = 112,
        FreezeAll = 126,
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public Vector3 angularVelocity;
        public RigidbodyConstraints constraints;
        Vector3 force;

        public void AddForce(Vector3 added) => force = force + added;

        // Mass 1, no gravity: forces change the velocity, which moves the body unless it is frozen.
        internal void Step(float step)
        {
            velocity = velocity + force * step;
            force = Vector3.zero;
            if ((constraints & RigidbodyConstraints.FreezePosition) == 0)
            {
                transform.position = transform.position + velocity * step;
            }
        }
    }

    public class Collider : Component
    {
    }

    public class HingeJoint : Component
    {
        public Rigidbody connectedBody;
    }

    public class Renderer : Component
    {
        // Each renderer has its own material.
        public Material material { get; } = new Material();
    }

    public class LineRenderer : Renderer
    {
        Vector3[] points = new Vector3[0];

        public int positionCount { get => points.Length; set => Array.Resize(ref points, value); }
        public void SetPosition(int index, Vector3 position) => points[index] = position;
        public Vector3 GetPosition(int index) => points[index];
    }

    public class Collision
    {
        public Collision(Collider collider)
        {
            this.collider = collider;
        }

        public Collider collider { get; }
        public Transform transform => collider.transform;
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

        // Host side: takes a prefab out of the scene and serves it under that path.
        public static void Add(string path, GameObject prefab)
        {
            GameObject.scene.Remove(prefab);
            assets[path] = prefab;
        }

        public static T Load<T>(string path) where T : Object => assets.GetValueOrDefault(path) as T;
    }

    public static class Input
    {
        /// <summary>
        /// This is a settable field here. In Unity, mousePosition is a read-only property that
        /// reports the real pointer.
        /// </summary>
        public static Vector3 mousePosition;
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
    }

    // Host side: one frame is Start for new behaviours, FixedUpdate, a physics step, then Update.
    public static class Engine
    {
        public static void Frame(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            MonoBehaviour[] behaviours = Object.FindObjectsOfType<MonoBehaviour>();
            foreach (MonoBehaviour b in behaviours.Where(b => !b.started))
            {
                b.started = true;
                Call(b, "Start");
            }
            // FixedUpdate and the physics step run exactly once per frame, with the frame's own
            // deltaTime. Unity runs them on a fixed timestep, zero or more times per frame.
            Array.ForEach(behaviours, b => Call(b, "FixedUpdate"));
            Array.ForEach(Object.FindObjectsOfType<Rigidbody>(), r => r.Step(deltaTime));
            Array.ForEach(behaviours, b => Call(b, "Update"));
            Time.time += deltaTime;
        }

        // Objects destroyed earlier in the frame get no more calls.
        static void Call(MonoBehaviour b, string message)
        {
            if (GameObject.scene.Contains(b.gameObject))
            {
                b.Send(message);
            }
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
    }

    public interface IPointerDownHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }
}
