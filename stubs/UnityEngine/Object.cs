// Part of the stand-in for the Unity engine: base object with fake null, GameObject.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;

        public virtual string name { get; set; }

        /// <summary>
        /// This takes effect at once: a GameObject leaves the hierarchy and is marked destroyed at
        /// once, and OnDisable and OnDestroy are not called. Unity delays destruction until after
        /// the current Update loop and calls those messages.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj is GameObject go)
            {
                if (go.transform.parent != null)
                    go.transform.parent.children.Remove(go.transform);
                else
                    Engine.roots.Remove(go);
                go.MarkDestroyed();
            }
            else if ((object)obj != null)
                obj.destroyed = true;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (GameObject go in Engine.AllObjects())
            {
                if (!go.activeInHierarchy)
                    continue;
                if (go is T found)
                    return found;
                foreach (Component c in go.comps)
                {
                    if (c is T t)
                        return t;
                }
            }
            return null;
        }

        private static bool Alive(Object o)
        {
            return (object)o != null && !o.destroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            if ((object)a == null)
                return !Alive(b);
            if ((object)b == null)
                return !Alive(a);
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object o)
        {
            return Alive(o);
        }
    }

    public class GameObject : Object
    {
        internal List<Component> comps = new List<Component>();
        private bool active = true;

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform();
            transform.gameObject = this;
            comps.Add(transform);
            Engine.roots.Add(this);
        }

        public Transform transform { get; internal set; }

        public IReadOnlyList<Component> components
        {
            get { return comps; }
        }

        public bool activeSelf
        {
            get { return active; }
        }

        public bool activeInHierarchy
        {
            get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        /// <summary>
        /// Deactivating calls no OnDisable, unlike Unity.
        /// </summary>
        public void SetActive(bool value)
        {
            if (active == value)
                return;
            active = value;
            if (value && !Engine.held && activeInHierarchy)
                Activate(this);
        }

        private static void Activate(GameObject go)
        {
            foreach (Component c in go.comps.ToArray())
                Engine.Wake(c);
            foreach (Transform child in go.transform.children.ToArray())
            {
                if (child.gameObject.activeInHierarchy)
                    Activate(child.gameObject);
            }
        }

        internal void MarkDestroyed()
        {
            destroyed = true;
            foreach (Component c in comps)
                c.destroyed = true;
            foreach (Transform child in transform.children)
                child.gameObject.MarkDestroyed();
        }

        public T GetComponent<T>()
        {
            foreach (Component c in comps)
            {
                if (c is T t)
                    return t;
            }
            return default(T);
        }

        public T GetComponentInChildren<T>()
        {
            if (!activeInHierarchy)
                return default(T);
            foreach (Component c in comps)
            {
                if (c is T t)
                    return t;
            }
            foreach (Transform child in transform.children)
            {
                T found = child.gameObject.GetComponentInChildren<T>();
                if (found != null)
                    return found;
            }
            return default(T);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (comps.Find(c => req.m_Type0.IsInstanceOfType(c)) == null)
                    AddComponent(req.m_Type0);
            }
            var added = (Component)Activator.CreateInstance(type);
            added.gameObject = this;
            if (added is Transform t)
            {
                Transform old = transform;
                t.parentTransform = old.parentTransform;
                t.children = old.children;
                t.localPosition = old.localPosition;
                t.localRotation = old.localRotation;
                t.localScale = old.localScale;
                if (old.parentTransform != null)
                    old.parentTransform.children[old.parentTransform.children.IndexOf(old)] = t;
                foreach (Transform child in t.children)
                    child.parentTransform = t;
                comps[comps.IndexOf(old)] = t;
                transform = t;
                return t;
            }
            comps.Add(added);
            if (!Engine.held && activeInHierarchy)
                Engine.Wake(added);
            return added;
        }
    }
}
