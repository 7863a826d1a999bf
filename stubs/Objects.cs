// Stand-in for the Unity engine's object model (UnityEngine): Object, GameObject, Component, Transform,
// Behaviour, MonoBehaviour and the components the game's scripts use. Nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        internal virtual bool Dead => false;

        /// <summary>A destroyed object counts as null, as in the engine.</summary>
        public static implicit operator bool(Object o) => !(o is null) && !o.Dead;
        public static bool operator ==(Object a, Object b) => (bool)a ? (bool)b && ReferenceEquals(a, b) : !(bool)b;
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object o) => ReferenceEquals(this, o);
        public override int GetHashCode() => base.GetHashCode();

        /// <summary>
        /// Only a GameObject can be passed here, as in DestroyImmediate and DontDestroyOnLoad: a
        /// component throws InvalidCastException, while Unity removes just that component.
        /// </summary>
        public static void Destroy(Object o) => ((GameObject)o).dying = true;
        public static void DestroyImmediate(Object o) => Engine.Kill((GameObject)o);
        public static void DontDestroyOnLoad(Object o) => ((GameObject)o).kept = true;
        public static T FindObjectOfType<T>() where T : Component => FindObjectsOfType<T>().FirstOrDefault();
        public static T[] FindObjectsOfType<T>() where T : Component => Engine.Live().SelectMany(g => g.components).OfType<T>().ToArray();

        /// <summary>A live copy of the whole hierarchy at the given place.</summary>
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            var copy = Engine.Copy(original, null);
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            Engine.Wake(copy);
            return copy;
        }
    }

    public sealed class GameObject : Object
    {
        public string name;
        public string tag = "Untagged";
        internal bool active = true, destroyed, dying, prefab, kept;
        internal readonly List<Component> components = new List<Component>();
        public Transform transform { get; }
        public GameObject gameObject => this;
        internal override bool Dead => destroyed;

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            components.Add(transform);
            Engine.objects.Add(this);
        }

        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public T AddComponent<T>() where T : Component, new()
        {
            var c = new T { gameObject = this };
            components.Add(c);
            Engine.Wake(this);
            return c;
        }
        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public void SetActive(bool value)
        {
            bool was = activeInHierarchy;
            active = value;
            if (!was && activeInHierarchy) Engine.Wake(this, true);
        }

        /// <summary>
        /// A tag no live object carries gives null here, while Unity throws for a tag not defined
        /// in the project.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();
        public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.Live().Where(g => g.tag == tag).ToArray();
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag { get => gameObject.tag; set => gameObject.tag = value; }
        internal override bool Dead => gameObject.destroyed;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        internal virtual Component Copy(GameObject to)
        {
            var c = (Component)MemberwiseClone();
            c.gameObject = to;
            return c;
        }
    }

    public class Transform : Component
    {
        internal Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        /// <summary>Setting the parent keeps the world position and rotation.</summary>
        public Transform parent
        {
            get => parentTransform;
            // World scale is not kept here: localScale stays as it was, whereas Unity adjusts it
            // under the new parent.
            set
            {
                Vector3 p = position;
                Quaternion r = rotation;
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
                position = p;
                rotation = r;
            }
        }
        public Vector3 position
        {
            get => parent == null ? localPosition : parent.TransformPoint(localPosition);
            set => localPosition = parent == null ? value : parent.InverseTransformPoint(value);
        }
        public Quaternion rotation
        {
            get => parent == null ? localRotation : parent.rotation * localRotation;
            set => localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value;
        }
        public Vector3 eulerAngles { set => rotation = Quaternion.Euler(value); }
        Vector3 lossyScale => parent == null ? localScale : Vector3.Scale(parent.lossyScale, localScale);
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public void Rotate(float x, float y, float z) => localRotation = localRotation * Quaternion.Euler(x, y, z);
        public Vector3 TransformDirection(Vector3 direction) => rotation * direction;
        internal Vector3 TransformPoint(Vector3 p) => position + rotation * Vector3.Scale(lossyScale, p);
        internal Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 s = lossyScale, q = Quaternion.Inverse(rotation) * (p - position);
            return new Vector3(q.x / s.x, q.y / s.y, q.z / s.z);
        }
    }

    public class Behaviour : Component
    {
        bool on = true;
        /// <summary>Enabling a script of an active object runs its OnEnable.</summary>
        public bool enabled
        {
            get => on;
            // Disabling runs no OnDisable here, unlike Unity.
            set
            {
                bool was = on;
                on = value;
                if (value && !was && this is MonoBehaviour m && m.awake && gameObject.activeInHierarchy) Engine.Call(m, "OnEnable");
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awake, started;
        public static void print(object message) => Debug.Log(message);
        public void Invoke(string methodName, float time) => Engine.invokes.Add((this, methodName, Engine.time + time));
        public void StartCoroutine(string methodName) => Engine.Resume(this, (System.Collections.IEnumerator)Engine.Call(this, methodName));
        internal override Component Copy(GameObject to)
        {
            var m = (MonoBehaviour)base.Copy(to);
            m.awake = m.started = false;
            return m;
        }
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class RequireComponent : Attribute
    {
        /// <summary>
        /// The type is ignored: AddComponent adds no required component here, unlike Unity.
        /// </summary>
        public RequireComponent(Type type) { }
    }

    public class Material : Object
    {
        public Color color = Color.white;
    }

    public class Renderer : Behaviour
    {
        /// <summary>Each renderer has its own material, copies included.</summary>
        public Material material { get; private set; } = new Material();
        internal override Component Copy(GameObject to)
        {
            var r = (Renderer)base.Copy(to);
            r.material = new Material { color = material.color };
            return r;
        }
    }
    public class MeshRenderer : Renderer { }
    public class SpriteRenderer : Renderer
    {
        public Color color = Color.white;
    }

    /// <summary>A box (center and size) that moves and turns with its object.</summary>
    public class Collider : Behaviour
    {
        public Vector3 center, size = Vector3.one;
        public bool isTrigger;
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Transform transform => collider.transform;
    }

    public class ParticleSystem : MonoBehaviour
    {
        float enabledAt;
        public Color startColor;
        public MainModule main => new MainModule(this);
        void OnEnable() => enabledAt = Engine.time;
        /// <summary>The particles live one second after the system was enabled.</summary>
        public bool IsAlive(bool withChildren) => Engine.time - enabledAt < 1f;

        public struct MainModule
        {
            readonly ParticleSystem system;
            internal MainModule(ParticleSystem system) { this.system = system; }
            public Color startColor { get => system.startColor; set => system.startColor = value; }
        }
    }

    public class AudioSource : Behaviour
    {
        /// <summary>
        /// An empty body: nothing plays, unlike Unity's AudioSource.
        /// </summary>
        public void Play() { }
    }

    public class Camera : Behaviour
    {
        public Color backgroundColor;
        public static Camera main => GameObject.FindGameObjectWithTag("MainCamera")?.GetComponent<Camera>();
    }

    public class Sprite : Object { }
}
