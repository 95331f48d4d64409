// Stand-in for the Unity engine's object model: Object, GameObject, Component, Behaviour,
// MonoBehaviour and Transform. Objects live in the scene that EngineLoop runs; a destroyed object
// compares equal to null, as in Unity.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
    public class Object
    {
        public string name { get; set; }
        internal bool destroyed;

        static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;
        public static bool operator ==(Object a, Object b) => IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);
        public override bool Equals(object o) => ReferenceEquals(this, o);
        public override int GetHashCode() => base.GetHashCode();

        public static T Instantiate<T>(T original) where T : Object
        {
            var root = original is Component c ? c.gameObject : (GameObject)(Object)original;
            var map = new Dictionary<Object, Object>();
            var copy = Clone(root, map, null);
            foreach (var o in map.Values)
                if (o is Component comp && !(o is Transform))
                    Remap(comp, map);
            if (!EngineLoop.loading)
                EngineLoop.Awaken(copy);
            return (T)map[original];
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            // Unity sets the given position and rotation before Awake runs on the copy, but here
            // Awaken runs inside the first Instantiate, so Awake still sees the original's
            // position.
            var copy = Instantiate(original);
            var t = copy is Component c ? c.transform : ((GameObject)(Object)copy).transform;
            t.position = position;
            t.rotation = rotation;
            return copy;
        }

        static GameObject Clone(GameObject src, Dictionary<Object, Object> map, Transform parent)
        {
            var go = new GameObject(parent == null ? src.name + "(Clone)" : src.name) { tag = src.tag };
            go.activeSelfValue = src.activeSelf;
            map[src] = go;
            foreach (var c in src.components)
            {
                if (c is Transform t)
                {
                    go.transform.localPosition = t.localPosition;
                    go.transform.rotation = t.rotation;
                    go.transform.localScale = t.localScale;
                    map[c] = go.transform;
                    continue;
                }
                // MemberwiseClone shares lists and non-Object arrays with the original; Unity
                // copies serialized lists and arrays so that each clone has its own.
                var copy = (Component)c.MemberwiseClone();
                copy.owner = go;
                if (copy is Behaviour b)
                    b.awoken = b.started = false;
                go.components.Add(copy);
                map[c] = copy;
            }
            if (parent != null)
                go.transform.SetParent(parent);
            foreach (var child in src.transform.children.ToArray())
                Clone(child.gameObject, map, go.transform);
            return go;
        }

        /// <summary>Points references into the original's hierarchy at the clone's; events are copied.</summary>
        static void Remap(Component comp, Dictionary<Object, Object> map)
        {
            for (var type = comp.GetType(); type != typeof(Object); type = type.BaseType)
            {
                foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    var value = f.GetValue(comp);
                    if (value is Object o && map.TryGetValue(o, out var mapped))
                        f.SetValue(comp, mapped);
                    else if (value is UnityEventBase e)
                        f.SetValue(comp, e.Copy());
                    else if (value is Object[] array && Array.Exists(array, a => a is not null && map.ContainsKey(a)))
                    {
                        var copy = (Object[])array.Clone();
                        for (int i = 0; i < copy.Length; i++)
                            if (copy[i] is not null && map.TryGetValue(copy[i], out var m))
                                copy[i] = m;
                        f.SetValue(comp, copy);
                    }
                }
            }
        }

        public static void Destroy(Object obj, float t = 0)
        {
            if (obj is null) return;
            if (obj is GameObject go && t <= 0) go.pendingDestroy = true;
            EngineLoop.pendingDestroys.Add((obj, Time.time + t));
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var found = new List<T>();
            // Only the first matching component on each GameObject is taken, whereas Unity returns
            // every matching component, even several on one object.
            foreach (var go in EngineLoop.objects)
                if (go.activeInHierarchy && !go.destroyed && go.GetComponent<T>() is T t)
                    found.Add(t);
            return found.ToArray();
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            var all = FindObjectsOfType<T>();
            return all.Length > 0 ? all[0] : null;
        }

        public static void DontDestroyOnLoad(Object target)
        {
            var go = target is Component c ? c.gameObject : (GameObject)target;
            // Unity only keeps root objects this way and warns for a child, but this stub quietly
            // marks the child's root instead.
            go.transform.root.gameObject.keepOnLoad = true;
        }
    }

    public enum PrimitiveType { Sphere, Capsule, Cylinder, Cube, Plane, Quad }

    public sealed class GameObject : Object
    {
        public string tag = "Untagged";
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfValue = true, keepOnLoad, pendingDestroy;
        public Transform transform { get; }

        /// <summary>
        /// Unity names an unnamed new GameObject "New Game Object", not "GameObject".
        /// </summary>
        public GameObject(string name = "GameObject")
        {
            this.name = name;
            transform = new Transform { owner = this };
            components.Add(transform);
            EngineLoop.objects.Add(this);
        }

        public GameObject gameObject => this;
        public bool activeSelf => activeSelfValue;
        public bool activeInHierarchy => activeSelfValue && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        public bool active { get => activeInHierarchy; set => SetActive(value); }

        public void SetActive(bool value)
        {
            activeSelfValue = value;
            if (value && !EngineLoop.loading)
                EngineLoop.Awaken(this);
        }

        public bool CompareTag(string t) => tag == t;

        public T GetComponent<T>()
        {
            foreach (var c in components)
                if (c is T found && !c.destroyed)
                    return found;
            return default;
        }

        public T[] GetComponentsInChildren<T>()
        {
            var found = new List<T>();
            Collect(this, found);
            return found.ToArray();
        }

        static void Collect<T>(GameObject go, List<T> found)
        {
            if (!go.activeInHierarchy) return;
            foreach (var c in go.components)
                if (c is T t && !c.destroyed)
                    found.Add(t);
            foreach (var child in go.transform.children)
                Collect(child.gameObject, found);
        }

        public T AddComponent<T>() where T : Component
        {
            var c = (T)Activator.CreateInstance(typeof(T), true);
            c.owner = this;
            components.Add(c);
            if (!EngineLoop.loading)
                EngineLoop.Awaken(this);
            return c;
        }

        /// <summary>
        /// Only whole names are matched; Unity also accepts a path with '/' to a child.
        /// </summary>
        public static GameObject Find(string name) =>
            EngineLoop.objects.Find(o => !o.destroyed && o.name == name && o.activeInHierarchy);

        public static GameObject FindWithTag(string tag) => FindGameObjectWithTag(tag);

        public static GameObject FindGameObjectWithTag(string tag)
        {
            var all = FindGameObjectsWithTag(tag);
            return all.Length > 0 ? all[0] : null;
        }

        /// <summary>
        /// A tag that is not defined gives an empty array here, unlike Unity, which throws.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag) =>
            EngineLoop.objects.FindAll(o => !o.destroyed && o.tag == tag && o.activeInHierarchy).ToArray();

        /// <summary>A blank shape: a mesh and a renderer, nothing drawn.</summary>
        public static GameObject CreatePrimitive(PrimitiveType type)
        {
            // Unity also adds a collider to each primitive, but here there is only a mesh and a
            // renderer.
            var go = new GameObject(type.ToString());
            go.AddComponent<MeshFilter>().mesh = new Mesh();
            go.AddComponent<MeshRenderer>();
            return go;
        }
    }

    public class Component : Object
    {
        internal GameObject owner;
        public GameObject gameObject => owner;
        public Transform transform => owner.transform;
        public string tag { get => owner.tag; set => owner.tag = value; }
        public T GetComponent<T>() => owner.GetComponent<T>();
        public T[] GetComponentsInChildren<T>() => owner.GetComponentsInChildren<T>();
        public bool CompareTag(string t) => owner.CompareTag(t);
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
        internal bool awoken, started;
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
    }

    public class MonoBehaviour : Behaviour
    {
        /// <summary>Runs to the first yield now; each later step runs once a frame, after Update.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var c = new Coroutine { owner = this, routine = routine };
            if (routine.MoveNext())
                EngineLoop.coroutines.Add(c);
            return c;
        }

        public static void print(object message) => Debug.Log(message);
    }

    public class Transform : Component
    {
        Transform parentValue;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        /// <summary>
        /// A parent's rotation does not carry its children here, unlike Unity, where a child's
        /// world rotation follows its parent.
        /// </summary>
        public Quaternion rotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        /// <summary>World position: the parent's position plus the local offset (no parent rotation or scale).</summary>
        public Vector3 position
        {
            get => parentValue == null ? localPosition : parentValue.position + localPosition;
            set => localPosition = parentValue == null ? value : value - parentValue.position;
        }

        public Transform parent { get => parentValue; set => SetParent(value); }
        public Transform root => parentValue == null ? this : parentValue.root;

        public void SetParent(Transform p)
        {
            var world = position;
            parentValue?.children.Remove(this);
            parentValue = p;
            p?.children.Add(this);
            position = world;
        }

        /// <summary>
        /// Only direct children are searched by exact name; Unity also follows '/' paths.
        /// </summary>
        public Transform Find(string name) => children.Find(c => c.gameObject.name == name);

        public void Rotate(Vector3 axis, float angle) => rotation = rotation * Quaternion.AngleAxis(angle, axis);

        /// <summary>Turns about a world axis through the object's own position, by an angle in radians.</summary>
        public void RotateAround(Vector3 axis, float angle) => rotation = Quaternion.AngleAxis(angle * Mathf.Rad2Deg, axis) * rotation;

        public void LookAt(Vector3 point) => rotation = Quaternion.LookRotation(point - position);
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        /// <summary>
        /// The type is ignored, so AddComponent adds no required components here, unlike Unity,
        /// which adds them too.
        /// </summary>
        public RequireComponent(Type type) { }
    }
}
