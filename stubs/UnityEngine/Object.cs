// Stand-in of the Unity engine, not the engine itself: the object model (Object, GameObject,
// Component, MonoBehaviour, Transform) with just the members that the game's scripts and the start
// program call.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        static int lastInstanceId;
        int instanceId = ++lastInstanceId;
        string objectName;
        internal bool destroyed;

        public virtual string name
        {
            get { return objectName; }
            set { objectName = value; }
        }

        public int GetInstanceID()
        {
            return instanceId;
        }

        /// <summary>
        /// Destroys a GameObject at the end of the frame; no field of it is cleared.
        /// </summary>
        public static void Destroy(Object obj)
        {
            PlayerLoop.pendingDestroys.Add((GameObject)obj);
        }

        /// <summary>
        /// A deep copy of a GameObject, its components and its children, live in the scene. References
        /// that point inside the copied tree are pointed at the copies, as Unity does.
        /// </summary>
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            var copies = new Dictionary<Object, Object>();
            GameObject copy = ((GameObject)(Object)original).CopyTree(copies);
            copy.name = original.name + " (Clone)";
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            foreach (Component component in copies.Values.OfType<Component>())
            {
                for (Type type = component.GetType(); type != typeof(Component); type = type.BaseType)
                {
                    foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        Object value = field.GetValue(component) as Object;
                        if (value != null && copies.ContainsKey(value))
                        {
                            field.SetValue(component, copies[value]);
                        }
                    }
                }
            }
            return (T)(Object)copy;
        }

        /// <summary>
        /// The live components of the given type, in creation order.
        /// </summary>
        public static T[] FindObjectsOfType<T>() where T : Component
        {
            return PlayerLoop.components.OfType<T>().ToArray();
        }

        internal void NewIdentity()
        {
            instanceId = ++lastInstanceId;
            destroyed = false;
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            PlayerLoop.gameObjects.Add(this);
            transform = AddComponent<Transform>();
        }

        public Transform transform { get; private set; }

        /// <summary>
        /// As Unity's scene loading does, a public List field that is still null gets an empty list.
        /// </summary>
        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            foreach (FieldInfo field in typeof(T).GetFields(BindingFlags.Instance | BindingFlags.Public))
            {
                if (field.FieldType.IsGenericType && field.FieldType.GetGenericTypeDefinition() == typeof(List<>) && field.GetValue(component) == null)
                {
                    field.SetValue(component, Activator.CreateInstance(field.FieldType));
                }
            }
            Attach(component);
            return component;
        }

        public T GetComponent<T>() where T : Component
        {
            return components.OfType<T>().FirstOrDefault();
        }

        void Attach(Component component)
        {
            component.gameObject = this;
            components.Add(component);
            PlayerLoop.components.Add(component);
        }

        internal GameObject CopyTree(Dictionary<Object, Object> copies)
        {
            GameObject copy = new GameObject(name);
            copies[this] = copy;
            copies[transform] = copy.transform;
            copy.transform.localPosition = transform.localPosition;
            copy.transform.rotation = transform.rotation;
            copy.transform.localScale = transform.localScale;
            foreach (Component component in components.Where(c => c != transform))
            {
                Component componentCopy = component.Copy();
                copies[component] = componentCopy;
                copy.Attach(componentCopy);
            }
            foreach (Transform child in transform.children)
            {
                Transform childCopy = child.gameObject.CopyTree(copies).transform;
                Vector3 local = childCopy.localPosition;
                childCopy.parent = copy.transform;
                childCopy.localPosition = local;
            }
            return copy;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public override string name
        {
            get { return gameObject.name; }
            set { gameObject.name = value; }
        }

        public T GetComponent<T>() where T : Component
        {
            return gameObject.GetComponent<T>();
        }

        internal Component Copy()
        {
            Component copy = (Component)MemberwiseClone();
            copy.NewIdentity();
            if (copy is MonoBehaviour)
            {
                ((MonoBehaviour)copy).started = false;
            }
            return copy;
        }
    }

    public class MonoBehaviour : Component
    {
        internal bool started;

        /// <summary>
        /// The named method, public or not, runs that many seconds of game time later unless the
        /// object was destroyed.
        /// </summary>
        public void Invoke(string methodName, float time)
        {
            PlayerLoop.invokes.Add(new PlayerLoop.Invocation { target = this, methodName = methodName, due = Time.time + time });
        }
    }

    /// <summary>
    /// The world position is the parent's world position plus localPosition; the parents' rotation
    /// and scale are not applied.
    /// </summary>
    public class Transform : Component
    {
        Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion rotation;
        public Vector3 localScale = new Vector3(1, 1, 1);

        public Vector3 position
        {
            get { return parentTransform == null ? localPosition : parentTransform.position + localPosition; }
            set { localPosition = parentTransform == null ? value : value - parentTransform.position; }
        }

        /// <summary>
        /// Keeps the world position, as in Unity.
        /// </summary>
        public Transform parent
        {
            get { return parentTransform; }
            set
            {
                Vector3 world = position;
                if (parentTransform != null)
                {
                    parentTransform.children.Remove(this);
                }
                parentTransform = value;
                if (value != null)
                {
                    value.children.Add(this);
                }
                position = world;
            }
        }

        public Transform FindChild(string name)
        {
            return children.FirstOrDefault(child => child.name == name);
        }
    }
}
