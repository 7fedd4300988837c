// Stand-in for Unity's object model (Object, GameObject, Component, MonoBehaviour, Transform,
// ScriptableObject): only the members the game's scripts call. Host runs them.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;

        public virtual string name { get; set; }

        // Unity's null rule: a destroyed object equals null and is false as a bool.
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public static implicit operator bool(Object o) => !(o is null) && !o.destroyed;

        /// <summary>
        /// Equals is plain reference equality here, so a destroyed object does not Equals null as
        /// it does in Unity.
        /// </summary>
        public override bool Equals(object other) => base.Equals(other);

        public override int GetHashCode() => base.GetHashCode();

        public static GameObject Instantiate(GameObject original) =>
            Host.Clone(original, null, original.transform.position);

        public static GameObject Instantiate(GameObject original, Transform parent) =>
            Host.Clone(original, parent, parent.position + original.transform.localPosition);

        /// <summary>
        /// The rotation argument is ignored, unlike Unity, which applies it to the clone.
        /// </summary>
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation) =>
            Host.Clone(original, null, position);

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation,
            Transform parent) => Host.Clone(original, parent, position);

        /// <summary>Takes effect at the end of the frame.</summary>
        public static void Destroy(Object obj)
        {
            if (obj) Host.doomed.Add(obj);
        }

        public static T[] FindObjectsOfType<T>() where T : Object =>
            Host.FindObjects<T>().ToArray();
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool isPrefab;

        public GameObject(string name)
        {
            this.name = name;
            Host.objects.Add(this);
            transform = new Transform();
            Attach(transform);
        }

        public Transform transform { get; }
        public string tag { get; set; } = "Untagged";
        public bool activeSelf { get; private set; } = true;

        public bool activeInHierarchy =>
            activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        internal bool inScene => !destroyed && !Root().isPrefab;

        internal GameObject Root() => transform.parent == null ? this : transform.parent.gameObject.Root();

        internal void Attach(Component c)
        {
            components.Add(c);
            c.gameObject = this;
        }

        /// <summary>
        /// Only sets the flag; Unity also calls OnEnable or OnDisable on the object's scripts.
        /// </summary>
        public void SetActive(bool value) => activeSelf = value;

        public bool CompareTag(string t) => tag == t;

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T AddComponent<T>() where T : Component, new()
        {
            var c = new T();
            Attach(c);
            if (inScene) Host.Enter(c);
            return c;
        }

        public static GameObject[] FindGameObjectsWithTag(string tag) =>
            Host.SceneObjects().Where(o => o.tag == tag).ToArray();
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public override string name
        {
            get => gameObject.name;
            set => gameObject.name = value;
        }

        public bool CompareTag(string tag) => gameObject.CompareTag(tag);

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        public T GetComponentInParent<T>()
        {
            for (var t = transform; t != null; t = t.parent)
            {
                var c = t.GetComponent<T>();
                if (c != null) return c;
            }

            return default;
        }
    }

    public class MonoBehaviour : Component
    {
        internal bool started;

        public void StartCoroutine(IEnumerator routine) => Host.Step(new Host.Routine(this, routine));
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public class Transform : Component
    {
        private Transform _parent;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition;
        public Vector3 localScale = new Vector3(1f, 1f, 1f);

        /// <summary>
        /// World position is the parent's position plus localPosition; parent rotation and scale
        /// are not applied as Unity applies them.
        /// </summary>
        public Vector3 position
        {
            get => _parent == null ? localPosition : _parent.position + localPosition;
            set => localPosition = _parent == null ? value : value - _parent.position;
        }

        /// <summary>Setting it keeps the world position.</summary>
        public Transform parent
        {
            get => _parent;
            set
            {
                var world = position;
                _parent?.children.Remove(this);
                _parent = value;
                value?.children.Add(this);
                position = world;
            }
        }
    }

    public class ScriptableObject : Object
    {
        /// <summary>
        /// Only constructs the object; Unity also runs the new instance's Awake and OnEnable.
        /// </summary>
        public static T CreateInstance<T>() where T : ScriptableObject, new() => new T();
    }
}
