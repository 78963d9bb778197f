// Stand-in for Unity: Object, GameObject, Component, Behaviour, MonoBehaviour and ScriptableObject.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Base of everything the engine owns. A destroyed object compares equal to null.
    /// </summary>
    public class Object
    {
        private string objectName;
        internal bool destroyed;

        public virtual string name
        {
            get { return objectName; }
            set { objectName = value; }
        }

        /// <summary>
        /// Takes effect at the end of the frame.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj is object) Host.pendingDestroy.Add(obj);
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Cloner.Clone(original);
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed;
            bool bNull = b is null || b.destroyed;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public override bool Equals(object other)
        {
            return ReferenceEquals(this, other);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public override string ToString()
        {
            return name + " (" + GetType().Name + ")";
        }
    }

    /// <summary>
    /// A node of the scene: a name, a tag, an active flag, a transform and components.
    /// </summary>
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true;

        public string tag { get; set; } = "Untagged";

        public GameObject(string name)
        {
            this.name = name;
            Attach(new Transform());
            Host.rootTransforms.Add(transform);
        }

        internal GameObject(string name, Transform transform)
        {
            this.name = name;
            Attach(transform);
        }

        public Transform transform
        {
            get { return (Transform)components[0]; }
        }

        public bool activeSelf
        {
            get { return active; }
        }

        public bool activeInHierarchy
        {
            get { return active && (transform.parent is null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (active == value) return;
            active = value;
            Lifecycle.Refresh(this);
        }

        public static GameObject FindWithTag(string tag)
        {
            return Host.Hierarchy().FirstOrDefault(g => g.tag == tag && g.activeInHierarchy);
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
            {
                if (c is T t && !c.destroyed) return t;
            }
            return default(T);
        }

        public Component GetComponent(Type type)
        {
            return components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.destroyed);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var found = new List<T>();
            foreach (GameObject g in Host.Subtree(this))
            {
                if (includeInactive || g.activeInHierarchy) found.AddRange(g.components.Where(c => !c.destroyed).OfType<T>());
            }
            return found.ToArray();
        }

        /// <summary>
        /// Adds a component; a RectTransform takes the place of the plain Transform, as in Unity.
        /// The component wakes at once if the object is active in the hierarchy.
        /// </summary>
        public T AddComponent<T>() where T : Component
        {
            foreach (RequireComponent required in typeof(T).GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (GetComponent(required.type) != null) continue;
                var added = (Component)Activator.CreateInstance(required.type, true);
                Attach(added);
                Lifecycle.Register(added);
            }
            T component = (T)Activator.CreateInstance(typeof(T), true);
            if (component is Transform rect)
            {
                transform.MoveTo(rect);
                return component;
            }
            Attach(component);
            Lifecycle.Register(component);
            Lifecycle.Refresh(this);
            return component;
        }

        internal void Attach(Component component)
        {
            component.owner = this;
            components.Add(component);
        }
    }

    /// <summary>
    /// Something attached to a GameObject. Its name is the GameObject's.
    /// </summary>
    public class Component : Object
    {
        [NonSerialized] internal GameObject owner;

        public GameObject gameObject
        {
            get { return owner; }
        }

        public Transform transform
        {
            get { return owner.transform; }
        }

        public override string name
        {
            get { return owner.name; }
            set { owner.name = value; }
        }

        public T GetComponent<T>()
        {
            return owner.GetComponent<T>();
        }

        public Component GetComponent(Type type)
        {
            return owner.GetComponent(type);
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t is object; t = t.parent)
            {
                T found = t.gameObject.GetComponent<T>();
                if (found != null) return found;
            }
            return default(T);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            return owner.GetComponentsInChildren<T>(includeInactive);
        }
    }

    /// <summary>
    /// A component that can be switched on and off.
    /// </summary>
    public class Behaviour : Component
    {
        [SerializeField] private bool m_Enabled = true;

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                if (owner is object) Lifecycle.Refresh(owner);
            }
        }

        public bool isActiveAndEnabled
        {
            get { return m_Enabled && owner.activeInHierarchy && !destroyed; }
        }
    }

    /// <summary>
    /// A script. Its messages (Awake, OnEnable, Start, Update, ...) are found by name and sent by the Host.
    /// </summary>
    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool awoken, started, enabledSent;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            return Coroutines.Start(this, routine);
        }

        public void StopCoroutine(IEnumerator routine)
        {
            if (routine != null) Coroutines.Stop(c => c.routine == routine);
        }
    }

    /// <summary>
    /// A data asset that lives outside the scene.
    /// </summary>
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            return (T)Activator.CreateInstance(typeof(T), true);
        }
    }

    /// <summary>
    /// A running coroutine, as StartCoroutine returns it.
    /// </summary>
    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal object waitFor;
        internal int resumeFrame;
        internal double resumeTime;
        internal bool done;
    }

    /// <summary>
    /// Suspends a coroutine for the given seconds of scaled game time.
    /// </summary>
    public sealed class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }
}
