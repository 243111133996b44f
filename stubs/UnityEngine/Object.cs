// Stand-in for the Unity engine: objects, game objects, components and the transform hierarchy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        static int lastInstanceId;
        int instanceId = ++lastInstanceId;
        string objectName = "";
        internal bool destroyed;

        public virtual string name { get => objectName; set => objectName = value; }

        public int GetInstanceID() => instanceId;

        // A destroyed object compares equal to null, as in Unity.
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public static implicit operator bool(Object o) => o != null;

        /// <summary>
        /// Equals compares references only, so a destroyed object does not equal null through
        /// Equals here, unlike Unity, whose Equals treats a destroyed object as null just as ==
        /// does.
        /// </summary>
        public override bool Equals(object other) => ReferenceEquals(this, other);

        public override int GetHashCode() => instanceId;

        public override string ToString() => name + " (" + GetType().FullName + ")";

        // A shallow copy with its own instance ID; Instantiate re-points its references afterwards.
        internal Object Copy()
        {
            var copy = (Object)MemberwiseClone();
            copy.instanceId = ++lastInstanceId;
            return copy;
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
            => Engine.Instantiate(original, position, rotation);

        public static void Destroy(Object obj) => Engine.Destroy(obj, 0f);

        public static void Destroy(Object obj, float t) => Engine.Destroy(obj, t);

        public static T[] FindObjectsOfType<T>() where T : Object => Engine.Find<T>(Engine.SceneObjects()).ToArray();
    }

    public sealed class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        internal bool isPrefab;

        public string tag = "Untagged";
        public Transform transform { get; private set; }
        public bool activeSelf { get; private set; } = true;

        public GameObject(string name = "GameObject")
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        public bool activeInHierarchy => activeSelf && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

        internal bool inScene => !destroyed && !isPrefab;

        public void SetActive(bool value)
        {
            if (value == activeSelf)
            {
                return;
            }
            activeSelf = value;
            Engine.ActivationChanged(this);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            if (component is MonoBehaviour behaviour && inScene && activeInHierarchy && !Engine.loading)
            {
                Engine.Wake(new List<MonoBehaviour> { behaviour });
            }
            return component;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
            {
                if (c is T t && !c.destroyed)
                {
                    return t;
                }
            }
            return default;
        }

        /// <summary>
        /// The object's own component is returned even when the object itself is inactive, and only
        /// a child whose own activeSelf is false is skipped. Unity by default returns a component
        /// only from an active object.
        /// </summary>
        public T GetComponentInChildren<T>()
        {
            T own = GetComponent<T>();
            if (own != null)
            {
                return own;
            }
            foreach (Transform child in transform.children)
            {
                if (child.gameObject.activeSelf)
                {
                    T found = child.gameObject.GetComponentInChildren<T>();
                    if (found != null)
                    {
                        return found;
                    }
                }
            }
            return default;
        }

        /// <summary>
        /// Inactive objects are searched too, unlike Unity, which by default returns a component
        /// only from an active object.
        /// </summary>
        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                T found = t.gameObject.GetComponent<T>();
                if (found != null)
                {
                    return found;
                }
            }
            return default;
        }

        /// <summary>
        /// A tag that is not defined simply compares unequal here, unlike Unity, which also logs an
        /// error for it.
        /// </summary>
        public bool CompareTag(string tag) => this.tag == tag;

        public static GameObject Find(string name) => Engine.SceneObjects().FirstOrDefault(go => go.name == name);

        public static GameObject FindGameObjectWithTag(string tag) => Engine.SceneObjects().FirstOrDefault(go => go.tag == tag);
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }

        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
        public T GetComponentInParent<T>() => gameObject.GetComponentInParent<T>();
        public bool CompareTag(string tag) => gameObject.CompareTag(tag);
    }

    public class Behaviour : Component
    {
        bool isEnabled = true;
        internal bool awoken;

        // Enabling calls OnEnable and disabling OnDisable, once the object has woken in the scene.
        public bool enabled
        {
            get => isEnabled;
            set
            {
                if (value == isEnabled)
                {
                    return;
                }
                isEnabled = value;
                if (awoken && gameObject.inScene && gameObject.activeInHierarchy && !Engine.loading)
                {
                    Engine.Send(this as MonoBehaviour, value ? "OnEnable" : "OnDisable");
                }
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);

        public void Invoke(string methodName, float time) => Engine.invokes.Add(new Engine.Timer(this, methodName, Time.timeAsDouble + time));

        public void CancelInvoke(string methodName) => Engine.invokes.RemoveAll(i => i.owner == this && i.method == methodName);
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal double resumeAt;
        internal int resumeFrame;
    }

    public class Transform : Component
    {
        Vector3 localPosition;
        Quaternion localRotation = Quaternion.identity;
        Transform parentTransform;
        internal List<Transform> children = new List<Transform>();

        public Vector3 localScale { get; set; } = Vector3.one;

        /// <summary>
        /// The world position here leaves out every parent's localScale, unlike Unity, where a
        /// parent's scale also stretches the child's local offset.
        /// </summary>
        public Vector3 position
        {
            get => parentTransform is null ? localPosition : parentTransform.position + parentTransform.rotation * localPosition;
            set => localPosition = parentTransform is null ? value : Quaternion.Inverse(parentTransform.rotation) * (value - parentTransform.position);
        }

        public Quaternion rotation
        {
            get => parentTransform is null ? localRotation : parentTransform.rotation * localRotation;
            set
            {
                Quaternion q = value.Normalized();
                localRotation = parentTransform is null ? q : Quaternion.Inverse(parentTransform.rotation) * q;
            }
        }

        // Setting the parent keeps the world position and rotation; the child then moves with it.
        public Transform parent
        {
            get => parentTransform;
            set
            {
                Vector3 p = position;
                Quaternion r = rotation;
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
                position = p;
                rotation = r;
            }
        }

        internal void Detach()
        {
            parentTransform?.children.Remove(this);
            parentTransform = null;
        }

        public Vector3 forward => rotation * Vector3.forward;

        // Scale along the parent chain, as colliders use it.
        internal float worldScale
        {
            get
            {
                Vector3 s = localScale;
                float own = Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z)));
                return parentTransform is null ? own : own * parentTransform.worldScale;
            }
        }

        public void LookAt(Transform target) => LookAt(target.position);

        public void LookAt(Vector3 worldPosition)
        {
            Vector3 direction = worldPosition - position;
            if (direction.sqrMagnitude > 0f)
            {
                rotation = Quaternion.LookRotation(direction);
            }
        }

        public void Rotate(Vector3 eulers) => rotation = rotation * Quaternion.Euler(eulers.x, eulers.y, eulers.z);

        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            Quaternion q = Quaternion.AngleAxis(angle, axis);
            position = point + q * (position - point);
            rotation = q * rotation;
        }
    }
}
