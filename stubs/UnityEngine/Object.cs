/*
 * Stand-in for the Unity engine, not the engine itself: the object model the game scripts run on.
 * Objects made while no level is loaded are assets, such as prefabs, and stay out of the scene.
 * Instantiate copies a hierarchy with its components' public fields; Destroy acts at the end of
 * the frame, and a destroyed object then compares equal to null, as in Unity.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Scene objects, components and transforms for the game scripts; the members marked below
    /// behave other than Unity's.
    /// </summary>
    public class Object
    {
        internal bool destroyed;

        public virtual string name { get; set; }

        internal virtual bool gone => destroyed;

        public static bool operator ==(Object a, Object b) => IsNull(a) ? IsNull(b) : !IsNull(b) && ReferenceEquals(a, b);

        public static bool operator !=(Object a, Object b) => !(a == b);

        static bool IsNull(Object target) => ReferenceEquals(target, null) || target.gone;

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            var source = original as GameObject ?? ((Component)original).gameObject;
            var copy = Copy(source);
            copy.name = source.name + "(Clone)";
            copy.transform.position = position;
            copy.transform.localRotation = rotation;
            Engine.Wake(copy);
            return original is GameObject ? copy : copy.components[source.components.IndexOf((Component)original)];
        }

        static GameObject Copy(GameObject source)
        {
            var copy = new GameObject(source.name) { layer = source.layer, tag = source.tag };
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localRotation = source.transform.localRotation;
            foreach (var component in source.components.Skip(1))
            {
                var added = copy.Add((Component)System.Activator.CreateInstance(component.GetType()));
                // Only public fields are copied, and each reference is kept as it is; Unity also
                // copies serialized private fields and points references inside the copied
                // hierarchy at the copies.
                foreach (var field in component.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
                {
                    field.SetValue(added, field.GetValue(component));
                }
            }
            foreach (var child in source.transform.children)
            {
                Copy(child.gameObject).transform.Attach(copy.transform);
            }
            return copy;
        }

        /// <summary>
        /// Destroying null does nothing.
        /// </summary>
        public static void Destroy(Object target)
        {
            if (!ReferenceEquals(target, null))
            {
                Engine.destroying.Add(target);
            }
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        public int layer;
        /// <summary>
        /// Any string is accepted here, and an unknown tag later finds nothing, while Unity throws
        /// in both cases.
        /// </summary>
        public string tag = "Untagged";

        public GameObject(string name)
        {
            this.name = name;
            Add(new Transform());
            if (Application.loadedLevelName != null)
            {
                Engine.scene.Add(this);
            }
        }

        public Transform transform => (Transform)components[0];

        public T GetComponent<T>() where T : Component => components.OfType<T>().FirstOrDefault();

        /// <summary>
        /// Unity runs a new script's Awake at once on an active object, but here Awake waits for a
        /// level load or Instantiate.
        /// </summary>
        public T AddComponent<T>() where T : Component, new() => (T)Add(new T());

        internal Component Add(Component component)
        {
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public static GameObject FindGameObjectWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();

        public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.scene.Where(o => !o.destroyed && o.tag == tag).ToArray();
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject.transform;

        public string tag => gameObject.tag;

        public override string name { get => gameObject.name; set => gameObject.name = value; }

        internal override bool gone => destroyed || gameObject.destroyed;

        public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();

        public Rigidbody rigidbody => GetComponent<Rigidbody>();

        public Collider collider => GetComponent<Collider>();

        public Renderer renderer => GetComponent<Renderer>();
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awake, started;
    }

    public class Transform : Component
    {
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        internal readonly List<Transform> children = new List<Transform>();
        Transform parentTransform;

        /// <summary>
        /// Setting the parent keeps the world position, as Unity does.
        /// </summary>
        public Transform parent
        {
            get => parentTransform;
            set
            {
                // Only the world position is kept; Unity also keeps the world rotation, while here
                // localRotation stays the same, so the world rotation changes.
                var kept = position;
                Attach(value);
                position = kept;
            }
        }

        internal void Attach(Transform newParent)
        {
            parentTransform?.children.Remove(this);
            parentTransform = newParent;
            newParent?.children.Add(this);
        }

        public Vector3 position
        {
            get => parentTransform == null ? localPosition : parentTransform.position + parentTransform.rotation * localPosition;
            set => localPosition = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * (value - parentTransform.position);
        }

        public Quaternion rotation => parentTransform == null ? localRotation : parentTransform.rotation * localRotation;

        public Transform FindChild(string path)
        {
            var found = this;
            foreach (var name in path.Split('/'))
            {
                found = found?.children.FirstOrDefault(c => c.name == name);
            }
            return found;
        }

        public void LookAt(Vector3 worldPosition)
        {
            var direction = worldPosition - position;
            if (direction != Vector3.zero)
            {
                localRotation = Quaternion.Inverse(parentTransform?.rotation ?? Quaternion.identity) * Quaternion.FromToRotation(Vector3.forward, direction.normalized);
            }
        }

        public void Rotate(Vector3 axis, float angle)
        {
            localRotation = localRotation * Quaternion.AngleAxis(angle, axis);
        }
    }
}
