// Stand-in for the Unity engine: objects, game objects and components, kept in one scene.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        public static implicit operator bool(Object obj)
        {
            return obj != null && !obj.destroyed;
        }

        public override string ToString()
        {
            return name;
        }

        /// <summary>
        /// A component leaves its object; an object leaves the scene with its children. Coroutines of
        /// destroyed behaviours end on the next frame.
        /// </summary>
        public static void Destroy(Object obj)
        {
            // Unity destroys at the end of the current frame and calls OnDestroy. This marks the
            // object destroyed and removes it at once, with no OnDestroy call.
            obj.destroyed = true;
            Component component = obj as Component;
            if (component != null)
                component.gameObject.components.Remove(component);

            GameObject gameObject = obj as GameObject;
            if (gameObject == null) return;

            StandInEngine.objects.Remove(gameObject);
            foreach (Component c in gameObject.components)
                c.destroyed = true;
            foreach (Transform child in gameObject.transform.children)
                Destroy(child.gameObject);
        }

        /// <summary>
        /// A copy of the fields, whose Awake then runs.
        /// </summary>
        public static T Instantiate<T>(T original) where T : Object
        {
            T copy = (T)original.MemberwiseClone();
            StandInEngine.Call(copy, "Awake");
            return copy;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return StandInEngine.objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<T>()).ToArray();
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        public Transform transform { get; private set; }
        public bool activeSelf { get; private set; }

        public GameObject(string name)
        {
            this.name = name;
            activeSelf = true;
            StandInEngine.objects.Add(this);
            transform = AddComponent<Transform>();
        }

        internal bool activeInHierarchy
        {
            get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        /// <summary>
        /// Only the flag changes here, whereas Unity would also call OnEnable or OnDisable on the
        /// object's behaviours.
        /// </summary>
        public void SetActive(bool value)
        {
            activeSelf = value;
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            component.gameObject = this;
            component.name = name;
            components.Add(component);
            StandInEngine.Call(component, "Awake");
            return component;
        }

        public T GetComponent<T>() where T : class
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public T[] GetComponentsInChildren<T>() where T : class
        {
            return components.OfType<T>().Concat(transform.children.SelectMany(c => c.GetComponentsInChildren<T>())).ToArray();
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public T GetComponent<T>() where T : class
        {
            return gameObject.GetComponent<T>();
        }

        public T[] GetComponentsInChildren<T>() where T : class
        {
            return gameObject.GetComponentsInChildren<T>();
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    /// <summary>
    /// Each object keeps its own world position; moving a parent does not move its children.
    /// </summary>
    public class Transform : Component
    {
        public Vector3 position;
        internal readonly List<Transform> children = new List<Transform>();
        private Transform parentTransform;

        public Transform parent
        {
            get { return parentTransform; }
            set
            {
                if (parentTransform != null) parentTransform.children.Remove(this);
                parentTransform = value;
                if (value != null) value.children.Add(this);
            }
        }

        /// <summary>
        /// Matches only a direct child's exact name, whereas Unity's Find also follows paths such
        /// as "a/b".
        /// </summary>
        public Transform Find(string name)
        {
            return children.Find(child => child.gameObject.name == name);
        }
    }
}
