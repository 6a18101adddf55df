// Stand-in for the Unity engine (not rebuilt): objects, the scene hierarchy, components and MonoBehaviour.
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        public virtual string name { get; set; }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            Object copy = Host.Clone(original);
            Transform t = Host.GameObjectOf(copy).transform;
            t.position = position;
            t.rotation = rotation;
            return copy;
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Host.Clone(original);
        }

        // takes effect at the end of the frame, as in Unity
        public static void Destroy(Object obj)
        {
            if (obj != null)
            {
                Host.pendingDestroys.Add(obj);
            }
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = Host.GameObjectOf(target);
            // A child is not refused here; its root is marked instead. Unity applies
            // DontDestroyOnLoad only to root objects and warns for a child.
            while (go.transform.parent != null)
            {
                go = go.transform.parent.gameObject;
            }
            go.dontDestroy = true;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal readonly RectTransform rectTransform;
        internal bool asset;
        internal bool destroyed;
        internal bool dontDestroy;
        private bool active = true;

        // a new object at the root of the scene
        public GameObject(string name) : this(name, false)
        {
            Host.roots.Add(this);
        }

        internal GameObject(string name, bool asset)
        {
            this.name = name;
            this.asset = asset;
            rectTransform = new RectTransform();
            rectTransform.gameObject = this;
            components.Add(rectTransform);
        }

        public Transform transform { get { return rectTransform; } }

        public GameObject gameObject { get { return this; } }

        public bool activeSelf { get { return active; } }

        /// <summary>
        /// SetActive changes only the flag; OnEnable and OnDisable are never called, unlike in
        /// Unity.
        /// </summary>
        public bool activeInHierarchy { get { return active && (rectTransform.parent == null || rectTransform.parent.gameObject.activeInHierarchy); } }

        public void SetActive(bool value)
        {
            active = value;
        }

        // the named object of the scene (roots and descendants, active or not); created at the root where there is none
        public static GameObject Find(string name)
        {
            foreach (GameObject go in Host.SceneObjects())
            {
                if (go.name == name)
                {
                    return go;
                }
            }
            return new GameObject(name);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            Component component = (Component)Activator.CreateInstance(componentType);
            component.gameObject = this;
            components.Add(component);
            if (!asset)
            {
                // Awake runs even when the object is inactive, where Unity delays it until the
                // object is first active.
                Host.Awake(component);
            }
            return component;
        }

        // the first component of that type; one is added where the object has none
        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
            {
                if (type.IsInstanceOfType(c))
                {
                    return c;
                }
            }
            // In Unity the result would be null rather than a new component.
            if (typeof(Component).IsAssignableFrom(type) && !type.IsAbstract)
            {
                return AddComponent(type);
            }
            return null;
        }

        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        // every component of that type on this object; none is added
        public T[] GetComponents<T>()
        {
            return components.OfType<T>().ToArray();
        }

        // own component first, then the first descendant that has one, else one added to this object
        public T GetComponentInChildren<T>()
        {
            // Inactive descendants are searched too. Where nothing is found, a component is added
            // instead of returning null, as Unity does.
            foreach (GameObject go in Host.Walk(this))
            {
                foreach (Component c in go.components)
                {
                    if (c is T)
                    {
                        return (T)(object)c;
                    }
                }
            }
            return GetComponent<T>();
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform { get { return gameObject.transform; } }

        public override string name
        {
            get { return gameObject.name; }
            set { gameObject.name = value; }
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        public T GetComponentInChildren<T>()
        {
            return gameObject.GetComponentInChildren<T>();
        }

        internal virtual Component Copy(GameObject owner)
        {
            // Every field is copied, including private and non-serialized ones, where Unity's
            // Instantiate copies only serialized fields.
            Component copy = (Component)MemberwiseClone();
            copy.gameObject = owner;
            return copy;
        }
    }

    public class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> children = new List<Transform>();
        private Transform parentTransform;

        public Vector3 localPosition { get; set; }

        public Vector3 localScale { get; set; } = Vector3.one;

        public Quaternion rotation { get; set; } = Quaternion.identity;

        public Vector3 position
        {
            // Only parent offsets are summed: parent rotation and scale are ignored, unlike in
            // Unity.
            get { return parentTransform == null ? localPosition : parentTransform.position + localPosition; }
            set { localPosition = parentTransform == null ? value : value - parentTransform.position; }
        }

        public Transform parent
        {
            get { return parentTransform; }
            set { SetParent(value); }
        }

        public int childCount { get { return children.Count; } }

        public void SetParent(Transform p)
        {
            if (parentTransform != null)
            {
                parentTransform.children.Remove(this);
            }
            else
            {
                Host.roots.Remove(gameObject);
            }
            // localPosition is kept, so the world position moves with the new parent, where
            // Unity's SetParent keeps the world position by default.
            parentTransform = p;
            if (p != null)
            {
                p.children.Add(this);
                Host.MarkAsset(gameObject, p.gameObject.asset);
            }
            else if (!gameObject.asset)
            {
                Host.roots.Add(gameObject);
            }
        }

        // the named direct child; created as a child where there is none
        public Transform FindChild(string name)
        {
            foreach (Transform child in children)
            {
                if (child.name == name)
                {
                    return child;
                }
            }
            // Unity returns null for a missing child instead of creating one.
            GameObject go = new GameObject(name, gameObject.asset);
            go.transform.SetParent(this);
            return go.transform;
        }

        // enumerates a snapshot of the children, so they can be destroyed or moved meanwhile
        public IEnumerator GetEnumerator()
        {
            return children.ToArray().GetEnumerator();
        }
    }

    public sealed class RectTransform : Transform
    {
        public Vector2 sizeDelta { get; set; }
    }

    public class Behaviour : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal List<Coroutine> coroutines = new List<Coroutine>();
        internal bool awoken;
        internal bool started;

        // runs the routine up to its first yield now, then steps it each frame
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine coroutine = new Coroutine(routine);
            coroutines.Add(coroutine);
            Host.Step(this, coroutine);
            return coroutine;
        }

        // stops that very enumerator only
        public void StopCoroutine(IEnumerator routine)
        {
            foreach (Coroutine c in coroutines)
            {
                if (c.routine == routine)
                {
                    c.done = true;
                }
            }
            coroutines.RemoveAll(c => c.done);
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine c in coroutines)
            {
                c.done = true;
            }
            coroutines.Clear();
        }

        internal override Component Copy(GameObject owner)
        {
            MonoBehaviour copy = (MonoBehaviour)base.Copy(owner);
            copy.coroutines = new List<Coroutine>();
            copy.awoken = false;
            copy.started = false;
            return copy;
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly IEnumerator routine;
        internal bool done;
        internal int resumeFrame;
        internal float resumeTime;

        internal Coroutine(IEnumerator routine)
        {
            this.routine = routine;
        }
    }

    // waits seconds of scaled time (Time.time)
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public class AsyncOperation : YieldInstruction
    {
    }
}
