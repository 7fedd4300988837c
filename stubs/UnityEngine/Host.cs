// Stand-in for the Unity player loop, not part of Unity's API: runs frames over the scene, sends
// the script messages, checks 2D triggers, and gives a program or a test the editor's part
// (prefabs, inspector fields, button presses).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Host
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Object> doomed = new List<Object>();
        private static readonly List<MonoBehaviour> pendingStart = new List<MonoBehaviour>();
        private static readonly List<Routine> routines = new List<Routine>();
        private static HashSet<(BoxCollider2D, BoxCollider2D)> touching = new HashSet<(BoxCollider2D, BoxCollider2D)>();
        private static HashSet<string> pressed = new HashSet<string>();
        internal static HashSet<string> down = new HashSet<string>();
        private static double now;

        internal sealed class Routine
        {
            internal readonly MonoBehaviour owner;
            internal readonly IEnumerator body;
            internal double resumeAt;

            internal Routine(MonoBehaviour owner, IEnumerator body)
            {
                this.owner = owner;
                this.body = body;
            }
        }

        /// <summary>An object kept out of the scene; Instantiate of it gives a live scene object.</summary>
        public static GameObject Prefab(string name) => new GameObject(name) { isPrefab = true };

        /// <summary>Sets a field as the inspector does, [SerializeField] private ones included.</summary>
        public static void SetField(object target, string field, object value)
        {
            for (var t = target.GetType(); t != null; t = t.BaseType)
            {
                var f = t.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (f == null) continue;
                f.SetValue(target, value);
                return;
            }

            throw new ArgumentException(field);
        }

        /// <summary>The button reads as pressed during the next frame.</summary>
        public static void Press(string button) => pressed.Add(button);

        public static void Run(float seconds)
        {
            for (var i = Math.Round(seconds / Time.fixedDeltaTime); i > 0; i--) RunFrame();
        }

        /// <summary>One frame is one fixed step of Time.fixedDeltaTime scaled by Time.timeScale.</summary>
        public static void RunFrame()
        {
            // Each frame runs exactly one FixedUpdate step, and deltaTime is always the fixed step
            // times timeScale. Unity can run zero or several FixedUpdate steps per frame depending
            // on elapsed time.
            Time.deltaTime = Time.fixedDeltaTime * Time.timeScale;
            now += Time.deltaTime;
            (down, pressed) = (pressed, new HashSet<string>());
            foreach (var b in pendingStart.ToList().Where(Live))
            {
                pendingStart.Remove(b);
                b.started = true;
                Send(b, "Start");
            }

            if (Time.timeScale > 0f)
            {
                SendAll("FixedUpdate");
                CheckTriggers();
            }

            SendAll("Update");
            foreach (var r in routines.ToList())
            {
                if (r.owner.destroyed) routines.Remove(r);
                else if (now >= r.resumeAt - 1e-6)
                {
                    routines.Remove(r);
                    Step(r);
                }
            }

            // By index, so what an OnDestroy destroys goes too.
            for (var i = 0; i < doomed.Count; i++) Discard(doomed[i]);
            doomed.Clear();
            down.Clear();
        }

        /// <summary>Empties the world and resets time, for the next test.</summary>
        public static void Clear()
        {
            foreach (var o in objects.ToList()) Discard(o);
            doomed.Clear();
            pendingStart.Clear();
            routines.Clear();
            touching.Clear();
            pressed.Clear();
            down.Clear();
            now = 0;
            Time.timeScale = 1f;
        }

        internal static IEnumerable<GameObject> SceneObjects() =>
            objects.Where(o => o.inScene && o.activeInHierarchy).ToList();

        internal static void Step(Routine r)
        {
            if (!r.body.MoveNext()) return;
            r.resumeAt = now + (r.body.Current is WaitForSeconds w ? w.seconds : 0f);
            routines.Add(r);
        }

        /// <summary>A component enters the scene: Awake now, Start before its first update.</summary>
        internal static void Enter(Component c)
        {
            // Awake is sent even when the object is inactive. Unity delays Awake until the object
            // first becomes active.
            if (!(c is MonoBehaviour b)) return;
            Send(b, "Awake");
            pendingStart.Add(b);
        }

        /// <summary>Clones the hierarchy: new components with public and [SerializeField] fields
        /// copied, references inside the clone pointed at the clones.</summary>
        internal static GameObject Clone(GameObject original, Transform parent, Vector3 position)
        {
            var map = new Dictionary<object, object>();
            var copy = CloneTree(original, null, map);
            copy.name += "(Clone)";
            copy.transform.parent = parent;
            copy.transform.position = position;
            foreach (var (from, to) in map.Where(p => p.Key is Component && !(p.Key is Transform)))
            {
                CopyFields(from, to, map);
            }

            if (copy.inScene)
            {
                foreach (var c in map.Values.OfType<Component>()) Enter(c);
            }

            return copy;
        }

        private static GameObject CloneTree(GameObject original, Transform parent, Dictionary<object, object> map)
        {
            var copy = new GameObject(original.name) { tag = original.tag, transform = { parent = parent } };
            copy.SetActive(original.activeSelf);
            copy.transform.localPosition = original.transform.localPosition;
            copy.transform.localScale = original.transform.localScale;
            map[original] = copy;
            map[original.transform] = copy.transform;
            foreach (var c in original.components.Where(c => !(c is Transform)))
            {
                var n = (Component)Activator.CreateInstance(c.GetType());
                copy.Attach(n);
                map[c] = n;
            }

            foreach (var child in original.transform.children)
            {
                CloneTree(child.gameObject, copy.transform, map);
            }

            return copy;
        }

        private static void CopyFields(object from, object to, Dictionary<object, object> map)
        {
            for (var t = from.GetType(); t != typeof(Component); t = t.BaseType)
            {
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic |
                                              BindingFlags.DeclaredOnly))
                {
                    // Other reference values are shared between the original and the clone, and
                    // lists are rebuilt shallowly. Unity's serializer deep-copies [Serializable]
                    // class fields and leaves non-serializable types such as dictionaries at their
                    // defaults.
                    if (f.IsInitOnly || !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                    f.SetValue(to, CopyValue(f.GetValue(from), map));
                }
            }
        }

        private static object CopyValue(object value, Dictionary<object, object> map)
        {
            switch (value)
            {
                case Object o when map.TryGetValue(o, out var clone):
                    return clone;
                case Array a:
                    var array = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (var i = 0; i < a.Length; i++) array.SetValue(CopyValue(a.GetValue(i), map), i);
                    return array;
                case IList l:
                    var list = (IList)Activator.CreateInstance(l.GetType());
                    foreach (var item in l) list.Add(CopyValue(item, map));
                    return list;
                default:
                    return value;
            }
        }

        private static void Discard(Object o)
        {
            if (o is GameObject g)
            {
                foreach (var child in g.transform.children.ToList()) Discard(child.gameObject);
                if (g.inScene) foreach (var b in g.components.OfType<MonoBehaviour>()) Send(b, "OnDestroy");
                foreach (var c in g.components) c.destroyed = true;
                g.transform.parent?.children.Remove(g.transform);
                objects.Remove(g);
            }
            else if (o is Component c)
            {
                if (c is MonoBehaviour b && c.gameObject.inScene) Send(b, "OnDestroy");
                c.gameObject.components.Remove(c);
            }

            o.destroyed = true;
        }

        private static bool Live(MonoBehaviour b) => !b.destroyed && b.gameObject.inScene && b.gameObject.activeInHierarchy;

        private static void SendAll(string message)
        {
            foreach (var b in FindObjects<MonoBehaviour>())
            {
                if (b.started && Live(b)) Send(b, message);
            }
        }

        private static void Send(MonoBehaviour b, string message, params object[] args)
        {
            MethodInfo m = null;
            for (var t = b.GetType(); m == null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                m = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic |
                                         BindingFlags.DeclaredOnly);
            }

            // DoNotWrapExceptions lets a script's exception escape RunFrame and stop the loop.
            // Unity logs the exception and carries on with the frame.
            m?.Invoke(b, BindingFlags.DoNotWrapExceptions, null, args, null);
        }

        /// <summary>Active BoxCollider2D pairs on different objects, one a trigger, whose boxes start
        /// or stop overlapping get OnTriggerEnter2D / OnTriggerExit2D on both objects.</summary>
        private static void CheckTriggers()
        {
            var colliders = FindObjects<BoxCollider2D>();
            var overlaps = new HashSet<(BoxCollider2D, BoxCollider2D)>();
            for (var i = 0; i < colliders.Count; i++)
            for (var j = i + 1; j < colliders.Count; j++)
            {
                BoxCollider2D a = colliders[i], b = colliders[j];
                // Unlike Unity, neither object needs a Rigidbody2D. Boxes are compared by size
                // around the transform position, with no offset, rotation or scale.
                if (a.gameObject != b.gameObject && (a.isTrigger || b.isTrigger) && Overlap(a, b)) overlaps.Add((a, b));
            }

            foreach (var (a, b) in touching.Except(overlaps).ToList()) Touch(a, b, "OnTriggerExit2D");
            foreach (var (a, b) in overlaps.Except(touching).ToList()) Touch(a, b, "OnTriggerEnter2D");
            touching = overlaps;
        }

        internal static List<T> FindObjects<T>() => SceneObjects().SelectMany(o => o.components).OfType<T>().ToList();

        private static bool Overlap(BoxCollider2D a, BoxCollider2D b)
        {
            Vector3 pa = a.transform.position, pb = b.transform.position;
            return Math.Abs(pa.x - pb.x) * 2f < a.size.x + b.size.x && Math.Abs(pa.y - pb.y) * 2f < a.size.y + b.size.y;
        }

        private static void Touch(Collider2D a, Collider2D b, string message)
        {
            foreach (var (self, other) in new[] { (a, b), (b, a) })
            {
                if (!self.gameObject.inScene || !self.gameObject.activeInHierarchy) continue;
                foreach (var m in self.gameObject.components.OfType<MonoBehaviour>().ToList()) Send(m, message, other);
            }
        }
    }
}
