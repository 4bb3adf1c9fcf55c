// Part of the stand-in for the Unity engine: components, transform, camera, sound, animator.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public override string name
        {
            get { return gameObject?.name; }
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
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        public Type m_Type0;

        public RequireComponent(Type requiredComponent)
        {
            m_Type0 = requiredComponent;
        }
    }

    public class ExecuteInEditMode : Attribute
    {
    }

    public class Transform : Component
    {
        internal Transform parentTransform;
        internal List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent
        {
            get { return parentTransform; }
            set { SetParent(value); }
        }

        /// <summary>
        /// This keeps localPosition, localRotation and localScale, so the world pose changes with
        /// the new parent, unlike Unity's SetParent and parent setter, which keep the world
        /// position by default.
        /// </summary>
        public void SetParent(Transform p)
        {
            if (parentTransform != null)
                parentTransform.children.Remove(this);
            else
                Engine.roots.Remove(gameObject);
            parentTransform = p;
            if (p != null)
                p.children.Add(this);
            else
                Engine.roots.Add(gameObject);
        }

        public int childCount
        {
            get { return children.Count; }
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        /// <summary>
        /// This matches only direct children by exact name, unlike Unity, whose Find also takes a
        /// slash-separated path to reach deeper descendants.
        /// </summary>
        public Transform Find(string n)
        {
            return children.Find(c => c.gameObject.name == n);
        }

        public Vector3 position
        {
            get { return parentTransform == null ? localPosition : parentTransform.TransformPoint(localPosition); }
            set { localPosition = parentTransform == null ? value : parentTransform.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return parentTransform == null ? localRotation : parentTransform.rotation * localRotation; }
            set { localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
        }

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value); }
        }

        private Vector3 TransformPoint(Vector3 p)
        {
            return position + rotation * Vector3.Scale(LossyScale(), p);
        }

        private Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 s = LossyScale();
            Vector3 v = Quaternion.Inverse(rotation) * (p - position);
            return new Vector3(v.x / s.x, v.y / s.y, v.z / s.z);
        }

        private Vector3 LossyScale()
        {
            return parentTransform == null ? localScale : Vector3.Scale(parentTransform.LossyScale(), localScale);
        }

        public void Rotate(float xAngle, float yAngle, float zAngle)
        {
            localRotation = localRotation * Quaternion.Euler(xAngle, yAngle, zAngle);
        }

        public void Translate(Vector3 translation)
        {
            position = position + rotation * translation;
        }
    }

    public class RectTransform : Transform
    {
    }

    public class Camera : Behaviour
    {
        public Rect rect = new Rect(0, 0, 1, 1);
        public bool orthographic;
        public float orthographicSize = 5;
        public float fieldOfView = 60;

        /// <summary>
        /// This returns the first enabled camera on an active object in hierarchy order, unlike
        /// Unity, which returns only an enabled camera tagged MainCamera.
        /// </summary>
        public static Camera main
        {
            get
            {
                foreach (GameObject go in Engine.AllObjects())
                {
                    Camera c = go.GetComponent<Camera>();
                    if (c != null && c.enabled && go.activeInHierarchy)
                        return c;
                }
                return null;
            }
        }
    }

    public class AudioSource : Behaviour
    {
        public float volume = 1;
        public bool isPlaying { get; private set; }

        /// <summary>
        /// isPlaying stays true until Stop is called, unlike Unity, where it turns false once the
        /// clip ends.
        /// </summary>
        public void Play()
        {
            isPlaying = true;
        }

        public void Stop()
        {
            isPlaying = false;
        }
    }

    public class Animator : Behaviour
    {
        public Dictionary<string, int> integers = new Dictionary<string, int>();
        public List<string> triggers = new List<string>();

        public void SetInteger(string name, int value)
        {
            integers[name] = value;
        }

        public int GetInteger(string name)
        {
            integers.TryGetValue(name, out int value);
            return value;
        }

        /// <summary>
        /// Triggers only pile up in the list and are never reset, unlike Unity, where a transition
        /// that uses a trigger resets it.
        /// </summary>
        public void SetTrigger(string name)
        {
            triggers.Add(name);
        }
    }

    public class Material : Object
    {
        public Vector2 mainTextureOffset;
    }

    public class MeshRenderer : Component
    {
        public Material material = new Material();
    }
}
