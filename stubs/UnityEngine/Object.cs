// Stand-in for the Unity engine: objects, components, transforms and the engine's frame.
// Unity is not rebuilt; this holds just what the game's scripts and its start call.
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool _bDestroyed;

        /// <summary>Deferred to the end of the frame, as in Unity; the delay is not kept.</summary>
        public static void Destroy(Object obj, float t = 0f)
        {
            Engine.pending.Add(obj);
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)original.copy();
        }

        /// <summary>
        /// The rotation argument is ignored, and only a GameObject original gets the position.
        /// Unity also applies the rotation and, for a component original, places the copy's
        /// transform.
        /// </summary>
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            T o = Instantiate(original);
            (o as GameObject).transform.position = position;
            return o;
        }

        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
        {
            T o = Instantiate(original);
            (o as GameObject).transform.SetParent(parent, worldPositionStays);
            return o;
        }

        internal virtual Object copy()
        {
            return (Object)MemberwiseClone();
        }

        // As in Unity, a destroyed object compares equal to null.
        public static bool operator ==(Object a, Object b)
        {
            return alive(a) ? (object)a == b : !alive(b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public override bool Equals(object o)
        {
            return this == o as Object;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        static bool alive(Object o)
        {
            return !ReferenceEquals(o, null) && !o._bDestroyed;
        }
    }

    public class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        bool _bActive = true;

        public Transform transform { get; private set; }

        public GameObject(string name = "GameObject")
        {
            this.name = name;
            transform = AddComponent<RectTransform>();
            Engine.objects.Add(this);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T c = new T();
            c.gameObject = this;
            components.Add(c);
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
            {
                if (c is T t)
                {
                    return t;
                }
            }
            return default;
        }

        /// <summary>
        /// Only the flag changes here. Unity also sends OnEnable or OnDisable to the object's
        /// behaviours when it is turned on or off.
        /// </summary>
        public void SetActive(bool value)
        {
            _bActive = value;
        }

        public bool activeSelf => _bActive;

        public bool activeInHierarchy => _bActive && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        /// <summary>Copies the components with their field values, and the children.</summary>
        internal override Object copy()
        {
            GameObject go = new GameObject(name);
            go._bActive = _bActive;
            go.components.Clear();
            foreach (Component c in components)
            {
                go.components.Add(c.copyTo(go));
            }
            go.transform = (Transform)go.components[0];
            foreach (Transform child in transform)
            {
                ((GameObject)child.gameObject.copy()).transform.SetParent(go.transform, false);
            }
            return go;
        }
    }

    public class Component : Object
    {
        internal bool _bAwake, _bStarted;

        public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject.transform;

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        /// <summary>Instantiate of a component copies its GameObject and gives the copy's component.</summary>
        internal override Object copy()
        {
            GameObject go = (GameObject)gameObject.copy();
            return go.components[gameObject.components.IndexOf(this)];
        }

        internal virtual Component copyTo(GameObject go)
        {
            Component c = (Component)MemberwiseClone();
            c.gameObject = go;
            c._bAwake = c._bStarted = false;
            return c;
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        public static void print(object message)
        {
            Debug.Log(message);
        }
    }

    /// <summary>World positions are the parent's world position plus the local one.</summary>
    public class Transform : Component, IEnumerable
    {
        Transform _parent;
        List<Transform> _children = new List<Transform>();

        public Vector3 localPosition;
        public Vector3 localScale = new Vector3(1, 1, 1);

        public Transform parent => _parent;

        /// <summary>
        /// The parent's rotation and scale are not applied to the local position, unlike Unity.
        /// </summary>
        public Vector3 position
        {
            get { return _parent == null ? localPosition : _parent.position + localPosition; }
            set { localPosition = _parent == null ? value : value - _parent.position; }
        }

        public void SetParent(Transform p, bool worldPositionStays = true)
        {
            Vector3 world = position;
            _parent?._children.Remove(this);
            _parent = p;
            p?._children.Add(this);
            if (worldPositionStays)
            {
                position = world;
            }
        }

        public int childCount => _children.Count;

        public Transform GetChild(int index)
        {
            return _children[index];
        }

        public IEnumerator GetEnumerator()
        {
            return _children.GetEnumerator();
        }

        internal override Component copyTo(GameObject go)
        {
            Transform t = (Transform)base.copyTo(go);
            t._parent = null;
            t._children = new List<Transform>();
            return t;
        }
    }

    /// <summary>Every GameObject of the stand-in has one as its transform. Anchors are not kept:
    /// anchoredPosition is the local position.</summary>
    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;

        public Vector2 anchoredPosition
        {
            get { return localPosition; }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }

        /// <summary>A canvas covers the screen, in its own units.</summary>
        public Rect rect
        {
            get
            {
                Canvas c = GetComponent<Canvas>();
                Vector2 size = c == null ? sizeDelta : new Vector2(Screen.width / c.scaleFactor, Screen.height / c.scaleFactor);
                return new Rect(-size.x / 2, -size.y / 2, size.x, size.y);
            }
        }
    }

    /// <summary>Stand-in only: the engine's frame loop, which the start and the tests run.</summary>
    public static class Engine
    {
        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<Object> pending = new List<Object>();

        /// <summary>Awake and Start for active components that have not had them, then Update and
        /// LateUpdate of all active ones, then the deferred destroys.</summary>
        public static void frame()
        {
            List<Component> fresh;
            // Awake is held back to the next frame here. Unity calls it as soon as a component is
            // added to, or instantiated on, an active object.
            while ((fresh = active().FindAll(c => !c._bStarted)).Count > 0)
            {
                foreach (Component c in fresh)
                {
                    if (!c._bAwake)
                    {
                        c._bAwake = true;
                        call(c, "Awake");
                    }
                }
                foreach (Component c in fresh)
                {
                    if (!c._bStarted)
                    {
                        c._bStarted = true;
                        call(c, "Start");
                    }
                }
            }
            foreach (Component c in active())
            {
                call(c, "Update");
            }
            foreach (Component c in active())
            {
                call(c, "LateUpdate");
            }
            foreach (Object o in pending.ToArray())
            {
                if (o is GameObject go && !go._bDestroyed)
                {
                    go.transform.SetParent(null, false);
                    kill(go);
                }
                o._bDestroyed = true;
            }
            pending.Clear();
            Input.endFrame();
        }

        static List<Component> active()
        {
            List<Component> list = new List<Component>();
            foreach (GameObject go in objects.ToArray())
            {
                if (go.activeInHierarchy)
                {
                    list.AddRange(go.components);
                }
            }
            return list;
        }

        // Unity calls these private methods by name; an Update or LateUpdate waits for Start.
        static void call(Component c, string method)
        {
            // The enabled flag of a Behaviour is not checked, so a disabled one still gets Start,
            // Update and LateUpdate. Unity skips those for disabled behaviours.
            if (c.gameObject.activeInHierarchy && !c._bDestroyed && (c._bStarted || method == "Awake"))
            {
                c.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(c, BindingFlags.DoNotWrapExceptions, null, null, null);
            }
        }

        static void kill(GameObject go)
        {
            go._bDestroyed = true;
            objects.Remove(go);
            foreach (Component c in go.components)
            {
                c._bDestroyed = true;
            }
            foreach (Transform child in go.transform)
            {
                kill(child.gameObject);
            }
        }
    }
}
