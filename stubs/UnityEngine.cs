// Stand-in for the Unity engine's scripting types: objects and components, transforms, math,
// colliders, rendering and text, input and time. Engine.cs runs the frames; what a player would
// see is printed through Engine.Log.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        public string name;

        /// <summary>
        /// Destroys at once, logs it and detaches the object from its parent, whereas Unity defers
        /// destruction to the end of the frame.
        /// </summary>
        public static void Destroy(GameObject obj)
        {
            Engine.Log(obj.name + " destroyed");
            obj.transform.SetParent(null);
            Engine.Remove(obj);
        }

        public static T FindObjectOfType<T>() =>
            Engine.objects.Where(o => o.activeInHierarchy).Select(o => o.GetComponent<T>()).FirstOrDefault(c => c != null);
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool destroyed;
        /// <summary>
        /// Any string is accepted here, while Unity throws when a tag that is not defined is
        /// assigned.
        /// </summary>
        public string tag = "Untagged";
        public bool activeSelf { get; private set; } = true;
        public Transform transform { get; }

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        internal bool activeInHierarchy => !destroyed && activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (activeSelf == value) return;
            activeSelf = value;
            Engine.Log(name + (value ? " shown" : " hidden"));
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T AddComponent<T>() where T : Component, new()
        {
            // RequireComponent does nothing in this stub, so no required component is added,
            // unlike Unity's AddComponent.
            T component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        public static GameObject FindGameObjectWithTag(string tag) =>
            Engine.objects.FirstOrDefault(o => o.tag == tag && o.activeInHierarchy);
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Engine.Resume(this, routine);
            return new Coroutine();
        }
    }

    public class Transform : Component, IEnumerable
    {
        readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Vector3 eulerAngles;
        public Transform parent { get; private set; }

        public Vector3 position
        {
            get => parent == null ? localPosition : parent.position + localPosition;
            // Parent rotation and scale are ignored: a world position is only the parent's
            // position plus the local one, unlike in Unity.
            set => localPosition = parent == null ? value : value - parent.position;
        }

        // Pitch (x) and yaw (y) in degrees, as Unity's left-handed frame turns them.
        public Vector3 forward
        {
            get
            {
                float pitch = eulerAngles.x*MathF.PI/180, yaw = eulerAngles.y*MathF.PI/180;
                return new Vector3(MathF.Sin(yaw)*MathF.Cos(pitch), -MathF.Sin(pitch), MathF.Cos(yaw)*MathF.Cos(pitch));
            }
        }

        public void LookAt(Transform target) => LookAt(target.position);

        public void LookAt(Vector3 worldPosition)
        {
            Vector3 d = worldPosition - position;
            eulerAngles = new Vector3(-MathF.Atan2(d.y, MathF.Sqrt(d.x*d.x + d.z*d.z))*180/MathF.PI, MathF.Atan2(d.x, d.z)*180/MathF.PI, 0);
        }

        public void SetParent(Transform newParent)
        {
            // The local position is kept, so the world position moves with the new parent, whereas
            // Unity's SetParent keeps the world position by default.
            parent?.children.Remove(this);
            parent = newParent;
            newParent?.children.Add(this);
        }

        public Transform GetChild(int index) => children[index];
        IEnumerator IEnumerable.GetEnumerator() => children.GetEnumerator();
    }

    public struct Vector3
    {
        public float x, y, z;
        public static readonly Vector3 zero = new Vector3(0, 0, 0);

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public Vector3 normalized
        {
            get
            {
                float length = Distance(this, zero);
                return length == 0 ? zero : this*(1/length);
            }
        }

        public static float Distance(Vector3 a, Vector3 b) =>
            MathF.Sqrt((a.x - b.x)*(a.x - b.x) + (a.y - b.y)*(a.y - b.y) + (a.z - b.z)*(a.z - b.z));

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x*d, a.y*d, a.z*d);
    }

    public struct Color
    {
        public float a;
    }

    public class Material
    {
        public Color color;
    }

    public class Renderer : Component
    {
        public Material material = new Material();
    }

    public class TextMesh : Component
    {
        string current;

        public string text
        {
            get => current;
            set
            {
                if (current != value) Engine.Log(gameObject.name + " reads \"" + value + "\"");
                current = value;
            }
        }
    }

    public class Animator : Component
    {
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();

        /// <summary>
        /// Unknown parameters read as false and SetBool creates them, whereas a Unity Animator has
        /// only the parameters its controller defines.
        /// </summary>
        public bool GetBool(string name) => bools.GetValueOrDefault(name);

        public void SetBool(string name, bool value)
        {
            if (GetBool(name) != value) Engine.Log(gameObject.name + " " + name + " = " + value);
            bools[name] = value;
        }
    }

    public class Collider : Component
    {
        public bool isTrigger;
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity, angularVelocity;
    }

    public class ParticleSystem : Component { }
    public class NavMeshAgent : Component { }
    public class Coroutine { }

    public class WaitForSeconds
    {
        public readonly float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public class WaitForSecondsRealtime : WaitForSeconds
    {
        public WaitForSecondsRealtime(float seconds) : base(seconds) { }
    }

    public class RequireComponent : Attribute
    {
        public RequireComponent(Type type) { }
    }

    public class SerializeField : Attribute { }

    public static class Debug
    {
        public static void Log(object message) => Engine.Log(message.ToString());
    }

    public static class Input
    {
        public static bool GetKeyDown(string name) => Engine.keysDown.Contains(name);
    }

    public static class Time
    {
        public static float deltaTime => Engine.frameTime;
        public static float time => Engine.frame*Engine.frameTime;
    }
}

namespace UnityEngine.UI
{
    public class Slider : Component
    {
        public float minValue, maxValue = 1;
        float current;

        public float value
        {
            get => current;
            set => current = Math.Clamp(value, minValue, maxValue);
        }
    }
}

namespace UnityEngine.EventSystems { }
